/*
 * Shows one item icon on the result screen and, on click, moves a shared tooltip next to it and
 * fills it. Init must run before either Set overload, because it binds the icon child that Set
 * writes to.
 */
using UnityEngine;
using BlackSurvival.Model;

public class ResultDetailItem : MonoBehaviour {

    UITexture                  icon;
    ItemData                   data;
    int                        addPoint;
    public Result_Tooltip      tooltip;
    public Transform           parent;
    int                        index;
    /// <summary>
    /// Binds the child named "Icon" and clears the texture, the item, the point delta and the
    /// index.
    /// </summary>
    public void Init()
    {
        icon        = GameUtil.Bind<UITexture>(transform, "Icon");
        icon.mainTexture = null;
        data        = null;
        addPoint    = 0;
        index       = 0;
    }

    /// <summary>
    /// The float delta is truncated toward zero when cast, so 2.9 becomes 2 and -1.5 becomes -1.
    /// This overload leaves index unchanged.
    /// </summary>
    public void Set(ItemData data, float addPoint)
    {
        this.data       = data;
        icon.mainTexture = data.GetIconTexture();
        this.addPoint   = (int)addPoint;
    }

    public void Set(ItemData data, float addPoint, int index)
    {
        this.data          = data;
        icon.mainTexture    = data.GetIconTexture();
        this.addPoint      = (int)addPoint;
        this.index         = index;
    }
    /// <summary>
    /// Clicks with no item do nothing. In the Observer scene, y comes from index, so index 2 gives
    /// -210 + 234 = 24. Otherwise y follows the parent. x is always 400 left of this item.
    /// </summary>
    public void OnClick()
    {
        if (data == null)
        {
            return;
        }
        if (GlobalData.IsLoadedScene(SceneName.Observer))
        {
            tooltip.gameObject.transform.localPosition  = new Vector3(-400 + transform.localPosition.x, (index) * -105 + 234);
        }
        else
        {
            tooltip.gameObject.transform.localPosition = new Vector3(-400 + transform.localPosition.x, parent.localPosition.y);
        }
        tooltip.Show(data, addPoint);
    }
}
