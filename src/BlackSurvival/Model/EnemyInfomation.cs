/*
 * Describes another player as last seen in battle, read from short JSON keys. The encounter time
 * is converted from microseconds since the epoch. Besides raw state, it derives display values
 * from that state: it looks up skill and skin data in GameDB and picks sprite names by fixed
 * thresholds and formats. AllEnemyInfomation stores these objects by nickname and flips their Dead
 * and mute flags in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;


namespace BlackSurvival.Model
{
    public class EnemyInfomation
    {
        /// <summary>
        /// 마지막으로 마주친 시간
        /// </summary>
        [JsonProperty("lea")]
        [JsonConverter(typeof(MicrosecondEpochConverter))]
        public DateTime lastEncounteredAt;
        /// <summary>
        /// 마지막으로 마주친 지역
        /// </summary>
        [JsonProperty("lef")]
        public int lastEncounteredFieldType;
		/// <summary>
		/// 활성화 중인 캐릭터 스킨 타입 
		/// </summary>
		[JsonProperty("ast")]
		public int activeCharacterSkinType;
		/// <summary>
		/// 닉네임
		/// </summary>
		[JsonProperty("unn")]
        public string userNickname;
        /// <summary>
        /// 부위별 부상 타입
        /// </summary>
        /// <value>Empty || List&lt;WoundType&gt;</value>
        [JsonProperty("wtp")]
        public List<WoundType> woundedTypes;
        /// <summary>
        /// 자유 유언
        /// </summary>
        [JsonProperty("lwd")]
        public string userLastword;
        /// <summary>
        /// 자유 이름(호칭)
        /// </summary>
        [JsonProperty("wwd")]
        public string userWatchword;
		/// <summary>
		/// 장착 아이템 목록 
		/// </summary>
		[JsonProperty("eqp")]
		public Equipments equipments;
        /// <summary>
        /// 캐릭터 처치 횟수
        /// </summary>
        [JsonProperty("ckc")]
        public int characterKillCount;
        /// <summary>
        /// Set by AllEnemyInfomation.SetEnemyDie. Dead entries are left out of that class's field
        /// counts and field lists.
        /// </summary>
        [JsonProperty("ded")]
        public bool Dead;
        /// <summary>
        /// 현재 파밍 지역의 캐릭터 레벨
        /// </summary>
        [JsonProperty("lvl")]
        public int FieldCharacterLevel;
        /// <summary>
        /// 관측 경과 시간
        /// </summary>
        [JsonProperty("ees")]
        public int EncounterElapsedSec;
        /// <summary>
        /// 내가 해당 유저의 이펙트와 대사를 원하지 않음
        /// </summary>
        [JsonProperty("sil")]
        public bool mute;
		/// <summary>
		/// 잠재 이펙트 이미지 
		/// </summary>
		[JsonProperty("ptc")]
		public int potentialCode;

        [JsonProperty("hea")]
        public float health;

        [JsonProperty("sht")]
        public float signedHealth;

        [JsonProperty("mha")]
        public float maxHealth;
        /// <summary>
        /// 숙련도 등급 레벨링용
        /// </summary>
        [JsonProperty("wpt")]
        public int weaponType;
        /// <summary>
        /// 숙련도 등급 이미지
        /// </summary>
        [JsonProperty("wfm")]
        public float familiarity;

        [JsonProperty("ai")]
        public bool isAi;

        [JsonProperty("l2d")]
        public bool activeLive2D;

        /// <summary>
        /// mute starts false, so JSON without the sil key leaves the user unmuted.
        /// </summary>
        public EnemyInfomation()
        {
            mute = false;
        }

        public string GetPotentialSprite()
        {
            // Returns an empty string when the lookup yields nothing or something that is not a
            // SkillData, since the as cast turns that into null.
            var skill = GameDB.skill.Find(potentialCode) as SkillData;
            return skill == null ? string.Empty : skill.GetIconSprite();
        }

        public int GetLastTime()
        {
            // Dead entries always report 7200, whatever the elapsed seconds. Otherwise the elapsed
            // seconds come back unchanged, and the zero branch returns that same value.
            if (Dead)
                return 7200;
            return EncounterElapsedSec == 0 ? 0 : EncounterElapsedSec;
        }
        
        public int GetWeaponItem()
        {
            // equipments must be non-null. The weapon lookup runs twice, once to test for an item
            // and once to read its code, and 0 means no weapon.
            if (equipments.GetEquipItem(ItemType.WEAPON) == null)
                return 0;

            return equipments.GetEquipItem(ItemType.WEAPON).item;
        }

		    public string GetNameColor()
        {
            return "FEE3AC";
        }

		public string GetCircleSpriteName()
		{
			// The skin type is zero-padded to five digits, so skin 12 gives
			// Fx_Event_Attack_Char_00012.
			return string.Format("Fx_Event_Attack_Char_{0:00000}", this.activeCharacterSkinType);
		}

		public string GetFamiliarityGradeIcon()
        {
            // Thresholds are tested from the top down, so 150 yields grade 03 and anything under
            // 90, negatives included, yields grade 00.
            if (familiarity >= 180)
                return "Ingame_Status_Mastery_04";
            else if (familiarity >= 140)
                return "Ingame_Status_Mastery_03";
            else if (familiarity >= 110)
                return "Ingame_Status_Mastery_02";
            else if (familiarity >= 90)
                return "Ingame_Status_Mastery_01";
            else
                return "Ingame_Status_Mastery_00";
        }

		public Texture2D GetTexture()
		{
			return GameDB.character.GetSkinTexture(this.activeCharacterSkinType);
		}
    }
}
