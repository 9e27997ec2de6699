/*
 * Maps the tutorial and practice act types to localized names, descriptions, titles and subtitles.
 * Every other act type yields an empty string.
 */
using BlackSurvival.Model;

namespace BlackSurvival.Model
{
    public static class ActTypeExtension
    {
        public static string GetName(this ActType type)
        {
            switch (type)
            {
                case ActType.TUTORIAL: return LocalizationDB.Dynamic("튜토리얼");
                case ActType.PRACTICE: return LocalizationDB.Dynamic("상급훈련");
            }

            return string.Empty;
        }

        public static string GetDesc(this ActType type)
        {
            switch (type)
            {
                case ActType.TUTORIAL:
                    // The keys hold a literal backslash followed by n, not a newline, so they must
                    // match the localization entries character for character.
                    return LocalizationDB.Dynamic("기초적인 게임\\n플레이 방법에 대해\\n설명 드려요.");
                case ActType.PRACTICE:
                    return LocalizationDB.Dynamic("먼저 PvP대전을\\n충분히 경험하고\\n더 어려운 특수\\n훈련을 진행해보세요.");
            }

            return string.Empty;
        }

        public static string GetTitle(this ActType type)
        {
            switch (type)
            {
                case ActType.TUTORIAL: return LocalizationDB.Dynamic("튜토리얼을 해볼까?");
                case ActType.PRACTICE: return LocalizationDB.Dynamic("상급훈련을 해볼까?");
            }

            return string.Empty;
        }

        public static string GetSubTitle(this ActType type, string text)
        {
            switch (type)
            {
                // StringFormat receives the key together with text, which fills the {0} slot.
                case ActType.TUTORIAL: return LocalizationDB.StringFormat("튜토리얼\\n{0}장", text);
                case ActType.PRACTICE: return LocalizationDB.StringFormat("상급훈련\\n{0}장", text);
            }

            return string.Empty;
        }
    }
}
