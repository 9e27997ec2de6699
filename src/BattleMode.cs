/// <summary>
/// Three battle modes numbered 0 to 2; BASIC shares NormalAttack's value.
/// </summary>
public enum BattleMode
{
    NormalAttack,
    SurpriseAttack,
    CounterAttack,
    BASIC = NormalAttack,
}
