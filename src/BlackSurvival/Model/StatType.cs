/*
 * Stat change kinds with fixed codes 1 to 8: increase and decrease pairs for attack and defense,
 * then recovery and damage for health and stamina.
 */
namespace BlackSurvival.Model
{
    public enum StatType
    {
        INCR_ATTACK_POINT = 1,
        DECR_ATTACK_POINT = 2,
        INCR_DFENSE_POINT = 3,
        DECR_DFENSE_POINT = 4,
        RECOVER_HEALTH_POINT = 5,
        RECOVER_STAMINA_POINT = 6,
        DAMAGE_HEALTH_POINT = 7,
        DAMAGE_STAMINA_POINT = 8,
    }
}
