/*
 * An owned character as the server reports it: class, grade, status, league standing, active skin,
 * play counts and progress on like, pattern, weakness and interview. The completion flags are
 * nullable, so a missing key stays null rather than false. CharData and FullTexture are excluded
 * from JSON and resolved through GameDB from characterClass and the active skin.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace BlackSurvival.Model
{
    public class Character
    {
        [JsonProperty("cn")]
        public long characterNum;

        [JsonProperty("un")]
        public long userNum;

        [JsonProperty("unn")]
        public string userNickname;

        [JsonProperty("cc")]
        public int characterClass;

        [JsonProperty("cg")]
        public CharacterGrade characterGrade;

        [JsonProperty("cpt")]
        public CharacterPurchaseType characterPurchaseType;

        [JsonProperty("cs")]
        public CharacterStatus characterStatus;

        [JsonProperty("acst")]
        public int activeCharacterSkinType;

        [JsonProperty("al2d")]
        public bool activeLive2D;

        [JsonProperty("eex")]
        public int enhanceExp;

        [JsonProperty("lg")]
        public League league;

        [JsonProperty("lb")]
        public int leagueBorder;

        [JsonProperty("psi")]
        public int potentialSkillId;

        [JsonProperty("rpc")]
        public int rankPlayCount;

        [JsonProperty("rwc")]
        public int rankWinCount;

        /// <summary>
        /// Read through MicrosecondEpochConverter.
        /// </summary>
        [JsonProperty("dt"), JsonConverter(typeof(MicrosecondEpochConverter))]
        public DateTime deadTime;

        [JsonProperty("tnrs")]
        public long toNormalRemainSeconds;

        [JsonProperty("clk")]
        public int characterLike;

        [JsonProperty("ptn")]
        public int pattern;

        [JsonProperty("wkn")]
        public int weakness;

        [JsonProperty("itv")]
        public int interview;

        /// <summary>
        /// Null means the server sent no value, which differs from an explicit false.
        /// </summary>
        [JsonProperty("lkc")]
        public bool? likeCompletion;

        [JsonProperty("ptc")]
        public bool? patternCompletion;

        [JsonProperty("wkc")]
        public bool? weeknessCompletion;

        [JsonProperty("itc")]
        public bool? interviewCompletion;

        /// <summary>
        /// Looks up GameDB on every read instead of storing the result.
        /// </summary>
        [JsonIgnore]
        public CharacterClassData CharData
        {
            get { return GameDB.character.Find(characterClass); }
        }

        [JsonIgnore]
        public Texture2D FullTexture
        {
            get { return GameDB.character.GetSkinTexture(activeCharacterSkinType); }
        }

        /// <summary>
        /// Checks characterStatus only; FieldCharacter.IsDead also considers the ability's dead
        /// flag.
        /// </summary>
        public bool IsDead()
        {
            return characterStatus == CharacterStatus.DEAD;
        }
    }
}
