/// <summary>
/// NONE is 100, so a default PlayMode is NORMAL; NORMAL_MATCHING shares NORMAL's value.
/// </summary>
public enum PlayMode {

    NONE = 100,
    NORMAL = 0,
    SCENARIO = 1,
    HIDDEN = 2,
    RANK = 3,
    AI = 5,
    NORMAL_MATCHING = NORMAL
}
