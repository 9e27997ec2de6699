/*
 * Runs the bear-point card draw popup. SelectCard checks the user's points against the single-draw
 * or six-draw roulette product, buys it through PurchaseRoulette and plays the big card animation.
 * In the single draw the user then picks one small card, which SelectOnce fills and flips. In the
 * six draw every card is filled from the results and can be flipped one at a time or all at once
 * with ShowAll, and Update raises an alert once all cards stay in Back. ShowReturnButton then
 * offers a redraw through Reset, which OnOpen also calls to restore the idle state.
 */
using UnityEngine;
using System;
using BlackSurvival.Model;
using System.Collections.Generic;

public class BearPointCardView : BigPopUpView
{
	const string SMALL_CARD_SELECT_MOTION = "Select";
	const string SMALL_CARD_UNSELECT_MOTION = "Unselect";
	const string SMALL_CARD_CONFIRM_MOTION = "Confirm";
	const string SMALL_CARD_FINISH_MOTION = "Finish";
	const string SMALL_CARD_ROT_MOTION = "Rot";
	/// <summary>
	/// Seconds that all small cards must spend in the Back state before the completion alert
	/// appears.
	/// </summary>
	const float STOP_TIME = 1f;

	Product roulette;
	ProvideResult result;
	List<Character> ownCharacters;

	Goods popupGoods;

	BoxCollider2D blockCollider;

	/// <summary>
	/// isSelectBigCard blocks a second purchase while a draw is under way, and isSelectSmallCard
	/// blocks a second pick in the single draw; Reset clears both.
	/// </summary>
	bool isSelectBigCard;
	bool isSelectSmallCard;

	public List<BearPointSmallCard> smallCards;

    GameObject bigCard;

    UIPanel cardsObj;
	GameObject buttons;	
	GameObject title;

    Animator bigCardAnimator;

    /// <summary>
    /// Set only for the six draw; Update raises the alert once and then clears it.
    /// </summary>
    bool awaitAllOpenedAlert;
	/// <summary>
	/// Makes ShowAll act only once per draw; Reset clears it.
	/// </summary>
	bool clearAll;
	float progressTick;
	BearPointCard.CardKind cardKind;
	ArchTweenButton clearAllButton;
	UILabel clearAllLabel;
	ArchTweenButton showAllCollider;

	readonly Color32 CLEARALL_COLOR = new Color32 (72, 153, 232, 255);
	readonly Color32 RETURN_COLOR = new Color32 (248, 165, 66, 255);


	public override void RequestData(Action<bool> responsedCallback)
	{
		// No data is fetched, so BigPopUpView goes straight on to OnOpen.
		responsedCallback(true);
	}
		
	void Awake()
	{
		blockCollider = GetComponent<BoxCollider2D>();

		bigCard = this.transform.Find ("Main/Cards/Silver_Card").gameObject;		
		bigCardAnimator = GameUtil.Bind<Animator> (this.transform, "Main/Cards");

		cardsObj = GameUtil.Bind<UIPanel> (this.transform, "Rollet");
		buttons = this.transform.Find ("Main/Buttons").gameObject;
		title = this.transform.Find ("Main/Title").gameObject;

		clearAllButton = GameUtil.Bind<ArchTweenButton> (this.transform, "Rollet/ClearAllButton");
		clearAllLabel = GameUtil.Bind<UILabel> (clearAllButton.transform, "Label");

		showAllCollider = GameUtil.Bind<ArchTweenButton> (cardsObj.transform, "ShowAllCollider");

		ownCharacters = new List<Character>();


		isSelectBigCard = false;
		isSelectSmallCard = false;	
	}

	protected override void OnOpen () {
		Reset ();
	}

	public BearPointCard.CardKind CardKind 
	{
		get {
			return cardKind;
		}
	}

	/// <summary>
	/// True only when every small card reports Back; an empty list also gives true.
	/// </summary>
	bool isAllCardOpened() 
	{
		for(int i = 0; i < smallCards.Count; ++i) {
			if (smallCards [i].GetCardState () == BearPointCard.CardState.Back)
				continue;
			return false;
		}
		return true;
	}

	void Update()
	{
		if (awaitAllOpenedAlert && isAllCardOpened()) {
			// progressTick is not zeroed when a card leaves Back, so time spent in that state adds
			// up across gaps.
			progressTick += Time.deltaTime;
			if (progressTick > STOP_TIME) {
				awaitAllOpenedAlert = false;
				PopUpControl.inst.Alert (LocalizationDB.Dynamic("베어포인트 뽑기 보상이 모두 지급되었습니다."), ShowReturnButton);
			}
		}
	}

	/// <summary>
	/// Turns the clear-all button into a redraw button wired to Reset, lets the popup close again,
	/// and hides the show-all collider.
	/// </summary>
	void ShowReturnButton()
	{
		if (!this.clearAllButton.gameObject.activeSelf) 
		{
			this.clearAllButton.gameObject.SetActive (true);
		}

		Lobby_Panel<BigPopupControl>.inst.SetActiveCloseButton(true);
		this.showAllCollider.gameObject.SetActive (false);
		this.clearAllButton.isEnable (true);
		this.clearAllButton.color = RETURN_COLOR;
		this.clearAllButton.SetClickCallback (new EventDelegate (this.Reset));
		this.clearAllLabel.text = LocalizationDB.Dynamic("다시 뽑기");
	}
		
	public void SelectCard(ButtonProperty property)
	{
		if(isSelectBigCard)
		{
			ArchLogger.Warning("[BearPointCardView.SelectCard] Already Select Big Card");
			return;
		}
			
		isSelectBigCard = true;

		// "Once" buys the one-draw product; any other optionText buys the six-draw product.
		if(property.optionText.Equals("Once"))
		{			
			roulette = GameDB.product.FindRoulett(RouletteType.BEARPOINT_ROULETTE.ToString(), 1);

			if(Lobby.inst.user.PlayUser.bearPoint < roulette.price)
			{
				PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("포인트부족"));
				// Clearing the flag when points run short lets the user choose again without a
				// Reset.
				isSelectBigCard = false;
				return;
			}
			cardKind = BearPointCard.CardKind.Once;

            clearAllButton.gameObject.SetActive(false);
			// In the single draw, taps on the collider only log, so the pick has to come through
			// SelectSmallCard.
			showAllCollider.SetClickCallback (new EventDelegate (this.Block));

            // Only the first result is read; its roulette goods wait in popupGoods until
            // SelectOnce puts them on the picked card.
            PurchaseRoulette(result =>
            {
                ProvideResult temp = result.results[0];
                if (temp.invenGoods != null) {
                    Lobby.inst.inven.Update(temp.invenGoods);
                }

                popupGoods = result.results[0].rouletteGoods;
            });
			
		}else
		{
			roulette = GameDB.product.FindRoulett(RouletteType.BEARPOINT_ROULETTE.ToString(), 6);
			if(Lobby.inst.user.PlayUser.bearPoint < roulette.price)
			{
                PopUpControl.inst.AlertNoCallback(LocalizationDB.Dynamic("포인트부족"));
				isSelectBigCard = false;
				return;
			}
			awaitAllOpenedAlert = true;
			cardKind = BearPointCard.CardKind.SixTimes;

			clearAllButton.gameObject.SetActive (true);
			// In the six draw, both the collider and the clear-all button run ShowAll.
			showAllCollider.SetClickCallback (new EventDelegate(this.ShowAll));

			clearAllButton.color = CLEARALL_COLOR;
			clearAllButton.SetClickCallback (new EventDelegate(this.ShowAll));
			// Result i is placed on small card i.
			PurchaseSixTimes();
		}

		// These steps run as soon as the purchase is sent, before any reply; a failed purchase
		// undoes them through Reset in PurchaseRoulette.
		Lobby_Panel<BigPopupControl>.inst.SetActiveCloseButton(false);
		showAllCollider.gameObject.SetActive (true);
		buttons.SetActive(false);
		title.SetActive(false);

		bigCardAnimator.Play (SMALL_CARD_ROT_MOTION);

		SoundManager.Instance.GetFx().PlaySoundFX (SoundFXType.BEARPOINT_CARD_START);
	}

	void Reset()
	{
		for(int i=0; i<smallCards.Count;i++)
		{
			smallCards[i].Reset();
		}
		Lobby_Panel<BigPopupControl>.inst.SetActiveCloseButton(true);
		cardKind = BearPointCard.CardKind.NONE;
		isSelectBigCard = false;
		isSelectSmallCard = false;
		buttons.SetActive(true);
		title.SetActive(true);
		cardsObj.alpha = 0f;
		bigCardAnimator.gameObject.SetActive(true);
        bigCard.SetActive(true);
        
		roulette = null;
		result = null;
		blockCollider.enabled = false;

        // Clears the action lock that SetBlock sets during a single-draw pick.
        IsDoingAction = false;

		cardsObj.alpha = 0f;
		cardsObj.GetComponent<Animator> ().Play ("Ready");

		popupGoods = null;

		awaitAllOpenedAlert = false;
		progressTick = 0f;
		clearAllLabel.text = LocalizationDB.Dynamic("모두 열기");
		clearAll = false;
		// With both callbacks cleared, taps do nothing until the next SelectCard wires them again.
		showAllCollider.SetClickCallback (null);
		clearAllButton.SetClickCallback (null);
    }
    
	public void SelectSmallCard(ButtonProperty property)
	{
		// Before a draw cardKind is NONE, so taps on small cards are ignored.
		switch (cardKind) {
		case BearPointCard.CardKind.Once:
			SelectOnce (property.optionNumber);
			break;
		case BearPointCard.CardKind.SixTimes:
			ShowSmallCard (property.optionNumber);
			break;
		}
	}

	void ShowSmallCard (int number, bool showAll = false)
	{
		Animator smallCardAnimator = smallCards [number].GetComponent<Animator>();
		smallCardAnimator.Play (SMALL_CARD_FINISH_MOTION);
		// ShowAll passes true so that one flip sound plays for the whole batch instead of one per
		// card.
		if (!showAll) {
			SoundManager.Instance.GetFx().PlaySoundFX (SoundFXType.BEARPOINT_CARD_FLIP);
		}
	}

	public void ShowAll ()
	{
		if (clearAll) {
			return;
		}

		clearAll = true;
		clearAllButton.isEnable (false);

		// Only cards whose state is not Back get the Finish animation.
		for (int i = 0; i < smallCards.Count; ++i) {
			if (smallCards[i].GetCardState () == BearPointCard.CardState.Back) {
				continue;
			}

			ShowSmallCard (i, true);
		}

		SoundManager.Instance.GetFx().PlaySoundFX (SoundFXType.BEARPOINT_CARD_FLIP);
	}

	void SelectOnce(int number)
	{
		if(isSelectSmallCard)
		{
			ArchLogger.Warning("[BearPointCardView.SelectSmallCard] Already Select Small Card");
			return;
		}

		isSelectSmallCard = true;

		// Input stays blocked until SetBlock(false), which ShowRewardPopup calls.
		SetBlock (true);

		Animator smallCardAnimator = smallCards [number].GetComponent<Animator>();
		SoundManager.Instance.GetFx().PlaySoundFX (SoundFXType.BEARPOINT_CARD_FLIP);

		// The reward was fixed by the purchase before the pick, so the pick only decides which
		// card shows it.
		SetBearPointRewardData(popupGoods, number);

		smallCardAnimator.Play (SMALL_CARD_FINISH_MOTION);			
	}
		
	void PurchaseSixTimes()
	{
        PurchaseRoulette(result =>
        {
			for(int resultIndex=0; resultIndex<result.results.Count; resultIndex++) {
				ProvideResult temp = result.results[resultIndex];
				// Null inventory goods or null roulette goods are skipped per result, so a card
				// can stay empty.
				if(temp.invenGoods != null) {
					Lobby.inst.inven.Update(temp.invenGoods);
				}

				if (temp.rouletteGoods != null) {
					SetBearPointRewardData (result.results [resultIndex].rouletteGoods, resultIndex);
				}
			}
		});
	}

	void PurchaseRoulette(Action<ProvideResult> callback)
	{
        // The loading overlay is removed before the result is checked, so it is also removed on
        // failure.
        MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOn(null, 0.5f);
        MonoBehaviourInstance<Lobby_Product_Manager>.inst.PurchaseItem(roulette, (result) => {
            MonoBehaviourInstance<LobbyUIManager>.inst.LoadingOff(null);

            // A null result means the purchase failed: the view goes back to its idle state and
            // the callback is never called.
            if (result == null)
            {
                isSelectSmallCard = false;
                Lobby_Panel<BigPopupControl>.inst.SetActiveCloseButton(true);
                this.showAllCollider.gameObject.SetActive(false);
                Reset();

                return;
            }

            // Kept so the draw's result stays available until Reset clears it.
            this.result = result.provideResult;
            callback(result.provideResult);
        }, true);
    }

	void SetBearPointRewardData(Goods goods, int selectNum)
	{
		smallCards [selectNum].SetCardBack (goods);	
	}

	public void SetBlock(bool isEnable)
	{
		// The action flag and the view's own collider always switch together.
		IsDoingAction = isEnable;
		blockCollider.enabled = isEnable;
	}

	public void Block()
	{
		ArchLogger.Debug ("[BearPointCardView.Block]");
	}

	public void ShowRewardPopup()
	{		
		SetBlock (false);

		// Reads popupGoods, so the single-draw purchase must already have returned; closing this
		// popup leads to ShowReturnButton.
		PopUpControl.inst.RoulettePopup (
			Korean.ReplaceJosa(LocalizationDB.StringFormat("{0}(을)를 보상으로 받았습니다", new object[]{popupGoods.GetNameWithAmount()})),
			string.Empty,
			popupGoods.GetSpriteAtlas(),
			popupGoods.GetSpriteName(), 
			ShowReturnButton);
	}
}
