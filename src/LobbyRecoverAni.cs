/*
 * Plays a scripted syringe animation over a blood-vessel image using DOTween moves, chained
 * coroutines and a manual alpha fade. StartRecoveryAni opens the panel and runs the regeneration
 * chain. That chain resets the objects, slides the syringe in, pushes the plunger while the vessel
 * fades in and the dead-blood sprite fades out, then moves the syringe away, fades the area and
 * closes. A second, recovering chain follows the same steps with the other syringe and without the
 * dead-blood sprite. Each step starts the next from a tween callback or a coroutine and checks
 * that the object is active first.
 */
using System.Collections;
using System.Collections.Generic;
using Valvador;
using Valvador.Http;
using DG.Tweening;
using UnityEngine;

public class LobbyRecoverAni : Lobby_Panel<LobbyRecoverAni>
{
    GameObject objSyringeLimitArea;
    GameObject objSyringeRegeneration;
    GameObject objSyringeRecovering;

    UISprite sprBloodVessel;
    UISprite sprDeadBlood;
    Transform transSyringeRegenerationPush;

    /// <summary>
    /// Local positions for the syringe's path: start, focus, insert, plunger start and exit. The
    /// recovering syringe reuses the same points, and the plunger is pushed along X to
    /// sringeRegenerationPushInputVectorX.
    /// </summary>
    Vector2 syringeRegenerationInitVector = new Vector2(248.0f, 190);
    Vector2 syringeRegenerationInputFocusVector = new Vector2(151.0f, 117.6f);
    Vector2 syringeRegenerationInputVector = new Vector2(120.0f, 94.0f);
    Vector2 syringeRegenerationPushInitVector = new Vector2(264, 3);
    Vector2 syringeRegenerationReturnVector = new Vector2(434, 329);
    float sringeRegenerationPushInputVectorX = 116;

    /// <summary>
    /// Fade state shared by every fade. There is a single start time, so each FadeIn or FadeOut
    /// call also resets the timing of any fade still running.
    /// </summary>
    float m_FadeStartTime;
    float m_FadePercent;

    protected override void _Awake()
    {
        SetOption(Options.Closable);

        objSyringeLimitArea = transform.Find("LimitArea").gameObject;
        objSyringeRegeneration = transform.Find("LimitArea/RegenerationSyringe").gameObject;
        objSyringeRecovering = transform.Find("LimitArea/RecoveringSyringe").gameObject;
        transSyringeRegenerationPush = GameUtil.Bind<Transform>(transform, "LimitArea/RegenerationSyringe/RegenerationPush");

        sprBloodVessel = GameUtil.Bind<UISprite>(transform, "BloodVessel");
        sprDeadBlood = GameUtil.Bind<UISprite>(transform, "DeadBlood");
    }

    //회복 연출
    public void StartRecoveryAni()
    {
        open();
        StartAniRegeneration();
    }
    #region REGENERATION
    void StartAniRegeneration()
    {
        // Resets active states, positions and alpha so that every replay begins from the same
        // frame. Unity cannot start a coroutine on an inactive object, hence the activeSelf check.
        InitRegenerationObjActive();
        InitRegenerationObjPosition();
        InitRegenerationSprAlpha();

        if (this.gameObject.activeSelf)
        {
            StartCoroutine(MoveInputSyringeRegeneration());
        }
    }
    void InitRegenerationObjActive()
    {
        objSyringeRegeneration.SetActive(true);
        objSyringeRecovering.SetActive(false);
        sprBloodVessel.gameObject.SetActive(false);
        sprDeadBlood.gameObject.SetActive(true);
        // The limit area starts hidden and is shown by the coroutine after half a second.
        objSyringeLimitArea.SetActive(false);
    }
    void InitRegenerationObjPosition()
    {
        objSyringeRegeneration.transform.localPosition = syringeRegenerationInitVector;
        transSyringeRegenerationPush.localPosition = syringeRegenerationPushInitVector;
    }
    void InitRegenerationSprAlpha()
    {
        sprBloodVessel.color = new Color32(255, 255, 255, 0);
        sprDeadBlood.color = new Color32(255, 255, 255, 255);
    }


    //서서히 등장 
    IEnumerator MoveInputSyringeRegeneration()
    {
        yield return new WaitForSeconds(0.5f);
        objSyringeLimitArea.SetActive(true);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(0.5f);
        // Snapping is on, so positions land on whole units. The 0.8 s wait lets this 0.6 s move
        // finish before the 0.4 s insert move, and the insert move's completion starts the plunger
        // step.
        objSyringeRegeneration.transform.DOLocalMove(syringeRegenerationInputFocusVector, 0.6f, true);

        yield return new WaitForSeconds(0.8f);
        objSyringeRegeneration.transform.DOLocalMove(syringeRegenerationInputVector, 0.4f, true)
            .OnComplete(CallbackPushGreenLiquidRegeneration);
    }

    void CallbackPushGreenLiquidRegeneration()
    {
        // Tween callbacks can still fire after the panel has been closed, so the chain stops here
        // if the object is inactive.
        if (this.gameObject.activeSelf)
        {
            StartCoroutine(PushGreenLiquidRegeneration());
        }
    }

    IEnumerator PushGreenLiquidRegeneration()
    {
        yield return null;
        sprBloodVessel.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Both fades take their start time from these back-to-back calls and run for 1.2 s, the
        // same length as the plunger move.
        FadeIn(sprBloodVessel, 1.2f);
        FadeOut(sprDeadBlood, 1.2f);

        transSyringeRegenerationPush.DOLocalMoveX(sringeRegenerationPushInputVectorX, 1.2f, true)
            .OnComplete(CallbackMoveReturnrSyringeRegeneration);
    }


    //피 교체중 연출 
    void CallbackMoveReturnrSyringeRegeneration()
    {
        if (this.gameObject.activeSelf)
        {
            StartCoroutine(MoveReturnSyringeRegeneration());
        }
    }
    
    //서서히 사라짐 
    
    IEnumerator MoveReturnSyringeRegeneration()
    {
        // Timeline after the plunger: a 0.7 s pause, then the vessel fades out over 1.5 s while
        // the syringe leaves over 2 s. The area fade begins 0.5 s later, and the panel closes 2 s
        // after that, about 3.2 s in all.
        yield return new WaitForSeconds(0.7f);
        FadeOut(sprBloodVessel, 1.5f);

        // DOKill stops any tween still running on the syringe, so the exit move is the only one
        // driving it.
        objSyringeRegeneration.transform.DOKill();
        objSyringeRegeneration.transform.DOLocalMove(syringeRegenerationReturnVector, 2f, true);

        yield return new WaitForSeconds(0.5f);
        objSyringeLimitArea.GetComponent<FadeControl>().FadeOut();

        yield return new WaitForSeconds(2);

        close();
    }
    #endregion

    #region RECOVERING
    /// <summary>
    /// Same steps as regeneration but with the recovering syringe. The dead-blood sprite stays
    /// hidden, and only the vessel alpha is reset.
    /// </summary>
    void StartAniRecovering()
    {
        InitRecoveringObjActive();
        InitRecoveringObjPosition();
        InitRecoveringSprAlpha();
        if (this.gameObject.activeSelf)
        {
            StartCoroutine(MoveInputSyringeRecovering());
        }
    }
    
    void InitRecoveringObjActive()
    {
        objSyringeRegeneration.SetActive(false);
        objSyringeRecovering.SetActive(true);
        sprBloodVessel.gameObject.SetActive(false);
        sprDeadBlood.gameObject.SetActive(false);
        objSyringeLimitArea.SetActive(false);
    }
    void InitRecoveringObjPosition()
    {
        objSyringeRecovering.transform.localPosition = syringeRegenerationInitVector;
    }
    void InitRecoveringSprAlpha()
    {
        sprBloodVessel.color = new Color32(255, 255, 255, 0);
    }

    IEnumerator MoveInputSyringeRecovering()
    {
        yield return new WaitForSeconds(0.5f);
        objSyringeLimitArea.SetActive(true);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(0.5f);
        objSyringeRecovering.transform.DOLocalMove(syringeRegenerationInputFocusVector, 0.6f, true);
        
        yield return new WaitForSeconds(0.8f);
        objSyringeRecovering.transform.DOLocalMove(syringeRegenerationInputVector, 0.4f, true)
            .OnComplete(CallbackPushGreenLiquidRecovering);
    }
    void CallbackPushGreenLiquidRecovering()
    {
        if (this.gameObject.activeSelf)
        {
            StartCoroutine(PushGreenLiquidRecovering());
        }
    }
    IEnumerator PushGreenLiquidRecovering()
    {
        yield return null;
        sprBloodVessel.gameObject.SetActive(true);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        FadeIn(sprBloodVessel, 1.2f);

        // Waits for the 1.2 s fade-in to end before starting the exit, since no plunger tween
        // supplies a callback here.
        yield return new WaitForSeconds(1.2f);

        if (this.gameObject.activeSelf)
        {
            StartCoroutine(MoveReturnSyringeRecovering());
        }
    }
    IEnumerator MoveReturnSyringeRecovering()
    {
        yield return new WaitForSeconds(0.7f);
        FadeOut(sprBloodVessel, 1.5f);

        objSyringeRecovering.transform.DOLocalMove(syringeRegenerationReturnVector, 2f, true);

        yield return new WaitForSeconds(0.5f);
        objSyringeLimitArea.GetComponent<FadeControl>().FadeOut();
    }
    #endregion

    #region Help
    public void FadeOut(UISprite _sprImg, float fTime = 1.0f)
    {
        // Records the start time and launches the first step of IeFadeMiddleEffect, which keeps
        // restarting itself until the fade is done.
        m_FadeStartTime = Time.realtimeSinceStartup;
        StopCoroutine("IeFadeMiddleEffect");
        if (this.gameObject.activeSelf)
        {
            StartCoroutine(IeFadeMiddleEffect(_sprImg, fTime, true));
        }
    }

    public void FadeIn(UISprite _sprImg, float fTime = 1.0f)
    {
        m_FadeStartTime = Time.realtimeSinceStartup;
        StopCoroutine("IeFadeMiddleEffect");
        if (this.gameObject.activeSelf)
        {
            StartCoroutine(IeFadeMiddleEffect(_sprImg,fTime, false));
        }
    }

    /// <summary>
    /// Each step waits one frame, then sets alpha from the real time elapsed divided by the
    /// duration, so Time.timeScale has no effect. Example: with duration 1.2 and 0.6 s elapsed the
    /// fraction is 0.5, giving alpha 0.5 in either direction. A fade-out that starts at alpha 0, or
    /// a fade-in that starts at 1, does nothing. Otherwise the step repeats until the bound is
    /// reached and then pins alpha there.
    /// </summary>
    IEnumerator IeFadeMiddleEffect(UISprite _sprImg, float fdurationTime = 1.0f, bool IsFadeOut = true)
    {
        yield return null;
        if (IsFadeOut == true)
        {
            if (_sprImg.alpha > 0f)
            {
                m_FadePercent = (Time.realtimeSinceStartup - m_FadeStartTime) / fdurationTime;
                _sprImg.alpha = 1f - m_FadePercent;
                if (_sprImg.alpha > 0f)
                {
                    if (this.gameObject.activeSelf)
                    {
                        StartCoroutine(IeFadeMiddleEffect(_sprImg, fdurationTime, true));
                    }
                }
                else
                {
                    _sprImg.alpha = 0f;
                }
            }
        }
        else
        {
            if (_sprImg.alpha < 1f)
            {
                m_FadePercent = (Time.realtimeSinceStartup - m_FadeStartTime) / fdurationTime;
                _sprImg.alpha = m_FadePercent;
                if (_sprImg.alpha < 1f)
                {
                    if (this.gameObject.activeSelf)
                    {
                        StartCoroutine(IeFadeMiddleEffect(_sprImg, fdurationTime, false));
                    }
                }
                else
                {
                    _sprImg.alpha = 1f;
                }
            }
        }
    }
    #endregion

    #region  BUTTON HANDLER

    public void OnClickAniRecover(ButtonProperty property)
    {
        // Skip stops every coroutine of this component before closing, while Close only closes.
        // Any other option text is ignored.
        switch (property.optionText)
        {
            case "Skip":
                this.StopAllCoroutines();
                close();
                break;
            case "Close":
                close();
                break;
            default:
                break;
        }
    }
    #endregion
}
