/*
 * Represents one icon in the lobby's bonus event list. UpdateBonus fills the icon and marks it in
 * use, Clear hides it so it can be reused, and a click passes the bonus, the icon and a tooltip
 * position to the stored callback. The order accessors let the list sort its entries.
 */
using UnityEngine;

public class LobbyBonusEventEntry : MonoBehaviour
    , LobbyBonusEventView.IBonusOrder
{
    public UISprite icon;
    public Transform tooltipTrans;
    bool isDirty = false;
    int order;
    System.Action<BonusRewardEvent, GameObject, Vector2> onClickEvent;
    BonusRewardEvent bonus;

    private void Awake()
    {
    }

    public LobbyBonusEventEntry UpdateBonus(BonusRewardEvent bonus, System.Action<BonusRewardEvent, GameObject, Vector2> onClickEvent)
    {
        isDirty = true;
        this.bonus = bonus;
        gameObject.SetActive(true);
        icon.spriteName = bonus.type.GetIconName();
        icon.MakePixelPerfect();
        this.onClickEvent = onClickEvent;
        return this;
    }
    public bool IsDirty()
    {
        return isDirty;
    }

    public void Clear()
    {
        gameObject.SetActive(false);
        isDirty = false;
    }

    public void SetOrder(int order)
    {
        this.order = order;
    }

    public int GetOrder()
    {
        return this.order;
    }

    public void OnClick()
    {
        if (null != onClickEvent)
        {
            // Sums the local offsets of the tooltip anchor, this entry and its parent to express
            // the anchor in the space of the parent's parent; scale and rotation are not applied.
            Vector2 localPosition = new Vector2(tooltipTrans.localPosition.x + transform.localPosition.x + gameObject.transform.parent.localPosition.x,
                                                tooltipTrans.localPosition.y + transform.localPosition.y + gameObject.transform.parent.localPosition.y);
            onClickEvent(bonus, icon.gameObject, localPosition);
        }
    }

    public bool IsExpired()
    {
        // A bonus must have been assigned by UpdateBonus before this is called.
        return bonus.IsExpired();
    }
}
