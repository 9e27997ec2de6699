/*
 * Draws a product or character image inside this widget through one child UISprite or UITexture,
 * with only one of them enabled after a Set call. Init finds or creates both children, and
 * SetSprite and SetTexture switch between them. Each switch copies this widget's depth and size
 * onto the active child and records renderMode, which AutoResize reads to size the widget to the
 * image.
 */
using BlackSurvival.Model;
using BlackSurvival.Resource;
using UnityEngine;

public class ProductRenderer : UIWidget
{
    public UISprite uiSprite;

    public UITexture uiTexture;

    private RenderMode renderMode;

    private const string PRODUCT_ATLAS_NAME = "LobbyUI_4th";

    private enum RenderMode
    {
        Sprite,
        Texture
    }

    protected override void Awake()
    {
        base.Awake();
        Init();
    }

    /// <summary>
    /// Reuses existing child widgets or adds new ones on layer 5, and leaves both disabled until a
    /// Set call enables one.
    /// </summary>
    private void Init()
    {
        uiSprite = GetComponentInChildren<UISprite>();
        if (uiSprite == null)
        {
            GameObject spriteObject = NGUITools.AddChild(base.gameObject, false, 5);
            uiSprite = spriteObject.AddComponent(typeof(UISprite)) as UISprite;
        }

        uiSprite.transform.localPosition = Vector3.zero;
        uiSprite.alpha = 1f;
        uiSprite.enabled = false;
        uiSprite.name = "sprite";
        uiTexture = GetComponentInChildren<UITexture>();
        if (uiTexture == null)
        {
            GameObject textureObject = NGUITools.AddChild(base.gameObject, false, 5);
            uiTexture = textureObject.AddComponent(typeof(UITexture)) as UITexture;
        }

        uiTexture.transform.localPosition = Vector3.zero;
        uiTexture.alpha = 1f;
        uiTexture.enabled = false;
        uiTexture.name = "texture";
        alpha = 1f;
    }

    /// <summary>
    /// The null checks let this run even before Init has found the children.
    /// </summary>
    public void Reset()
    {
        if (uiSprite != null)
        {
            uiSprite.spriteName = string.Empty;
            uiSprite.enabled = false;
        }

        if (uiTexture != null)
        {
            uiTexture.enabled = false;
            uiTexture.mainTexture = null;
        }
    }

    /// <summary>
    /// Any art type other than sprite or texture leaves the current image unchanged.
    /// </summary>
    public void SetProductImage(ProductName productName)
    {
        switch (ProductConfig.GetArtResourceType(productName))
        {
            case ArtResourceType.Sprite:
                SetSprite(ProductConfig.GetAtlasName(productName), ProductConfig.GetSpriteName(productName));
                break;
            case ArtResourceType.Texture:
                SetTexture(ProductConfig.GetTexture(productName));
                break;
        }
    }

    public void SetCharacterSkin(int skinCode)
    {
        SetTexture(GameDB.character.GetSkinTexture(skinCode));
    }

    public void SetCharacterProfile(int characterClass)
    {
        SetTexture(GameDB.character.GetDefaultProfileSprite(characterClass));
    }

    /// <summary>
    /// Relies on renderMode from the last Set call, which defaults to Sprite. The widget takes the
    /// child's native size; a child wider than 200 is scaled to 0.8, so a 250-wide image draws 200
    /// wide while the widget stays 250.
    /// </summary>
    public void AutoResize()
    {
        switch (renderMode)
        {
            case RenderMode.Sprite:
                uiSprite.MakePixelPerfect();
                SetDimensions(uiSprite.width, uiSprite.height);
                if (uiSprite.width > 200)
                {
                    uiSprite.transform.localScale = Vector2.one * 0.8f;
                }
                else
                {
                    uiSprite.transform.localScale = Vector2.one;
                }

                break;
            case RenderMode.Texture:
                uiTexture.MakePixelPerfect();
                SetDimensions(uiTexture.width, uiTexture.height);
                if (uiTexture.width > 200)
                {
                    uiTexture.transform.localScale = Vector2.one * 0.8f;
                }
                else
                {
                    uiTexture.transform.localScale = Vector2.one;
                }

                break;
        }
    }

    /// <summary>
    /// The atlas is loaded from Atlas/&lt;name&gt; only when the name differs, so repeated calls
    /// with the same atlas skip Resources.Load.
    /// </summary>
    private void SetSprite(string atlasName, string spriteName)
    {
        uiTexture.mainTexture = null;
        uiTexture.enabled = false;
        uiSprite.enabled = true;
        if (uiSprite.atlas == null || uiSprite.atlas.name != atlasName)
        {
            uiSprite.atlas = Resources.Load<UIAtlas>(string.Format("{0}/{1}", "Atlas", atlasName));
        }

        uiSprite.spriteName = spriteName;
        uiSprite.alpha = 1f;
        uiSprite.depth = depth;
        uiSprite.SetDimensions(width, height);
        renderMode = RenderMode.Sprite;
    }

    public void SetLobbyProductSprite(UIAtlas atlas, string spriteName)
    {
        SetSprite(atlas.name, spriteName);
    }

    /// <summary>
    /// Drops the sprite's atlas reference when switching to a texture.
    /// </summary>
    private void SetTexture(Texture2D texture)
    {
        uiSprite.enabled = false;
        uiSprite.atlas = null;
        uiTexture.enabled = true;
        uiTexture.mainTexture = texture;
        uiTexture.alpha = 1f;
        uiTexture.depth = depth;
        uiTexture.SetDimensions(width, height);
        renderMode = RenderMode.Texture;
    }
}
