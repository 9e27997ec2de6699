/// <summary>
/// 미니리그 상태
/// </summary>
public enum MiniLeagueStatus
{
    NONE = 0,		// Not used, default

    PROMOTION = 100,

    KEEP = 200,

    RELEGATION = 300,
}
