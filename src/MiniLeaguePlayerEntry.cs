/*
 * One ranking row in the mini league table, pooled by MiniLeaguePlayerList. UpdateEnty marks the
 * row in use, picks a color set from the rank, shows sprite marks for ranks below 4 and a plain
 * number otherwise, and returns itself so the caller can chain SetOrder. Clear returns the row to
 * the pool by resetting it and hiding the GameObject.
 */
using UnityEngine;

public class MiniLeaguePlayerEntry : MonoBehaviour, MiniLeaguePlayerList.IMiniLeagueOrder
{
    public UILabel nickname, point, rankNumber;
    public UISprite spriteRankNumber, spriteRank, spriteFrame, spriteItem;

    private MiniLeagueEntry entry = null;
    /// <summary>
    /// True while the row holds an entry; the list reuses only rows where this is false.
    /// </summary>
    private bool isDirty = false;
    private int order = 0;

    /// <summary>
    /// Ranks below this value get the top-three sprites.
    /// </summary>
    private const int standardNormalRank = 4;

    /// <summary>
    /// Parallel tables of HTML color strings: index 0 for ordinary ranks, 1 to 3 for the top three;
    /// filled in Awake, so UpdateEnty must not run before Awake.
    /// </summary>
    private string[] highRankerColor, highRankerGradient, highRankerBgColor, highRankerFrameColor;
    private Color myColor;
    private string myColorString = "#77caff";

    private Color defaultColor;
    private Color gradientColor = Color.white;
    private Color bgColor;
    private Color frameColor;

    void Awake()
    {
        highRankerColor = new string[4];
        highRankerGradient = new string[4];
        highRankerBgColor = new string[4];
        highRankerFrameColor = new string[4];

        // NonHighRanker
        highRankerColor[0] = "#FFFFFFFF";
        highRankerGradient[0] = "#8C929BFF";
        highRankerBgColor[0] = "#151921FF";
        highRankerFrameColor[0] = "#8C929BFF";

        // 1st
        highRankerColor[1] = "#E8DFA4FF";
        highRankerGradient[1] = "#A7661FFF";
        highRankerBgColor[1] = "#2D2426FF";
        highRankerFrameColor[1] = "#ECB64AFF";

        // 2nd
        highRankerColor[2] = "#E1E8FBFF";
        highRankerGradient[2] = "#66697DFF";
        highRankerBgColor[2] = "#2C2C35FF";
        highRankerFrameColor[2] = "#979394FF";

        // 3rd
        highRankerColor[3] = "#ECA088FF";
        highRankerGradient[3] = "#A3554BFF";
        highRankerBgColor[3] = "#28292BFF";
        highRankerFrameColor[3] = "#807D80FF";

        ColorUtility.TryParseHtmlString(myColorString, out myColor);
    }

    public MiniLeaguePlayerEntry UpdateEnty(bool isMyRank, MiniLeagueEntry player)
    {
        this.isDirty = true;
        this.entry = player;

        gameObject.SetActive(true);

        TryParseColor(isMyRank, player.rank);
        SetColor(defaultColor, gradientColor, bgColor, frameColor);

        bool isHighRanker;
        // Example: rank 2 uses sprites Lobby_League_Rank_2 and Lobby_League_Mark_2 with the number
        // label hidden; rank 5 shows the text "5" with the _0 mark.
        if (player.rank < standardNormalRank)
        {
            isHighRanker = true;
            spriteRankNumber.spriteName = string.Format("Lobby_League_Rank_{0}", player.rank);
            spriteRank.spriteName = string.Format("Lobby_League_Mark_{0}", player.rank);
        }
        else
        {
            spriteRank.spriteName = string.Format("Lobby_League_Mark_0");
            isHighRanker = false;
            rankNumber.text = player.rank.ToString();
        }

        spriteRankNumber.enabled = isHighRanker;
        rankNumber.enabled = !isHighRanker;
        nickname.text = player.nickname;
        point.text = string.Format("{0} : {1}", LocalizationDB.Dynamic("실험포인트"), player.point.ToString());

        // Runs after SetColor, so the point label ends in myColor or white rather than the rank
        // color.
        if (isMyRank)
        {
            point.color = myColor;
        }
        else
        {
            point.color = Color.white;
        }

        return this;
    }

    /// <summary>
    /// Rank 1 to 3 uses its own color index and any other rank uses 0, so rank 2 picks index 2
    /// while rank 7 or 0 picks 0; the player's own row swaps only the frame color for myColor.
    /// </summary>
    void TryParseColor(bool sMyRank, int number)
    {
        int numberIndex = 0;
        if (number > 0 && number < standardNormalRank)
        {
            numberIndex = number;
        }

        ColorUtility.TryParseHtmlString(highRankerColor[numberIndex], out defaultColor);
        ColorUtility.TryParseHtmlString(highRankerGradient[numberIndex], out gradientColor);
        ColorUtility.TryParseHtmlString(highRankerBgColor[numberIndex], out bgColor);
        if (sMyRank)
        {
            ColorUtility.TryParseHtmlString(myColorString, out frameColor);
        }
        else
        {
            ColorUtility.TryParseHtmlString(highRankerFrameColor[numberIndex], out frameColor);
        }
    }

    /// <summary>
    /// Name and point share the text color and gradient bottom; the frame sprite takes the frame
    /// color and the item sprite the background color.
    /// </summary>
    void SetColor(Color colorDefault, Color colorGradient, Color bgColor, Color frameColor)
    {
        nickname.color = colorDefault;
        point.color = colorDefault;
        spriteFrame.color = frameColor;
        spriteItem.color = bgColor;
        nickname.gradientBottom = colorGradient;
        point.gradientBottom = colorGradient;
    }

    /// <summary>
    /// Frees the row for reuse; the next UpdateEnty sets everything it shows again.
    /// </summary>
    public void Clear()
    {
        this.isDirty = false;
        this.entry = null;
        this.order = 0;

        gameObject.SetActive(false);
    }

    public void SetOrder(int order) { this.order = order; }
    public int GetOrder() { return order; }
    public bool IsDirty() { return isDirty; }
}
