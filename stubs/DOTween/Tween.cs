// Stand-in for DOTween's tween types (Tween, Tweener, TweenerCore, TweenCallback, DOGetter/DOSetter, FloatOptions, Ease, RotateMode): tweens advanced by a hidden runner each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only seven of DOTween's eases exist in this stub, so code naming any other ease does not
	/// compile against it.
	/// </summary>
	public enum Ease
	{
		Linear,
		OutQuad,
		InBack,
		OutBack,
		InExpo,
		OutExpo,
		InOutCirc,
	}

	public enum RotateMode
	{
		Fast,
		WorldAxisAdd,
		LocalAxisAdd,
	}

	public abstract class Tween
	{
		internal object target;
		internal float duration;
		internal float delay;
		internal Ease ease = Ease.OutQuad;
		internal AnimationCurve curve;
		internal float overshoot = 1.70158f;
		internal TweenCallback onComplete;
		internal bool killed;

		private float elapsedDelay;
		private float elapsed;
		private bool started;

		internal abstract void Startup();

		internal abstract void Apply(float progress, float eased);

		internal float Evaluate(float t)
		{
			if (curve != null)
				return curve.Evaluate(t);
			switch (ease)
			{
				case Ease.Linear:
					return t;
				case Ease.InBack:
					return (overshoot + 1f) * t * t * t - overshoot * t * t;
				case Ease.OutBack:
					{
						float u = t - 1f;
						return 1f + (overshoot + 1f) * u * u * u + overshoot * u * u;
					}
				case Ease.InExpo:
					return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
				case Ease.OutExpo:
					return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
				case Ease.InOutCirc:
					return t < 0.5f
						? (1f - Mathf.Sqrt(1f - 4f * t * t)) * 0.5f
						: (Mathf.Sqrt(1f - (2f - 2f * t) * (2f - 2f * t)) + 1f) * 0.5f;
				default:
					return -t * (t - 2f);
			}
		}

		internal void Advance(float dt)
		{
			if (killed)
				return;
			if (elapsedDelay < delay)
			{
				elapsedDelay += dt;
				if (elapsedDelay < delay)
					return;
				dt = elapsedDelay - delay;
			}
			if (!started)
			{
				started = true;
				Startup();
			}
			elapsed += dt;
			float p = duration <= 0f ? 1f : Mathf.Clamp01(elapsed / duration);
			Apply(p, Evaluate(p));
			if (p >= 1f)
				Finish(true);
		}

		internal void Complete(bool withCallback)
		{
			if (killed)
				return;
			if (!started)
			{
				started = true;
				Startup();
			}
			Apply(1f, Evaluate(1f));
			Finish(withCallback);
		}

		private void Finish(bool withCallback)
		{
			killed = true;
			if (withCallback && onComplete != null)
				onComplete();
		}
	}

	public class Tweener : Tween
	{
		private readonly Action startup;
		private readonly Action<float, float> apply;

		internal Tweener(object target, float duration, Action startup, Action<float, float> apply)
		{
			this.target = target;
			this.duration = duration;
			this.startup = startup;
			this.apply = apply;
			DOTweenRunner.Register(this);
		}

		internal override void Startup()
		{
			if (startup != null)
				startup();
		}

		internal override void Apply(float progress, float eased)
		{
			apply(progress, eased);
		}
	}

	internal class DOTweenRunner : MonoBehaviour
	{
		private static DOTweenRunner instance;
		private static readonly List<Tween> tweens = new List<Tween>();

		internal static void Register(Tween t)
		{
			if (instance == null)
			{
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				instance = go.AddComponent<DOTweenRunner>();
			}
			tweens.Add(t);
		}

		internal static int KillAll(object target, bool complete)
		{
			if (target == null)
				return 0;
			int count = 0;
			foreach (Tween t in tweens.ToArray())
			{
				if (t.killed || !Equals(t.target, target))
					continue;
				count++;
				if (complete)
					t.Complete(true);
				else
					t.killed = true;
			}
			tweens.RemoveAll(t => t.killed);
			return count;
		}

		private void Update()
		{
			float dt = Time.deltaTime;
			foreach (Tween t in tweens.ToArray())
			{
				UnityEngine.Object o = t.target as UnityEngine.Object;
				if (!ReferenceEquals(o, null) && o == null)
					t.killed = true;
				else
					t.Advance(dt);
			}
			tweens.RemoveAll(t => t.killed);
		}
	}
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();

	public delegate void DOSetter<in T>(T pNewValue);

	public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
	{
		internal TweenerCore(object target, float duration, Action startup, Action<float, float> apply) : base(target, duration, startup, apply)
		{
		}
	}
}

namespace DG.Tweening.Plugins.Options
{
	public struct FloatOptions
	{
	}
}
