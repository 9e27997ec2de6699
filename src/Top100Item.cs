/*
 * Renders one row of a league ranking list: Awake binds the labels and sprites and fills four
 * parallel colour tables, TryParseColor picks a table entry by rank, and SetColor applies it.
 * SetLeagueTop100Info shows a ranked player, using a rank sprite for the top three and a number
 * label for the rest. SetMyRankInfo shows the local player's row, with placeholder text while
 * league placement is in progress or when IsHerbivoreLeague holds.
 */
using UnityEngine;
using BlackSurvival.Model;

public class Top100Item : MonoBehaviour
{
    UILabel nickname;
    UILabel point;
    UILabel rankNumber;
    UISprite spriteRankNumber;
    UISprite spriteRank;
    UISprite spriteFrame;
    UISprite spriteItem;

    string[] highRankerColor;
    string[] highRankerGradient;
    string[] highRankerBgColor;
    string[] highRankerFrameColor;

    /// <summary>
    /// Ranks 1 to 3, those below this value, get their own colours and rank sprites; it is also the
    /// length of each colour table.
    /// </summary>
    const int standardNormalRank = 4;

    Color defaultColor;
    Color gradientColor = Color.white;
    Color bgColor;
    Color frameColor;

    private void Awake()
    {
        spriteItem = GetComponent<UISprite>();
        nickname = this.transform.Bind<UILabel>("NickNameLabel");
        point = this.transform.Bind<UILabel>("PointLabel");
        rankNumber = this.transform.Bind<UILabel>("RankIcon/RankNumLabel");
        spriteRankNumber = this.transform.Bind<UISprite>("RankIcon/RankNumSprite");
        spriteRank = this.transform.Bind<UISprite>("RankIcon");
        spriteFrame = this.transform.Bind<UISprite>("Frame");

        // Entry 0 holds the default colours, and entries 1 to 3 the colours for ranks 1 to 3.
        highRankerColor = new string[standardNormalRank];
        highRankerGradient = new string[standardNormalRank];
        highRankerBgColor = new string[standardNormalRank];
        highRankerFrameColor = new string[standardNormalRank];

        highRankerColor[0] = "#FFFFFFFF";
        highRankerColor[1] = "#E8DFA4FF";
        highRankerColor[2] = "#E1E8FBFF";
        highRankerColor[3] = "#ECA088FF";

        highRankerGradient[0] = "#8C929BFF";
        highRankerGradient[1] = "#A7661FFF";
        highRankerGradient[2] = "#66697DFF";
        highRankerGradient[3] = "#A3554BFF";

        highRankerBgColor[0] = "#151921FF";
        highRankerBgColor[1] = "#2D2426FF";
        highRankerBgColor[2] = "#2C2C35FF";
        highRankerBgColor[3] = "#28292BFF";

        highRankerFrameColor[0] = "#8C929BFF";
        highRankerFrameColor[1] = "#ECB64AFF";
        highRankerFrameColor[2] = "#979394FF";
        highRankerFrameColor[3] = "#807D80FF";
    }

    public void SetLeagueTop100Info(Ranking ranking, bool isCurrentRanking)
    {
        // Colours are applied first, so every call resets the row's look before the text changes.
        TryParseColor(ranking.rank);
        SetColor(defaultColor, gradientColor, bgColor, frameColor);

        bool isRankNumberSpriteEnabled;

        // 100위권 바깥은 0의 값이 내려옴.
        if (ranking.rank == 0)
        {
            isRankNumberSpriteEnabled = false;
            spriteRank.spriteName = "Lobby_League_Mark_0";
            rankNumber.text = "??";
        }
        else if (ranking.rank < standardNormalRank)
        {
            // Sprite names are built from the rank, so rank 2 uses Lobby_League_Rank_2 and
            // Lobby_League_Mark_2.
            isRankNumberSpriteEnabled = true;
            spriteRankNumber.spriteName = $"Lobby_League_Rank_{ranking.rank}";
            spriteRank.spriteName = $"Lobby_League_Mark_{ranking.rank}";
        }
        else
        {
            isRankNumberSpriteEnabled = false;
            spriteRank.spriteName = "Lobby_League_Mark_0";

            // With isCurrentRanking set, ranks of 4 and above show their number only when the
            // league's integer value is above 35; otherwise they show ??.
            if (isCurrentRanking)
            {
                if ((int)ranking.league > 35)
                {
                    rankNumber.text = ranking.rank.ToString();
                }
                else
                {
                    rankNumber.text = "??";
                }
            }
            else
                rankNumber.text = ranking.rank.ToString();
        }

        // Exactly one of the rank sprite and the number label is enabled.
        spriteRankNumber.enabled = isRankNumberSpriteEnabled;
        rankNumber.enabled = !isRankNumberSpriteEnabled;

        nickname.text = ranking.nickname;
        point.text = ranking.rankPoint.ToString();
    }

    public void SetMyRankInfo(Ranking ranking)
    {
        {
            // Starts from the default palette; the final branch still recolours by rank through
            // SetLeagueTop100Info.
            TryParseColor(0);
            SetColor(defaultColor, gradientColor, bgColor, frameColor);
        }

        // 초식리그 표시 처리
        if (Lobby.inst.lobby.IsAssigningLeague)
        {
            // Placement in progress: placeholder mark, ?? as the rank, and a localized status in
            // place of points.
            spriteRank.spriteName = "Lobby_League_Mark_0";
            {
                nickname.text = ranking.nickname;
                rankNumber.text = "??";

                point.text = LocalizationDB.Dynamic("배치중입니다");
            }

            spriteRankNumber.enabled = false;
        }
        else if (Lobby.inst.user.PlayUser.league.IsHerbivoreLeague())
        {
            // Same placeholder layout, with the localized league text in the point label.
            spriteRank.spriteName = "Lobby_League_Mark_0";
            nickname.text = ranking.nickname;
            rankNumber.text = "??";

            point.text = LocalizationDB.Dynamic("초식 리그");
            spriteRankNumber.enabled = false;
        }
        else
            SetLeagueTop100Info(ranking, true);
    }

    /// <summary>
    /// 랭킹 1~3위의 유저는 HighRanker 유저로 간주해서
    /// 텍스트 색깔을 다르게 해준다.
    /// </summary>
    /// <param name="number">index</param>
    void TryParseColor(int number)
    {
        // Any rank outside 1 to 3, including 0 and negatives, falls back to entry 0: rank 2 uses
        // entry 2, and rank 57 uses entry 0.
        int index = 0;
        if (0 < number && number < standardNormalRank)
            index = number;
        // Results go straight into the colour fields that callers then pass to SetColor; the parse
        // result is not checked.
        ColorUtility.TryParseHtmlString(highRankerColor[index], out defaultColor);
        ColorUtility.TryParseHtmlString(highRankerGradient[index], out gradientColor);
        ColorUtility.TryParseHtmlString(highRankerBgColor[index], out bgColor);
        ColorUtility.TryParseHtmlString(highRankerFrameColor[index], out frameColor);
    }

    void SetColor(Color colorDefault, Color colorGradient, Color bgColor, Color frameColor)
    {
        // Text gets a flat colour plus a bottom gradient colour, while the frame and the row's own
        // sprite get the frame and background colours.
        nickname.color = colorDefault;
        point.color = colorDefault;

        spriteFrame.color = frameColor;
        spriteItem.color = bgColor;

        nickname.gradientBottom = colorGradient;
        point.gradientBottom = colorGradient;
    }
}
