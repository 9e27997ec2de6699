/*
 * Drives the full-screen cover used when moving between map areas and for other fades.
 * OnStartMoveEffect blocks input and tweens the main sprite's alpha to opaque, with
 * CallbackMoveEnd as the callback. The callback swaps the area while the screen is covered and
 * starts MoveEffectEndFadeIn, which opens the side sprites, fades everything out and unblocks
 * input. SetupDarkScreen and StartDarkScreen run only the reveal half and end in
 * ComplateDarkScreen. OnFade, OnFadeIn and OnFadeOut are separate fades. m_flagMoveAction mirrors
 * whether BlankCollider is active.
 */
using UnityEngine;
using System.Collections;

public class MoveMapEffect : Ingame_Panel<MoveMapEffect>
{
    protected override void _Awake()
    {
        SetOption(Options.Static);

        this.ThisTransform = this.transform;
        this.sprMoveEffectLeft = this.ThisTransform.Find("SpriteLeft").GetComponent<UISprite>();
        this.sprMoveEffectRight = this.ThisTransform.Find("SpriteRight").GetComponent<UISprite>();
        this.sprMoveEffectMain = this.ThisTransform.Find("SpriteMain").GetComponent<UISprite>();
        this.twMainShade = this.ThisTransform.Find("SpriteFade").GetComponent<TweenAlpha>();
        // Default settings for the SpriteFade tween. OnFade overwrites the duration on every call.
        this.twMainShade.delay = 0f;
        this.twMainShade.duration = 0.3f;
        this.MoveEffectCollider = this.ThisTransform.Find("BlankCollider").gameObject;
    }

    #region "Fade Effect"

    /// <summary>
    /// 화면을 FadeIn/Out 시킵니다.
    /// </summary>
    /// <param name="_Time">페이드 시간</param>
    /// <param name="_FadeOut">Fadeout으로 될 것인지 아닌지</param>
    /// <param name="_Target">메시지를 보낼 타겟</param>
    /// <param name="_SendMsg">보낼 메시지 이름</param>
    public void OnFade(float _Time = 0.3f, bool _FadeOut = true, GameObject _Target = null, string _SendMsg = "")
    {
        this.sprMoveEffectMain.enabled = true;
        this.twMainShade.duration = _Time;

        if (_FadeOut == true)
        {
            this.twMainShade.PlayForward();
        }
        else
        {
            this.twMainShade.PlayReverse();
        }

        // The message is sent right after the tween starts, not when it finishes. An empty message
        // name skips it.
        if (_Target != null && _SendMsg != string.Empty)
        {
            _Target.SendMessage(_SendMsg);
        }
    }

    public void OnFadeIn(float _Time , bool isAllCover = true)
    {
        // Depth 1900 draws the cover above more panels than 1000 does. isAllCover picks between
        // them.
        if(isAllCover == true)
            this.gameObject.GetComponent<UIPanel>().depth = 1900;
        else
            this.gameObject.GetComponent<UIPanel>().depth = 1000;

        // OnFadeIn fades the main sprite from 1 to 0 to reveal the screen. OnFadeOut below goes
        // from 0 to 1 to cover it.
        EffectControl.Play_Alpha_From_To(this.sprMoveEffectMain.gameObject, _Time , 1f , 0f , UITweener.Style.Once);
    }

    public void OnFadeOut(float _Time , bool isAllCover = true)
    {
        if(isAllCover == true)
            this.gameObject.GetComponent<UIPanel>().depth = 1900;
        else
            this.gameObject.GetComponent<UIPanel>().depth = 1000;

        EffectControl.Play_Alpha_From_To(this.sprMoveEffectMain.gameObject, _Time , 0f , 1f , UITweener.Style.Once);
    }
    #endregion

    public bool IsEffectFading()
    {
        // The bool cast uses Unity's object test, which is false when the component is missing or
        // destroyed. A fade counts as running while the tween component is active and enabled.
        if ((bool)this.sprMoveEffectMain.gameObject.GetComponent<TweenAlpha>())
        {
            if (this.sprMoveEffectMain.gameObject.GetComponent<TweenAlpha>().isActiveAndEnabled)
                return true;
            else
                return false;
        }
        else
            return false;
    }

    /// <summary>
    /// 진행중인 이펙트를 스킵합니다(종료).
    /// </summary>
    public void SkipFade()
    {
        if ((bool)this.sprMoveEffectMain.gameObject.GetComponent<TweenAlpha>()
                && this.sprMoveEffectMain.gameObject.GetComponent<TweenAlpha>().isActiveAndEnabled)
        {
            // A tweenFactor of 1 moves the running tween to its end value.
            this.sprMoveEffectMain.gameObject.GetComponent<TweenAlpha>().tweenFactor = 1f;
        }
    }

    /// <summary>
    /// 지도 이펙트의 투과도를 설정해줍니다.
    /// </summary>
    public void SetMapFadeAlpha(float _alpha)
    {
        this.sprMoveEffectMain.alpha = _alpha;
    }

    public void OnStartMoveEffect(int _Type = 0)
    {

        if(Ingame_Panel<Ingame_Basic>.inst != null)
        {
            Ingame_Panel<Ingame_Basic>.inst.ActiveSearchCollider(false);
            Ingame_Panel<Ingame_Basic>.inst.SetMoveBtnColliderEnabled(false);
        }

        this.sprMoveEffectLeft.enabled = true;
        this.sprMoveEffectLeft.width = 1200;
        this.sprMoveEffectLeft.alpha = 0f;

        this.sprMoveEffectRight.enabled = true;
        this.sprMoveEffectRight.width = 1200;
        this.sprMoveEffectRight.alpha = 0f;

        this.sprMoveEffectMain.enabled = true;
        this.sprMoveEffectMain.alpha = 0.1f;

        this.m_flagMoveAction = true;
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.COMMAND_MOVE);
        this.MoveEffectCollider.SetActive(this.m_flagMoveAction);

        // 0 means no area change. CallbackMoveEnd then only runs the reveal.
        MoveFieldTarget = _Type;

        // Covers the screen over fAlphaTime (0.5 s). When the tween ends, CallbackMoveEnd runs.
        EffectControl.Play_Alpha_From_To(this.sprMoveEffectMain.gameObject, this.fAlphaTime, 0f, 1f, UITweener.Style.Once, this, "CallbackMoveEnd");
    }

    private void CallbackMoveEnd()
    {
        // Unused assets are unloaded while the screen is fully covered.
        Resources.UnloadUnusedAssets();

        if(MoveFieldTarget != 0)
        {
            if(Ingame_Panel<Ingame_Basic>.inst != null)
                Ingame_Panel<Ingame_Basic>.inst.SetCurMapPlace(MoveFieldTarget);
            
            if(Ingame_Panel<EffectManager>.inst != null)
                Ingame_Panel<EffectManager>.inst.mono.ShowMonologue_MoveMap(MoveFieldTarget);
            
			MonoBehaviourInstance<BackGroundMapEffect>.Instance.ChangeBackGround (MoveFieldTarget, false);
        }

        StartCoroutine(MoveEffectEndFadeIn());
    }

    IEnumerator MoveEffectEndFadeIn()
    {
        // Holds the cover for 0.3 s after the area swap before the map-moving flag is cleared and
        // the move button collider is re-enabled.
        yield return new WaitForSeconds(0.3f);

        if (Ingame_Socket.Instance != null) Ingame_Socket.Instance.SetMovingMap( false );
        if (Ingame_Panel<Ingame_Basic>.inst != null)
            Ingame_Panel<Ingame_Basic>.inst.SetMoveBtnColliderEnabled(true);

        // Both side sprites shrink from width 1200 to 0 and fade from 1 to 0 over 0.5 s. The main
        // sprite fades in half that time, 0.25 s.
        EffectControl.Play_Size_Width_From_To(this.sprMoveEffectLeft.gameObject, this.fAlphaTime, 1200, 0, UITweener.Style.Once);
        EffectControl.Play_Size_Width_From_To(this.sprMoveEffectRight.gameObject, this.fAlphaTime, 1200, 0, UITweener.Style.Once);

        EffectControl.Play_Alpha_From_To(this.sprMoveEffectLeft.gameObject, this.fAlphaTime, 1f, 0f, UITweener.Style.Once);
        EffectControl.Play_Alpha_From_To(this.sprMoveEffectRight.gameObject, this.fAlphaTime, 1f, 0f, UITweener.Style.Once);
        EffectControl.Play_Alpha_From_To(this.sprMoveEffectMain.gameObject, this.fAlphaTime * 0.5f, 1f, 0f, UITweener.Style.Once);

        // The blocking collider stays on until the full 0.5 s has passed, and only then is search
        // input restored.
        yield return new WaitForSeconds(fAlphaTime);

        this.m_flagMoveAction = false;
        this.MoveEffectCollider.SetActive(this.m_flagMoveAction);

        if (Ingame_Panel<Ingame_Basic>.inst != null)
            Ingame_Panel<Ingame_Basic>.inst.ActiveSearchCollider(true);
    }

    public void SetupDarkScreen()
    {
        // Sets up the covered state directly, with opaque sides and a faint main sprite, then runs
        // only the reveal half of the move effect.
        this.sprMoveEffectLeft.enabled = true;
        this.sprMoveEffectLeft.width = 1200;
        this.sprMoveEffectLeft.alpha = 1f;

        this.sprMoveEffectRight.enabled = true;
        this.sprMoveEffectRight.width = 1200;
        this.sprMoveEffectRight.alpha = 1f;

        this.sprMoveEffectMain.enabled = true;
        this.sprMoveEffectMain.alpha = 0.1f;

        this.m_flagMoveAction = true;
        this.MoveEffectCollider.SetActive(this.m_flagMoveAction);

        StartDarkScreen();
    }


    public void StartDarkScreen()
    {
        EffectControl.Play_Size_Width_From_To(this.sprMoveEffectLeft.gameObject, this.fAlphaTime, 1200, 0, UITweener.Style.Once);
        EffectControl.Play_Size_Width_From_To(this.sprMoveEffectRight.gameObject, this.fAlphaTime, 1200, 0, UITweener.Style.Once);

        EffectControl.Play_Alpha_From_To(this.sprMoveEffectLeft.gameObject, this.fAlphaTime, 1f, 0f, UITweener.Style.Once);
        EffectControl.Play_Alpha_From_To(this.sprMoveEffectRight.gameObject, this.fAlphaTime, 1f, 0f, UITweener.Style.Once);
        // The callback is tied to the main sprite's 0.25 s fade. ComplateDarkScreen can therefore
        // run before the 0.5 s side tweens end.
        EffectControl.Play_Alpha_From_To(this.sprMoveEffectMain.gameObject, this.fAlphaTime * 0.5f, 1f, 0f, UITweener.Style.Once, this, "ComplateDarkScreen");
    }

    /// <summary>
    /// 다크 스크린 연출이 끝났을 때 호출됩니다.
    /// </summary>
    private void ComplateDarkScreen()
    {
        // Restores the idle state: main sprite clear, sides disabled and the input-blocking
        // collider off.
        this.sprMoveEffectMain.alpha = 0f;

        this.sprMoveEffectLeft.enabled = false;
        this.sprMoveEffectRight.enabled = false;

        this.m_flagMoveAction = false;
        this.MoveEffectCollider.SetActive(this.m_flagMoveAction);
    }

    private UISprite            sprMoveEffectLeft;
    private UISprite            sprMoveEffectRight;
    private UISprite            sprMoveEffectMain;
    private TweenAlpha          twMainShade;
    private GameObject          MoveEffectCollider;
    private Transform           ThisTransform;

    /// <summary>
    /// Base duration for the cover and reveal tweens. The main sprite's fade-out uses half of it.
    /// </summary>
    private float fAlphaTime = 0.5f;
    /// <summary>
    /// Whenever this is set, it is copied to BlankCollider's active state, so the collider blocks
    /// input during move and dark-screen effects.
    /// </summary>
    private bool m_flagMoveAction = false;
    public int MoveFieldTarget = 0;

    public bool flagGUI;
}
