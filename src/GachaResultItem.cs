/*
 * One cell of the results screen. It shows the prize texture chosen by goods type, grade colours,
 * a live tag and, for duplicates, a credit-reward overlay. Init binds the children lazily and
 * connects clicks to a purchase popup for this cell's goods. SetGoods resets the cell, fills it
 * and shows it. SetCreditReward must come after SetGoods, because it reads the stored goods'
 * grade. Enabling the cell replays the overlay's shutter tween.
 */
using UnityEngine;
using BlackSurvival;
using BlackSurvival.Model;
using BlackSurvival.Resource;

public class GachaResultItem : MonoBehaviour {
	UITexture goodsTex;
	UILabel goodsName;
	UISprite liveTag;

	RouletteGoods goods;
	bool isCredit;

	ArchTweenButton button;
	Transform creditEffectObj;
	UITweener creditAnimation;
	UILabel creditLabel;
	UILabel creditBonusLabel;

	UISprite border;
	UISprite effectBorder;
	UISprite glow;

	public void Init() {
		if(goodsTex == null) {
			goodsTex = GameUtil.Bind<UITexture>(transform, "Product/Texture");
		}
		if(goodsName == null) {
			goodsName = GameUtil.Bind<UILabel>(transform, "Product/Label");
		}

		if(liveTag == null) {
			liveTag = GameUtil.Bind<UISprite>(transform, "Product/LiveTag");
		}

		if(border == null) {
			border = GameUtil.Bind<UISprite>(transform, "Bg/Border");
		}

		if(effectBorder == null) {
			effectBorder = GameUtil.Bind<UISprite>(transform, "CreditEffect/Shutter/Bg/Border");
		}

		if(glow == null) {
			glow = GameUtil.Bind<UISprite>(transform, "Bg/Glow");
		}

		if(button == null) {
			button = transform.GetComponent<ArchTweenButton>();

			// This runs only when the button is first bound. Clearing before adding leaves exactly
			// one click handler.
			button.onClick.Clear();
			button.onClick.Add(new EventDelegate(delegate() {
				OnClick();
			}));
		}

		// If any of the three checked references is missing, all four overlay references are bound
		// again together.
		if(creditEffectObj == null || creditAnimation == null || creditLabel == null) {
			creditEffectObj = GameUtil.Bind<Transform>(transform, "CreditEffect");
			creditAnimation = GameUtil.Bind<UITweener>(creditEffectObj.transform, "Shutter");
			creditLabel = GameUtil.Bind<UILabel>(creditEffectObj.transform, "Shutter/Reward/Label");
			creditBonusLabel = GameUtil.Bind<UILabel>(creditEffectObj.transform, "Shutter/Reward/Label2");
		}
	}

	public void OnEnable() {
		Init();

		// The shutter tween restarts from the beginning each time the cell is enabled with the
		// overlay showing.
		if(creditEffectObj.gameObject.activeSelf) {
			creditAnimation.ResetToBeginning();
			creditAnimation.PlayForward();
		}
	}

	private void OnClick() {
		PurchaseView view = BigPopupControl.inst.GetBigPopupInst<PurchaseView>();
		view.SetGoods(goods);
		BigPopupControl.inst.open(BigPopupCategory.PurchaseView);
	}

	public void SetGoods(RouletteGoods goods) {
		Reset();
		// Null goods leave the cell hidden by Reset and keep the earlier goods field.
		if(goods == null) {
			return;
		}

		this.goods = goods;

		// Goods types not listed here keep the null texture set by Reset.
		switch(goods.goodsType) {
		case GoodsType.FURNITURE:
		case GoodsType.BACKGROUND:
			ThumbnailGoodsResource backgroundRes = goods.ResourceMeta<ThumbnailGoodsResource>();
			goodsTex.mainTexture = backgroundRes.GetThumTexture();
			break;
		case GoodsType.ANNOUNCE:
			AnnounceGoodsResource announceRes = goods.ResourceMeta<AnnounceGoodsResource>();
			goodsTex.mainTexture = announceRes.GetThumTexture();
			break;
		case GoodsType.LANTERN:
			ThumbnailGoodsResource lanternRes = goods.ResourceMeta<ThumbnailGoodsResource>();
			// Lanterns use the full texture rather than the thumbnail.
			goodsTex.mainTexture = lanternRes.GetTexture();
			break;
		case GoodsType.CHARACTER:
		case GoodsType.CHARACTER_SKIN:
		case GoodsType.LIVE2D_SKIN:
		case GoodsType.LIVE2D_SKIN_TICKET:
			CharacterSkinGoodsResource skinRes = goods.ResourceMeta<CharacterSkinGoodsResource>();
			goodsTex.mainTexture = skinRes.GetProfileTexture();
			break;
		}

		liveTag.enabled = (goods.goodsType == GoodsType.LIVE2D_SKIN);

		goodsName.text = string.Empty;

		SetGlowColor(goods.rouletteGoodsGrade);
		this.gameObject.SetActive(true);
	}

	public void SetGlowColor(RouletteGoodsGradeData grade) {
		effectBorder.color = grade.GetBorderColor();
		glow.color = grade.GetGlowColor();
		border.color = grade.GetBorderColor();
	}

	/// <summary>
	/// A bonus rate other than 1 strikes through the base credit and shows the bonus separately,
	/// rounded up. Example: credit 30 at rate 1.5 gives a struck-through +30 and +45. A rate of 1
	/// shows only the base credit.
	/// </summary>
	public void SetCreditReward(bool active, float bonusRate) {
		if(active) {
			if(Mathf.Abs(bonusRate - 1f) > Mathf.Epsilon) {
				int bonusCredit = Mathf.CeilToInt(goods.rouletteGoodsGrade.credit * bonusRate);
				creditLabel.text = string.Format("[s]+{0}[/s]", goods.rouletteGoodsGrade.credit);	
				creditBonusLabel.text = string.Format("+{0}", bonusCredit);
			}
			else {
				creditLabel.text = string.Format("+{0}", goods.rouletteGoodsGrade.credit);
				creditBonusLabel.text = string.Empty;
			}
		}
		// Passing false only hides the overlay and leaves the label text as it was.
		creditEffectObj.gameObject.SetActive(active);
	}

	/// <summary>
	/// Also hides the whole cell; SetGoods turns it back on.
	/// </summary>
	public void Reset() {
		Init();

		this.gameObject.SetActive(false);
		goodsTex.mainTexture = null;
		goodsName.text = string.Empty;

		liveTag.enabled = false;

		creditEffectObj.gameObject.SetActive(false);
	}
}
