// Stand-in for FMOD Studio's FMOD and FMOD.Studio: event instances keep their state, no sound is made.
using System;
using System.Collections.Generic;

namespace FMOD
{
	public enum RESULT
	{
		OK,
		ERR_INVALID_HANDLE,
		ERR_EVENT_NOTFOUND
	}
}

namespace FMOD.Studio
{
	public enum STOP_MODE
	{
		ALLOWFADEOUT,
		IMMEDIATE
	}

	public enum PLAYBACK_STATE
	{
		PLAYING,
		SUSTAINING,
		STOPPED,
		STARTING,
		STOPPING
	}

	public struct USER_PROPERTY
	{
		public string name;
		internal float value;

		public float floatValue()
		{
			return value;
		}
	}

	internal class EventState
	{
		public string path;
		public UnityEngine.Transform attachedTransform;
		public PLAYBACK_STATE playbackState = PLAYBACK_STATE.STOPPED;
		public float volume = 1f;
		public int timelinePosition;
		public Dictionary<string, float> parameters = new Dictionary<string, float>();

		private static readonly Dictionary<IntPtr, EventState> states = new Dictionary<IntPtr, EventState>();
		private static readonly Dictionary<string, IntPtr> descriptions = new Dictionary<string, IntPtr>();
		private static long nextHandle = 1;

		public static IntPtr Create(string path, UnityEngine.Transform transform)
		{
			IntPtr handle = new IntPtr(nextHandle++);
			states[handle] = new EventState { path = path, attachedTransform = transform };
			return handle;
		}

		public static EventState Get(IntPtr handle)
		{
			EventState state;
			states.TryGetValue(handle, out state);
			return state;
		}

		public static void Release(IntPtr handle)
		{
			states.Remove(handle);
		}

		public static IntPtr DescriptionOf(string path)
		{
			IntPtr handle;
			if (!descriptions.TryGetValue(path, out handle))
			{
				handle = new IntPtr(nextHandle++);
				descriptions[path] = handle;
			}
			return handle;
		}

		public static bool IsDescription(IntPtr handle)
		{
			return handle != IntPtr.Zero && descriptions.ContainsValue(handle);
		}
	}

	public struct EventDescription
	{
		public IntPtr handle;

		public bool isValid()
		{
			return EventState.IsDescription(handle);
		}

		public RESULT getUserProperty(string name, out USER_PROPERTY property)
		{
			property = new USER_PROPERTY();
			// Real FMOD returns a user property the event defines. This stub never does: it gives
			// a zeroed property with ERR_EVENT_NOTFOUND for a valid description.
			return isValid() ? RESULT.ERR_EVENT_NOTFOUND : RESULT.ERR_INVALID_HANDLE;
		}
	}

	public struct EventInstance
	{
		public IntPtr handle;

		public bool isValid()
		{
			return handle != IntPtr.Zero && EventState.Get(handle) != null;
		}

		public RESULT start()
		{
			EventState state = EventState.Get(handle);
			if (state == null) return RESULT.ERR_INVALID_HANDLE;
			state.playbackState = PLAYBACK_STATE.PLAYING;
			return RESULT.OK;
		}

		/// <summary>
		/// The stop mode is ignored here, so the state goes straight to STOPPED. Real FMOD passes
		/// through STOPPING when fadeout is allowed.
		/// </summary>
		public RESULT stop(STOP_MODE mode)
		{
			EventState state = EventState.Get(handle);
			if (state == null) return RESULT.ERR_INVALID_HANDLE;
			state.playbackState = PLAYBACK_STATE.STOPPED;
			return RESULT.OK;
		}

		/// <summary>
		/// Real FMOD destroys a released instance only once it has stopped. This stub drops the
		/// state at once, even while PLAYING.
		/// </summary>
		public RESULT release()
		{
			if (EventState.Get(handle) == null) return RESULT.ERR_INVALID_HANDLE;
			EventState.Release(handle);
			return RESULT.OK;
		}

		public RESULT getPlaybackState(out PLAYBACK_STATE state)
		{
			EventState s = EventState.Get(handle);
			state = s == null ? PLAYBACK_STATE.STOPPED : s.playbackState;
			return s == null ? RESULT.ERR_INVALID_HANDLE : RESULT.OK;
		}

		public RESULT setVolume(float volume)
		{
			EventState state = EventState.Get(handle);
			if (state == null) return RESULT.ERR_INVALID_HANDLE;
			state.volume = volume;
			return RESULT.OK;
		}

		public RESULT setTimelinePositionBySecond(float seconds)
		{
			EventState state = EventState.Get(handle);
			if (state == null) return RESULT.ERR_INVALID_HANDLE;
			state.timelinePosition = (int)(seconds * 1000f);
			return RESULT.OK;
		}

		public RESULT setParameterByName(string name, float value)
		{
			EventState state = EventState.Get(handle);
			if (state == null) return RESULT.ERR_INVALID_HANDLE;
			state.parameters[name] = value;
			return RESULT.OK;
		}

		public RESULT getDescription(out EventDescription description)
		{
			EventState state = EventState.Get(handle);
			description = new EventDescription();
			if (state == null) return RESULT.ERR_INVALID_HANDLE;
			description.handle = EventState.DescriptionOf(state.path);
			return RESULT.OK;
		}
	}
}

namespace FMODUnity
{
	using FMOD.Studio;

	public class RuntimeManager : UnityEngine.MonoBehaviour
	{
		public static EventInstance CreateInstance(string path, UnityEngine.Transform transform)
		{
			return new EventInstance { handle = EventState.Create(path, transform) };
		}
	}
}
