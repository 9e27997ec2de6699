/*
 * Flashes a background red and shows a warning label in a repeating cycle while a zone is about to
 * become forbidden. begin picks the text and starts the _flickering coroutine; end stops it, hides
 * the label and sets the background back to the colour captured when the cycle started. The waits
 * and the fade back run faster once the game timer drops under 30.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RestrictionAlertControl : MonoBehaviour
{
    UISprite bg;

    public float durationRed = 0.05f;
    public float durationOriginal = 1.5f;
    public float durationWaitAtRed = 0.5f;
    public float durationWaitAtWhite = 2f;

    public Color targetColor = new Color(255f / 255f, 0, 0, 200f / 255f);

    public Color blankColor = new Color(0, 0, 0, 0f);

    UILabel label;

    Color originColor;

    IEnumerator coFlickering;

    /// <summary>
    /// Set true by the coroutine's first step, which runs inside StartCoroutine, so calling begin
    /// again while flashing does nothing.
    /// </summary>
    bool isPlaying;

    public void begin(bool isForeverRestriction) {

        if (isPlaying) return;

        if(isForeverRestriction)
        {
            // While the component is inactive, the text is not set and the coroutine is not
            // started.
            if(isActiveAndEnabled)
                label.text = LocalizationDB.Dynamic("곧 영구 금지구역이 됩니다.");
        }
        else
        {
            if(isActiveAndEnabled)
                label.text = LocalizationDB.Dynamic("곧 금지구역이 됩니다.");
        }

        coFlickering = _flickering();

        if(isActiveAndEnabled)
            label.gameObject.SetActive(true);

        if(isActiveAndEnabled)
            StartCoroutine(coFlickering);
    }

    public void end() {

        if(coFlickering == null)
        {
            ArchLogger.Log("[RestrictionAlertControl] There is no coroutine flickering");
            return;
        }

        if (isPlaying)
            bg.color = originColor;

        label.gameObject.SetActive(false);

        StopCoroutine(coFlickering);

        isPlaying = false;
    }

    /// <summary>
    /// Cycle: hold the original colour 2s, fade to red in 0.05s, hold 0.5s, fade back in 1.5s. With
    /// the timer under 30 these become 0.2s, 0.05s, 0.2s and 0.45s.
    /// </summary>
    IEnumerator _flickering()
    {
        float tick = 0f;

        Phase phase = Phase.waitAtWhite;

        originColor = bg.color;

        isPlaying = true;

        while (true) {

            switch (phase) {
                case Phase.red:
                    float t = Mathf.Min(tick / durationRed, 1f);
                    bg.color = Color.Lerp(originColor, targetColor, t);
                    // The label fades from nearly transparent Color32(1,1,1,1) to white as the
                    // background turns red, and to fully transparent during the fade back.
                    label.color = Color.Lerp(new Color32(1, 1, 1, 1), Color.white, t);

                    if (t >= 1) {
                        phase = Phase.waitAtRed;
                        tick = 0;
                    }
                    break;

                case Phase.original:
                    float t2 = Mathf.Min(tick / (durationOriginal * (Ingame_Panel<Ingame_Basic>.inst.GetTimer() < 30 ? 0.3f : 1f)), 1f);
                    bg.color = Color.Lerp(targetColor, originColor, t2);
                    label.color = Color.Lerp(Color.white, new Color32(1, 1, 1, 0), t2);

                    if (t2 >= 1) {
                        phase = Phase.waitAtWhite;
                        tick = 0; 
                    }
                    break;

                case Phase.waitAtWhite:
                    yield return new WaitForSeconds(durationWaitAtWhite * (Ingame_Panel<Ingame_Basic>.inst.GetTimer() < 30 ? 0.1f : 1f));
                    tick = 0;
                    phase = Phase.red;
                    break;

                case Phase.waitAtRed:
                    yield return new WaitForSeconds(durationWaitAtRed * (Ingame_Panel<Ingame_Basic>.inst.GetTimer() < 30 ? 0.4f : 1f));
                    tick = 0;
                    phase = Phase.original;
                    break;
            }
            // tick advances once per frame, so after a wait phase it restarts from a single
            // frame's delta.
            tick += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }
    }


    enum Phase {

        waitAtWhite,
        red,
        waitAtRed,
        original,
    }


    /// <summary>
    /// bg and label are bound here, so begin and end need Start to have run first.
    /// </summary>
    void Start() {

        bg = GameUtil.Bind<UISprite>(transform, "BG");
        label = GameUtil.Bind<UILabel>(transform, "Label_Desc");
    }
}
