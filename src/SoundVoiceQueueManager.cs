/*
 * Plays queued voice instances one after another from a single coroutine. PlayVoice inserts each
 * entry ahead of the first entry with a lower priority, so entries of equal priority keep their
 * arrival order, and it starts the coroutine when nothing is playing. Each entry starts at its
 * timeline position and is stopped and released after its fixed duration. AllClear halts the
 * coroutine and releases the current instance and every waiting one.
 */
using System.Collections;
using System.Collections.Generic;
using FMOD.Studio;
using UnityEngine;

public class SoundVoiceQueueManager : SingletonMonoBehaviour<SoundVoiceQueueManager>
{
	class VoiceEntry
	{
		public EventInstance instance;
		public int timeLinePos;
		public float duration;
		public float volume;
		public int priority;
	}

	private List<VoiceEntry> queue = new List<VoiceEntry>();
	private VoiceEntry playing;
	private Coroutine playRoutine;

	protected override void OnAwakeSingleton()
	{
		DontDestroyOnLoad(gameObject);
	}

	public void PlayVoice(EventInstance instance, int timeLinePos, float duration, float volume, int priority)
	{
		VoiceEntry entry = new VoiceEntry { instance = instance, timeLinePos = timeLinePos, duration = duration, volume = volume, priority = priority };

		// Example: for priorities [5,3,3], a new 3 finds no lower entry, so index is -1 and it is
		// appended as [5,3,3,3]. A new 4 gets index 1, giving [5,4,3,3].
		int index = queue.FindIndex(x => x.priority < priority);
		if (index < 0)
		{
			queue.Add(entry);
		}
		else
		{
			queue.Insert(index, entry);
		}

		if (playing == null)
		{
			// StartCoroutine runs PlayQueue up to its first yield before returning, so playing is
			// already set and a later PlayVoice call joins the running loop.
			playRoutine = StartCoroutine(PlayQueue());
		}
	}

	IEnumerator PlayQueue()
	{
		while (queue.Count > 0)
		{
			playing = queue[0];
			queue.RemoveAt(0);

			if (playing.instance.isValid())
			{
				playing.instance.setTimelinePositionBySecond(playing.timeLinePos);
				playing.instance.setVolume(playing.volume);
				playing.instance.start();

				// The event's own length is not read: the entry is cut off after duration seconds
				// even if the sound is longer.
				yield return new WaitForSeconds(playing.duration);

				Release(playing.instance);
			}
		}

		playing = null;
		playRoutine = null;
	}

	public void AllClear()
	{
		if (playRoutine != null)
		{
			StopCoroutine(playRoutine);
			playRoutine = null;
		}

		if (playing != null)
		{
			Release(playing.instance);
			playing = null;
		}

		foreach (VoiceEntry entry in queue)
		{
			Release(entry.instance);
		}
		queue.Clear();
	}

	void Release(EventInstance instance)
	{
		if (instance.isValid())
		{
			instance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			instance.release();
		}
	}
}
