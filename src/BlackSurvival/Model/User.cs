/*
 * Holds the logged-in player's profile as read from JSON. It adds identity, league, settings and
 * ad-view counters to the currency fields inherited from UserAsset. Three helpers derive values
 * from the stored fields: the active potential skill, the remaining ad views, and the time left
 * until ads recharge.
 */
using System;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class User : UserAsset
    {
        [JsonProperty("un")]
        public long userNum;

        [JsonProperty("nn")]
        public string nickname;

        [JsonProperty("lg")]
        public League league;

        [JsonProperty("lp")]
        public int leaguePoint;

        [JsonProperty("rex")]
        public int researcherExp;

        [JsonProperty("acn")]
        public long activeCharacterNum;

        [JsonProperty("apsi")]
        public int activatedPotentialSkillId;

        [JsonProperty("lw")]
        public string lastword;

        [JsonProperty("ww")]
        public string watchword;

        [JsonProperty("rpm")]
        public bool receivePushMsg;

        [JsonProperty("ta")]
        public bool termsAgree;

        [JsonProperty("bgm")]
        public bool bgm;

        [JsonProperty("sfx")]
        public bool soundEffect;

        [JsonProperty("alc")]
        public string appLanguageCode;

        [JsonProperty("vlc")]
        public string voiceLanguageCode;

        [JsonProperty("tw")]
        public bool todayWin;

        [JsonProperty("thr")]
        public bool todayHighRank;

        [JsonProperty("npa")]
        public bool newPostArrived;

        [JsonProperty("mavc")]
        public int maxAdViewCount;

        [JsonProperty("avc")]
        public int adViewCount;

        [JsonProperty("ard"), JsonConverter(typeof(MicrosecondEpochConverter))]
        public DateTime adRechargeDtm;

        /// <summary>
        /// Looked up in GameDB on every read, not stored. JsonIgnore keeps it out of serialization,
        /// so only activatedPotentialSkillId travels.
        /// </summary>
        [JsonIgnore]
        public SkillData potential
        {
            get { return GameDB.skill.Find(activatedPotentialSkillId); }
        }

        public bool IsCarnivorousLeague()
        {
            return !league.IsHerbivoreLeague();
        }

        /// <summary>
        /// The result is clamped at zero: with a maximum of 5 and 7 views, it returns 0 rather than
        /// -2.
        /// </summary>
        public int GetRemainAdViewCount()
        {
            return Math.Max(0, maxAdViewCount - adViewCount);
        }

        /// <summary>
        /// adRechargeDtm arrives from the converter in local time, so subtracting DateTime.Now is
        /// consistent. A recharge time already passed returns zero, never a negative span.
        /// </summary>
        public TimeSpan AdRechargeTime()
        {
            TimeSpan remain = adRechargeDtm - DateTime.Now;
            if (remain < TimeSpan.Zero)
            {
                return TimeSpan.Zero;
            }

            return remain;
        }
    }
}
