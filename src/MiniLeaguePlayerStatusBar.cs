/*
 * Header row naming one mini league status, pooled like the player rows: UpdateStatus fills its
 * text and background color from the status and marks it in use, and Clear frees and hides it.
 */
using UnityEngine;

public class MiniLeaguePlayerStatusBar : MonoBehaviour, MiniLeaguePlayerList.IMiniLeagueOrder
{
    public UISprite bg;
    public UILabel desc;

    private bool isDirty = false;
    private int order = 0;
    private MiniLeagueStatus miniLeagueStatus;

    void Awake()
    {
    }

    public MiniLeaguePlayerStatusBar UpdateStatus(MiniLeagueStatus status)
    {
        this.isDirty = true;
        this.miniLeagueStatus = status;

        desc.text = status.GetName();

        Color tryParseColor;
        ColorUtility.TryParseHtmlString(status.GetColor(), out tryParseColor);
        bg.color = tryParseColor;
        gameObject.SetActive(true);

        // Returned so the list can chain SetOrder.
        return this;
    }

    public void Clear()
    {
        this.miniLeagueStatus = global::MiniLeagueStatus.NONE;
        this.isDirty = false;
        this.order = 0;
        gameObject.SetActive(false);
    }

    public void SetOrder(int order) { this.order = order; }
    public int GetOrder() { return order; }
    public bool IsDirty() { return isDirty; }
}
