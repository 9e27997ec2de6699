/*
 * Plays the end-of-match transition for the observer screen and then hands off to the result
 * panel. _Awake caches the child objects and two localized lines, and OnInit resets them so the
 * panel can be reopened. EffectStart sets the game mode to PLAYEND, fades in the background and
 * slides the top and bottom bars inward. It then types out both lines one character at a time and
 * finally shows the result button. OnClickEnd runs only once per opening: it tears down the
 * observer systems, opens Observer_Result and closes this panel.
 */
using BlackSurvival.Model;
using DG.Tweening;
using UnityEngine;

public class Observer_EndEffect : Ingame_Panel<Observer_EndEffect>
{
	// Top and bottom border animation size
	private const float END_UP_POSY = 256;
	private const float END_DOWN_POSY = -256;
	private const float START_UP_POSY = 460;
	private const float START_DOWN_POSY = -460;
	private GameObject blackUp;
	private GameObject blackDown;
	private GameObject button;
	private UILabel[] textLabel = null;
	private string[] viewText = null;

	// Top and bottom gradation
	private TweenAlpha BG;
	/// <summary>
	/// Set by the first OnClickEnd and cleared in OnInit, so each opening of the panel handles the
	/// button once.
	/// </summary>
	private bool isClickedBtnEnd = false;
	protected override void _Awake()
	{
		blackUp = transform.Find("Spr_BgUp").gameObject;
		blackDown = transform.Find("Spr_BgDown").gameObject;

		textLabel = new UILabel[2];
		for (int i = 0; i < textLabel.Length; i++) {
			textLabel[i] = transform.Find("Label_Mono_" + (i+1)).GetComponent<UILabel>();
		}

		viewText = new string[2];
		viewText[0] = LocalizationDB.Dynamic("실험체 데이터 갱신 중...");
		viewText[1] = LocalizationDB.Dynamic("모니터링 시스템을 종료합니다.");

		button = transform.Find("Btn_Result").gameObject;
		BG = transform.Find("Spr_BG").GetComponent<TweenAlpha>();
	}

	protected override void OnInit()
	{
		SetOption(Options.Invincible | Options.Closable);
		// Initialized for Reuse
		isClickedBtnEnd = false;
		BG.ResetToBeginning();
		// Kill any bar tween still running from a previous showing, or it would overwrite the
		// start positions set below.
		DOTween.Kill (blackUp.transform);
		DOTween.Kill (blackDown.transform);

		blackUp.transform.localPosition = new Vector3 (0, START_UP_POSY, 0);
		blackDown.transform.localPosition= new Vector3 (0, START_DOWN_POSY, 0);
	}

	public void EffectStart()
	{
		StartCoroutine (StartEndEffect ());
	}

	private System.Collections.IEnumerator StartEndEffect()
	{
		GlobalData.ModeStatus = GameMode.PLAYEND;

		// Open the gradation of the top and bottom.
		BG.PlayForward();

		yield return new WaitForSeconds (0.1f);
		// The bars start moving 0.1 seconds after the fade, and the text coroutine starts 0.3
		// seconds after that.
		blackUp.transform.DOLocalMoveY (END_UP_POSY, 0.25f);
		blackDown.transform.DOLocalMoveY (END_DOWN_POSY, 0.25f);

		// Subtitle text animation
		yield return new WaitForSeconds (0.3f);
		StartCoroutine(TextSubShow ());
	}

	private System.Collections.IEnumerator TextSubShow()
	{
		float WordTerm = 0.04f;

		yield return new WaitForSeconds (0.3f);
		SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.INTRO_TEXT);
		// The loop runs Length + 1 times, from an empty string to the full line, 0.04 seconds per
		// step; a 10-character line takes 11 steps, about 0.44 seconds.
		for (int nCount = 0; nCount <= viewText[0].Length; nCount++) {
			yield return new WaitForSeconds(WordTerm);
			textLabel[0].text = viewText[0].Substring(0, nCount);
		}

		// Awaiting 0.3 seconds
		yield return new WaitForSeconds(0.3f);

		for (int nCount = 0; nCount <= viewText[1].Length; nCount++) {
			yield return new WaitForSeconds(WordTerm);
			textLabel[1].text = viewText[1].Substring(0, nCount);
		}

		yield return new WaitForSeconds (WordTerm);
		// Both labels get their full lines again once the typing has finished.
		textLabel[0].text = viewText[0];
		textLabel[1].text = viewText[1];

		// Awaiting 0.7 seconds
		yield return new WaitForSeconds (0.7f);

		button.SetActive(true);
	}

	public void OnClickEnd()
	{
		// Terminate processing when button is double touched
		if (isClickedBtnEnd)
			return;

		// Teardown order: close the item popup, end the battle, close effects, clear corpse items,
		// close all panels, then open the result panel and close this one.
		isClickedBtnEnd = true;
		Debug.Log ("OnClickEnd");
		// Cancel the item popup
		ObserverItemPopup.inst.Close();
		ObserverBattleManager.Instance.EndBattle (null);
		// Terminate blood and EffectManager objects
		BloodEffect.inst.close();
		EffectManager.inst.close();
		// Terminate the object of the corpse
		ObserverCorpse.inst.ClearCorpseItem();
		IngamePanelManager.inst.closeAll();
		Ingame_Socket.Instance.BattleStatus();
		// Call the game result page
		IngamePanelManager.inst.openPanel(Observer_Result.inst);
		Observer_Result.inst.OnResultBasic();
		IngamePanelManager.inst.closePanel(this);
	}
}
