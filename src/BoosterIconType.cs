/// <summary>
/// 부스터 아이콘 타입
/// </summary>
public enum BoosterIconType
{
    NONE = 0,               // 0 : 아이콘 비표시
    BOOSTER = 1,            // 1 : 첫번쨰 슬롯 (부스터)
    BONUS = 2,              // 2 : 두번째 슬롯 (보너스)
    BOOSTER_BONUS = 3,      // 3 : 첫번째 + 두번째 슬롯           
}
