/*
 * Lays out a currency icon to the left of a price label and centers the pair on this object. Each
 * setter binds the children on first use and repositions them after the change, so setting
 * iconName and price in either order gives the same layout.
 */
using UnityEngine;

public class PriceLabel : MonoBehaviour
{
    private UISprite icon;

    private UILabel label;

    public string price
    {
        set
        {
            Init();
            label.text = value;
            UpdatePosition();
        }
    }

    public string iconName
    {
        set
        {
            Init();
            icon.spriteName = value;
            UpdatePosition();
        }
    }

    private void Init()
    {
        if (icon == null)
        {
            icon = base.transform.Bind<UISprite>("Icon");
        }

        if (label == null)
        {
            label = base.transform.Bind<UILabel>("Label");
        }
    }

    /// <summary>
    /// The icon's center is placed half its width plus 10 units left of the label's left edge; with
    /// the label centered at 0 with extents 30 and an icon 40 wide, the icon goes to x = -60.
    /// Subtracting the combined bounds center then centers both on this object.
    /// </summary>
    private void UpdatePosition()
    {
        label.transform.localPosition = new Vector3(0f, 0f, 0f);
        Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(label.transform);
        icon.transform.localPosition = new Vector3(bounds.center.x - bounds.extents.x + (0f - (float)icon.width) * 0.5f - 10f, 0f, 0f);
        Bounds totalBounds = NGUIMath.CalculateRelativeWidgetBounds(base.transform);
        icon.transform.localPosition -= totalBounds.center;
        label.transform.localPosition -= totalBounds.center;
    }
}
