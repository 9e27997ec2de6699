/*
 * Shows the season roulette's drop ratios in two modes that switch in place: a summary that totals
 * the ratio for each tier, and a detail list of every entry. Both modes read the pmf list of the
 * season roulette data. SetViewMode stores the mode, and UpdateView then hides all four panels
 * before showing the pair that matches it. ChangeView toggles between the modes. BackInfo returns
 * from detail to summary, or hides the whole object when already in summary.
 */
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;

public class MysteryPCGachaInfo : MonoBehaviour
{
	enum ViewMode
	{
		SUMMARY,
		DETAIL
	}

	[SerializeField]
	ArchWrapContent archWrapContent;

	/// <summary>
	/// Starts as SUMMARY, the first enum member, so calling ChangeView before either Show method
	/// opens the detail view.
	/// </summary>
	ViewMode viewMode;

	#region 퍼블릭 필드
	[SerializeField]
	Transform summaryHeader;

	[SerializeField]
	Transform detailHeader;

	[SerializeField]
	Transform summary;

	[SerializeField]
	Transform detail;

	[SerializeField]
	GachaInfoRecord legend;

	[SerializeField]
	GachaInfoRecord epic;

	[SerializeField]
	GachaInfoRecord rare;

	[SerializeField]
	Transform switchButton;

	[SerializeField]
	Transform gachaGuide;
	#endregion

	public void ChangeView()
	{
		switch (viewMode)
		{
			case ViewMode.DETAIL:
				ShowSummaryInfo();
				break;
			case ViewMode.SUMMARY:
				ShowDetailView();
				break;
		}
	}

	private void SetViewMode(ViewMode viewMode)
	{
		this.viewMode = viewMode;
		UpdateView();
	}

	#region 프라이빗 구현

	private void Reset()
	{
		summary.gameObject.SetActive(false);
		summaryHeader.gameObject.SetActive(false);
		detail.gameObject.SetActive(false);
		detailHeader.gameObject.SetActive(false);
	}

	/// <summary>
	/// Reset runs first so that panels from the previous mode never stay visible.
	/// </summary>
	private void UpdateView()
	{
		Reset();

		switch (viewMode)
		{
			case ViewMode.SUMMARY:
				summary.gameObject.SetActive(true);
				summaryHeader.gameObject.SetActive(true);
				break;

			case ViewMode.DETAIL:
				detail.gameObject.SetActive(true);
				detailHeader.gameObject.SetActive(true);
				break;
		}
	}
	#endregion

	public void ShowSummaryInfo()
	{
		List<RoulettePmf> pmf = GameDB.product.FindRouletteData(RouletteType.SEASON_ROULETTE.ToString()).pmf;

		int legendCount = 0;
		int epicCount = 0;
		int rareCount = 0;

		double legendRatio = 0;
		double epicRatio = 0;
		double rareRatio = 0;

		// Grades fall into three tiers: SS and S are legend, A is epic, and B, C and D are rare.
		// Other grades are not counted. For example, entries S 0.5, SS 0.1 and A 2.0 give
		// legendRatio 0.6 and epicRatio 2.0.
		foreach (var roulette in pmf)
		{
			switch(roulette.goods.rouletteGoodsGrade.grade)
			{
				case "SS":
				case "S":
					legendCount += 1;
					legendRatio += roulette.ratio;
					break;
				case "A":
					epicCount += 1;
					epicRatio += roulette.ratio;
					break;
				case "B":
				case "C":
				case "D":
					rareCount += 1;
					rareRatio += roulette.ratio;
					break;
			}
		}

		// Each tier row takes its look from one grade (SS, A or B) and shows the credits of its
		// grades joined by commas, from lowest grade to highest.
		legend.SetCategory(GameDB.product.FindRouletteGradeData("SS"), legendRatio, string.Format("{0}, {1}", GameDB.product.FindRouletteGradeData("S").credit, GameDB.product.FindRouletteGradeData("SS").credit));
		epic.SetCategory(GameDB.product.FindRouletteGradeData("A"), epicRatio, GameDB.product.FindRouletteGradeData("A").credit.ToString());
		rare.SetCategory(GameDB.product.FindRouletteGradeData("B"), rareRatio, string.Format("{0}, {1}, {2}", GameDB.product.FindRouletteGradeData("D").credit, GameDB.product.FindRouletteGradeData("C").credit, GameDB.product.FindRouletteGradeData("B").credit));

		SetViewMode(ViewMode.SUMMARY);
		gameObject.SetActive(true);
	}

	public void ShowDetailView()
	{
		SetViewMode(ViewMode.DETAIL);
		gameObject.SetActive(true);

		List<RoulettePmf> pmf = GameDB.product.FindRouletteData(RouletteType.SEASON_ROULETTE.ToString()).pmf;

		//희귀도순 상품 종류순
		pmf.Sort((x, y) =>
		{
			int result = 0;
			// Higher GetOrder comes first because y is compared to x. Ties go by position in
			// sortOrder, where a type not in the list gets -1 and sorts first. Season-limited
			// entries come before the rest.
			result = y.goods.rouletteGoodsGrade.GetOrder().CompareTo(x.goods.rouletteGoodsGrade.GetOrder());
			result = result == 0 ? sortOrder.FindIndex(t => t == x.goods.goodsType).CompareTo(sortOrder.FindIndex(t => t == y.goods.goodsType)) : result;
			result = result == 0 ? y.goods.seasonLimit.CompareTo(x.goods.seasonLimit) : result;
			return result;
		});

		// The wrap content calls this for each shown row, passing that row's transform and its
		// RoulettePmf item.
		archWrapContent.onUpdateItem = (Transform trans, object item) =>
		{
			RoulettePmf roulettePmf = (RoulettePmf)item;
			GachaInfoRecord gachaInfoRecord = trans.GetComponent<GachaInfoRecord>();
			gachaInfoRecord.SetGoods(roulettePmf.goods, roulettePmf.ratio);
		};

		archWrapContent.SetItemList(pmf);
	}

	public void BackInfo()
	{
		if (viewMode == ViewMode.DETAIL)
		{
			ShowSummaryInfo();
		}
		else
		{
			HideInfo();
		}
	}

	public void HideInfo()
	{
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Display priority of goods types, used as the second sort key in the detail view.
	/// </summary>
	List<GoodsType> sortOrder = new List<GoodsType>
	{
		GoodsType.LIVE2D_SKIN,
		GoodsType.CHARACTER_SKIN,
		GoodsType.LIVE2D_SKIN_TICKET,
		GoodsType.BACKGROUND,
		GoodsType.ANNOUNCE,
		GoodsType.LANTERN,
		GoodsType.FURNITURE
	};
}
