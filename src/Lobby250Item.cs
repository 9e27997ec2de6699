/*
 * Builds and refreshes one card widget that shows a cropped character texture under a masked
 * shader, with top, bottom and add sub-widgets, a fade overlay and an optional colored frame. Each
 * Create method starts with reset, so a pooled card carries nothing over from its last use, and
 * then fills in the texture, the UV crop and the labels. The chainable methods return the card so
 * callers can decorate it after creation. SetOnClickEvent wires the click, and the per-card
 * material built in setRect lives until OnDestroy releases it.
 */
using UnityEngine;

public class Lobby250Item : MonoBehaviour
{
    const string GEM_ICON = "Common_Gem";
    const string GOLD_ICON = "Common_Icon_Gold";

    public GameObject fade;
    public UILabel fadeLabel;
    public UITexture textureObject;
    public UISprite frame_add;
    public LobbyItemTop top;
    public LobbyItemBottom bottom;
    public LobbyItemAdd add;
    public UIButton uiButton;

    UIDragScrollView dragScrollView;

    Shader skin_shader;
    Texture2D maskTex;
    Material mat;

    /// <summary>
    /// Adds a drag-scroll component linked to the nearest parent UIScrollView, plus a collider so
    /// drags on the card reach it; the masked shader and mask texture are fetched once here for
    /// setRect.
    /// </summary>
    void Awake()
    {
        dragScrollView = gameObject.AddComponent<UIDragScrollView>();
        skin_shader = Shader.Find("Unlit/Transparent Masked");
        maskTex = Resources.Load<Texture2D>("Character/256");

        // 스크롤 뷰와 연결
        if (dragScrollView != null)
        {
            dragScrollView.scrollView = NGUITools.FindInParents<UIScrollView>(transform);
            NGUITools.AddWidgetCollider(gameObject);
        }
    }

    public Lobby250Item CreateCharacterCard(string nameLabel, Texture2D tex, int gradeCount, bool own, bool freetrial, bool isLive2D, Rect rect)
    {
        reset();

        setTexture(tex);
        setRect(rect);

        bottom.active(nameLabel, string.Empty);
        top.activeSkin(string.Empty, isLive2D, own).activeLive2D(isLive2D);

        // Grade stars appear only for owned, non-trial cards, and a free trial shows its own badge
        // instead; each LobbyItemAdd setter hides the others first, so at most one shows.
        if (!freetrial && own) { add.setGrade(gradeCount); }
        if (freetrial) { add.setFreetrial(); }
        if (own) { fade.SetActive(false); }
        else { fade.SetActive(true); }

        return this;
    }

    public Lobby250Item CreateCharacterSkinCard(string skinName, Texture2D tex, string price, string priceIcon, Rect rect, bool existLive2D, bool own, Color frameColor)
    {
        reset();

        setTexture(tex);
        setRect(rect);

        top.activeSkin(string.Empty, existLive2D, own).activeLive2D(false);
        // With no icon the price is shown as plain text; with an icon, a price of "0" or empty is
        // replaced by the localized "구매 불가" text and no icon is added.
        if (string.IsNullOrEmpty(priceIcon))
        {
            bottom.active(price, skinName);
        }
        else if (price != "0" && !string.IsNullOrEmpty(price))
        {
            bottom.active(price, skinName).addIcon(priceIcon);
        }
        else
        {
            bottom.active(LocalizationDB.Dynamic("구매 불가"), skinName);
        }
        fade.SetActive(!own);
        AddColorFrame(frameColor);

        return this;
    }

    public Lobby250Item HaveLive2D(bool isLive2D)
    {
        top.activeLive2D(isLive2D);
        return this;
    }

    public Lobby250Item AddTag(int percent)
    {
        top.addTag(string.Format("{0}%", percent));
        return this;
    }

    public Lobby250Item AddDiscount(int discount)
    {
        bottom.modify(discount.ToString());
        return this;
    }

    public Lobby250Item AddColorFrame(Color32 color)
    {
        frame_add.gameObject.SetActive(true);
        frame_add.color = color;
        return this;
    }

    public Lobby250Item HideFrame()
    {
        frame_add.gameObject.SetActive(false);
        return this;
    }

    public Lobby250Item AddFadeText(string text)
    {
        fadeLabel.text = text; return this;
    }

    public Lobby250Item AddDeadMark(long time)
    {
        // Only a positive time shows the mark; the expiry callback hides the fade overlay, but the
        // grayscale set here stays until the next reset.
        if (time > 0)
        {
            fade.SetActive(true);
            add.setDeadMark(time, () => { fade.SetActive(false); });
            setTextureGrayScale(true);
        }
        return this;
    }

    /// <summary>
    /// Reuses or adds a ButtonProperty to carry the option values, then replaces all click handlers
    /// so repeated calls don't stack; the sound handler is added first, so it plays before the
    /// callback, which receives that ButtonProperty.
    /// </summary>
    public Lobby250Item SetOnClickEvent(ArchButtonClickEvent callback, string optionText = null, int optionNumber = 0)
    {
        var buttonProperty = GetComponent<ButtonProperty>();
        if (buttonProperty == null)
        {
            buttonProperty = gameObject.AddComponent<ButtonProperty>();
        }

        buttonProperty.optionNumber = optionNumber;
        buttonProperty.optionText = optionText;

        if (GetComponent<BoxCollider2D>() == null)
        {
            NGUITools.AddWidgetCollider(gameObject);
        }

        uiButton.onClick.Clear();
        uiButton.onClick.Add(new EventDelegate(() =>
        {
            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_POPUP_OPEN);
        }));
        uiButton.onClick.Add(new EventDelegate(() =>
        {
            callback.Invoke(buttonProperty);
        }));

        return this;
    }

    /// <summary>
    /// Acts only when flag is false: the card is faded and the bottom switches to the lock text.
    /// </summary>
    private void SkinShopNeedCharacterCheck(bool flag, string text)
    {
        if (!flag)
        {
            fade.SetActive(true);
            bottom.activeLock(text);
        }
    }

    private void setTexture(Texture2D texture)
    {
        textureObject.mainTexture = texture;
    }

    /// <summary>
    /// The UV rect is copied into shader properties so the mask lines up with the cropped region;
    /// the material is created once per card on the first call and reused, and MarkAsChanged makes
    /// the widget rebuild with it.
    /// </summary>
    private void setRect(Rect rect)
    {
        textureObject.uvRect = rect;

        if (mat == null)
        {
            mat = new Material(skin_shader);
            mat.SetTexture("_Mask", maskTex);
        }

        mat.SetFloat("_UVRectX", textureObject.uvRect.x);
        mat.SetFloat("_UVRectY", textureObject.uvRect.y);
        mat.SetFloat("_UVRectWidth", textureObject.uvRect.width);
        mat.SetFloat("_UVRectHeight", textureObject.uvRect.height);

        textureObject.material = mat;
        textureObject.MarkAsChanged();
    }

    private void setTextureGrayScale(bool gray)
    {
        textureObject.GrayScale(gray);
    }

    /// <summary>
    /// A material made with new Material is not freed along with the object, so the per-card one is
    /// destroyed here.
    /// </summary>
    void OnDestroy()
    {
        if (mat != null)
        {
            Destroy(mat);
            mat = null;
        }
    }


    private void disposeOfTex()
    {
        if (textureObject.mainTexture != null)
        {
            textureObject.mainTexture = null;
        }
    }

    /// <summary>
    /// Returns the card to a blank state: overlay, grayscale, texture, frame, sub-widgets and click
    /// handlers. The UV rect and material are kept.
    /// </summary>
    public void reset()
    {
        fade.SetActive(false);
        fadeLabel.text = string.Empty;
        setTextureGrayScale(false);
        disposeOfTex();
        frame_add.gameObject.SetActive(false);
        top.reset();
        bottom.reset();
        add.reset();
        uiButton.onClick.Clear();
    }
}
