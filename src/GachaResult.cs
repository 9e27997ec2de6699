/*
 * Fills the final results screen. One layout holds a single item and the other holds a grid.
 * SetResult picks the layout by result count. Both layouts are hidden before one is filled and
 * shown. Child lookups are bound lazily in Init.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using BlackSurvival.Model;
using BlackSurvival;

public class GachaResult : MonoBehaviour {
	Transform one;
	Transform eleven;

	GachaResultItem oneResult;
	List<GachaResultItem> elevenResult;

	public void Init() {
		if (one == null) {
			one = GameUtil.Bind<Transform>(transform, "One");
			oneResult = one.GetComponentInChildren<GachaResultItem>();
		}
		if(eleven == null) {
			eleven = GameUtil.Bind<Transform>(transform, "Eleven");
			elevenResult = new List<GachaResultItem>(eleven.GetComponentsInChildren<GachaResultItem>());
		}
	}

	public void ShowResult() {
		SoundManager.Instance.GetFx().StopSoundFX();
		this.gameObject.SetActive(true);
	}

	public void SetResult(List<ProvideResult> provideResults) {
		if(provideResults == null || provideResults.Count <= 0) {
			ArchLogger.Error("Empty goodList");
			return;
		}

		// Exactly one result uses the single layout, and two or more use the grid.
		if(provideResults.Count == 1) {
			SetSigleProduct(provideResults[0]);
		} else {
			SetMultipleProduct(provideResults);
		}
	}

	private void SetSigleProduct(ProvideResult provideResult) {
		Reset();

		oneResult.SetGoods(provideResult.rouletteGoods);

		// Duplicate prizes show a credit reward, scaled by the bonus rate.
		if(provideResult.isDuplication) {
			oneResult.SetCreditReward(true, provideResult.creditBonusRate);
		}

		one.gameObject.SetActive(true);
	}

	private void SetMultipleProduct(List<ProvideResult> provideResults) {
		Reset();
		// Every grid cell is hidden first, so cells left over from a larger earlier draw do not
		// stay visible.
		elevenResult.ForEach(x => x.Reset());

		// Fills cells from the last index down to 0. With 11 results, i runs from 10 to 0. Results
		// past index 11 are not shown.
		for(int i = Mathf.Min(provideResults.Count - 1, 11); i >= 0; i--) {
			elevenResult[i].SetGoods(provideResults[i].rouletteGoods);

			if(provideResults[i].isDuplication) {
				elevenResult[i].SetCreditReward(true, provideResults[i].creditBonusRate);
			}
		}

		eleven.gameObject.SetActive(true);
	}

	private void Reset() {
		Init();

		one.gameObject.SetActive(false);
		eleven.gameObject.SetActive(false);
	}

	public void CloseGacha() {
		LobbyGachaManager.inst.close();
	}
}
