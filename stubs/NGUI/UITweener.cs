// Stand-in for NGUI's UITweener and the tweens the code uses (TweenAlpha, TweenPosition, TweenScale, TweenColor, TweenTransform): advanced each frame by scaled time.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong,
	}

	public Style style = Style.Once;
	public float delay;
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private bool mStarted;
	private float mStartTime;
	private float mDuration;
	private float mAmountPerDelta = 1000f;
	private float mFactor;

	private float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	public float tweenFactor
	{
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01(value); }
	}

	internal bool isForward
	{
		get { return amountPerDelta > 0f; }
	}

	protected virtual void Update()
	{
		float delta = Time.deltaTime;
		float time = Time.time;
		if (!mStarted)
		{
			delta = 0f;
			mStarted = true;
			mStartTime = time + delay;
		}
		if (time < mStartTime)
			return;
		if (duration == 0f)
			mFactor = amountPerDelta > 0f ? 1f : 0f;
		else
			mFactor += amountPerDelta * delta;
		if (style == Style.Loop)
		{
			if (mFactor > 1f)
				mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}
		if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			List<EventDelegate> finished = onFinished;
			if (finished != null)
				EventDelegate.Execute(new List<EventDelegate>(finished));
		}
		else
			Sample(mFactor, false);
	}

	public void SetOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Set(onFinished, del);
	}

	public void AddOnFinished(EventDelegate del)
	{
		onFinished.Add(del);
	}

	/// <summary>
	/// Passes the clamped factor straight to OnUpdate, so this stub always tweens linearly; NGUI's
	/// UITweener first shapes the factor through its easing method and animation curve.
	/// </summary>
	private void Sample(float factor, bool isFinished)
	{
		OnUpdate(Mathf.Clamp01(factor), isFinished);
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	/// <summary>
	/// This only sets the direction and enables the component, so the first step waits for the next
	/// Update; NGUI's Play also calls Update at once.
	/// </summary>
	internal void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward)
			mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
	}

	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	internal static T Begin<T>(GameObject go, float duration, float delay) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null)
			comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.duration = duration;
		comp.delay = delay;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	private float mValue = 1f;

	public float value
	{
		get
		{
			UIRect[] rects = GetComponents<UIRect>();
			if (rects.Length > 0)
			{
				UIWidget w = rects[0] as UIWidget;
				return w != null ? w.alpha : ((UIPanel)rects[0]).alpha;
			}
			return mValue;
		}
		set
		{
			mValue = value;
			foreach (UIRect rect in GetComponents<UIRect>())
			{
				UIWidget w = rect as UIWidget;
				if (w != null)
					w.alpha = value;
				else if (rect is UIPanel)
					((UIPanel)rect).alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha, float delay = 0f)
	{
		TweenAlpha comp = Begin<TweenAlpha>(go, duration, delay);
		comp.from = comp.value;
		comp.to = alpha;
		// NGUI's TweenAlpha.Begin also samples the end and disables the tween when duration is
		// zero or less; this stub only sets the alpha and leaves the tween enabled, so Update
		// keeps sampling it.
		if (duration <= 0f)
		{
			comp.value = alpha;
		}
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localPosition = from * (1f - factor) + to * factor;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		transform.localScale = from * (1f - factor) + to * factor;
	}
}

public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	private Color mValue = Color.white;

	public Color value
	{
		get
		{
			UIWidget[] widgets = GetComponents<UIWidget>();
			return widgets.Length > 0 ? widgets[0].color : mValue;
		}
		set
		{
			mValue = value;
			foreach (UIWidget w in GetComponents<UIWidget>())
				w.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Color.Lerp(from, to, factor);
	}
}

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	private bool mCached;
	private Vector3 mPos;
	private Quaternion mRot;
	private Vector3 mScale;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (to == null)
			return;
		if (from == null && !mCached)
		{
			mCached = true;
			mPos = transform.position;
			mRot = transform.rotation;
			mScale = transform.localScale;
		}
		Vector3 fp = from != null ? from.position : mPos;
		Quaternion fr = from != null ? from.rotation : mRot;
		Vector3 fs = from != null ? from.localScale : mScale;
		transform.position = fp * (1f - factor) + to.position * factor;
		transform.rotation = Quaternion.Slerp(fr, to.rotation, factor);
		transform.localScale = fs * (1f - factor) + to.localScale * factor;
	}
}
