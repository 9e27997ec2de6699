/*
 * Drives the in-game spectator panel. On wake it marks the game as playing and binds the popup
 * controller found under the parent's "Popup" object. On open it sets up skill effects, the
 * observer effect UI and the user UI panel. Its public methods route spectator events to other
 * components: attack and skill effects go to the particle and skill-effect managers, chat and
 * action logs get josa replacement before reaching their log views and the chatting panel, and
 * target switches reset per-target UI before the observed user changes. It also formats the
 * remaining time and handles the give-up, map and emoji buttons.
 */
using System;
using UnityEngine;
using DG.Tweening;

using BlackSurvival.Model;

public class Ingame_Observer : Ingame_Panel<Ingame_Observer> {

    public UILabel TimeLeft;
        
    public const float READY_POS_X = 740f;  // 인게임에서 관전시 우측 하단 대화창 및 미니맵 표출 위치 셋팅
    public const float DEFAULT_POS_X = 530f;

    public SkillEffectManager skillEffectManager;

    public ParticleScaleManager particle;

    public ActionLogUI actionLogUI;

    protected override void _Awake()
    {
        SetOption(Ingame_Panel<Ingame_Observer>.Options.Closable);

        GlobalData.ModeStatus = GameMode.PLAYING;

        // The controller is stored in the static shared instance, and OnClickGiveUp checks that
        // instance for null before showing its popup.
        PopUpControl.inst = ((GameObject)transform.parent.Find("Popup").gameObject).gameObject.GetComponent<PopUpControl>();
        PopUpControl.inst.InitConnectObject();
    }
    protected override void OnInit() {
        Singleton<IngamePanelManager>.inst.deactiveAllPopupPanel();

        SoundManager.Instance.GetFx().PlaySoundBGM(SoundBGMType.C4);        
    }

    protected override void OnOpen() {
        SetOption(Ingame_Panel<Ingame_Observer>.Options.Static);
        GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;
        skillEffectManager.Init();
        MonoBehaviourInstance<Observer_EffectUI>.Instance.Init();
        Ingame_Panel<ObserverUserUI>.inst.open();
    }

    /// <summary>
    /// 유저 공격모션시 파티클 컨트롤
    /// </summary>
    /// <param name="type"></param>
    public void OnStartAttackEffect(WeaponType type)
    {
        particle.Play(type);
    }

    public void SetEffectCharacter(int skin)
    {
        skillEffectManager.SetCharacter(skin);
    }

    public void PlaySkillEffect(int skin, string skillName)
    {
        if (skillEffectManager == null)
            return;
        skillEffectManager.Play(skin, skillName);
    }

    public void SelectUser(string userNickname)
    {
        // Selecting the user who is already being observed returns at once, so nothing is cleared
        // or reset.
        if (Ingame.inst.observer.IsTarget(userNickname))
            return;
        MonoBehaviourInstance<DamageEffect>.inst.Clear();   // 캐릭터 변경시 데미지 이펙트 최초 초기화
        // Damage effects, the battle display and the item popup are reset before ChangeTarget, and
        // a cancelable rest in the casting UI is ended, so no UI state left from the previous
        // target stays on screen.
        ObserverBattleManager.Instance.EndBattle();
        MonoBehaviourInstance<ObserverItemPopup>.inst.Close();
        if (MonoBehaviourInstance<CastingUI>.inst != null && MonoBehaviourInstance<CastingUI>.inst.GetRestStatus() && MonoBehaviourInstance<CastingUI>.inst.IsCancelType())
            MonoBehaviourInstance<CastingUI>.inst.OnEventEndRest();
        Ingame.inst.observer.ChangeTarget(userNickname);
    }

    public void MakeChatLog(AllLogType type, string text, string emoji = "")
    {
        if (string.IsNullOrEmpty(text)) {
            return;
        }

        try
        {
            // If josa replacement throws, the error is logged and the text is still shown without
            // replacement.
            text = Korean.ReplaceJosa(text);
        }
        catch (Exception e)
        {
            ArchLogger.Exception(e);
        }

        // Each log destination is used only if its instance exists, so the message still reaches
        // whichever views are present.
        if (MonoBehaviourInstance<Observer_ChatLog>.Instance != null)
        {
            MonoBehaviourInstance<Observer_ChatLog>.Instance.ShowChatLog(type, text, emoji);
        }

        if (Ingame_Panel<ChattingManager>.inst != null)
        {
            Ingame_Panel<ChattingManager>.inst.MakeChatLog(type, text, emoji);
        }
    }

    public void ShowTime(int _LeftTime)
    {
        // Seconds are split into minutes and zero-padded seconds, so 125 becomes 2:05. The siren
        // effect fires only on the exact value 10, and zero or a negative value shows 0:00.
        if (_LeftTime > 0)
        {
            int minute = (_LeftTime / 60);
            int seconds = (_LeftTime % 60);
            TimeLeft.text = string.Format("{0}:{1:00}", minute, seconds);

            if (_LeftTime == 10)
            {
                MonoBehaviourInstance<Observer_EffectUI>.Instance.Show(Observer_EffectUI.ObserverEffectType.SIREN);
            }
        }
        else
        {
            TimeLeft.text = "0:00";
        }
    }

    public void OnClickGiveUp()
    {
        if (PopUpControl.inst == null)
            return;

        // Give-up does nothing once the game has reached PLAYEND.
        if (GlobalData.ModeStatus == GameMode.PLAYEND)
            return;

        // The back-key status is QUIT while the popup is open. The first callback exits the game
        // with an observer dead reason, and the second restores NONE.
        GlobalData.BackKeyStatusInScence = BackKeyStatus.QUIT;
        PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO, PopupTitleType.DEFAULT, LocalizationDB.Dynamic("이 실험은 실패야..."), LocalizationDB.Dynamic("게임을 종료하시겠습니까?"), "예", "아니오", delegate()
        {
            Ingame_Socket.Instance.ExitGame(new DeadReasonResult(DeadReasonResult.Type.Observer));
        }, delegate ()
        {
            GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;
        });
        ArchLogger.Debug("[OnClickGiveUp]");
    }

    public void OnClickMap()
    {
        Ingame_Panel<Ingame_MiniMap>.inst.openPopup();
    }

    /// <summary>
    /// Follows the same flow as MakeChatLog, but the text goes to the action log UI instead of the
    /// observer chat log.
    /// </summary>
    public void MakeActionLog(AllLogType _Type, string _Text, string emoji = "") {
        if (string.IsNullOrEmpty(_Text)) {
            return;
        }

        try
        {
            _Text = Korean.ReplaceJosa(_Text);
        }
        catch (Exception e)
        {
            ArchLogger.Exception(e);
        }

        actionLogUI.showLog(_Type, _Text, emoji);
        if (Ingame_Panel<ChattingManager>.inst != null)
        {
            Ingame_Panel<ChattingManager>.inst.MakeChatLog(_Type, _Text, emoji);
        }
    }

    public void OnClickEmoji(UISprite obj)
    {
        // The clicked sprite's name is sent as the emoji message.
        Ingame_Panel<ChattingManager>.inst.SendEmojiMessage(obj.spriteName, 0);
    }
}
