/*
 * Shows a popup image from a PopupImageInfo. Awake loads the five atlases that ImageAtlasType can
 * point to. Init uses the info's own atlas if it has one and otherwise picks an atlas by type. It
 * then sizes the sprite to its pixel size and scales it by type; for example, a PRODUCT sprite 100
 * pixels wide is shown at 70 pixels.
 */
using UnityEngine;
using BlackSurvival.Model;

public class Popup_Image : MonoBehaviour
{
	private UISprite spr_img;
	private UIAtlas titleAtlas;
	private UIAtlas lobbyUIAtlas;
	private UIAtlas commonAtlas;
	private UIAtlas productAtlas;
	private UIAtlas potentialAtlas;

	private string sprite_str;

	void Awake ()
	{
		spr_img = GameUtil.Bind<UISprite> (transform, "Spr_Img");

		titleAtlas = Resources.Load ("Atlas/Title", typeof(UIAtlas)) as UIAtlas;
		lobbyUIAtlas = Resources.Load ("Atlas/LobbyUI", typeof(UIAtlas)) as UIAtlas;
		commonAtlas = Resources.Load ("Atlas/Common", typeof(UIAtlas)) as UIAtlas;
		productAtlas = Resources.Load ("Atlas/LobbyUI_4th", typeof(UIAtlas)) as UIAtlas;
		potentialAtlas = Resources.Load ("Atlas/PotentialIcons", typeof(UIAtlas)) as UIAtlas;
		sprite_str = string.Empty;
	}

	public void Init (PopupImageInfo info)
	{
		sprite_str = info.Sprite;
		if(info.uiAtlas != null) {
			spr_img.atlas = info.uiAtlas;
		} else {
			spr_img.atlas = GetAtlas (info.ImageAtlasType);
		}
		spr_img.spriteName = sprite_str;       
		spr_img.MakePixelPerfect ();

		spr_img.transform.localScale = info.ImageAtlasType.GetSpriteScale();
	}

	private UIAtlas GetAtlas (ImageAtlasType type)
	{
		switch (type) {
		case ImageAtlasType.COMMON:
			return commonAtlas;
		case ImageAtlasType.LOBBYUI:
			return lobbyUIAtlas;
		case ImageAtlasType.TITLE:
			return titleAtlas;
		case ImageAtlasType.PRODUCT:
			return productAtlas;
		case ImageAtlasType.POTENTIAL:
			return potentialAtlas;
		default:
			// An atlas type with no case here leaves the sprite with no atlas.
			return null;
		}
	}
}
