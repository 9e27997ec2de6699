/*
 * Chooses the mail-list type label and the button text for each mail type.
 */
namespace BlackSurvival.Model
{
    public static class MailTypeExtension
    {
        public static string GetMailTypeLabel(this MailType mailType)
        {
            // REWARD uses the Reward entry and both notice types share the GM entry; other types
            // get an empty label.
            switch (mailType)
            {
                case MailType.REWARD:
                    return LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Mail, "Reward");
                case MailType.PATCH_NOTICE:
                case MailType.ETC_NOTICE:
                    return LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.Mail, "GM");
            }

            return string.Empty;
        }

        public static string GetMailTypeButtonLabel(this MailType mailType)
        {
            // Only PATCH_NOTICE gets the detail-view label; every other type, including unlisted
            // ones, gets the confirm label.
            switch (mailType)
            {
                case MailType.PATCH_NOTICE:
                    return LocalizationDB.Dynamic("상세보기");//상세보기
            }
            return LocalizationDB.Dynamic("확인");//확인
        }
    }
}
