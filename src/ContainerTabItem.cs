/*
 * Tab button with a text label and an optional sprite that can be stretched to its parent's
 * height. Awake binds the children and adds an ArchTweenButton, so it must run before setTab or
 * setParent.
 */
using UnityEngine;
using Valvador;

public class ContainerTabItem : MonoBehaviour {

    private UIWidget widget;
    private UILabel label;
    private UISprite sprite;
    private ArchTweenButton button;

    private void Awake()
    {
        widget = GetComponent<UIWidget>();
        label = GameUtil.Bind<UILabel>(transform, "Label");
        sprite = GameUtil.Bind<UISprite>(transform, "Sprite");

        if (button == null)
        {
            button = gameObject.AddComponent<ArchTweenButton>();
        }
    }

    /// <summary>
    /// The label-only form hides the sprite, and the two-argument form sets the sprite name and
    /// shows it.
    /// </summary>
    public void setTab(string label)
    {
        this.label.text = label;
        
        sprite.gameObject.SetActive(false);
    }

    public void setTab(string label, string sprite)
    {
        this.label.text = label;
        this.sprite.spriteName = sprite;

        this.sprite.gameObject.SetActive(true);
    }

    /// <summary>
    /// 부모 RectTransform을 설정하여 Root 이하의 객체들을 컨트롤한다.
    /// </summary>
    /// <param name="parent"></param>
    /// <returns>setParent를 실행한 객체</returns>
    public ContainerTabItem setParent(Transform parent)
    {
        // Anchors the top edge at +1 and the bottom edge at -1 from the parent, so the widget
        // reaches one unit past the parent at both edges. It returns this so the calls can be
        // chained.
        widget.topAnchor.target = parent;
        widget.topAnchor.absolute = 1;
        widget.bottomAnchor.target = parent;
        widget.bottomAnchor.absolute = -1;
        widget.UpdateAnchors();
        return this;
    }
}
