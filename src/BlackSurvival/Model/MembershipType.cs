/*
 * Membership kinds with no NONE member, so the default value is REVIVE.
 */
namespace BlackSurvival.Model
{
    public enum MembershipType
    {
        REVIVE = 0,
        RESEARCH_SUPPORT = 1,
        EXPERT_RESEARCH_SUPPORT = 2,
        STANDARD = 3,
        PREMIUM = 4,
    }
}
