/// <summary>
/// 단서 타입
/// </summary>
public enum ClueType
{
    NONE = 0,
    /// <summary>
    /// Members after NONE take implicit values from 1 up, so inserting one renumbers all that
    /// follow.
    /// </summary>
    PASSCODE,
    FIND_ITEM_GUN,
    FIND_ITEM_BOW,
    FIND_ITEM_THROW,
    FIND_ITEM_BLADE,
    FIND_ITEM_STAB,
    FIND_ITEM_BLUNT,
    FIND_ITEM_PUNCH,
    GET_EXP,
}
