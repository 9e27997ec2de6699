/// <summary>
/// Navigator에서 표시되는 내용의 종류
/// 객체 속성 기준
/// </summary>
public enum NavigatorType {

    None = 0,
    FullInventory = 1,
    LowStamina = 2,
    ReloadNow = 3,
    SearchProjectileNormal = 4,
    SearchProjectileWarning = 5,
    SearchPresetItem = 6,
    ProduceImmediately = 7,
    ProduceAfterUnequip = 8,
    ProduceAfterUnequipBoth = 9,
    ProduceAfterSearchItem = 10,
    EquipImmediately = 11,

}
