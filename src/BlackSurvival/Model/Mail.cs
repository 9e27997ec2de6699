/*
 * A mailbox message from the server: type, status, texts, optional attachment, and creation and
 * expiry times read through MicrosecondEpochConverter. SetMailNoticeType can reclassify REWARD
 * mail once it has been loaded.
 */
using System;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
    public class Mail
    {
        [JsonProperty("mn")]
        public long mailNum;

        [JsonProperty("tp")]
        public MailType type;

        [JsonProperty("stt")]
        public MailStatus status;

        [JsonProperty("tt")]
        public string title;

        [JsonProperty("stl")]
        public string subTitle;

        [JsonProperty("ctt")]
        public string content;

        [JsonProperty("pid")]
        public string publishId;

        [JsonProperty("att")]
        public MailAttachment attachment;

        [JsonProperty("cd"), JsonConverter(typeof(MicrosecondEpochConverter))]
        public DateTime createDtm;

        [JsonProperty("ed"), JsonConverter(typeof(MicrosecondEpochConverter))]
        public DateTime expireDtm;

        /// <summary>
        /// Only REWARD mail changes: with a publishId it becomes PATCH_NOTICE, even when it has an
        /// attachment; otherwise mail without an attachment becomes ETC_NOTICE, and mail with one
        /// stays REWARD.
        /// </summary>
        public void SetMailNoticeType()
        {
            if (type != MailType.REWARD)
            {
                return;
            }

            if (!string.IsNullOrEmpty(publishId))
            {
                type = MailType.PATCH_NOTICE;
            }
            else if (attachment == null)
            {
                type = MailType.ETC_NOTICE;
            }
        }
    }
}
