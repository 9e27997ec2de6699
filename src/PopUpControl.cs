/*
 * Drives one shared modal popup. Each public method picks a PopupBuilder subtype, wraps its
 * callbacks in a click guard, wires the close button and background shade, then calls Show. Show
 * destroys the previous popup's children, lets the builder fill the content, button and tooltip
 * pivots, and either fades the popup in or activates it. InitConnectObject must run first because
 * it binds every transform and component the other methods use. The static inst must point at this
 * instance, because the guards read their state through it. The isClick, isOpened and isException
 * flags are shared between the wrapped callbacks, the close handlers and the show methods, and
 * each new popup resets them.
 */
using System.Collections;
using BlackSurvival.Model;
using UnityEngine;

public class PopUpControl : MonoBehaviour {
	UILabel title_label;
	UISprite bg;

	Transform contentParent;
	UITable contentTable;
	Transform buttonParent;
	Transform buttonGridParent;
	Transform tooltipParent;

	PopupBuilder builder;
	FadeControl fadeControl;

	UIEventTrigger shadeTrigger;
	ArchTweenButton closeButton;

	UIInput input;
    UIAtlas titleAtlas;

	/// <summary>
	/// True from Show until ClosePopUp starts the fade-out. The click guard in checkCallback reads
	/// it.
	/// </summary>
	bool isOpened = false;
	/// <summary>
	/// When set before SetAllCloseCallback, the close button and shade run the raw cancel callback
	/// instead of ClosePopUp. SetAllCloseCallback clears the flag again.
	/// </summary>
	bool isException = false;
	/// <summary>
	/// Set by the first wrapped callback that runs and cleared by each Show, so only one wrapped
	/// callback runs per opened popup.
	/// </summary>
	bool isClick = false;

	private void OnEnable() { ArchLogger.DebugHighlight("[PopUp] on!"); }
	/// <summary>
	/// Static handle assigned from outside. checkCallback, Open and addCallBack use it instead of
	/// this, so it must reference the live popup.
	/// </summary>
	private static PopUpControl instance;
	public static PopUpControl inst {
		get {
			return instance;
		}
		set {
			instance = value;
		}
	}

	/// <summary>
	/// Must run before any popup is shown. It caches the child pivots by name, creates a
	/// placeholder builder, hides the close button and resets the flags.
	/// </summary>
	public void InitConnectObject() {
		title_label = GameUtil.Bind<UILabel>(this.transform, "Default/Label_Title");
		buttonParent = transform.Find("ButtonPivot");
		buttonGridParent = transform.Find("ButtonGridPivot");
		contentParent = transform.Find("ContentPivot");
		tooltipParent = transform.Find("TooltipPivot");
		contentTable = contentParent.GetComponent<UITable>();

		builder = new PopupBuilder();
		fadeControl = GetComponent<FadeControl>();

		shadeTrigger = GameUtil.Bind<UIEventTrigger>(transform, "Back_Shade");
		closeButton = GameUtil.Bind<ArchTweenButton>(transform, "Default/Btn_Close");
        closeButton.gameObject.SetActive(false);

        titleAtlas = Resources.Load("Atlas/Title", typeof(UIAtlas)) as UIAtlas;

		isException = false;
		isClick = false;
		isOpened = false;

        // In the Title scene the shade, close button and background sprites switch to the Title
        // atlas loaded above.
        if (GlobalData.IsLoadedScene(SceneName.Title))
        {
            bg = GameUtil.Bind<UISprite>(transform, "Default/Bg");
            shadeTrigger.transform.GetComponent<UISprite>().atlas = titleAtlas;
            closeButton.GetComponent<UISprite>().atlas = titleAtlas;
            bg.atlas = titleAtlas;
        }
	}

	/// <summary>
	/// Shows a caller-built popup with wrapped callbacks. Unlike the other entry points, it leaves
	/// the close button's visibility, the close and shade handlers and isException as the previous
	/// popup set them.
	/// </summary>
	public void Open(PopupBuilder builder, EventDelegate.Callback confirmCallback = null, EventDelegate.Callback cancelCallback = null) {
		this.builder = builder;
		builder.AddCallback(checkCallback(confirmCallback), checkCallback(cancelCallback));
		Show();
	}

	/// <summary>
	/// One-button notice with no button callback; closing it only runs ClosePopUp.
	/// </summary>
	public void AlertNoCallback(string message) {
        closeButton.gameObject.SetActive(false);
        builder = new SimplePopup(ButtonCountType.ONE, PopupTitleType.NOTITLE, LocalizationDB.Dynamic("알림"), message, "확인", "취소")
			.AddCallback(checkCallback(null));
		SetAllCloseCallback(null);
		Show();
	}
	public void Warning(string message) {
        closeButton.gameObject.SetActive(false);
        builder = new SimplePopup(ButtonCountType.ONE, PopupTitleType.ERROR, LocalizationDB.Dynamic("경고"), message, "확인", "취소")
			.AddCallback(checkCallback(null));
		SetAllCloseCallback(null);
		Show();
	}

	public void Error(string title, string message = "", EventDelegate.Callback callback = null) {
        closeButton.gameObject.SetActive(false);
        builder = new SimplePopup(ButtonCountType.ONE, PopupTitleType.ERROR, title, message, "확인", "취소")
			.AddCallback(checkCallback(callback));
		SetAllCloseCallback(callback);
		Show();
	}

	public void Alert(string message, EventDelegate.Callback callback = null) {
        closeButton.gameObject.SetActive(false);
        builder = new SimplePopup(ButtonCountType.ONE, PopupTitleType.NOTITLE, string.Empty, message, "확인", "취소")
			.AddCallback(checkCallback(callback));
		SetAllCloseCallback(callback);
		Show();
	}

	/// <summary>
	/// Shows a one-button popup with no button callback and returns inst, so a callback can be
	/// chained on through addCallBack.
	/// </summary>
	public PopUpControl Open(PopupTitleType titleType, string title, string message = "") {
        closeButton.gameObject.SetActive(false);
        builder = new SimplePopup(ButtonCountType.ONE, titleType, title, message, "확인", "취소");
		SetAllCloseCallback(null);
		Show();

		return inst;
	}

	/// <summary>
	/// Adds a confirm callback to the current builder. With onlyConfirm false, the close button and
	/// shade also run it, after ClosePopUp.
	/// </summary>
	public PopUpControl addCallBack(EventDelegate.Callback callback, bool onlyConfirm) {
		builder.AddCallback(checkCallback(callback));

		if (!onlyConfirm) {
			SetAllCloseCallback(callback);
		}

		return inst;
	}

	/// <summary>
	/// Adds confirm and cancel callbacks, and makes closing by button or shade run the cancel one.
	/// </summary>
	public PopUpControl addCallBack(EventDelegate.Callback confirmCallback, EventDelegate.Callback cancelCallback) {
		builder.AddCallback(checkCallback(confirmCallback), checkCallback(cancelCallback));
		SetAllCloseCallback(cancelCallback);

		return inst;
	}

	/// <summary>
	/// Two-button confirm/cancel popup. The close button is hidden, but tapping the shade also runs
	/// cancelCallback.
	/// </summary>
	public void TwoButtonAlert(string title, string message = "", EventDelegate.Callback confirmCallback = null, EventDelegate.Callback cancelCallback = null) {
        closeButton.gameObject.SetActive(false);

		builder = new SimplePopup(ButtonCountType.TWO, PopupTitleType.DEFAULT, title, message, "확인", "취소")
			.AddCallback(checkCallback(confirmCallback), checkCallback(cancelCallback));
		SetAllCloseCallback(cancelCallback);
		Show();
	}

	public void CustomSimplePopup(ButtonCountType buttonCount, PopupTitleType titleType, string title, string message, string confirm, string cancel
		, EventDelegate.Callback confirmCallback = null, EventDelegate.Callback cancelCallback = null) {
        closeButton.gameObject.SetActive(false);

        builder = new SimplePopup(buttonCount, titleType, title, message, confirm, cancel)
			.AddCallback(checkCallback(confirmCallback), checkCallback(cancelCallback));
		SetAllCloseCallback(cancelCallback);
		Show();
	}

	public void SelectSimpleTwoButtonPopup(ButtonCountType buttonCount, PopupTitleType titleType, string title, string message, string confirm, string cancel
		, EventDelegate.Callback confirmCallback = null, EventDelegate.Callback cancelCallback = null) {
        // Unlike CustomSimplePopup, this shows the close button, and closing by button or shade
        // runs only ClosePopUp, not cancelCallback.
        closeButton.gameObject.SetActive(true);
		builder = new SimplePopup(buttonCount, titleType, title, message, true, confirm, cancel)
			.AddCallback(checkCallback(confirmCallback), checkCallback(cancelCallback));
		SetAllCloseCallback(null);
		Show();
	}

	public void CustomImagePopup(ButtonCountType buttonCount, PopupTitleType titleType, string title, string message1, string message2, ImageAtlasType imageFormat, string spriteName
		, string confirm, string cancel, EventDelegate.Callback confirmCallback = null, EventDelegate.Callback cancelCallback = null) {
        closeButton.gameObject.SetActive(false);

        builder = new ImagePopup(buttonCount, titleType, title, message1, message2, imageFormat, spriteName, confirm, cancel)
			.AddCallback(checkCallback(confirmCallback), checkCallback(cancelCallback));
		SetAllCloseCallback(cancelCallback);
		Show();
	}

	public void RoulettePopup(string message1, string message2, ImageAtlasType imageFormat, string spriteName
		, EventDelegate.Callback callback = null) {
        closeButton.gameObject.SetActive(false);

        builder = new ImagePopup(ButtonCountType.ONE, PopupTitleType.NOTITLE, string.Empty, message1, message2, imageFormat, spriteName, "확인", "취소")
            .AddCallback(checkCallback(callback));
		SetAllCloseCallback(callback);
		Show();

		// The reward sound plays once Show has been called.
		SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.BEARPOINT_CARD_REWARD);
	}

	public void RoulettePopup(string message1, string message2, UIAtlas atlas, string spriteName
		, EventDelegate.Callback callback = null) {
        closeButton.gameObject.SetActive(false);

        builder = new ImagePopup(ButtonCountType.ONE, PopupTitleType.NOTITLE, string.Empty, message1, message2, atlas, spriteName, "확인", "취소")
			.AddCallback(checkCallback(callback));
		SetAllCloseCallback(callback);
		Show();

		SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.BEARPOINT_CARD_REWARD);
	}

	public void AttendanceEventPopup(string title, string message1, string message2, ImageAtlasType imageFormat, UIAtlas atlas, string spriteName
		, EventDelegate.Callback callback = null) {
        closeButton.gameObject.SetActive(false);

        builder = new ImagePopup(ButtonCountType.ONE, PopupTitleType.DEFAULT, title, message1, message2, imageFormat, atlas, spriteName, "확인", "취소")
			.AddCallback(checkCallback(callback));
		SetAllCloseCallback(callback);
		Show();
	}

	/// <summary>
	/// Purchase popup. The price object is shown through ToString, the second button label is
	/// empty, and the visible close button and the shade only close the popup without running
	/// callback.
	/// </summary>
	public void PurcharseCustomSpritePopup(string title, string message1, string message2, object price, PurchaseMethod priceType, string spriteName, ImageAtlasType customAtlas, EventDelegate.Callback callback, int fontSize = 21) {
        closeButton.gameObject.SetActive(true);
        builder = new PurchasePopup(ButtonCountType.ONE, title, message1, message2, price.ToString(), priceType, customAtlas, spriteName, "구매하기", string.Empty, fontSize)
			.AddCallback(checkCallback(callback));
		SetAllCloseCallback(null);
		Show();
	}

	public void PurchaseTooltipPopup(string title, string message1, string message2, object price, PurchaseMethod priceType,
		string spriteName, ImageAtlasType customAtlas, string tooltipContents, EventDelegate.Callback callback, int fontSize = 21) {
        closeButton.gameObject.SetActive(true);
        builder = new PurchaseTooltipPopup(ButtonCountType.ONE, title, message1, message2, price.ToString(), priceType,
            customAtlas, spriteName, tooltipContents, "구매하기", string.Empty, fontSize)
			.AddCallback(checkCallback(callback));
		SetAllCloseCallback(null);
		Show();
	}

	/// <summary>
	/// Mail and reward popups leave the close button's visibility as the previous popup set it.
	/// </summary>
	public void MailPopup(ButtonCountType buttonCount, string title, string message1, string desc, string iconSprite, ImageAtlasType imageFormat, string spriteName
		, EventDelegate.Callback confirmCallback = null, EventDelegate.Callback cancelCallback = null) {
		builder = new MailPopup(buttonCount, title, message1, desc, iconSprite, imageFormat, spriteName, "확인", "삭제")
			.AddCallback(checkCallback(confirmCallback), checkCallback(cancelCallback));
		SetAllCloseCallback(cancelCallback);
		Show();
	}

    public void MailPopup(ButtonCountType buttonCount, string title, string message1, string desc, string iconSprite, ImageAtlasType imageFormat, UIAtlas uiAtlas, string spriteName
        , EventDelegate.Callback confirmCallback = null, EventDelegate.Callback cancelCallback = null)
    {
        builder = new MailPopup(buttonCount, title, message1, desc, iconSprite, imageFormat, uiAtlas, spriteName, "확인", "삭제")
            .AddCallback(checkCallback(confirmCallback), checkCallback(cancelCallback));
        SetAllCloseCallback(cancelCallback);
        Show();
    }

    public void RewardPopup(string title, string message, ImageAtlasType format, string spriteName) {
        builder = new IconImagePopup(ButtonCountType.ONE, PopupTitleType.NOTITLE, title, message, format, spriteName, "확인", "취소")
            .AddCallback(checkCallback(null));
        SetAllCloseCallback(null);
        Show();
    }

    public void RewardPopup(string title, string message, UIAtlas uiAtlas, string spriteName)
    {
        builder = new IconImagePopup(ButtonCountType.ONE, PopupTitleType.NOTITLE, title, message, uiAtlas, spriteName, "확인", "취소")
            .AddCallback(checkCallback(null));
        SetAllCloseCallback(null);
        Show();
    }

	public void NoticeMailPopup(ButtonCountType buttonCount, string title, string message1, string desc, string iconSprite, ImageAtlasType imageFormat, string spriteName
		, EventDelegate.Callback confirmCallback = null, EventDelegate.Callback cancelCallback = null) {
		builder = new MailPopup(buttonCount, title, message1, desc, iconSprite, imageFormat, spriteName, "확인", "삭제")
			.AddCallback(checkCallback(confirmCallback), checkCallback(cancelCallback));
		// Unlike MailPopup, closing this one by button or shade does not run cancelCallback.
		SetAllCloseCallback(null);
		Show();
	}

	public void MailCustomSpritePopup(ButtonCountType buttonCount, string title, string message1, string desc, string iconSprite, ImageAtlasType imageFormat, string spriteName
		, EventDelegate.Callback confirmCallback = null, EventDelegate.Callback cancelCallback = null) {
		builder = new MailPopup(buttonCount, title, message1, desc, iconSprite, imageFormat, spriteName, "확인", "삭제")
			.AddCallback(checkCallback(confirmCallback), checkCallback(cancelCallback));
		SetAllCloseCallback(cancelCallback);
		Show();
	}

	public void InputPopup(UIInput.KeyboardType keyboardType, string title, string message, string confirm_text, bool isException
		, EventDelegate.Callback confirmCallback, EventDelegate.Callback cancelCallback = null) {
        closeButton.gameObject.SetActive(false);

        builder = new InputPopup(ButtonCountType.TWO, title, message, keyboardType, confirm_text, "취소")
			.AddCallback(checkCallback(confirmCallback), checkCallback(cancelCallback));
		// Must be set before SetAllCloseCallback, which reads it to choose between the raw
		// cancelCallback and ClosePopUp for closing, and then clears it.
		this.isException = isException;
		SetAllCloseCallback(cancelCallback);
		Show();
	}

	public void NicknameChangePopup(UIInput.KeyboardType keyboardType, string title, string message, int price, PurchaseMethod purchaseMethod, ImageAtlasType imageFormat, string spriteName, string confirm_text, bool isException
		, EventDelegate.Callback confirmCallback, EventDelegate.Callback cancelCallback = null) {
		builder = new NicknameChangePopup(ButtonCountType.TWO, title, message, price, purchaseMethod, imageFormat, spriteName, keyboardType, confirm_text, "취소")
			.AddCallback(checkCallback(confirmCallback), checkCallback(cancelCallback));

        closeButton.gameObject.SetActive(true);
		this.isException = isException;
		SetAllCloseCallback(cancelCallback);
		Show();
	}

	public void RandomCodePopup(string title, int randomCode, string confirm_text, bool isException, EventDelegate.Callback confirmCallback, EventDelegate.Callback cancelCallback = null) {
        closeButton.gameObject.SetActive(false);
        // The code is passed as its decimal string with a number-pad keyboard; for example, 4821
        // becomes "4821".
        builder = new RandomCodePopup(ButtonCountType.TWO, title, randomCode.ToString(), UIInput.KeyboardType.NumberPad, confirm_text, "취소")
			.AddCallback(checkCallback(confirmCallback), checkCallback(cancelCallback));
		this.isException = isException;
		SetAllCloseCallback(cancelCallback);
		Show();
	}

	public void TransferCodeViewPopup(string title, string message1, string box_mesasge, string message3) {
        closeButton.gameObject.SetActive(false);

        builder = new TransferCodeViewPopup(title, message1, box_mesasge, message3);
		isException = false;
		SetAllCloseCallback(null);
		// Passing true places the content pivot at y 10 instead of 50.
		Show(true);
	}

	public void TransferCodeInputPopup(UIInput.KeyboardType keyboardType, string title, string message1, string message2, string confirm_text, EventDelegate.Callback confirmCallback, EventDelegate.Callback cancelCallback = null) {
        closeButton.gameObject.SetActive(false);
        builder = new TransferCodeInputPopup(ButtonCountType.TWO, title, message1, message2, keyboardType, confirm_text, "취소")
			.AddCallback(checkCallback(confirmCallback), checkCallback(cancelCallback));
		isException = false;
		SetAllCloseCallback(cancelCallback);
		Show();
	}

	public void Only2ButtonsPopup(string button_text1, string button_text2, EventDelegate.Callback callback1, EventDelegate.Callback callback2) {
		// One column stacks the two buttons. The column count is set before the grid is filled and
		// later repositioned.
		buttonGridParent.GetComponent<UITable>().columns = 1;
        closeButton.gameObject.SetActive(true);
		builder = new OnlyButtonPopup(new string[2] { button_text1, button_text2 })
			.AddCallback(checkCallback(callback1), checkCallback(callback2));
		isException = false;
		SetAllCloseCallback(null);
		ShowOnlyButtons();
	}

	public void Only4ButtonsPopup(string button_text1, string button_text2, string button_text3, string button_text4, EventDelegate.Callback callback1, EventDelegate.Callback callback2, EventDelegate.Callback callback3, EventDelegate.Callback callback4) {
		// Two columns lay the four buttons out as a 2 by 2 grid.
		buttonGridParent.GetComponent<UITable>().columns = 2;
        closeButton.gameObject.SetActive(true);
		builder = new OnlyButtonPopup(new string[4] { button_text1, button_text2, button_text3, button_text4 })
			.AddCallback(checkCallback(callback1), checkCallback(callback2), checkCallback(callback3), checkCallback(callback4));
		isException = false;
		SetAllCloseCallback(null);
		ShowOnlyButtons();
	}

	public void PurchasePresetGroupPopup(UIInput.KeyboardType keyboardType, string title, string message, int price, PurchaseMethod purchaseMethod, string confirm_text, bool isException
		, EventDelegate.Callback confirmCallback, EventDelegate.Callback cancelCallback = null) {
		builder = new PurchasePresetGroupPopup(ButtonCountType.TWO, title, message, price, purchaseMethod, keyboardType, confirm_text, "취소")
			.AddCallback(checkCallback(confirmCallback), checkCallback(cancelCallback));

        closeButton.gameObject.SetActive(true);
		this.isException = isException;
		SetAllCloseCallback(cancelCallback);
		Show();
	}

	public void ChangePresetGroupNamePopup(UIInput.KeyboardType keyboardType, string title, string message, string confirm_text, bool isException
		, EventDelegate.Callback confirmCallback, EventDelegate.Callback cancelCallback = null) {
		builder = new ChangePresetGroupNamePopup(ButtonCountType.TWO, title, message, keyboardType, confirm_text, "취소")
			.AddCallback(checkCallback(confirmCallback), checkCallback(cancelCallback));

        closeButton.gameObject.SetActive(true);
		this.isException = isException;
		SetAllCloseCallback(cancelCallback);
		Show();
	}

	void Show(bool contentPos = false) {
		if (contentPos) {
			// Only TransferCodeViewPopup passes true; every other popup puts its content at y 50.
			contentParent.localPosition = new Vector2(0f, 10f);
		} else {
			contentParent.localPosition = new Vector2(0f, 50f);
		}

		// The old input reference is dropped before rebuilding. It is then replaced with the new
		// builder's input, which may be null.
		if (input != null) {
			input = null;
		}

		// Children of the previous popup are destroyed before the builder adds new ones, so
		// contents never stack up.
		if (contentParent.childCount > 0) {
			RemoveAll(contentParent);
		}

		if (buttonParent.childCount > 0) {
			RemoveAll(buttonParent);
		}

		if (buttonGridParent != null && buttonGridParent.childCount > 0) {
			RemoveAll(buttonGridParent);
		}

		if (tooltipParent != null && tooltipParent.childCount > 0) {
			RemoveAll(tooltipParent);
		}

		title_label.text = builder.GetTitle();
		builder.Show(contentParent, buttonParent, tooltipParent, isException);

		input = builder.FindInput();

		// If a fade is still in progress, FadeControl takes over showing the popup; otherwise the
		// object is activated directly.
		if (IsFading()) {
			fadeControl.FadeInAfterCancelFadeOut();
		} else {
			gameObject.SetActive(true);
		}

		// Layout is finished later by ResetPosition, which repositions after two end-of-frame
		// waits.
		StartCoroutine(ResetPosition());
		CheckLoadingPanel();

		// Clearing isClick re-arms the wrapped callbacks for this popup.
		isClick = false;
		isOpened = true;
	}

	/// <summary>
	/// Variant of Show for button-only popups. Buttons go into the grid pivot, while the title,
	/// content position, tooltip children and input reference are left unchanged.
	/// </summary>
	void ShowOnlyButtons() {
		if (contentParent.childCount > 0) {
			RemoveAll(contentParent);
		}

		if (buttonParent.childCount > 0) {
			RemoveAll(buttonParent);
		}

		if (buttonGridParent != null && buttonGridParent.childCount > 0) {
			RemoveAll(buttonGridParent);
		}

		builder.Show(contentParent, buttonGridParent, tooltipParent, isException);

		if (IsFading()) {
			fadeControl.FadeInAfterCancelFadeOut();
		} else {
			gameObject.SetActive(true);
		}

		StartCoroutine(ResetPosition());
		CheckLoadingPanel();

		isClick = false;
		isOpened = true;
	}

	/// <summary>
	/// A null callback returns null; any other callback is wrapped in a guard that shares the
	/// popup's flags.
	/// </summary>
	EventDelegate checkCallback(EventDelegate.Callback callback) {
		if (callback == null) {
			return null;
		}

		return new EventDelegate(() => {
			// Clicks during the fade-in of an open popup are ignored. After ClosePopUp has cleared
			// isOpened, the guard passes even while fading out, which lets a close callback
			// appended after ClosePopUp still run.
			if (inst.IsFading() && isOpened) {
				ArchLogger.Warning("[PopupControl]IsFading");
				return;
			}

			// Only the first wrapped callback per opened popup runs. For example, a double tap on
			// confirm runs the callback once and logs the second tap; Show clears the flag.
			if (inst.isClick) {
				ArchLogger.Warning("[PopupControl]Already Click");
				return;
			}

			inst.isClick = true;
			callback();
		});
	}

	void SetAllCloseCallback(EventDelegate.Callback callback) {
		if (isException == false) {
			// Set replaces any handlers left by the previous popup, so ClosePopUp runs first and
			// the guarded callback, if any, runs after it.
			EventDelegate.Set(closeButton.onClick, ClosePopUp);
			EventDelegate.Set(shadeTrigger.onClick, ClosePopUp);

			if (callback != null) {
				closeButton.onClick.Add(checkCallback(callback));
				shadeTrigger.onClick.Add(checkCallback(callback));
			}
		} else {
			// Exception mode consumes the flag here. The button and shade run the raw callback
			// with no ClosePopUp and no click guard, so closing is left to that callback.
			isException = false;
			EventDelegate.Set(closeButton.onClick, callback);
			EventDelegate.Set(shadeTrigger.onClick, callback);
		}
	}

	/// <summary>
	/// Hides the popup at once with no fade or sound, and leaves isOpened unchanged.
	/// </summary>
	public void CloseForceInException() {
		if (gameObject.activeSelf) {
			gameObject.SetActive(false);
		}
	}

	public bool IsOpen() {
		return isOpened;
	}

	public bool IsFading() {
		// Without a FadeControl, the popup never counts as fading.
		if (fadeControl == null) {
			return false;
		}

		if (fadeControl.isFading) {
			return true;
		}

		return false;
	}

	public void ClosePopUp() {
		// Ignored while a fade runs, so repeated taps on the close button or shade start only one
		// fade-out.
		if (IsFading()) {
			return;
		}

		fadeControl.FadeOut();
		isOpened = false;

        // The Title scene gets no close sound. The Lobby plays the popup-close effect and every
        // other scene plays the weak button effect.
        if (GlobalData.IsLoadedScene(SceneName.Title))
        {
            return;
        }

		if (SoundManager.Instance != null) {
			if (GlobalData.IsLoadedScene(SceneName.Lobby)) {
				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_POPUP_CLOSE);
			} else {
				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
			}
		}
	}
    // 텍스트가 Button보다 크면, Button크기를 다시 조정해 줘야 하니깐
    // 코루틴으로 Reposition함수를 다르게 줘야 함
	IEnumerator ResetPosition() {
		// The two end-of-frame waits let children destroyed in Show leave the hierarchy and the
		// new labels and buttons take their size before the grid and tables lay out.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		buttonParent.GetComponent<UIGrid>().Reposition();

		if (contentTable != null) {
			contentTable.Reposition();
		} else {
			ArchLogger.Error("[PopUpContol.ResetPosition] content table is null!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!");
		}
		if (buttonGridParent != null) {
			buttonGridParent.GetComponent<UITable>().Reposition();
		}
	}

	void RemoveAll(Transform selectParent) {
		// Destroy only takes effect at the end of the frame, so childCount and the child indices
		// do not change during the loop and every child is reached.
		for (int i = 0; i < selectParent.childCount; i++) {
			Destroy(selectParent.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Reads the text of the input found by the last Show. This is only meaningful for builders
	/// that expose an input.
	/// </summary>
	public string GetInputValue() {
		return input.value;
	}

	public void ClearInput() {
		input.value = string.Empty;
	}

	/// <summary>
	/// Any popup shown in the Lobby scene also forces the lobby loading display off.
	/// </summary>
	public void CheckLoadingPanel() {
		if (GlobalData.IsLoadedScene(SceneName.Lobby)) {
			MonoBehaviourInstance<LobbyUIManager>.inst.ForceLoadingOff();
		}
	}
}
