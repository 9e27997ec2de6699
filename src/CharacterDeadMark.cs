/*
 * Shows a label counting down from a given number of seconds, then hides its own GameObject.
 * StartDeadMark activates and arms it. Update adds frame time, refreshes the label and, on expiry,
 * calls the optional callback once before resetting. Disabling the object drops the callback, so
 * it cannot fire after a hide.
 */
using System;
using UnityEngine;

public class CharacterDeadMark : MonoBehaviour 
{
    private UILabel timeLabel;

    private double duration;
    private double progressTick;
    private bool isStart;

    private Action expireCallback;

    private void Awake()
    {
        timeLabel = GameUtil.Bind<UILabel>(transform, "Label");
        // Reset also deactivates the GameObject, so the mark stays hidden until StartDeadMark
        // runs.
        Reset();
    }

    private void Update()
    {
        if(isStart)
        {
            progressTick += Time.deltaTime;
            UpdateLabel();

            if(progressTick >= duration)
            {
                if(expireCallback != null)
                {
                    expireCallback();
                    expireCallback = null;
                }

                Reset();
            }
        }
    }

    void OnDisable()
    {
        expireCallback = null;
    }

    private void UpdateLabel()
    {
        // The remaining time is shown as hours:minutes:seconds. For example, 3725 seconds left
        // shows 01:02:05.
        double tempDuration = duration - progressTick;
        TimeSpan t = TimeSpan.FromSeconds(tempDuration);
        timeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", t.Hours, t.Minutes, t.Seconds);
    }

    private void Reset()
    {
        duration = 0;
        progressTick = 0;
        isStart = false;
        gameObject.SetActive(false);
    }

    public void StartDeadMark(long time, Action expireCallback = null)
    {
        this.expireCallback = expireCallback;
        // Reactivating is needed because a finished countdown leaves the object inactive.
        if(!gameObject.activeSelf)
            gameObject.SetActive(true);

        TimeSpan total = TimeSpan.FromSeconds(time);

        duration = total.TotalSeconds;
        progressTick = 0;
        isStart = true;
    }  
}
