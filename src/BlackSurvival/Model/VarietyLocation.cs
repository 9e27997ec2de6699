/*
 * Location kinds coded 0 to 5. None is an alias for NONE, so both names stand for 0.
 */
namespace BlackSurvival.Model
{
    public enum VarietyLocation
    {
        NONE = 0,
        None = NONE,
        Corpse = 1,
        InstalledRobot = 2,
        Monster = 3,
        PublicMark = 4,
        TimeTrail = 5,
    }
}
