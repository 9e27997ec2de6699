/*
 * Renders one goods cell in the collection inventory: Awake binds the child widgets and keeps the
 * icon slot's size, Init fills name, amount text and icon, and clicks are passed on to the parent
 * view. Announce and lantern goods show a texture, other goods an atlas sprite, and the unused
 * widget is blanked. Init needs Awake to have run, since it uses the bound widgets.
 */
using BlackSurvival.Model;
using BlackSurvival.Resource;
using UnityEngine;

public class CollectionInvenItem : MonoBehaviour
{
	static Color unselectedColor = new Color32 (100, 100, 100, 255);
	private Vector2 localSize;
	UILabel name;
	UILabel expired;
	UISprite spriteIcon;
	UITexture textureIcon;
	UIAtlas atlasPotential;
	UIAtlas atlasItem;
	LobbyCollectionViewInven parentView;
	InvenGoods invenGoods;
	UISprite selectedSprite;
	ArchTweenButton tweenButton;
	GameObject selected;

	void Awake ()
	{
		selectedSprite = GetComponent<UISprite> ();
		expired = GameUtil.Bind<UILabel> (transform, "ExpiredLabel");
		name = GameUtil.Bind<UILabel> (transform, "Name");
		spriteIcon = GameUtil.Bind<UISprite> (transform, "SpriteIcon");
		textureIcon = GameUtil.Bind<UITexture> (transform, "TextureIcon");
		// The slot size, captured before any resize, is the box every icon is later fitted into.
		localSize = spriteIcon.localSize;
		tweenButton = GetComponent<ArchTweenButton> ();
		selected = transform.Find ("Selected").gameObject;
	}

	public void Init (LobbyCollectionViewInven parentView, InvenGoods invenGoods)
	{
		this.parentView = parentView;
		this.invenGoods = invenGoods;
		name.text = invenGoods.GetName ();
		expired.text = invenGoods.GetAmountText ();
		switch (invenGoods.goodsType) {
		case GoodsType.ANNOUNCE:
			spriteIcon.spriteName = string.Empty;
			AnnounceGoodsResource anouce = invenGoods.ResourceMeta<AnnounceGoodsResource> ();
			textureIcon.mainTexture = anouce.GetThumTexture ();
			TextureSetDimensions ();
			break;
		case GoodsType.LANTERN:
			spriteIcon.spriteName = string.Empty;
			ThumbnailGoodsResource lantern = invenGoods.ResourceMeta<ThumbnailGoodsResource> ();
			textureIcon.mainTexture = lantern.GetTexture ();
			TextureSetDimensions ();
			break;
		default:
			textureIcon.mainTexture = null;
			spriteIcon.atlas = invenGoods.GetSpriteAtlas ();
			spriteIcon.spriteName = invenGoods.GetSpriteName ();
			SpriteSetDimensions ();
			break;
		}

		// Every item starts unselected.
		setSelected (false);
	}

	void SpriteSetDimensions ()
	{
		spriteIcon.MakePixelPerfect ();

		// The longer side sets the scale so the icon fits the slot, then it shrinks to 90%; a
		// 200x100 sprite in a 100x100 slot scales by 0.5 to 100x50, then floors to 90x45.
		float maxScale = spriteIcon.localSize.x > spriteIcon.localSize.y ? localSize.x / spriteIcon.localSize.x : localSize.y / spriteIcon.localSize.y;
		spriteIcon.SetDimensions (Mathf.FloorToInt (spriteIcon.localSize.x * maxScale * 0.9f), Mathf.FloorToInt (spriteIcon.localSize.y * maxScale * 0.9f));
	}

	void TextureSetDimensions ()
	{
		textureIcon.MakePixelPerfect ();
		float maxScale = textureIcon.localSize.x > textureIcon.localSize.y ? localSize.x / textureIcon.localSize.x : localSize.y / textureIcon.localSize.y;
		textureIcon.SetDimensions (Mathf.FloorToInt (textureIcon.localSize.x * maxScale * 0.9f), Mathf.FloorToInt (textureIcon.localSize.y * maxScale * 0.9f));
	}

	/// <summary>
	/// Context-menu command that rebinds both icon widgets, then resizes both.
	/// </summary>
	[ContextMenu ("pixelPerfect")]
	public void pixelPerfect ()
	{
		spriteIcon = GameUtil.Bind<UISprite> (transform, "SpriteIcon");
		textureIcon = GameUtil.Bind<UITexture> (transform, "TextureIcon");
		SpriteSetDimensions ();
		TextureSetDimensions ();
	}

	public void onClick ()
	{
		parentView.onClickItem (this);
	}

	public InvenGoods InvenGoods {
		get {
			return invenGoods;
		}
	}

	public void setSelected (bool selected)
	{
		// The marker object is toggled only when its state differs.
		if (this.selected.activeSelf != selected) {
			this.selected.SetActive (selected);
		}
	}
}
