/*
 * Static helpers that drive NGUI tween components and one DOTween width tween. Each Play_* call
 * goes through Prepare, which reuses the tween component of that type already on the object or
 * adds one. It then sets the duration, zero delay and style, replaces the finish callbacks, and
 * starts the tween from its beginning. Because the component is reused, a new call on the same
 * object overrides any earlier tween of the same kind.
 */
using DG.Tweening;
using UnityEngine;

public static class EffectControl
{
	/// <summary>
	/// Returns the object's existing tween of type T, adding one only when none exists. The finish
	/// list is cleared each time, so callbacks from an earlier call never fire again. A callback is
	/// added only when both a target and a method name are given.
	/// </summary>
	static T Prepare<T>(GameObject obj, float duration, UITweener.Style style, MonoBehaviour target, string callback) where T : UITweener
	{
		T tween = obj.GetComponent<T>();
		if (tween == null)
		{
			tween = obj.AddComponent<T>();
		}

		tween.duration = duration;
		tween.delay = 0f;
		tween.style = style;
		tween.onFinished.Clear();
		if (target != null && !string.IsNullOrEmpty(callback))
		{
			tween.onFinished.Add(new EventDelegate(target, callback));
		}
		return tween;
	}

	/// <summary>
	/// The reset comes after PlayForward, so the tween, now running forward, restarts from its from
	/// value instead of continuing from where an earlier run stopped.
	/// </summary>
	static void Play(UITweener tween)
	{
		tween.PlayForward();
		tween.ResetToBeginning();
	}

	public static void Init_Obj_Before_Play(GameObject obj)
	{
		Init_Obj_Before_Play(obj, Vector3.zero);
	}

	public static void Init_Obj_Before_Play(GameObject obj, Vector3 localPosition)
	{
		Init_Obj_Before_Play(obj, localPosition, Vector3.one);
	}

	/// <summary>
	/// Resets position and scale. The widget size is set only when both width and height are
	/// positive, and that path needs a UIWidget on the object.
	/// </summary>
	public static void Init_Obj_Before_Play(GameObject obj, Vector3 localPosition, Vector3 localScale, int width = 0, int height = 0)
	{
		obj.transform.localPosition = localPosition;
		obj.transform.localScale = localScale;

		if (width > 0 && height > 0)
		{
			obj.GetComponent<UIWidget>().SetDimensions(width, height);
		}
	}

	public static void Play_Alpha(GameObject obj, float duration, float to, UITweener.Style style = UITweener.Style.Once, MonoBehaviour target = null, string callback = null)
	{
		TweenAlpha tween = Prepare<TweenAlpha>(obj, duration, style, target, callback);
		// Starting from the tween's current value makes the fade continue from wherever an earlier
		// alpha tween left off.
		tween.from = tween.value;
		tween.to = to;
		Play(tween);
	}

	public static void Play_Alpha_From_To(GameObject obj, float duration, float from, float to, UITweener.Style style = UITweener.Style.Once, MonoBehaviour target = null, string callback = null, EventDelegate.Callback onFinished = null)
	{
		TweenAlpha tween = Prepare<TweenAlpha>(obj, duration, style, target, callback);
		// This delegate is added after Prepare cleared the list, so it runs alongside any named
		// target callback.
		if (onFinished != null)
		{
			tween.onFinished.Add(new EventDelegate(onFinished));
		}
		tween.from = from;
		tween.to = to;
		Play(tween);
	}

	public static void Play_Color(GameObject obj, float duration, Color to, UITweener.Style style = UITweener.Style.Once, MonoBehaviour target = null, string callback = null)
	{
		TweenColor tween = Prepare<TweenColor>(obj, duration, style, target, callback);
		tween.from = tween.value;
		tween.to = to;
		Play(tween);
	}

	public static void Play_Color_From_To(GameObject obj, float duration, Color from, Color to, UITweener.Style style = UITweener.Style.Once, MonoBehaviour target = null, string callback = null)
	{
		TweenColor tween = Prepare<TweenColor>(obj, duration, style, target, callback);
		tween.from = from;
		tween.to = to;
		Play(tween);
	}

	public static void Play_Position(GameObject obj, float duration, Vector3 to, UITweener.Style style = UITweener.Style.Once, MonoBehaviour target = null, string callback = null)
	{
		// Uses the current local position as the start, so the move begins where the object is
		// now.
		Play_LocalPosition_From_To(obj, duration, obj.transform.localPosition, to, style, target, callback);
	}

	public static void Play_LocalPosition_From_To(GameObject obj, float duration, Vector3 from, Vector3 to, UITweener.Style style = UITweener.Style.Once, MonoBehaviour target = null, string callback = null)
	{
		TweenPosition tween = Prepare<TweenPosition>(obj, duration, style, target, callback);
		tween.from = from;
		tween.to = to;
		Play(tween);
	}

	public static void Play_Scale_From_To(GameObject obj, float duration, float fromPercent, float toPercent, UITweener.Style style = UITweener.Style.Once, MonoBehaviour target = null, string callback = null)
	{
		// Percentages become uniform scale factors: 100 gives 1.0 and 80 gives 0.8.
		Play_Scale_From_To(obj, duration, Vector3.one * (fromPercent * 0.01f), Vector3.one * (toPercent * 0.01f), style, target, callback);
	}

	public static void Play_Scale_From_To(GameObject obj, float duration, Vector3 from, Vector3 to, UITweener.Style style = UITweener.Style.Once, MonoBehaviour target = null, string callback = null)
	{
		TweenScale tween = Prepare<TweenScale>(obj, duration, style, target, callback);
		tween.from = from;
		tween.to = to;
		Play(tween);
	}

	public static void Play_Size_Width_From_To(GameObject obj, float duration, int from, int to, UITweener.Style style = UITweener.Style.Once)
	{
		// The width jumps to from at once. DOTween then animates a float copy toward to, rounding
		// each step to a whole pixel.
		UIWidget widget = obj.GetComponent<UIWidget>();
		widget.width = from;
		DOTween.To(() => (float)widget.width, x => widget.width = Mathf.RoundToInt(x), to, duration);
	}

	public static void Text_Effect(UILabel label, float duration)
	{
		label.gameObject.SetActive(true);
		Play_Alpha_From_To(label.gameObject, duration, 0f, 1f);
	}

	public static int GetNumbLength(int number)
	{
		// Counts the digits of the absolute value, so -120 gives 3.
		return Mathf.Abs(number).ToString().Length;
	}

	public static int Random(int min, int max)
	{
		// UnityEngine.Random.Range with ints excludes its maximum, so adding 1 makes max
		// inclusive: Random(1, 6) can return 1 through 6.
		return UnityEngine.Random.Range(min, max + 1);
	}
}
