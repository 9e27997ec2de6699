/*
 * Lobby button set up at either guide size or story size. Both paths size the widget and the
 * collider, then share Create to set the label and click callback. DisableButton clears the label
 * and callback before hiding the object.
 */
using UnityEngine;

public class LobbyGiudeButton : MonoBehaviour
{
    readonly Vector2 guide_button_size = new Vector2(330, 72);
    readonly Vector2 story_button_size = new Vector2(410, 102);

    BoxCollider2D col;
    public UIWidget widget;
    public UILabel label;
    public ArchTweenButton button;

    void Awake()
    {
        // Awake must run before either Create method, since both resize this collider.
        col = GetComponent<BoxCollider2D>();
    }

    public void CreateGuideButton(string label, ArchButtonClickEvent callback, ButtonProperty property)
    {
        widget.SetDimensions((int)guide_button_size.x, (int)guide_button_size.y);
        // The collider is 1.5 times the widget size to enlarge the touch area: 330x72 becomes
        // 495x108.
        col.size = guide_button_size * 1.5f;

        Create(label, callback, property);
    }

    public void CreateStoryButton(string label, ArchButtonClickEvent callback, ButtonProperty property)
    {
        col.size = story_button_size * 1.5f;
        widget.SetDimensions((int)story_button_size.x, (int)story_button_size.y);

        Create(label, callback, property);
    }

    void Create(string label, ArchButtonClickEvent callback, ButtonProperty property)
    {
        this.label.text = label;

        // A null callback leaves any previously set click callback in place.
        if (callback != null)
        {
            // The property is captured, so every click passes the same property that was given at
            // creation.
            button.SetClickCallback(new EventDelegate(() => { callback(property); }));
        }
    }

    public void DisableButton()
    {
        reset();

        gameObject.SetActive(false);
    }

    void reset()
    {
        label.text = string.Empty;
        button.SetClickCallback(null);
    }
}
