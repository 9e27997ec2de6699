/// <summary>
/// 컬렉센 목록 분류
/// </summary>
public enum CollectionCategory
{
    INVEN,      // 인벤토리
    HOUSING,    // 저택
    STORY,      // 스토리
}
