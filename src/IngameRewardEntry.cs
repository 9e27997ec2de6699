/*
 * One row of the battle reward list, set up as a count, text or gauge row and then animated by the
 * owning widget in animation order. Any Init call marks the row dirty so the widget won't lend it
 * out again until Clear hides and releases it. Show plays the first pass: gauges fill to the value
 * without boost, and count rows with neither boost nor bonus scramble to their number. ShowBoost
 * plays the second pass for boosted rows, and Skip jumps straight to the final state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class IngameRewardEntry : MonoBehaviour
{
	public UILabel title;
	public UILabel desc;
	public UISprite rewardIcon;

	public UISprite upIcon;
	public UIProgressBar progressBar;

	/// <summary>
	/// The widget only hands this row out for requests with the same group number.
	/// </summary>
	public int groupNumber = 0;

	/// <summary>
	/// Set in the inspector; marks the row the widget picks as a group's header.
	/// </summary>
	public bool isGroupTitle = false;


	/// <summary>
	/// Sort key for the widget's Show and ShowBoost passes; lower values play first.
	/// </summary>
	private int animationOrder = 0;

	// 단순 Count
	private int reward;

	// 스테이지 진도
	private int gainedGageValue;
	/// <summary>
	/// Gauge end point with the boost included, used by ShowBoost and Skip; gainedGageValue is the
	/// same point without the boost.
	/// </summary>
	private int boostGageValue;
	private int maxGageValue;

	/// <summary>
	/// True from any Init call until Clear; the widget skips dirty rows when looking for a free
	/// one.
	/// </summary>
	private bool isDirty = false;
	private RewardEntryType rewardEntryType;


	private BoosterIconType boosterIconType;



	public void InitCount(string title, int reward, string rewardSpriteName, float rewardIconSizeRate, int boost, int bonus, int animationOrder)
	{
		if (this.gameObject.activeSelf == false)
		{
			this.gameObject.SetActive(true);
		}

		rewardEntryType = RewardEntryType.Count;

		this.title.text = title;

		//보석은 부스터 제외 조건
		this.SetBoost(boost, bonus);

		this.reward = reward;

		this.animationOrder = animationOrder; 

		this.desc.text = string.Empty;
		// An empty sprite name leaves the icon unchanged. MakePixelPerfect resets the sprite to
		// its native size first, so the rate scales relative to the sprite's own size.
		if (string.IsNullOrEmpty(rewardSpriteName) == false)
		{
			this.rewardIcon.spriteName = rewardSpriteName;
            this.rewardIcon.MakePixelPerfect();
            this.rewardIcon.transform.localScale = Vector3.one * rewardIconSizeRate;
		}

		// upIcon is optional; it stays hidden until ShowBoost or Skip shows it.
		if(this.upIcon != null)
		{
			this.upIcon.gameObject.SetActive(false);
		}


		this.isDirty = true;
	}

	public void InitText(string title, string desc, string rewardSpriteName, float rewardIconSizeRate, int boost, int bonus, int animationOrder)
	{
		ArchLogger.DebugHighlight("[IngameRewardEntry.InitText] desc = " + desc);

		if (this.gameObject.activeSelf == false)
		{
			this.gameObject.SetActive(true);
		}
		rewardEntryType = RewardEntryType.Text;
		this.title.text = title;

		//보석은 부스터 제외 조건
		this.SetBoost(boost, bonus);

		this.animationOrder = animationOrder;

		this.desc.text = desc;
		if (string.IsNullOrEmpty(rewardSpriteName) == false)
		{
			this.rewardIcon.spriteName = rewardSpriteName;
			this.rewardIcon.transform.localScale = Vector3.one * rewardIconSizeRate;
		}

		if (this.upIcon != null)
		{
			this.upIcon.gameObject.SetActive(false);
		}

		this.isDirty = true;
	}




	public void InitGage(string title, string rewardSpriteName, int preValue, int ganedValue, int maxValue, int boost, int bonus, int animationOrder)
	{
		if (this.gameObject.activeSelf == false)
		{
			this.gameObject.SetActive(true);
		}

		rewardEntryType = RewardEntryType.Gage;

		this.title.text = title;

		this.SetBoost(boost, bonus);

		this.animationOrder = animationOrder;

		this.desc.text = string.Empty;


		if(this.upIcon != null)
		{
			this.upIcon.gameObject.SetActive(false);
		}


		// Example: pre 40, gained 25, boost 5 gives 60 for the first pass and 65 after the boost,
		// while the bar starts at 40 without animation.
		gainedGageValue = preValue + ganedValue - boost;
		boostGageValue = preValue + ganedValue;
		maxGageValue = maxValue;

		SetGage(preValue, maxGageValue, false);
		this.isDirty = true;
	}

	/// <summary>
	/// Picks the badge from which of boost and bonus are positive; zero or negative values count as
	/// absent.
	/// </summary>
	private void SetBoost(int boost, int bonus)
	{
		if (boost <= 0 && bonus <= 0)
		{
			boosterIconType = BoosterIconType.NONE;
		}
		//부스터 보너스 둘다 적용 
		else if (boost > 0 && bonus > 0)
		{
			boosterIconType = BoosterIconType.BOOSTER_BONUS;
		}
		else if (boost > 0)
		{
			boosterIconType = BoosterIconType.BOOSTER;
		}
		else if (bonus > 0)
		{
			boosterIconType = BoosterIconType.BONUS;
		}
	}
	
	public BoosterIconType GetBoosterIconType()
	{
		return this.boosterIconType;
	}

	public int GetGroupNumber()
	{
		return this.groupNumber;
	}

	/// <summary>
	/// Gauge behaviour depends on whether a progress bar is wired, not on which Init call was used.
	/// </summary>
	public bool IsGageBar()
	{
		return this.progressBar != null;
	}

	public int GetAniOrder()
	{
		return this.animationOrder;
	}


	public bool IsGroubTitle()
	{
		return this.isGroupTitle;
	}
	public bool IsDirty()
	{
		return this.isDirty;
	}

	/// <summary>
	/// Gauge rows start their fill tween and return without waiting. Count rows with no boost or
	/// bonus start the scramble as a separate coroutine, so each row adds only the 0.1 second wait.
	/// Boosted count rows keep an empty text until ShowBoost.
	/// </summary>
	public IEnumerator Show()
	{
		if(this.IsGageBar() == true)
		{
			SetGage(gainedGageValue, maxGageValue, true);
			yield break;
		}

		if (this.boosterIconType == BoosterIconType.NONE)
		{

			// StartCoroutine needs the behaviour to be active and enabled.
			if (this.isActiveAndEnabled == true )
			{
				if(this.rewardEntryType == RewardEntryType.Count)
				{
					StartCoroutine(RewardNumberEffect(this.desc, this.reward, 0.2f));
				}
			}
		}
		yield return new WaitForSeconds(0.1f);
	}

	/// <summary>
	/// Each frame writes a random number with the same digit count as reward, for about duration
	/// seconds, then the real value; e.g. 347 shows three-digit random values before settling on
	/// 347.
	/// </summary>
	private IEnumerator RewardNumberEffect(UILabel label, int reward, float duration)
	{
		int numbLength = this.GetNumbLength(reward);
		float curreuntTime = 0;

		while (true)
		{
			curreuntTime += Time.deltaTime;
			label.text = string.Format("{0}", EffectControl.Random(numbLength == 0 ? 0 : (int)Math.Pow(10, numbLength - 1), (int)(Math.Pow(10, numbLength) - 1)).ToString());
			yield return new WaitForEndOfFrame();

			// The check comes after the yield, so at least one random value is shown even for a
			// zero duration.
			if (curreuntTime >= duration) break;
		}

		label.text = reward.ToString();
	}

	public IEnumerator ShowBoost(BoosterIconType boosterIconType)
	{

		// The field set at Init decides whether anything plays; the parameter only chooses the
		// badge sprite.
		if (this.boosterIconType == BoosterIconType.NONE)	
		{
			// 부스터가 적용되기전의 아이템은 애니메이션이 나오지 않음. 
			yield break;
		}

		if (this.isActiveAndEnabled == true && rewardEntryType == RewardEntryType.Count)
		{
			StartCoroutine(RewardNumberEffect(this.desc, this.reward, 0.2f));
		}

		if(this.upIcon != null)
		{
			upIcon.spriteName = boosterIconType.GetIconName();
			this.upIcon.gameObject.SetActive(true);
			// Punches the badge scale over 0.3 seconds; Skip kills this tween and resets the scale
			// to one.
			this.upIcon.transform.DOPunchScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f, 5);
		}

		if (this.IsGageBar() == true)
		{
			// 부스터 적용 후 진동효과까지 있는 상태로 Fixed
			SetGage(boostGageValue, maxGageValue, true);
		}
		yield return new WaitForSeconds(0.3f);
	}

	/// <summary>
	/// The do-while makes 0 count as one digit; a negative input also gives 1 because the loop
	/// stops after one division.
	/// </summary>
	private int GetNumbLength(int numb)
	{
		int digit = 0;
		do
		{
			numb /= 10;
			digit++;

		} while (numb > 0);

		return digit;
	}

	public void Clear()
	{
		this.isDirty = false;
		this.gameObject.SetActive(false);
	}


	/// <summary>
	/// Stops this row's scramble and shows final values at once: the count text, a settled badge
	/// for boosted rows, and the boosted gauge without animation. For gauge rows SetGage then
	/// replaces the count text with the gauge text.
	/// </summary>
	public void Skip()
	{
		this.StopAllCoroutines();
		this.desc.text = reward.ToString();

		if (this.boosterIconType != BoosterIconType.NONE)
		{
			if (this.upIcon != null)
			{
				this.upIcon.gameObject.SetActive(true);
				this.upIcon.transform.DOKill();
				this.upIcon.transform.localScale = Vector3.one;
			}
            
		}

		SetGage(boostGageValue, maxGageValue, false);
	}

	// Progress Bar 채우기
	private void SetGage(int current, int max, bool isAniOn)
	{
		// Rows without a bar ignore this. A max of 0 leaves the bar empty instead of dividing;
		// e.g. 65 of 200 gives 0.325 and the text "65 (32.5%)".
		if (progressBar == null) return;

		// 0 : 0%,1 = 100%
		float barGage = 0;
		if (max != 0)
		{
			barGage = ((float)current / max);
		}

		if (isAniOn == true)
		{
			// The tween targets the bar so the non-animated path's DOKill can cancel it; the text
			// updates only when the fill completes.
			DOTween.To(() => this.progressBar.value, (v) => this.progressBar.value = v, barGage, 0.3f).SetTarget(this.progressBar).OnComplete(() =>
			{
                desc.text = string.Format("{0} ({1:F1}%)", current, barGage * 100);
			});
		}
		else
		{
			this.progressBar.DOKill();
			this.progressBar.value = barGage;
			
			desc.text = string.Format("{0} ({1:F1}%)", current, barGage * 100);
		}
	}
}
