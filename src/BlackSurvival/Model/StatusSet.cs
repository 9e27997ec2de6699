/*
 * Turns stat changes from JSON into readable log lines. GetStatName maps a StatType to a localized
 * name, and ChangedStat.log formats the value with a sign and a color tag.
 */
namespace BlackSurvival.Model
{
    using Newtonsoft.Json;

    public static class StatTypeExtension
    {
        /// <summary>
        /// Only attack, defence and health recovery have names. Every other type, including the
        /// stamina and damage types, gets an empty string, so its log line starts with the sign
        /// alone.
        /// </summary>
        public static string GetStatName(this StatType type)
        {
            switch (type)
            {
                case StatType.INCR_ATTACK_POINT:
                case StatType.DECR_ATTACK_POINT:
                    return LocalizationDB.Dynamic("공격력");

                case StatType.INCR_DFENSE_POINT:
                case StatType.DECR_DFENSE_POINT:
                    return LocalizationDB.Dynamic("방어력");

                case StatType.RECOVER_HEALTH_POINT:
                    return LocalizationDB.Dynamic("흡혈");

                default:
                    return string.Empty;
            }
        }
    }

    public class ChangedStat
    {
        [JsonProperty(PropertyName = "stt")]
        public int statType;

        /// <summary>
        /// Private, but deserialization still fills it through its JsonProperty attribute.
        /// </summary>
        [JsonProperty(PropertyName = "val")]
        private float value;
        /// <summary>
        /// Increases and recoveries print +value in one color tag, and damages and decreases print
        /// -value in another. The int cast truncates the value toward zero. For example,
        /// INCR_ATTACK_POINT with 12.7 gives the attack name followed by +12 inside the tag.
        /// Unlisted types give an empty string.
        /// </summary>
        public string log()
        {
            StatType type = (StatType)this.statType;
            switch (type)
            {
                case StatType.INCR_ATTACK_POINT:
                case StatType.INCR_DFENSE_POINT:
                case StatType.RECOVER_HEALTH_POINT:
                case StatType.RECOVER_STAMINA_POINT:
                    return string.Format("{0} [FCF967]+{1}[-]", StatTypeExtension.GetStatName(type), (int)this.value);

                case StatType.DAMAGE_HEALTH_POINT:
                case StatType.DAMAGE_STAMINA_POINT:
                case StatType.DECR_ATTACK_POINT:
                case StatType.DECR_DFENSE_POINT:
                    return string.Format("{0} [FF4500]-{1}[-]", StatTypeExtension.GetStatName(type), (int)this.value);

                default:
                    return string.Empty;
            }
        }
    }
}
