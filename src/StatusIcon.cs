/*
 * Drives one status icon. Init sets the sprite, frame color, texts and tooltip, and resets the
 * stack, timer fill and effect. SetStack and ShowStack update the stack label. StartCooltime and
 * StartDuration share one coroutine, which drains the timer sprite's fill each frame and can call
 * back when it ends. A click hands the stored texts to the shared tooltip.
 */
using System;
using System.Collections;
using UnityEngine;

public class StatusIcon : MonoBehaviour
{
    public int sortingGroup;
    public int index;

    private UISprite iconSprite;
    private UISprite frameSprite;
    private UISprite timerSprite;
    private UILabel stackLabel;
    private GameObject effect;

    private StatusIconTooltip tooltip;
    private string iconName;
    private string desc;
    private string descAffect;
    private int stack;
    private bool isStackVisible;
    private Coroutine timer;

    public int Stack
    {
        get { return stack; }
    }

    private void Awake()
    {
        iconSprite = GameUtil.Bind<UISprite>(transform, "Icon");
        frameSprite = GameUtil.Bind<UISprite>(transform, "Frame");
        timerSprite = GameUtil.Bind<UISprite>(transform, "Timer");
        stackLabel = GameUtil.Bind<UILabel>(transform, "Stack");
        effect = GameUtil.Bind<Transform>(transform, "Effect").gameObject;
    }

    public void InitAtlas(string atlasName)
    {
        iconSprite.atlas = Resources.Load<UIAtlas>(string.Format("Atlas/{0}", atlasName));
    }

    public void Init(string spriteName, int sortingGroup, Color color, string name, int cooltime, string desc, string descAffect, StatusIconTooltip tooltip, int index)
    {
        this.sortingGroup = sortingGroup;
        this.index = index;
        this.iconName = name;
        this.desc = desc;
        this.descAffect = descAffect;
        this.tooltip = tooltip;

        iconSprite.spriteName = spriteName;
        frameSprite.color = color;
        timerSprite.fillAmount = 0f;
        stack = 0;
        isStackVisible = false;
        stackLabel.text = string.Empty;
        effect.SetActive(false);
        Enable();
    }

    public void Enable()
    {
        iconSprite.color = Color.white;
    }

    public void Disable()
    {
        iconSprite.color = Color.gray;
    }

    public void ShowStack()
    {
        isStackVisible = true;
        UpdateStackLabel();
    }

    public void SetStack(int stack, int maxStack)
    {
        // A positive maxStack caps the value: stack 8 with maxStack 5 stores 5. A maxStack of 0 or
        // below leaves 8 as given.
        this.stack = maxStack > 0 ? Mathf.Min(stack, maxStack) : stack;
        UpdateStackLabel();
    }

    private void UpdateStackLabel()
    {
        // The label shows the count when it is above 0, or always after ShowStack has been called,
        // so 0 can show. Otherwise the label is blank.
        stackLabel.text = (isStackVisible || stack > 0) ? stack.ToString() : string.Empty;
    }

    public void ShowEffect()
    {
        // Turning the object off and then on runs its enable handling again, so the effect replays
        // even if it was already active.
        effect.SetActive(false);
        effect.SetActive(true);
    }

    public void StartCooltime(float cooltime, float initialCooltime)
    {
        StartTimer(cooltime, initialCooltime, null);
    }

    public void StartDuration(float duration, float initialDuration, Action onFinished = null)
    {
        StartTimer(duration, initialDuration, onFinished);
    }

    private void StartTimer(float remain, float total, Action onFinished)
    {
        // Only one timer runs at a time: starting a new one cancels the old one without calling
        // the old onFinished.
        if (timer != null)
        {
            StopCoroutine(timer);
            timer = null;
        }

        // A coroutine cannot run on an inactive object, so the timer is dropped and onFinished is
        // never called.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        timer = StartCoroutine(RunTimer(remain, total, onFinished));
    }

    private IEnumerator RunTimer(float remain, float total, Action onFinished)
    {
        while (remain > 0f)
        {
            // Fill is remaining time over total time: 2 of 4 shows 0.5 and falls toward 0 as
            // deltaTime is subtracted. A total of 0 shows empty. If remain starts at 0 or below,
            // the loop is skipped and onFinished runs at once.
            timerSprite.fillAmount = total > 0f ? remain / total : 0f;
            yield return null;
            remain -= Time.deltaTime;
        }

        timerSprite.fillAmount = 0f;
        // Cleared before the callback, so a callback that starts a new timer does not stop this
        // coroutine through StartTimer.
        timer = null;
        if (onFinished != null)
        {
            onFinished();
        }
    }

    public void OnClick()
    {
        if (tooltip != null)
        {
            tooltip.Show(this, iconName, desc, descAffect);
        }
    }
}
