/*
 * Shows one tier's icon, its top reward icon and its step description. It also keeps the tier so
 * the guide can sort entries.
 */
using BlackSurvival.Model;
using System;
using UnityEngine;

public class MiniLeagueTierGuideEntry : MonoBehaviour
{
	public UISprite iconTier;

	public UISprite iconReward;

	public UILabel desc;

	private MiniLeagueTier tier;

	private void Awake()
	{
	}

	public void UpdateView(MiniLeagueTier tier)
	{
		this.tier = tier;
		this.iconTier.spriteName = tier.GetSpriteName();
		this.iconTier.SetDimensions(60, 60);
		Goods goods = GameDB.miniLeague.FindTierTopReward(tier);
		this.iconReward.spriteName = goods.GetSpriteName();
		// subType must be an AssetType member name, or Enum.Parse throws; gem icons are drawn at
		// 35 pixels, all other rewards at 45.
		if ((AssetType)Enum.Parse(typeof(AssetType), goods.subType) == AssetType.GEM)
		{
			this.iconReward.SetDimensions(35, 35);
		}
		else
		{
			this.iconReward.SetDimensions(45, 45);
		}
		this.desc.text = tier.GetStepDesc();
	}

	public MiniLeagueTier GetTier()
	{
		return this.tier;
	}
}
