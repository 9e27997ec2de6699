/*
 * Shows one reward band as a rank text, a goods icon and an amount. It also keeps the band's start
 * rank for the table's sort.
 */
using BlackSurvival.Model;
using UnityEngine;

public class MiniLeagueRewardGuideEntry : MonoBehaviour
{
	public UILabel rank;

	public UISprite iconReward;

	public UILabel desc;

	private int startRank;

	public void UpdateView(int startRank, int endRank, Goods goods)
	{
		// Null goods hides the icon and clears the amount; startRank is not updated on this path.
		if (goods == null)
		{
			this.iconReward.gameObject.SetActive(false);
			this.desc.text = string.Empty;
			this.rank.text = LocalizationDB.Dynamic("순위권 외");
			return;
		}
		this.desc.text = goods.amount.ToString();
		this.iconReward.gameObject.SetActive(true);
		this.iconReward.spriteName = goods.GetSpriteName();
		this.startRank = startRank;
		// Equal ends print one rank; otherwise both are formatted with the same rank pattern and
		// joined by a wave dash.
		if (startRank == endRank)
		{
			this.rank.text = LocalizationDB.StringFormat("{0}위", new object[]
			{
				startRank
			});
		}
		else
		{
			string startText = LocalizationDB.StringFormat("{0}위", new object[]
			{
				startRank
			});
			string endText = LocalizationDB.StringFormat("{0}위", new object[]
			{
				endRank
			});
			this.rank.text = startText + "〜" + endText;
		}
	}

	public int GetStartRank()
	{
		return this.startRank;
	}
}
