/*
 * Static definition of a character class loaded from game data: stat rows per grade, main and
 * random weapon types, skill ids and help data. The readonly fields are filled only by
 * deserialization. Text properties are not stored but looked up in LocalizationDB on every read,
 * by a key built from characterNum, and the skin texture and skills are resolved through GameDB.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace BlackSurvival.Model
{
    public class CharacterClassData
    {
        [JsonProperty("cn")]
        public readonly int characterNum;

        [JsonProperty("dsc")]
        public readonly int defaultSkinCode;

        /// <summary>
        /// One stat row per grade; FindMainFamiliarities reads the first row,
        /// GetSelectLevelAbilityData searches by grade.
        /// </summary>
        [JsonProperty("abl")]
        public readonly List<CharacterStat> ability = new List<CharacterStat>();

        [JsonProperty("mft")]
        public readonly List<WeaponType> mainFamiliarityTypes = new List<WeaponType>();

        [JsonProperty("rmt")]
        public readonly List<WeaponType> randomMasteryType = new List<WeaponType>();

        [JsonProperty("skl")]
        public readonly List<int> skillIds = new List<int>();

        [JsonProperty("hlp")]
        public readonly CharacterHelpData helpData;

        [JsonIgnore]
        public string Name
        {
            get { return LocalizationDB.Dynamic(string.Format("character_name/{0}", characterNum)); }
        }

        [JsonIgnore]
        public string FullName
        {
            get { return LocalizationDB.Dynamic(string.Format("character_full_name/{0}", characterNum)); }
        }

        [JsonIgnore]
        public string Title
        {
            get { return LocalizationDB.Dynamic(string.Format("character_title/{0}", characterNum)); }
        }

        [JsonIgnore]
        public string Profile
        {
            get { return LocalizationDB.Dynamic(string.Format("character_profile/{0}", characterNum)); }
        }

        [JsonIgnore]
        public string Story
        {
            get { return LocalizationDB.Dynamic(string.Format("character_story/{0}", characterNum)); }
        }

        /// <summary>
        /// Pads to at least three digits: 7 gives "007", 123 stays "123", 1234 gives "1234".
        /// </summary>
        [JsonIgnore]
        public string Code
        {
            get { return string.Format("{0:000}", characterNum); }
        }

        [JsonIgnore]
        public string[] Guide_play
        {
            // One array entry per line of the localized guide; text without a newline gives a
            // single entry.
            get { return LocalizationDB.Dynamic(string.Format("character_guide_play/{0}", characterNum)).Split('\n'); }
        }

        [JsonIgnore]
        public Texture2D DefaultSkin
        {
            get { return GameDB.character.GetSkinTexture(defaultSkinCode); }
        }

        /// <summary>
        /// Maps each main weapon type to its familiarity from the first stat row; with no rows
        /// every type maps to 0. The indexer is used, so a type listed twice overwrites its key
        /// instead of throwing.
        /// </summary>
        public Dictionary<WeaponType, float> FindMainFamiliarities()
        {
            Dictionary<WeaponType, float> result = new Dictionary<WeaponType, float>();
            CharacterStat stat = ability.Count > 0 ? ability[0] : null;
            foreach (WeaponType weaponType in mainFamiliarityTypes)
            {
                result[weaponType] = stat == null ? 0f : GetFamiliarity(stat, weaponType);
            }
            return result;
        }

        /// <summary>
        /// Any weapon type without a case, such as NONE, gives 0.
        /// </summary>
        private static float GetFamiliarity(CharacterStat stat, WeaponType weaponType)
        {
            switch (weaponType)
            {
                case WeaponType.PUNCH:
                    return stat.punchFamiliarity;
                case WeaponType.BLADE:
                    return stat.bladeFamiliarity;
                case WeaponType.STAB:
                    return stat.stabFamiliarity;
                case WeaponType.BLUNT:
                    return stat.bluntFamiliarity;
                case WeaponType.THROW:
                    return stat.throwFamiliarity;
                case WeaponType.GUN:
                    return stat.gunFamiliarity;
                case WeaponType.BOW:
                    return stat.bowFamiliarity;
            }
            return 0f;
        }

        /// <summary>
        /// Ids missing from GameDB are dropped, so the result can be shorter than skillIds; order
        /// follows skillIds.
        /// </summary>
        public List<SkillData> FindSkillData()
        {
            List<SkillData> result = new List<SkillData>();
            foreach (int skillId in skillIds)
            {
                SkillData data = GameDB.skill.Find(skillId);
                if (data != null)
                {
                    result.Add(data);
                }
            }
            return result;
        }

        public CharacterStat GetSelectLevelAbilityData(int grade)
        {
            // First row of the requested grade, or null.
            return ability.Find(x => x.grade == grade);
        }
    }
}
