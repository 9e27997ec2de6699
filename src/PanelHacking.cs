/*
 * Shows a timed progress bar for a hacking action. StartProgress opens the panel and arms the
 * timer. Update advances the timer each frame, and once the warning time passes it turns the bar
 * red and sends a chat warning one time. When the timer reaches the duration, Update runs the end
 * callback once and closes the panel. CancelHacking stops early without running the callback, and
 * the isEnable flag is the switch both Update and CancelHacking read.
 */
using System;
using BlackSurvival.Model;
using UnityEngine;

public class PanelHacking : Ingame_Panel<PanelHacking>
{
    public UIProgressBar progressBar;
    public UILabel labelCount;
    public GameObject barWarningFrame;

    /// <summary>
    /// Runs at most once, on natural completion only; it is cleared after the call and discarded on
    /// cancel.
    /// </summary>
    private Action endCallback;

    private float warningTime;
    private float duration;
    private float progressValue;
    public bool isEnable;
    /// <summary>
    /// Keeps the chat warning to one message per run; StartProgress resets it.
    /// </summary>
    private bool isSentWarningMessage;
    private string warningMassage;
    private int currentFieldType;

    readonly Color32 color_Normal = new Color32(0, 194, 112, 255);
    readonly Color32 color_Warning = new Color32(245, 0, 0, 255);

    protected override void _Awake()
    {
        gameObject.SetActive(false);
    }

    private void Update()
    {
        if (isEnable)
        {
            progressValue += Time.deltaTime;

            // Checked before the completion test, so a frame that crosses both thresholds still
            // sends the warning; if warningTime exceeds duration the run can end with no warning.
            if (!isSentWarningMessage && progressValue > warningTime)
            {
                isSentWarningMessage = true;
                SetWarning(true);
                SendWarningMessage();
            }

            if (progressValue > duration)
            {
                // Clamps the last frame's overshoot so the bar ends full and the label ends at
                // zero.
                progressValue = duration;
                isEnable = false;

                SetProgressBar(1);
                SetProgressLabel(duration);

                if (endCallback != null)
                {
                    endCallback();
                    endCallback = null;
                }
                close();
            }
            else
            {
                // Example: duration 10 and progress 2.5 give a bar value of 0.25 and 7.5 seconds
                // left on the label.
                SetProgressBar(progressValue / duration);
                SetProgressLabel(progressValue);
            }
        }
    }

    private void SendWarningMessage()
    {
        Ingame_Socket.Instance.SendChatMessage(warningMassage, ChatType.Hacking, currentFieldType);
    }

    public void CancelHacking(bool isShowActionLog)
    {
        // A cancel while idle only logs, so it neither closes the panel nor writes the action log.
        if (!isEnable)
        {
            ArchLogger.Log("you're not hacking");
            return;
        }

        isEnable = false;
        progressValue = 0f;

        SetProgressBar(0);
        if (endCallback != null)
            endCallback = null;
        close();

        if (isShowActionLog)
            Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(AllLogType.LOG, LocalizationDB.Dynamic("해킹을 중단하였습니다."), string.Empty);
    }

    private void SetProgressBar(float value)
    {
        value = Mathf.Clamp(value, 0f, 1f);
        progressBar.value = value;
    }

    private void SetProgressLabel(float progressValue)
    {
        // Shows remaining time, not elapsed; the {0:N0} pattern drops decimals, so 6.6 left
        // displays as 7.
        labelCount.text = LocalizationDB.StringFormat("{0:N0}초", duration - progressValue);
    }

    private void SetWarning(bool isWarrningState)
    {
        if (isWarrningState)
        {
            barWarningFrame.GetComponent<TweenAlpha>().enabled = true;
            // Pulses the frame's alpha; the ping-pong style keeps it looping until
            // SetWarning(false) disables the tween and zeroes the sprite alpha.
            TweenAlpha.Begin(barWarningFrame, 0.3f, 1, 0);
            barWarningFrame.GetComponent<TweenAlpha>().style = UITweener.Style.PingPong;

            labelCount.color = color_Warning;
            progressBar.foregroundWidget.color = color_Warning;
        }
        else
        {
            barWarningFrame.GetComponent<TweenAlpha>().enabled = false;
            barWarningFrame.GetComponent<UISprite>().alpha = 0;

            labelCount.color = color_Normal;
            progressBar.foregroundWidget.color = color_Normal;
        }
    }

    public void StartProgress(float castingTime, float warningTime, bool isNight, string warningMsg, int currentFieldType, Action endCallback)
    {
        open();
        // Clears the red colours and pulsing frame left from a previous run's warning.
        SetWarning(false);
        gameObject.SetActive(true);
        duration = castingTime;
        this.warningTime = warningTime;
        progressValue = 0;
        isSentWarningMessage = false;
        warningMassage = warningMsg;
        this.currentFieldType = currentFieldType;

        this.endCallback = endCallback;
        isEnable = true;
    }
}
