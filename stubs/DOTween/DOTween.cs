// Stand-in for DOTween's DOTween, ShortcutExtensions and TweenSettingsExtensions: the shortcuts and settings the code calls.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
	public class DOTween
	{
		public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			float start = 0f;
			return new TweenerCore<float, float, FloatOptions>(null, duration, () => start = getter(), (p, e) => setter(Mathf.LerpUnclamped(start, endValue, e)));
		}

		/// <summary>
		/// Real DOTween.Kill matches tweens by id or by target. This stub matches only by target,
		/// since its tweens carry no id.
		/// </summary>
		public static int Kill(object targetOrId, bool complete = false)
		{
			return DOTweenRunner.KillAll(targetOrId, complete);
		}
	}

	public static class ShortcutExtensions
	{
		private static Vector3 Snap(Vector3 v, bool snapping)
		{
			return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
		}

		private static float Snap(float v, bool snapping)
		{
			return snapping ? Mathf.Round(v) : v;
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			Vector3 start = Vector3.zero;
			return new Tweener(target, duration, () => start = target.position, (p, e) => target.position = Snap(Vector3.LerpUnclamped(start, endValue, e), snapping));
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			Vector3 start = Vector3.zero;
			return new Tweener(target, duration, () => start = target.localPosition, (p, e) => target.localPosition = Snap(Vector3.LerpUnclamped(start, endValue, e), snapping));
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			float start = 0f;
			return new Tweener(target, duration, () => start = target.localPosition.x, (p, e) =>
			{
				Vector3 pos = target.localPosition;
				pos.x = Snap(Mathf.LerpUnclamped(start, endValue, e), snapping);
				target.localPosition = pos;
			});
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			float start = 0f;
			return new Tweener(target, duration, () => start = target.localPosition.y, (p, e) =>
			{
				Vector3 pos = target.localPosition;
				pos.y = Snap(Mathf.LerpUnclamped(start, endValue, e), snapping);
				target.localPosition = pos;
			});
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			Vector3 start = Vector3.one;
			Vector3 end = new Vector3(endValue, endValue, endValue);
			return new Tweener(target, duration, () => start = target.localScale, (p, e) => target.localScale = Vector3.LerpUnclamped(start, end, e));
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			Quaternion start = Quaternion.identity;
			Quaternion end = Quaternion.Euler(endValue);
			return new Tweener(target, duration, () => start = target.localRotation, (p, e) =>
			{
				switch (mode)
				{
					case RotateMode.LocalAxisAdd:
						target.localRotation = start * Quaternion.Euler(endValue * e);
						break;
					case RotateMode.WorldAxisAdd:
						target.localRotation = Quaternion.Euler(endValue * e) * start;
						break;
					default:
						target.localRotation = Quaternion.SlerpUnclamped(start, end, e);
						break;
				}
			});
		}

		private static float Punch(float t, int vibrato, float elasticity)
		{
			float wave = Mathf.Sin(t * Mathf.PI * (vibrato + 1));
			if (wave < 0f)
				wave *= elasticity;
			return wave * (1f - t);
		}

		public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
		{
			Vector3 start = Vector3.zero;
			return new Tweener(target, duration, () => start = target.localPosition, (p, e) => target.localPosition = Snap(start + punch * Punch(e, vibrato, elasticity), snapping));
		}

		public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			Vector3 start = Vector3.one;
			return new Tweener(target, duration, () => start = target.localScale, (p, e) => target.localScale = start + punch * Punch(e, vibrato, elasticity));
		}

		public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
		{
			Quaternion start = Quaternion.identity;
			return new Tweener(target, duration, () => start = target.localRotation, (p, e) => target.localRotation = start * Quaternion.Euler(punch * Punch(e, vibrato, elasticity)));
		}

		public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
		{
			return DOShakePosition(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);
		}

		public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
		{
			int count = Mathf.Max(2, Mathf.RoundToInt(vibrato * duration));
			Vector3[] points = new Vector3[count + 1];
			System.Random random = new System.Random();
			float angle = (float)(random.NextDouble() * 360.0);
			for (int i = 0; i < count; i++)
			{
				float decay = fadeOut ? 1f - (float)i / count : 1f;
				float rad = angle * Mathf.Deg2Rad;
				points[i] = new Vector3(Mathf.Cos(rad) * strength.x, Mathf.Sin(rad) * strength.y, (float)(random.NextDouble() * 2.0 - 1.0) * strength.z) * decay;
				angle += 180f + (float)(random.NextDouble() * 2.0 - 1.0) * randomness;
			}
			points[count] = Vector3.zero;
			Vector3 start = Vector3.zero;
			return new Tweener(target, duration, () => start = target.localPosition, (p, e) =>
			{
				float f = e * count;
				int i = Mathf.Min(Mathf.FloorToInt(f), count - 1);
				Vector3 offset = Vector3.LerpUnclamped(points[i], points[i + 1], f - i);
				target.localPosition = Snap(start + offset, snapping);
			});
		}

		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTweenRunner.KillAll(target, complete);
		}

		public static int DOComplete(this Component target, bool withCallbacks = false)
		{
			return DOTweenRunner.KillAll(target, true);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			t.curve = null;
			return t;
		}

		public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
		{
			t.ease = ease;
			t.curve = null;
			t.overshoot = overshoot;
			return t;
		}

		public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
		{
			t.curve = animCurve;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			t.target = target;
			return t;
		}
	}
}
