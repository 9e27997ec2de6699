// Stand-in for UnityEngine's Animator and Animation: states and parameters kept as values; the blank default clip has no length.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		private readonly Dictionary<string, int> integers = new Dictionary<string, int>();
		private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		private readonly HashSet<string> triggers = new HashSet<string>();
		private string currentState;
		private bool playbackStopped;

		public float speed { get; set; } = 1f;

		public void Play(string stateName)
		{
			currentState = stateName;
			playbackStopped = false;
		}

		/// <summary>
		/// The state changes at once here; Unity blends into it over the given normalized duration.
		/// </summary>
		public void CrossFade(string stateName, float normalizedTransitionDuration)
		{
			Play(stateName);
		}

		public void StopPlayback()
		{
			playbackStopped = true;
		}

		/// <summary>
		/// The layer index is ignored, so every layer reports the last state played.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(currentState);
		}

		public void SetTrigger(string name)
		{
			triggers.Add(name);
		}

		public void ResetTrigger(string name)
		{
			triggers.Remove(name);
		}

		public void SetBool(string name, bool value)
		{
			bools[name] = value;
		}

		public void SetFloat(string name, float value)
		{
			floats[name] = value;
		}

		public void SetInteger(string name, int value)
		{
			integers[name] = value;
		}
	}

	public struct AnimatorStateInfo
	{
		private readonly string state;

		internal AnimatorStateInfo(string state)
		{
			this.state = state;
		}

		public bool IsName(string name)
		{
			return state == name;
		}
	}

	public sealed class Animation : Behaviour
	{
		private float clipLength;
		private float startTime;
		private bool playing;

		public bool isPlaying
		{
			get { return playing && Time.time - startTime < clipLength; }
		}

		public bool Play()
		{
			startTime = Time.time;
			playing = true;
			return true;
		}

		public void Stop()
		{
			playing = false;
		}
	}
}
