// Stand-in for NGUI's UIWidgetContainer, UIButtonColor, UIButton, UIToggle, UIProgressBar, UISlider and UIScrollBar: values and their EventDelegates, fired by OnClick messages.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour
{
}

/// <summary>
/// No colour changes on hover or press, which NGUI's UIButtonColor tweens.
/// </summary>
public class UIButtonColor : UIWidgetContainer
{
}

public class UIButton : UIButtonColor
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	protected virtual void OnClick()
	{
		if (enabled)
			EventDelegate.Execute(onClick);
	}
}

public class UIToggle : UIWidgetContainer
{
	private static readonly List<UIToggle> list = new List<UIToggle>();

	public int group;
	public UIWidget activeSprite;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	private bool mIsActive;

	public bool value
	{
		get { return mIsActive; }
		set { Set(value); }
	}

	private void OnEnable()
	{
		list.Add(this);
	}

	private void OnDisable()
	{
		list.Remove(this);
	}

	private void OnClick()
	{
		if (enabled && (group == 0 || !mIsActive))
			Set(!mIsActive);
	}

	public void Set(bool state, bool notify = true)
	{
		if (mIsActive == state)
			return;
		if (state && group != 0)
		{
			foreach (UIToggle other in list.ToArray())
			{
				if (other != this && other.group == group && other.mIsActive)
					other.Set(false, notify);
			}
		}
		mIsActive = state;
		// The alpha changes at once, while NGUI's UIToggle fades the active sprite with a tween
		// unless instantTween is set.
		if (activeSprite != null)
			activeSprite.alpha = state ? 1f : 0f;
		if (notify)
			EventDelegate.Execute(onChange);
	}
}

public class UIProgressBar : UIWidgetContainer
{
	public UIWidget foregroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	private float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v)
				return;
			mValue = v;
			ForceUpdate();
			EventDelegate.Execute(onChange);
		}
	}

	public void ForceUpdate()
	{
		UIBasicSprite sprite = foregroundWidget as UIBasicSprite;
		if (sprite != null && sprite.type == UIBasicSprite.Type.Filled)
			sprite.fillAmount = mValue;
	}
}

public class UISlider : UIProgressBar
{
}

public class UIScrollBar : UISlider
{
}
