public enum BattleMode
{
    NormalAttack,
    SurpriseAttack,
    CounterAttack,
}
