/// <summary>
/// Top-level game modes with explicit values from NONE 0 to SCENARIO 7.
/// </summary>
public enum GameMode {

    NONE = 0,

    LOGIN = 1,
    LOBBY = 2, // list, residence
    PLAYING = 3,
    PLAYEND = 4,
    LOGOUT = 5,
    PASSCODE = 6,
    SCENARIO = 7
}
