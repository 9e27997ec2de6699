/*
 * Health bands that rise in severity from NORMAL at 1 to CRITICAL at 5.
 */
namespace BlackSurvival.Model
{
    public enum HealthStatus
    {
        NONE = 0,
        NORMAL = 1, //건강함
        SCRATCHED = 2, //긁히다
        SLIGHT = 3, //가벼움
        SERIOUS = 4, //심각함
        CRITICAL = 5, //위험함
    }
}
