/*
 * Shows a textured mask over part of the screen and can pulse the "_CutOff" value of the texture's
 * material. Init must run first so that SetDepth has the panel to write to. SetMask picks a uvRect
 * from the MaskExtension lookups, shows the texture, and then either starts the pulse or pins the
 * value at 1. Play starts PlayPingPong, which runs PalyAlpha down and back up and repeats while
 * isPlaying holds. Stop clears that flag and halts the coroutines, and Close also restores the
 * rotation and size and hides the object.
 */
using System.Collections;
using UnityEngine;

public class AlphaMask : MonoBehaviour {

    public UITexture texture;
    public bool isFocusingAni;
    private UIPanel uiPanel;
    /// <summary>
    /// Lets only one ping-pong loop run at a time; Stop and the non-playing branch of SetMask clear
    /// it.
    /// </summary>
    private bool isPlaying;

    public void Init()
	{
        uiPanel = GetComponent<UIPanel>();
    }

    public void SetDepth(int depth) {
        uiPanel.depth = depth;
    }

    private void SetMask(float rectX, float rectY, float width, float height, bool isPlay) {
        ArchLogger.Debug("[SetMask] rectX = {0} / rectY = {1} / width = {2} / height = {3}", rectX, rectY, width, height);
        texture.gameObject.SetActive(true);
        texture.uvRect = new Rect(rectX, rectY, width, height);
        texture.enabled = true;
        if (isPlay) {
            Play();
        } else {
            isPlaying = false;
            StopAllCoroutines();
            SetProperty("_CutOff", 1);
        }
    }

    /// <summary>
    /// Only Frame changes the size and rotation here, and only Close sets them back to 1280x720
    /// with no tilt.
    /// </summary>
    public void SetMask(MaskScale maskType, MaskPosition maskPosition, bool isPlay = true) {
        if (maskType == MaskScale.Frame) {
            texture.SetDimensions(1500, 900);
            texture.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, -2.32f));
        }
		SetMask(maskPosition.GetRextX(), maskPosition.GetRextY(), maskType.GetWidth(), maskType.GetHight(), isPlay);
    }

    public void Play() {
        if (isPlaying)
        {
            return;
        }
        
        isPlaying = true;
        StartCoroutine(PlayPingPong());
    }

    private IEnumerator PlayPingPong() {
        yield return StartCoroutine(PalyAlpha(0.5f, false));
        yield return StartCoroutine(PalyAlpha(0.5f, true));

        // The flag is checked before each restart, so Stop ends the loop after the current cycle
        // even if StopAllCoroutines were skipped.
        if (isPlaying) {
            StartCoroutine(PlayPingPong());
        }
    }

    private IEnumerator PalyAlpha(float duration, bool isBright) {
        float currentDuration = 0;
        // timeValue turns elapsed time into a 0..1 fraction: with a duration of 0.5, after 0.25 s
        // the step argument is 0.5.
        float timeValue = 1 / duration;
        float from = 0;
        float to = 0;
        if (isBright) {
            from = 0.7f;
            to = 1f;
        } else {
            from = 1;
            to = 0.7f;
        }
        while (currentDuration <= duration) {
            currentDuration += Time.deltaTime;
            yield return new WaitForEndOfFrame();
            // The last pass can run past the duration, but SmoothStep clamps its fraction, so the
            // value settles on the to value.
            SetProperty("_CutOff", Mathf.SmoothStep(from, to, currentDuration * timeValue));
        }
    }

    private void SetProperty(string propertyName, float value)
    {
        if (!texture.material.HasProperty(propertyName))
        {
            ArchLogger.Error("[AlhpaMask] SetProperty : does not exist property = {0} / shader name = {1}", propertyName, texture.material.shader.name);
            return;
        }
        
        texture.enabled = false;
        texture.material.SetFloat(propertyName, value);
        texture.enabled = true;
    }

    public void Stop()
    {
        isPlaying = false;
        texture.enabled = false;
        StopAllCoroutines();
    }

    public void Close()
    {
        Stop();
		texture.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
        texture.SetDimensions(1280, 720);
        texture.gameObject.SetActive(false);
    }
}
