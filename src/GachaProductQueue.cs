/*
 * Reveals gacha prizes one at a time. PlayGacha wraps each result in GachaProductInfo, which picks
 * an animator trigger from the grade, and queues them. Init means nothing is shown, Busy means a
 * reveal is playing, and Idle means it finished and is waiting for a click. GachaShowEffect sets
 * Idle when its reveal ends. OnClick either opens the next prize or skips the current reveal. An
 * empty queue returns the state to Init and raises onGachaFinished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BlackSurvival.Model;
using BlackSurvival.Resource;

public class GachaProductQueue : MonoBehaviour {
	const string GACHA_BLUE = "gacha_blue";
	const string GACHA_PURPLE = "gacha_purple";
	const string GACHA_GOLD = "gacha_gold";
	const string GACHA_PURPLE_FAKE = "gacha_purple_fake";
	const string GACHA_GOLD_FAKE = "gacha_gold_fake";

	enum State { Init, Idle, Busy };

	/// <summary>
	/// Grade SS or S picks gold or fake gold with equal odds from one shared Random, A picks
	/// purple, and anything else picks blue.
	/// </summary>
	private class GachaProductInfo {
		static System.Random rand = new System.Random();

		RouletteGoods goods;
		string effect;

		public GachaProductInfo(RouletteGoods goods) {
			this.goods = goods;

			switch(goods.rouletteGoodsGrade.grade) {
			case "SS":
			case "S":
				// Next(0, 2) returns 0 or 1, and 1 means fake gold.
				if(rand.Next(0, 2) > 0) {
					effect = GACHA_GOLD_FAKE;
				}
				else {
					effect = GACHA_GOLD;
				}
				break;
			case "A":
				effect = GACHA_PURPLE;
				break;
			default:
				effect = GACHA_BLUE;
				break;
			}
		}

		public string GetEffectTrigger() {
			return effect;
		}

		public RouletteGoods GetGoods() {
			return goods;
		}
	}

	Queue<GachaProductInfo> gachaProductQueue = new Queue<GachaProductInfo>();

	GachaProductInfo currentGacha;

	Animator animator;
	GachaShowEffect gachaShowEffect;

	State state;

	public System.Action onGachaFinished;
	
	protected void Awake() {
		Init();
	}

	protected void Init() {
		if(this.animator == null) {
			animator = NGUITools.FindInParents<Animator>(transform);
		}

		if (gachaShowEffect == null) {
			gachaShowEffect = GameUtil.Bind<GachaShowEffect>(transform, "Main_Panel/Texture_White");
			// Assigned only once, under the null check, so it is not replaced on every Init.
			gachaShowEffect.onOpenFinished = ()=>{
				state = State.Idle;
			};
		}
	}

	public void Clear() {
		state = State.Init;
		gachaProductQueue.Clear();
	}

	public void PlayGacha(List<ProvideResult> provideResults) {
		if(provideResults == null || provideResults.Count <= 0) {
			ArchLogger.Error("goodList is null or empty");
			return;
		}
		Init();
		// Calls made while a run is in progress append to the same queue.
		provideResults.ForEach(x => gachaProductQueue.Enqueue(new GachaProductInfo(x.rouletteGoods)));
		
		// Only an idle start opens the first prize by itself; after that, clicks drive the queue.
		if(state == State.Init) {
			OpenNextProduct();
		}
	}

	public void OnClick() {
		if(state == State.Idle) {
			OpenNextProduct();
		}
		else if(state == State.Busy) {
			// Skipping marks the state Idle straight away, so the next click opens the following
			// prize.
			gachaShowEffect.Skip();
			state = State.Idle;
		}
	}

	private void OpenNextProduct() {
		if(LoadNextProductInfo()) {
			// The flip plays only when an earlier prize was already shown; the first prize relies
			// on the grade trigger alone.
			if(state == State.Idle) {
				animator.Play("Gacha_Flip");
			}
			state = State.Busy;
		}
		else {
			FinishGacha();
		}
	}

	private bool LoadNextProductInfo() {
		if(gachaProductQueue.Count > 0) {
			GachaProductInfo info = gachaProductQueue.Dequeue();

			gachaShowEffect.SetProductName(info.GetGoods().GetName(), info.GetGoods().rouletteGoodsGrade.GetLabelColor());

			// Background goods use their thumbnail and also get a border around the image.
			if(info.GetGoods().goodsType == GoodsType.BACKGROUND) {
				ThumbnailGoodsResource thumbnail = info.GetGoods().ResourceMeta<ThumbnailGoodsResource>();
				gachaShowEffect.SetProductImage(thumbnail.GetThumTexture());
			}
			else {
				var res = info.GetGoods().ResourceMeta();
				gachaShowEffect.SetProductImage(res.GetTexture());
			}

			if(info.GetGoods().goodsType == GoodsType.BACKGROUND) {
				gachaShowEffect.MakeBorder();
			}

			gachaShowEffect.Reset();
			SetTrigger(info.GetEffectTrigger());

			return true;
		}

		return false;
	}

	private void FinishGacha() {
		state = State.Init;

		if(onGachaFinished != null) {
			onGachaFinished();
		}
	}

	/// <summary>
	/// Leftover triggers are cleared so an earlier grade cannot fire along with the new one.
	/// </summary>
	private void SetTrigger(string trigger) {
		animator.ResetTrigger(GACHA_BLUE);
		animator.ResetTrigger(GACHA_PURPLE);
		animator.ResetTrigger(GACHA_GOLD);
		animator.ResetTrigger(GACHA_GOLD_FAKE);

		animator.SetTrigger(trigger);
	}
}
