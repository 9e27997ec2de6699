/*
 * Monster attack kinds with implicit values, from None at 0 to HandCannon at 4.
 */
namespace BlackSurvival.Model
{
    public enum MonsterWeaponType
    {
        None,
        Claw, // 발톱 공격
        Teeth, // 이빨 공격
        Injector, // 주사기 공격
        HandCannon, // 마력 충전 공격
    }
}
