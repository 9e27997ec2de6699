/*
 * Summary of one finished battle as deserialized from short JSON keys: game mode, time, rank among
 * the players, the character's final ability and equipment, the killer, and kill and damage
 * totals. Equipment slots and inventory hold integer item codes, and battleDtm is read through
 * MicrosecondEpochConverter.
 */
using System;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class BattleHistory
    {
        [JsonProperty("gm")]
        public int gameMode;

        [JsonProperty("bd"), JsonConverter(typeof(MicrosecondEpochConverter))]
        public DateTime battleDtm;

        [JsonProperty("pts")]
        public double playTimeSeconds;

        [JsonProperty("rnk")]
        public int rank;

        [JsonProperty("pls")]
        public int players;

        [JsonProperty("cst")]
        public int characterSkinType;

        [JsonProperty("clv")]
        public int characterLevel;

        [JsonProperty("cab")]
        public CharacterAbility characterAbility;

        [JsonProperty("psk")]
        public int potentialSkill;

        [JsonProperty("wpn")]
        public int weapon;

        [JsonProperty("hd")]
        public int head;

        [JsonProperty("arm")]
        public int arm;

        [JsonProperty("cht")]
        public int chest;

        [JsonProperty("leg")]
        public int leg;

        [JsonProperty("trk")]
        public int trinket;

        /// <summary>
        /// Left null when the key is absent from the JSON.
        /// </summary>
        [JsonProperty("inv")]
        public int[] inventoryItems;

        [JsonProperty("knn")]
        public string killerNickname;

        [JsonProperty("kut")]
        public UnitType killerUnitType;

        [JsonProperty("pk")]
        public int playerKill;

        [JsonProperty("mk")]
        public int monsterKill;

        [JsonProperty("phd")]
        public float playerHitDamage;

        [JsonProperty("mhd")]
        public float monsterHitDamage;
    }
}
