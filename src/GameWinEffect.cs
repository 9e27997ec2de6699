/*
 * Plays the victory sequence when the player wins and then hands off to the result panel. GameWin
 * shuts down in-game activity and starts CheckIngameStatus, which waits for the game status to
 * reach Idle or for five seconds of waiting to pass, then waits one more second and calls ShowWin.
 * ShowWin opens this panel, resets layout and texts, and starts a tween chain in which each
 * FilterYellow step names the next as its completion callback, up to STEP7. STEP7 shows the
 * victory banner and sets effectEnd, so Update reveals the confirm button one second later.
 * OnClickEnd runs once and opens Ingame_Result.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;

public class GameWinEffect : Ingame_Panel<GameWinEffect> {

	private GameObject victory;

	GameObject objFilterYellow;
	GameObject btnConfrim;
	UILabel lbMono_1;
	UILabel lbMono_2;
    UILabel title_label;

	/// <summary>
	/// Adds up frame deltaTime while CheckIngameStatus waits for Idle. GameWin resets it to 0, and
	/// once it reaches MAX_WAIT_TIME the wait stops.
	/// </summary>
	float waitTime;
	private const float MAX_WAIT_TIME = 5f;

	/// <summary>
	/// Set by StartVictoryEffect. Update then adds deltaTime to timer and, once timer reaches
	/// ANIM_MAX_TIME, clears the flag and reveals the button once.
	/// </summary>
	bool effectEnd;
	float timer;
	const float ANIM_MAX_TIME = 1f;

	protected override void _Awake() {
		objFilterYellow = transform.Find ("Filter_Yellow").gameObject;
		btnConfrim = transform.Find ("Btn_Result").gameObject;
		lbMono_1 = transform.Find ("Label_Mono_1").GetComponent<UILabel> ();
		lbMono_2 = transform.Find ("Label_Mono_2").GetComponent<UILabel> ();
        victory = transform.Find("Victory").gameObject;
        title_label = GameUtil.Bind<UILabel>(victory.transform, "Label");

		effectEnd = false;
		timer = 0f;
	}

	public void GameWin()
    {
        Ingame_Panel<EffectManager>.inst.StopEffect();
        if (MonoBehaviourInstance<Scenario.ScenarioManager>.Instance != null)
        {
            MonoBehaviourInstance<Scenario.ScenarioManager>.Instance.Release();
        }
        ArchLogger.Log("[WIN] GameWin");

		// Resets the counter so each call to GameWin gets the full five-second window.
		waitTime = 0;
		GlobalData.ModeStatus = GameMode.PLAYEND;
		MonoBehaviourInstance<Ingame_MainCollider>.Instance.CloseAllPopupPanel ();
		Ingame_Panel<Ingame_Basic>.inst.close ();
		Ingame.inst.eventManager.FieldEffectForceDeactivated ();
		gameObject.SetActive (true);
        // A running battle is ended so the status has a chance to return to Idle before the wait
        // below runs out.
        if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle)
        {
            SingletonMonoBehaviour<BattleManager>.Instance.ForceEndBattle();
        }
        StartCoroutine (CheckIngameStatus ());
	}
	IEnumerator CheckIngameStatus()
	{
		// Each pass adds one frame's deltaTime, waits for end of frame and starts a fresh
		// coroutine instead of looping. At 60 fps about 300 passes reach the 5 s cap. Both exits
		// then wait ANIM_MAX_TIME (1 s) before ShowWin.
		if (Ingame.inst.game.gameStatus != GameContext.IngameStatus.Idle && waitTime < MAX_WAIT_TIME) {
            waitTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
			StartCoroutine (CheckIngameStatus ());
		} else {
            yield return new WaitForSeconds (ANIM_MAX_TIME);
            ShowWin ();
		}
	}
	void ShowWin()
    {
        ArchLogger.Log("[WIN] ShowWin");
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.WIN);

        GlobalData.LoadAtlasLobby();
		// Every other panel is closed before openPanel, so this is the only panel left open.
		MonoBehaviourInstance<Ingame_MainCollider>.Instance.CloseAllPanel();

		Singleton<IngamePanelManager>.inst.openPanel( GameWinEffect.inst );
        // Position and scale are reset before the texts and tweens are applied, so each run starts
        // from the same layout.
        InitBeforePlayGameWinEffect();
        SetGameWinMessageMnono ();

		StartGameWinEffectStep ();
	}
	private void SetActiveEndBtn()
	{
		// The collider is re-enabled here because OnClickEnd disables it. The button then fades
		// from 0 to 1 over 0.5 s.
		btnConfrim.GetComponent<BoxCollider2D> ().enabled  = true;
		EffectControl.Play_Alpha_From_To (btnConfrim, 0.5f, 0f, 1f, UITweener.Style.Once);
		btnConfrim.SetActive (true);
	}

	void Update()
	{
		if (effectEnd == true) 
		{
			timer += Time.deltaTime;
			if(timer >= ANIM_MAX_TIME)
			{
				effectEnd = false;
				SetActiveEndBtn ();
			}
		}
	}

	// 이펙트 초기화 부분
	void InitBeforePlayGameWinEffect()
	{
		EffectControl.Init_Obj_Before_Play (btnConfrim, new Vector2 (0f, -282f), new Vector2(1f, 1f));
		EffectControl.Init_Obj_Before_Play (lbMono_1.gameObject, new Vector2 (-81f, 116f), new Vector2(1f, 1f));
		EffectControl.Init_Obj_Before_Play (lbMono_2.gameObject, new Vector2 (0f, 66f), new Vector2(1f, 1f));
	}

	public void StartGameWinEffectStep()
	{
		FilterYellow_STEP1 ();
	}

	public void FilterYellow_STEP1()
	{
		// The last two arguments make this component call FilterYellow_STEP2 when the tween ends.
		// Because every step is named by string, renaming a STEP method also means changing the
		// string in the step before it.
		EffectControl.Play_Alpha_From_To (objFilterYellow, 0.2f, 0.3f, 1f, UITweener.Style.Once, GetComponent<GameWinEffect>(), "FilterYellow_STEP2");
	}

	public void FilterYellow_STEP2()
	{
		EffectControl.Play_Alpha (objFilterYellow, 1f, 0.05f, UITweener.Style.Once, GetComponent<GameWinEffect>(), "FilterYellow_STEP3");
		// lbMono_1 fades in from 0 to 1 at the same time as the filter tween.
		EffectControl.Play_Alpha_From_To (lbMono_1.gameObject, 1f, 0f, 1f, UITweener.Style.Once);
	}

	public void FilterYellow_STEP3()
	{
		EffectControl.Play_Alpha (objFilterYellow, 1f, 0.2f, UITweener.Style.Once, GetComponent<GameWinEffect>(), "FilterYellow_STEP4");
		EffectControl.Play_Alpha_From_To (lbMono_2.gameObject, 1f, 0.3f, 1f, UITweener.Style.Once);
	}

	public void FilterYellow_STEP4()
	{
		EffectControl.Play_Alpha (objFilterYellow, 0.45f, 0.05f, UITweener.Style.Once, GetComponent<GameWinEffect>(), "FilterYellow_STEP5");
	}

	public void FilterYellow_STEP5()
	{
		EffectControl.Play_Alpha (lbMono_1.gameObject, 0.7f, 0f, UITweener.Style.Once, GetComponent<GameWinEffect>(), "FilterYellow_STEP6");
	}

	public void FilterYellow_STEP6()
	{
		EffectControl.Play_Alpha (lbMono_2.gameObject, 0.7f, 0f, UITweener.Style.Once);
		EffectControl.Play_Alpha (objFilterYellow, 1f, 1f, UITweener.Style.Once, GetComponent<GameWinEffect>(), "FilterYellow_STEP7");
	}

	public void FilterYellow_STEP7()	// 최종
	{
		// Last step of the chain. It darkens the map background, hides the filter and starts the
		// banner, which starts the button countdown in Update.
		MonoBehaviourInstance<BackGroundMapEffect>.Instance.SetColorDark ();
		SetActiveFalse (objFilterYellow);
		StartVictoryEffect();
	}

	private void StartVictoryEffect()
	{
		victory.SetActive (true);
        effectEnd = true;
	}

	//게임 승리 메시지
	public void SetGameWinMessageMnono()
	{
		// Text alpha starts at 0, so both lines stay hidden until STEP2 and STEP3 fade them in.
		// STEP5 and STEP6 fade them out again.
		lbMono_1.color = new Color32(32, 32, 32, 0);
		lbMono_1.effectColor = new Color32 (197, 167, 166, 255);
		lbMono_2.color = new Color32(32, 32, 32, 0);
		lbMono_2.effectColor = new Color32 (197, 167, 166, 255);
        // The tutorial gets a scenario-clear message. A normal match gets the victory monologue
        // and title.
        if (GlobalData.isTutorial)
        {
            lbMono_1.text = LocalizationDB.Dynamic("시나리오");
            lbMono_2.text = LocalizationDB.Dynamic("클리어");
            title_label.text = LocalizationDB.Dynamic("완료");
        }
        else
        {
            lbMono_1.text = LocalizationDB.Dynamic("아..");
            lbMono_2.text = LocalizationDB.Dynamic("혼자남은거 같다..");
            title_label.text = LocalizationDB.Dynamic("승리");
        }
	}

	public void SetGameWinMessageNotice()
	{
		lbMono_1.text = LocalizationDB.Dynamic("승자가 결정됐습니다.");
		lbMono_2.text = LocalizationDB.Dynamic("서바이벌게임을 종료합니다...");
		// Same layout as the win monologue but with red text. Alpha still starts at 0.
		lbMono_1.color = new Color32(255, 32, 32, 0);
		lbMono_1.effectColor = new Color32 (197, 167, 166, 255);
		lbMono_2.color = new Color32(255, 32, 32, 0);
		lbMono_2.effectColor = new Color32 (197, 167, 166, 255);
	}

	public void SetActiveFalse(GameObject gameobject)
	{
		if(gameobject.activeSelf == true)
			gameobject.SetActive (false);
	}

	#region "End Btn"
	void CheckBtnActiveState()
	{
		StartCoroutine (CheckBtnStatusYN());
	}
	IEnumerator CheckBtnStatusYN()
	{
		yield return new WaitForSeconds (4);
		// Four seconds after it starts, this shows the button at full alpha, outside the tween
		// chain. It does so only if the panel is fully visible and the button has not been
		// clicked.
		if (gameObject.GetComponent<UIPanel> ().alpha == 1 && !isClickedBtnEnd) {
			Debug.Log ("[WinEffect] CheckBtnStatusYN ");
			btnConfrim.GetComponent<UISprite> ().alpha = 1;
			btnConfrim.GetComponent<BoxCollider2D> ().enabled = true;
			btnConfrim.gameObject.SetActive (true);
		}
	}
	bool isClickedBtnEnd = false;
	public void OnClickEnd()
	{
		// Guards against repeated clicks: everything below runs only for the first click.
		if (isClickedBtnEnd)
			return;
		isClickedBtnEnd = true;

		Debug.Log ("OnClickEnd_Win");
		btnConfrim.GetComponent<BoxCollider2D> ().enabled = false;
        SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame(Ingame.inst.player.SkinType, SoundTotalSituation.WIN);
        // Closes all panels and then opens and shows the result panel before this panel closes
        // itself.
        Singleton<IngamePanelManager>.inst.closeAll();
		Singleton<IngamePanelManager>.inst.openPanel( Ingame_Panel<Ingame_Result>.inst );
		Ingame_Panel<Ingame_Result>.inst.Show();
		Singleton<IngamePanelManager>.inst.closePanel( this );
        SingletonMonoBehaviour<BattleManager>.Instance.ForceEndBattle();

    }
	#endregion
}
