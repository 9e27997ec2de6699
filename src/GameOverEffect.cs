/*
 * Runs the defeat presentation. GameLose shuts down the live game state: scenario resources,
 * popups, field effects, the ongoing battle and the health bar. It then polls once per frame
 * through CheckIngameStatus. Polling ends when the game is idle, the health animation has settled
 * and no event effect is playing, or when about 5 seconds of frame time have passed. ShowLose then
 * plays the death sounds, opens this panel and starts a timed chain of steps. Most steps are
 * queued with NextStep by method name, while the background fade chains its own steps through
 * EffectControl. OnClickEnd hands over to the result panel.
 */
using BlackSurvival.Model;
using DG.Tweening;
using Scenario;
using System;
using System.Collections;
using UnityEngine;

public class GameOverEffect : Ingame_Panel<GameOverEffect>
{
    // Obj
    GameObject btnConfirm;
    GameObject objCharProfile;
    UITexture textureMobProfile;
    UITexture texCharProfile;
    GameObject objCharProfile_Frame;
    UILabel lbDeadReason;
    UILabel lbMono_1;
    UILabel lbMono_2;
    UILabel LabelDeadEnemyCode;
    string szParamater;
    string szType;
    string szUserCharCode;

    /// <summary>
    /// Stays null until SetupDeadResult runs. ShowLose checks it to decide whether an Unknown
    /// reason must be filled in.
    /// </summary>
    DeadReasonResult deadReasonResult;



    //Red Cover
    GameObject objBgShadow_Black;
    GameObject objRed_Cover_Top;
    GameObject objRed_Cover_Bottom;

    /// <summary>
    /// Set by the SetDeadImage overload that ran last, and read by ShowEffect_CharFrame to choose
    /// which portrait texture to show.
    /// </summary>
    bool IsMobKill;

    /// <summary>
    /// Guards GameLose against repeated calls. Within this class it is reset only by SetObject.
    /// </summary>
    public bool IsDoingEffect { get; set; }

    /// <summary>
    /// Total Time.deltaTime spent polling in CheckIngameStatus. GameLose resets it to zero.
    /// </summary>
    float waitTime = 0;
    const float MAX_WAIT_TIME = 5f;

    protected override void _Awake()
    {
        deadReasonResult = null;
        SetObject(gameObject);
    }

    /// <summary>
    /// Caches the panel's parts by fixed child names, so the hierarchy must contain every one of
    /// them.
    /// </summary>
    public void SetObject(GameObject pTarget)
    {
        btnConfirm = pTarget.transform.Find("Btn_Confirm").gameObject;
        objCharProfile = pTarget.transform.Find("Obj_Char_Profile").gameObject;
        objCharProfile_Frame = objCharProfile.transform.Find("Spr_Profile_Frame").gameObject;
        textureMobProfile = objCharProfile.transform.Find("Texture_Mob_Profile").GetComponent<UITexture>();
        texCharProfile = objCharProfile.transform.Find("Spr_Char_Profile").GetComponent<UITexture>();
        lbDeadReason = pTarget.transform.Find("Label_DeadReason").GetComponent<UILabel>();
        lbMono_1 = pTarget.transform.Find("Label_Mono_1").GetComponent<UILabel>();
        lbMono_2 = pTarget.transform.Find("Label_Mono_2").GetComponent<UILabel>();

        objBgShadow_Black = pTarget.transform.Find("Bg_Back_Shadow").gameObject;
        objRed_Cover_Top = pTarget.transform.Find("Obj_Red_Cover_Top").gameObject;
        objRed_Cover_Bottom = pTarget.transform.Find("Obj_Red_Cover_Bottom").gameObject;

        IsDoingEffect = false;
    }

    /// <summary>
    /// 패배 연출
    /// </summary>
    public void GameLose()
    {
        // 시나리오 리소스 제거
        if (MonoBehaviourInstance<ScenarioManager>.Instance != null)
        {
            MonoBehaviourInstance<ScenarioManager>.Instance.Release();
        }

        // Scenario resources are released before this guard, so a repeated call still releases
        // them but does nothing else.
        if (IsDoingEffect)
        {
            ArchLogger.Error("[GameLose] This method was already called");
            return;
        }

        #region BlurEffect 
        MonoBehaviourInstance<BackGroundMapEffect>.inst.SetBlurEffect(true);
        #endregion

        IsDoingEffect = true;
        waitTime = 0;

        GlobalData.ModeStatus = GameMode.PLAYEND;

        MonoBehaviourInstance<Ingame_MainCollider>.Instance.CloseAllPopupPanel();
        Ingame.inst.eventManager.FieldEffectForceDeactivated();

        gameObject.SetActive(true);

        if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle)
        {
            SingletonMonoBehaviour<BattleManager>.Instance.ForceEndBattle();
        }

        // Drives the health display to zero. IsWaitingStatus then keeps waiting until that bar's
        // animation progress drops to 0.001 or below.
        if (Ingame.inst.player.GetHealth() != 0)
        {
            Ingame_Panel<Ingame_Basic>.inst.SetHealth(0, Ingame.inst.player.GetMaxHealth());
        }

        SoundManager.Instance.GetVoice().StopSoundVoice_Character_ChangeBGM(Ingame.inst.player.currentFieldType);

        StartCoroutine(CheckIngameStatus());
    }

    /// <summary>
    /// Each pass waits for the end of the frame and then starts a fresh coroutine instead of
    /// looping. At 60 fps the 5-second limit is reached after about 300 passes, and the timeout
    /// path still calls ShowLose.
    /// </summary>
    private IEnumerator CheckIngameStatus()
    {
        if (waitTime > MAX_WAIT_TIME)
        {
            yield return new WaitForEndOfFrame();
            ArchLogger.Error("[GameOverEffect] time out");
            ShowLose();
            yield break;
        }

        if (IsWaitingStatus())
        {
            waitTime += Time.deltaTime;           
            yield return new WaitForEndOfFrame();
            StartCoroutine(CheckIngameStatus());
        }
        else
        {
            ShowLose();
        }       
    }

    /// <summary>
    /// Reports true while the game is not Idle, while the health bar is still animating or while an
    /// event effect plays. In the last case it also closes the basic panel, unless that panel is
    /// already fading.
    /// </summary>
    private bool IsWaitingStatus()
    {
        if (Ingame.inst.game.gameStatus != GameContext.IngameStatus.Idle)
        {
            return true;
        }

        if (Ingame_Panel<Ingame_Basic>.inst != null && Ingame_Panel<Ingame_Basic>.inst.GetHealthEffectProgress() > 0.001f)
        {
            return true;
        }

        if (Ingame_Panel<EventEffect>.inst != null && Ingame_Panel<EventEffect>.inst.IsPlayingEvent())
        {
            if (Ingame_Panel<Ingame_Basic>.inst != null && !Ingame_Panel<Ingame_Basic>.inst.IsFading())
            {
                Ingame_Panel<Ingame_Basic>.inst.close();
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// The voice, announcement, hack-scene teardown and dead message run only when a socket
    /// instance exists. The dead message is skipped when the result status is NO_ACTION.
    /// </summary>
    private void ShowLose()
    {
        
        Ingame_Panel<EffectManager>.inst.StopEffect();
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.DEAD);
        if (Ingame_Socket.Instance != null)
        {
            SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame(Ingame.inst.player.SkinType, SoundTotalSituation.DIE);
            SoundManager.Instance.GetAnnounce().PlayAnnounceSomeoneDieSound();
            Ingame_Socket.Instance.DestroyHackScene();
            if (Ingame_Panel<Ingame_Result>.inst.ResultStatus != Result_Status.NO_ACTION)
            {
                Ingame_Socket.Instance.ShoutDeadMessage();
            }
        }

        MonoBehaviourInstance<Ingame_MainCollider>.Instance.CloseAllPanel();
        Singleton<IngamePanelManager>.inst.openPanel(Ingame_Panel<GameOverEffect>.inst);

        // Outside the tutorial, a death with no reason set yet gets an Unknown reason, so the
        // label and portrait are still filled in.
        if (!GlobalData.isTutorial && deadReasonResult == null)
        {
            SetupDeadResult(new BlackSurvival.Model.DeadReasonResult(BlackSurvival.Model.DeadReasonResult.Type.Unknown));
        }
        StartGameLoseEffectStep();
    }



    /// <summary>
    /// Puts every animated element back at its starting position, scale and alpha. The red covers
    /// start at plus and minus 360, and the monologue labels start fully transparent.
    /// </summary>
    private void InitBeforePlayGameOverEffect()
    {
        EffectControl.Init_Obj_Before_Play(textureMobProfile.gameObject, new Vector2(21f, 14f), Vector2.one, 200, 218);
        EffectControl.Init_Obj_Before_Play(texCharProfile.gameObject, new Vector2(21f, 14f), new Vector2(1.46f, 1.46f));
        EffectControl.Init_Obj_Before_Play(btnConfirm, new Vector2(0, -245));
        EffectControl.Init_Obj_Before_Play(lbDeadReason.gameObject, new Vector2(0, -88));
        EffectControl.Init_Obj_Before_Play(objBgShadow_Black);
        EffectControl.Init_Obj_Before_Play(objCharProfile, new Vector2(-22, 76));
        EffectControl.Init_Obj_Before_Play(objRed_Cover_Top, new Vector3(0, 360));
        EffectControl.Init_Obj_Before_Play(objRed_Cover_Bottom, new Vector3(0, -360));
        EffectControl.Init_Obj_Before_Play(lbMono_1.gameObject, new Vector3(-100, 116));
        EffectControl.Init_Obj_Before_Play(lbMono_2.gameObject, new Vector3(0, 66));


        lbMono_1.GetComponent<UILabel>().alpha = 0;
        lbMono_2.GetComponent<UILabel>().alpha = 0;
        objBgShadow_Black.GetComponent<UISprite>().alpha = 0.1f;

    }

    /// <summary>
    /// Step timeline from this call: STEP1 at 0.5 s, STEP2 at 2.5 s, STEP3 at 3.5 s, STEP4 at 5.0
    /// s, red covers at 6.0 s, portrait at 6.5 s and confirm button at 7.2 s.
    /// </summary>
    public void StartGameLoseEffectStep()
    {
        InitBeforePlayGameOverEffect();
        MonoBehaviourInstance<BackGroundMapEffect>.Instance.GameOver();
        NextStep("ShowMonoTextEffect_STEP1", appearTextTime);
    }

    /// <summary>
    /// This value also serves as the delay before STEP1, and STEP2 uses half of it (0.25 s).
    /// </summary>
    float appearTextTime = 0.5f;
    float disappearTextTime = 1f;
    public void ShowMonoTextEffect_STEP1()
    {
        // The background fade chain starts here and runs alongside the monologue text steps.
        ShowFadeEffect_STEP1();
        EffectControl.Play_Alpha_From_To(lbMono_1.gameObject, appearTextTime, 0, 1);
        NextStep("ShowMonoTextEffect_STEP2", 2f);
    }

    public void ShowMonoTextEffect_STEP2()
    {
        EffectControl.Play_Alpha_From_To(lbMono_2.gameObject, appearTextTime * 0.5f, 0, 1);
        NextStep("ShowMonoTextEffect_STEP3", 1f);
    }
    public void ShowMonoTextEffect_STEP3()
    {
        EffectControl.Play_Alpha_From_To(lbMono_1.gameObject, disappearTextTime, 1, 0);
        NextStep("ShowMonoTextEffect_STEP4", 1.5f);
    }
    public void ShowMonoTextEffect_STEP4()
    {
        EffectControl.Play_Alpha_From_To(lbMono_2.gameObject, disappearTextTime, 1, 0);
        NextStep("ShowOpenRedCover", 1f);
    }




    /// <summary>
    /// 본스텝 전에 실행할 FADE_IN 단계
    /// </summary>
    public void ShowFadeEffect_STEP1()
    {
        // Each fade step passes this component and the next step's name, so the five fade steps
        // run one after another.
        EffectControl.Play_Alpha(objBgShadow_Black, 1f, 0.4f, UITweener.Style.Once, GetComponent<GameOverEffect>(), "ShowFadeEffect_STEP2");
    }
    public void ShowFadeEffect_STEP2()
    {
        // 찌릭이는 효과
        EffectControl.Play_Alpha(objBgShadow_Black, 0.3f, 0.1f, UITweener.Style.Once, GetComponent<GameOverEffect>(), "ShowFadeEffect_STEP3");
    }
    public void ShowFadeEffect_STEP3()
    {
        EffectControl.Play_Alpha(objBgShadow_Black, 2f, 0.4f, UITweener.Style.Once, GetComponent<GameOverEffect>(), "ShowFadeEffect_STEP4");
    }
    public void ShowFadeEffect_STEP4()
    {
        EffectControl.Play_Alpha(objBgShadow_Black, 0.3f, 0.05f, UITweener.Style.Once, GetComponent<GameOverEffect>(), "ShowFadeEffect_STEP5");
    }
    public void ShowFadeEffect_STEP5()
    {
        // The last fade step names no follow-up, which ends the fade chain.
        EffectControl.Play_Alpha(objBgShadow_Black, 2f, 1f);
    }

    /// <summary>
    /// Red-Cover가 보여지며 상단 라벨이 보여진다.
    /// </summary>
    public void ShowOpenRedCover()
    {
        objRed_Cover_Top.SetActive(true);
        objRed_Cover_Bottom.SetActive(true);
        // Both covers slide from their reset positions of plus and minus 360 out to 626 and -533
        // over 0.25 s.
        objRed_Cover_Top.transform.DOLocalMoveY(626, 0.25f).SetEase(Ease.InExpo);
        objRed_Cover_Bottom.transform.DOLocalMoveY(-533, 0.25f).SetEase(Ease.InExpo);

        NextStep("ShowEffect_CharFrame", 0.5f);
    }

    /// <summary>
    /// 캐릭터 프로필 이펙트 보여준다.
    /// </summary>
    public void ShowEffect_CharFrame()
    {
        // Render Skin 이펙트 출력 후, 하단 버튼 출력
        objCharProfile.SetActive(true);
        objCharProfile_Frame.SetActive(false);
        if (IsMobKill)
        {
            textureMobProfile.gameObject.SetActive(true);
            texCharProfile.gameObject.SetActive(false);
        }
        else
        {
            textureMobProfile.gameObject.SetActive(false);
            texCharProfile.gameObject.SetActive(true);
        }

        // 최초 시작 효과 Scale을 활용한 이펙트
        objCharProfile.transform.localScale = new Vector2(1.8f, 1.8f);
        EffectControl.Play_Alpha_From_To(objCharProfile, 0.3f, 0, 1);
        objCharProfile.transform.DOScale(1f, 0.3f).SetEase(Ease.InExpo).OnComplete(PressFrame);

        NextStep("SetAtiveOnConfirmBtn", 0.7f);
    }

    public void PressFrame()
    {
    
        StartCoroutine(ShowPressFrame());
    }

    IEnumerator ShowPressFrame()
    {
        yield return new WaitForSeconds(0.1f);
        objCharProfile_Frame.SetActive(true);
        EffectControl.Play_Alpha_From_To(objCharProfile_Frame, 0.1f, 0.6f, 1f);
    }

    public void SetAtiveOnConfirmBtn()
    {
        lbDeadReason.gameObject.SetActive(true);
        // The collider is re-enabled because OnClickEnd disables it. The Escape key binding is
        // added only once, even if this step runs again.
        btnConfirm.GetComponent<BoxCollider2D>().enabled = true;
        btnConfirm.SetActive(true);

        if (btnConfirm.GetComponent<UIKeyBinding>() == null)
        {
            UIKeyBinding temp = btnConfirm.AddComponent<UIKeyBinding>();
            temp.keyCode = KeyCode.Escape;
        }

    }

    /// <summary>
    /// Portrait choice: a nonzero killer monster class shows that monster's texture. A killer
    /// nickname shows that enemy's skin, or the player's own skin when the lookup returns 0.
    /// Otherwise the player's own skin is shown. Without a socket, the scenario path uses the
    /// active character skin and sets the scenario result.
    /// </summary>
    public void SetupDeadResult(BlackSurvival.Model.DeadReasonResult deadReasonResult)
    {
        this.deadReasonResult = deadReasonResult;

        if (Ingame_Socket.Instance != null)
        {
            // 인 게임 결과 

            Ingame_Socket.Instance.GetGameResult();

            if (deadReasonResult.killerMonsterClass != 0)
            {
                MonsterClassData killermonster = GameDB.monster.FindClass(deadReasonResult.killerMonsterClass);
                SetDeadImage(killermonster);
            }
            else if (!string.IsNullOrEmpty(deadReasonResult.killerNickName))
            {
                int skin = Ingame.inst.game.GetEnemySkinType(deadReasonResult.killerNickName);
                if (skin == 0)
                    SetDeadImage(Ingame.inst.player.SkinType);
                else
                    SetDeadImage(skin);
            }
            else
            {
                SetDeadImage(Ingame.inst.player.SkinType);
            }
        }
        else
        {
            //시나리오.
            SetDeadImage(Ingame.inst.player.fieldCharacter.activeCharacterSkinType);
            Ingame_Panel<Ingame_Result>.inst.SetResultSenario(false, false);
        }

        string deadReason = deadReasonResult.GetDeadReasonString(DeadReasonResult.MsgType.PlayerDied);
        ArchLogger.LogTrace("GameOverEffect", "SetupDeadResult", "{0} {1}", deadReasonResult.type, deadReason);

        if (GlobalData.isTutorial && deadReasonResult.type == DeadReasonResult.Type.GiveUp)
        {
            deadReason = LocalizationDB.Dynamic("게임을 포기했습니다!");
        }
        // If the particle replacement throws, the error is logged and the finally block still sets
        // the label, using whatever text was reached.
        try
        {
            deadReason = Korean.ReplaceJosa(deadReason);
        }
        catch (Exception ex)
        {
            ArchLogger.Error(ex.ToString());
        }
        finally
        {
            SetLabelDeadInfoText(deadReason);
        }
    }

    public void SetLabelDeadInfoText(string szLabel)
    {
        lbDeadReason.text = Korean.ReplaceJosa(szLabel);
    }

    public void SetDeadImage(int _SkinType)
    {
        IsMobKill = false;
        texCharProfile.mainTexture = null;
        texCharProfile.mainTexture = GameDB.character.GetProfileSprite(_SkinType);
    }

    public void SetDeadImage(MonsterClassData _monster)
    {
        IsMobKill = true;
        textureMobProfile.mainTexture = _monster.GetProfileTexture();
    }

    /// <summary>
    /// 다음 스텝을 실행
    /// </summary>
    /// <param name="_nextMethod">함수명</param>
    /// <param name="_waitTime">다음 스텝을 실행 할 때까지의 대기 시간</param>
    private void NextStep(string _nextMethod, float _waitTime)
    {
        StartCoroutine(ExcuteNextStep(_nextMethod, _waitTime));
    }

    IEnumerator ExcuteNextStep(string _nextMethod, float _waitTime)
    {
        yield return new WaitForSeconds(_waitTime);
        // A single EventDelegate is shared by all steps. Each step resets it right before
        // executing, so overlapping waits do not run each other's targets.
        nextEvent.Clear();
        nextEvent.Set(GetComponent<GameOverEffect>(), _nextMethod);
        nextEvent.Execute();
    }

    public void OnClickEnd()
    {
        // Disabling the collider first stops further clicks on the button from running this
        // handover again.
        btnConfirm.GetComponent<BoxCollider2D>().enabled = false;
        MonoBehaviourInstance<BackGroundMapEffect>.Instance.SetColorDark();
        this.gameObject.GetComponent<UIPanel>().alpha = 0;
        SoundManager.Instance.GetVoice().PlaySoundVoice_Character_InGame(Ingame.inst.player.SkinType, SoundTotalSituation.LOSE);
        Singleton<IngamePanelManager>.inst.closeAll();
        Singleton<IngamePanelManager>.inst.openPanel(Ingame_Panel<Ingame_Result>.inst);
        Ingame_Panel<Ingame_Result>.inst.Show();
        Singleton<IngamePanelManager>.inst.closePanel(this);
        // The battle is ended again here, matching the same call in GameLose.
        SingletonMonoBehaviour<BattleManager>.Instance.ForceEndBattle();
    }

    EventDelegate nextEvent = new EventDelegate();
}
