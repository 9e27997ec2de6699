/*
 * Shows one profile entry as an icon plus an expiry label. Awake binds both widgets and loads two
 * atlases once. Init then picks the atlas from the potential flag before it sets the sprite name,
 * so Init must run after Awake.
 */
using UnityEngine;

public class LobbyProfileItem : MonoBehaviour
{
	private UILabel expired;

	private UISprite icon;

	private UIAtlas atlasPotential;

	private UIAtlas atlasItem;

	private void Awake()
	{
		this.expired = GameUtil.Bind<UILabel>(base.transform, "ExpiredLabel");
		this.icon = GameUtil.Bind<UISprite>(base.transform, "Icon");
		this.atlasPotential = (Resources.Load("Atlas/PotentialIcons", typeof(UIAtlas)) as UIAtlas);
		this.atlasItem = (Resources.Load("Atlas/LobbyUI_4th", typeof(UIAtlas)) as UIAtlas);
	}

	public void Init(string spriteName, string expired, bool isPotential)
	{
		// The sprite name is looked up in whichever atlas is chosen here, so the flag must match
		// where that sprite lives.
		if (isPotential)
		{
			this.icon.atlas = this.atlasPotential;
		}
		else
		{
			this.icon.atlas = this.atlasItem;
		}
		this.icon.spriteName = spriteName;
		this.expired.text = expired;
	}
}
