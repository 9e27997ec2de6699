/// <summary>
/// 이팩트 종류
/// </summary>
public enum EffectType
{
    /// <summary>
    /// Each member has an explicit value, so reordering lines does not renumber them.
    /// </summary>
    NONE = 0,
    EXHAUST = 1,
    LEVEL_UP = 2,
    FIND_ITEM_RARE = 3,
    FIND_ITEM_EPIC = 4,
    FIND_ITEM_LEGEND = 5,
    CHANGE_STANCE = 6,
    GET_EXP = 7,
    RECOVERY_HP = 8,
    RECOVERY_ST = 9,

    ATTACK_GUN = 10,
    ATTACK_PUNCH = 11,
    ATTACK_SLICE = 12,
    ATTACK_THROW = 13,
}
