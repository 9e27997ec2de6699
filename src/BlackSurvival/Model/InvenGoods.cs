/*
 * Models an owned inventory good on top of Goods. It adds an id, an owner, activation state and an
 * expiry time. isExpired shifts the expiry by a time-zone offset and compares it with UTC now.
 * GetAmountText uses that check to pick between status text, a remaining-time countdown and the
 * base amount format. isShowedInInven and isAvailableChange filter by goods type.
 */
using System;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class InvenGoods : Goods
    {
        [JsonProperty("n")]
        public readonly long num;

        [JsonProperty("un")]
        public readonly long userNum;

        [JsonProperty("ia")]
        public bool isActivated;

        /// <summary>
        /// The expiry is parsed from an epoch value by MicrosecondEpochConverter.
        /// </summary>
        [JsonProperty("ed"), JsonConverter(typeof(MicrosecondEpochConverter))]
        public readonly DateTime expireDtm;

        public InvenGoods()
        {
        }

        /// <summary>
        /// Builds a local item for the current lobby user. It requires Lobby.inst.user.PlayUser to
        /// be set, and its expiry starts at the local current time.
        /// </summary>
        public InvenGoods(GoodsType goodsType, string subType, int amount) : base(goodsType, subType, amount)
        {
            this.userNum = Lobby.inst.user.PlayUser.userNum;
            this.expireDtm = DateTime.Now;
        }

        public DateTime getExpireDtmAsUTC()
        {
            // Adds ApiConstants.GetTimeZoneOffsetHour to the stored time so the result can be
            // compared with DateTime.UtcNow.
            return this.expireDtm.AddHours(ApiConstants.GetTimeZoneOffsetHour());
        }

        public bool isExpired()
        {
            // Only PERIOD_DAYS goods can expire. A remainder of exactly zero seconds already
            // counts as expired.
            return goodsType.GetAmountType() == AmountType.PERIOD_DAYS &&
                   (getExpireDtmAsUTC() - DateTime.UtcNow).TotalSeconds <= 0;
        }

        public bool isShowedInInven()
        {
            switch (goodsType)
            {
                case GoodsType.LIVE2D_SKIN_TICKET:
                case GoodsType.POTENTIAL_SKILL:
                case GoodsType.BOOSTER:
                case GoodsType.BOOSTER_DURATION:
                case GoodsType.SUPPLY_BOX:
                case GoodsType.MEMBERSHIP:
                case GoodsType.TICKET:
                case GoodsType.INSTANT:
                case GoodsType.ANNOUNCE:
                case GoodsType.LANTERN:
                    return true;
                default:
                    return false;
            }
        }

        public bool isAvailableChange()
        {
            return goodsType == GoodsType.ANNOUNCE || goodsType == GoodsType.LANTERN;
        }

        public string GetAmountText()
        {
            if (goodsType.GetAmountType() == AmountType.PERSIST)
            {
                // PERSIST goods show an "applied" label while active and an empty string
                // otherwise.
                return isActivated ? LocalizationDB.Dynamic("적용중") : string.Empty;
            }

            if (goodsType.GetAmountType() == AmountType.PERIOD_DAYS)
            {
                if (isExpired())
                {
                    return LocalizationDB.Dynamic("만료");
                }

                // The remaining time here is measured from the raw expireDtm against local
                // DateTime.Now, not against the shifted UTC time used by isExpired.
                TimeSpan expireTime = expireDtm.Subtract(DateTime.Now);
                // With 1 day 5 hours 30 minutes left, Days is 1 and the text shows 1 and 5. With 2
                // hours 15 minutes left, Days is 0 and the text shows 2 and 15.
                if (expireTime.Days > 0)
                {
                    return LocalizationDB.StringFormat("{0}일 {1}시간 남음", expireTime.Days, expireTime.Hours);
                }
                else if (expireTime.TotalMilliseconds > 0)
                {
                    return LocalizationDB.StringFormat("{0}시간 {1}분 남음", expireTime.Hours, expireTime.Minutes);
                }

                // Reached only when isExpired is false but the local remaining time is zero or
                // less.
                return LocalizationDB.Dynamic("무기한");
            }

            // Other amount types print the numeric amount through the format string from the base
            // class.
            return string.Format(GetAmountFmt(), amount);
        }

        public bool IsHaveGoods(string subType)
        {
            // Requires both an exact subtype match and a positive amount, so an owned entry with
            // amount 0 counts as not held.
            if (this.subType == subType && this.amount > 0)
            {
                return true;
            }

            return false;
        }

    }
}
