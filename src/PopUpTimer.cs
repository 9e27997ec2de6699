/*
 * Counts down a code's validity time in a label, once per second, while the component is enabled.
 * Init must supply the label and the duration in minutes before the component is enabled, because
 * OnEnable starts the timer from duration. Disabling stops the countdown, so the next enable
 * starts again from the full duration.
 */
using System;
using System.Collections;
using UnityEngine;

public class PopUpTimer : MonoBehaviour
{
    private System.TimeSpan expireTime;
    private UILabel desc;
    private float duration;

    IEnumerator enumProcessExpireTime = null;

    public void Init(UILabel desc, float duration)
    {
        this.duration = duration;
        this.desc = desc;
    }

    void OnEnable()
    {
        // A countdown starts only when none is running; the field is cleared on disable and on
        // expiry, so either case allows a fresh start.
        if(enumProcessExpireTime == null)
            StartTimer();
    }

    void OnDisable()
    {
        if(enumProcessExpireTime != null)
        {
            // Stops every coroutine on this component, not only the countdown.
            StopAllCoroutines();
            enumProcessExpireTime = null;
        }
    }
    IEnumerator ProcessExpireTime()
    {
        while (true)
        {
            yield return new WaitForSeconds(1f);

            // Minutes and seconds are read before the subtraction, so with a duration of 1 the
            // first tick shows 1 minute 0 seconds and leaves 59 seconds.
            int m = this.expireTime.Minutes;
            int s = this.expireTime.Seconds;

            string remainTime = string.Empty;

            this.expireTime = this.expireTime.Subtract(TimeSpan.FromSeconds(1));

            // The minutes part is left out once it reaches zero.
            if (m > 0)
            {
                remainTime += LocalizationDB.StringFormat("몇분남음", m);
                remainTime += " ";
            }

            remainTime += LocalizationDB.StringFormat("몇초남음", s);

            SetDesc(LocalizationDB.StringFormat("코드 유효시간: {0}", remainTime));

            // The tick that brings the span to zero replaces its own text with the expired message
            // straight away, so a count of zero is never shown.
            if (this.expireTime.TotalSeconds <= 0)
            {
                SetDesc(LocalizationDB.StringFormat("코드 유효시간: {0}", LocalizationDB.Dynamic("만료")));
                enumProcessExpireTime = null;
                yield break;
            }
        }
    }

    private void SetDesc(string desc)
    {
        this.desc.text = string.Format("[eb3d3e]{0}[-]", desc);
    }

    private void StartTimer()
    {
        ArchLogger.DebugHighlight("[PopUpTimer] Start!!!!!!!!");
        this.expireTime = System.TimeSpan.FromMinutes(duration);
        enumProcessExpireTime = ProcessExpireTime();
        StartCoroutine(enumProcessExpireTime);
    }

}
