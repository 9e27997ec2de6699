/*
 * Time trail states from NONE at 0 to FILMING_COMPLETE at 3. FIRST aliases the first filming
 * state, and MAX is one past the last.
 */
namespace BlackSurvival.Model
{
    public enum TimeTrailStatus
    {
        NONE = 0,
        FILMING_READY = 1,
        FILMING = 2,
        FILMING_COMPLETE = 3,
        FIRST = FILMING_READY,
        MAX = 4,
    }
}
