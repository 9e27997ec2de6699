/*
 * Runs the fade at the start of a match. Start picks one of three paths. The tutorial skips the
 * effect. A game started from the lobby shows the panel, plays music and runs FadeOut. Otherwise
 * the socket Ready call decides whether to skip the intro or to wait for other players. FadeOut
 * waits 0.6 s and hands over to FadeIn. FadeIn lowers the shade's alpha frame by frame, then shows
 * the waiting label and keeps running until Clear sets isEnd.
 */
using System.Collections;
using UnityEngine;

public class IntroEffect : MonoBehaviourInstance<IntroEffect> {
    private UISprite shade;

    private float baseAlpha = 0.75f;

    private bool isEnd = false;
    public bool IsEnd
    {
        get
        {
            return isEnd;
        }
    }
    private bool isPlaying = false;
    public bool IsPlaying
    {
        get
        {
            return isPlaying;
        }
    }

    protected override void _Awake()
    {
        shade = GameUtil.Bind<UISprite>(transform, "Spr_Shade");
        // Sets the static DoorAnimationManager.inst from the sibling "Ingame_Door". Start and
        // FadeIn both call it, so this must run first.
        DoorAnimationManager.inst = GameUtil.Bind<DoorAnimationManager>(transform.parent, "Ingame_Door");
    }

    void Start()
    {
        if (GlobalData.isTutorial)
        {
            isPlaying = false;
        }
        else if (Ingame_Socket.Instance != null && Ingame_Socket.Instance.IsStartedFromLobby())
        {
            DoorAnimationManager.inst.PlayIdle();
            GetComponent<UIPanel>().alpha = 1f;

            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.INTRO_BGM);
            this.StartCoroutine(FadeOut());
        }
        else
        {
            ArchLogger.DebugHighlight("IntroEffect Ready");
            isPlaying = false;

            if (Ingame_Socket.Instance != null) Ingame_Socket.Instance.Ready(wasStarted =>
            {
                // If the game had already started, the intro is skipped and the shade cleared.
                // Otherwise the normal fade runs.
                if (wasStarted)
                {
                    Ingame.inst.state.SkipIntro();
                    this.shade.alpha = 0f;
                }
                else
                {
                    this.WaitOtherPlayers();
                }
            });
        }
    }

    public void WaitOtherPlayers()
    {
        GetComponent<UIPanel>().alpha = 1f;
        // Stops any running fade before starting again, so two fades don't overlap.
        StopCoroutine("FadeOut");
        StopCoroutine("FadeIn");
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        isPlaying = true;
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.INTRO_START);
        
        yield return new WaitForSeconds(0.6f);
        
        StartCoroutine(FadeIn());
    }

    IEnumerator FadeIn()
    {
        // Each frame lowers alpha by 0.01 and clamps it at 0, then starts a new FadeIn. An alpha
        // of 0.75 takes 75 frames.
        if (shade.alpha > 0f)
        {
            float temp_alpha = shade.alpha - 0.01f;
            if(temp_alpha < 0f) temp_alpha = 0f;
            shade.alpha = temp_alpha;
            yield return null;
            StartCoroutine(FadeIn());
        }
        else
        {
            DoorAnimationManager.inst.ChangeLabel(LocalizationDB.Dynamic("다른 플레이어들을 기다리고 있습니다."));
            isPlaying = false;

            // 그리드 메뉴 UI 출력
            if (!GlobalData.IsLoadedScene(SceneName.Observer))
            {
                // The ready-game menu is not opened when the Observer scene is loaded.
                Ingame_Panel<Ingame_Basic>.inst.ReadyGame();
            }

            float alpha = 0f;
            float targetAlpha = 1f;
            while (true)
            {
                if (isEnd) yield break;

                // alpha moves toward targetAlpha by the fraction deltaTime*3 each frame. Once it
                // is within 0.05, the target flips between 1 and 0, with a 0.5 s pause after each
                // flip to 0. Every check exits when isEnd is set.
                while (Mathf.Abs(alpha - targetAlpha) > 0.05f)
                {
                    if (isEnd) yield break;
                    alpha = Mathf.Lerp(alpha, targetAlpha, Time.deltaTime * 3f);
                    yield return new WaitForEndOfFrame();
                }
                targetAlpha = (targetAlpha > 0f) ? 0f : 1f;

                if (targetAlpha < 1f)
                {
                    yield return new WaitForSeconds(0.5f);
                }
              
                yield return null;
            }
        }
    }

    public void Clear(bool fromTitle = false)
    {
        ArchLogger.Debug("Clear");
        isPlaying = false;
        isEnd = true;
        StopCoroutine("FadeIn");
        shade.gameObject.SetActive(false);

        // IntroEnd is skipped in the tutorial and when called from the title. IntroStartWeapon
        // runs in every case.
        if (!GlobalData.isTutorial && !fromTitle)
        {
            Ingame.inst.state.IntroEnd();
        }
        Ingame.inst.state.IntroStartWeapon();
        
        
    }
}
