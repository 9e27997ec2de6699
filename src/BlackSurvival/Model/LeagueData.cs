/*
 * Maps leagues to icon sprite names, localized names, gold reward shares, promotion targets and
 * matchmaking difficulties. LeagueTypeDetail names a whole animal tier, while League adds a rank
 * digit to that name, for example RABBIT3. Several methods compare League values numerically and
 * rely on each tier running from 5 up to 1, with later animals higher, as the ranges in
 * GetDifficulty show. TopLeague is the shared cap read by IsTopLeague and NextLeague.
 */
namespace BlackSurvival.Model
{
    using System.Text;

    public static class LeagueTypeDetailExtension
    {
        /// <summary>
        /// Returns one sprite name per animal tier, the same names League.GetIconName uses for each
        /// tier's five ranks; NONE gets the placement icon and unlisted values get an empty string.
        /// </summary>
        public static string GetIconName(this LeagueTypeDetail league)
        {
            switch (league)
            {
                case LeagueTypeDetail.NONE:
                    return "Common_Main_League_Loading_Result_Icon_Placement";
                case LeagueTypeDetail.MOUSE:
                    return "Common_Main_League_Loading_Result_Icon_mouse";
                case LeagueTypeDetail.RABBIT:
                    return "Common_Main_League_Loading_Result_Icon_rabbit";
                case LeagueTypeDetail.HORSE:
                    return "Common_Main_League_Loading_Result_Icon_holse";
                case LeagueTypeDetail.BUFFALO:
                    return "Common_Main_League_Loading_Result_Icon_cow";
                case LeagueTypeDetail.ELEPHANT:
                    return "Common_Main_League_Loading_Result_Icon_elipent";
                case LeagueTypeDetail.FOX:
                    return "Common_Main_League_Loading_Result_Icon_fox";
                case LeagueTypeDetail.WOLF:
                    return "Common_Main_League_Loading_Result_Icon_wolf";
                case LeagueTypeDetail.LION:
                    return "Common_Main_League_Loading_Result_Icon_lion";
                case LeagueTypeDetail.BEAR:
                    return "Common_Main_League_Loading_Result_Icon_bear";
                case LeagueTypeDetail.DRAGON:
                    return "Common_Main_League_Loading_Result_Icon_dragon";
            }

            return string.Empty;
        }
        public static string GetLocalizationName(this LeagueTypeDetail league)
        {
            // NONE returns the literal text NONE without any lookup; every other value is looked
            // up by its enum name in the Lobby_LUI League table.
            if (league == LeagueTypeDetail.NONE)
            {
                return "NONE";
            }

            return LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.League, league.ToString());
        }
    }

    public static class LeagueExtension
    {
        /// <summary>
        /// This is a writable static, so changing it moves both the top-league check and the
        /// NextLeague cap.
        /// </summary>
        public static League TopLeague = League.DRAGON1;

        public static bool IsTopLeague(this League league)
        {
            return league == TopLeague;
        }

        public static bool IsHerbivoreLeague(this League league)
        {
            // True for every value up to and including ELEPHANT1, so all MOUSE, RABBIT, HORSE,
            // BUFFALO and ELEPHANT ranks qualify.
            return league <= League.ELEPHANT1;
        }

        public static int RewardGoldPercent(this League league)
        {
            // Leagues above ELEPHANT1 receive the full 100 percent; the rest get 4 percent per
            // step of the underlying value, minus 4.
            if (league > League.ELEPHANT1)
                return 100;

            // Example: a value of 6 gives 6*4-4 = 20; values of 1 or less give zero or less and
            // are clamped to 0.
            int resultPercent = ((int)league) * 4 - 4;
            if (resultPercent < 0)
                resultPercent = 0;

            return resultPercent;
        }

        public static string ToLeagueGroup(this League league)
        {
            string name = league.ToString();

            // Names of one character are returned unchanged rather than reduced to an empty
            // string.
            if (name.Length <= 1)
            {
                return name;
            }

            // Drops the final rank digit, so RABBIT3 becomes RABBIT. NONE would become NON; both
            // localization helpers return early for NONE.
            return name.Remove(name.Length - 1);
        }

        public static League NextLeague(this League league)
        {
            // Steps the underlying value up by one and caps it at TopLeague, so DRAGON1 stays
            // DRAGON1, and a value already past the cap is pulled back to TopLeague.
            int leagueLevel = (int)league + 1;
            if (leagueLevel > (int)LeagueExtension.TopLeague)
                leagueLevel = (int)LeagueExtension.TopLeague;

            return (League)(leagueLevel);
        }

        public static string GetIconName(this League league)
        {
            // Groups the five ranks of each animal onto one icon; NONE gets the placement icon.
            switch (league)
            {
                case League.NONE:
                    return "Common_Main_League_Loading_Result_Icon_Placement";

                case League.MOUSE5:
                case League.MOUSE4:
                case League.MOUSE3:
                case League.MOUSE2:
                case League.MOUSE1:
                    return "Common_Main_League_Loading_Result_Icon_mouse";

                case League.RABBIT5:
                case League.RABBIT4:
                case League.RABBIT3:
                case League.RABBIT2:
                case League.RABBIT1:
                    return "Common_Main_League_Loading_Result_Icon_rabbit";

                case League.HORSE5:
                case League.HORSE4:
                case League.HORSE3:
                case League.HORSE2:
                case League.HORSE1:
                    return "Common_Main_League_Loading_Result_Icon_holse";

                case League.BUFFALO5:
                case League.BUFFALO4:
                case League.BUFFALO3:
                case League.BUFFALO2:
                case League.BUFFALO1:
                    return "Common_Main_League_Loading_Result_Icon_cow";

                case League.ELEPHANT5:
                case League.ELEPHANT4:
                case League.ELEPHANT3:
                case League.ELEPHANT2:
                case League.ELEPHANT1:
                    return "Common_Main_League_Loading_Result_Icon_elipent";

                case League.FOX5:
                case League.FOX4:
                case League.FOX3:
                case League.FOX2:
                case League.FOX1:
                    return "Common_Main_League_Loading_Result_Icon_fox";

                case League.WOLF5:
                case League.WOLF4:
                case League.WOLF3:
                case League.WOLF2:
                case League.WOLF1:
                    return "Common_Main_League_Loading_Result_Icon_wolf";

                case League.LION5:
                case League.LION4:
                case League.LION3:
                case League.LION2:
                case League.LION1:
                    return "Common_Main_League_Loading_Result_Icon_lion";

                case League.BEAR5:
                case League.BEAR4:
                case League.BEAR3:
                case League.BEAR2:
                case League.BEAR1:
                    return "Common_Main_League_Loading_Result_Icon_bear";

                case League.DRAGON5:
                case League.DRAGON4:
                case League.DRAGON3:
                case League.DRAGON2:
                case League.DRAGON1:
                    return "Common_Main_League_Loading_Result_Icon_dragon";
            }

            return string.Empty;
        }

        public static string GetLocalizationName(this League league)
        {
            if (league == League.NONE)
            {
                return "NONE";
            }

            // Appends the last character of the enum name to the localized tier name, e.g. WOLF2
            // gives the localized WOLF entry followed by 2.
            StringBuilder sb = new StringBuilder();
            sb.Append(LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.League, league.ToLeagueGroup()));
            string name = league.ToString();
            sb.Append(name[name.Length - 1]);

            return sb.ToString();
        }

        /// <summary>
        /// 리그에 따른 난이도 반환.
        /// 
        /// 일단 리그 1,2개의 난이도 제공.
        /// </summary>
        public static NormalMatchingMode[] GetDifficulty(this League league)
        {
            // One of the branches below always replaces this empty array, so callers get one or
            // two modes and never zero.
            NormalMatchingMode[] arrDifficulty = new NormalMatchingMode[0];

            int currentLeague = (int)league;
            // Branches are tested in order, so each later range only sees values above the earlier
            // ones: MOUSE5 and MOUSE4 get Normal1, and MOUSE3 to MOUSE1 get Normal2.
            if (currentLeague <= (int)League.MOUSE4)
            {
                arrDifficulty = new NormalMatchingMode[1];
                arrDifficulty[0] = NormalMatchingMode.Normal1;
            }
            else if(currentLeague <= (int)League.MOUSE1)
            {
                arrDifficulty = new NormalMatchingMode[1];
                arrDifficulty[0] = NormalMatchingMode.Normal2;
            }
            else if(currentLeague >= (int)League.RABBIT5 && currentLeague <= (int)League.RABBIT1)
            {
                // RABBIT ranks get Normal2 and Normal3, HORSE and BUFFALO get Normal3 and Normal4,
                // and ELEPHANT and FOX get Normal4 and Normal5.
                arrDifficulty = new NormalMatchingMode[2];
                arrDifficulty[0] = NormalMatchingMode.Normal2;
                arrDifficulty[1] = NormalMatchingMode.Normal3;
            }
            else if (currentLeague >= (int)League.HORSE5 && currentLeague <= (int)League.BUFFALO1)
            {
                arrDifficulty = new NormalMatchingMode[2];
                arrDifficulty[0] = NormalMatchingMode.Normal3;
                arrDifficulty[1] = NormalMatchingMode.Normal4;
            }
            else if (currentLeague >= (int)League.ELEPHANT5 && currentLeague <= (int)League.FOX1)
            {
                arrDifficulty = new NormalMatchingMode[2];
                arrDifficulty[0] = NormalMatchingMode.Normal4;
                arrDifficulty[1] = NormalMatchingMode.Normal5;
            }
            else
            {
                // WOLF and above, and any value outside the earlier ranges, get Normal5 alone.
                arrDifficulty = new NormalMatchingMode[1];
                arrDifficulty[0] = NormalMatchingMode.Normal5;
            }

            return arrDifficulty;
        }
    }
}
