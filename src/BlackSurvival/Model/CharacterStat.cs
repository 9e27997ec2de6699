/*
 * Stat row for one grade of a character class: starting and capped offence, defence, health and
 * stamina, plus base familiarity per weapon type. Fields are readonly, so only deserialization
 * fills them.
 */
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class CharacterStat
    {
        [JsonProperty("grd")]
        public readonly int grade;

        [JsonProperty("atk")]
        public readonly float offence;

        [JsonProperty("dfn")]
        public readonly float defence;

        [JsonProperty("hp")]
        public readonly float health;

        [JsonProperty("mhp")]
        public readonly float maxHealth;

        [JsonProperty("sp")]
        public readonly float stamina;

        [JsonProperty("msp")]
        public readonly float maxStamina;

        [JsonProperty("xatk")]
        public readonly float MaxOffence;

        [JsonProperty("xdfn")]
        public readonly float MaxDefence;

        [JsonProperty("xhp")]
        public readonly float MaxHeath;

        [JsonProperty("xsp")]
        public readonly float MaxStamina;

        [JsonProperty("pnf")]
        public readonly float punchFamiliarity;

        [JsonProperty("bdf")]
        public readonly float bladeFamiliarity;

        [JsonProperty("sbf")]
        public readonly float stabFamiliarity;

        [JsonProperty("blf")]
        public readonly float bluntFamiliarity;

        [JsonProperty("thf")]
        public readonly float throwFamiliarity;

        [JsonProperty("gnf")]
        public readonly float gunFamiliarity;

        [JsonProperty("bwf")]
        public readonly float bowFamiliarity;

        [JsonProperty("adf")]
        public readonly float additionalFamiliarity;

        /// <summary>
        /// Builds a fresh level-1 ability from this row's starting values, with inherentMaxHealth
        /// equal to maxHealth. Exp, familiarities and the dead and used flags stay at their
        /// defaults (0, null, false), and the Max* caps and familiarity columns are not copied.
        /// </summary>
        public CharacterAbility CreateCharacterAbility()
        {
            CharacterAbility ability = new CharacterAbility();
            ability.level = 1;
            ability.health = health;
            ability.maxHealth = maxHealth;
            ability.inherentMaxHealth = maxHealth;
            ability.stamina = stamina;
            ability.maxStamina = maxStamina;
            ability.offence = offence;
            ability.defence = defence;
            return ability;
        }
    }
}
