/*
 * Plays FMOD events for one-shot effects, background music and a heartbeat loop, building each
 * event path from an enum name. Effects keep their latest instance per type, so they can be
 * stopped by type or all at once. BGM and heartbeat each hold one handle. The effect volume is
 * applied only when an instance starts, while a change to the BGM volume is also pushed into the
 * running track.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class SoundFX : MonoBehaviour
{
	private SoundLoader loader;
	private SoundManager manager;
	private float volume = 1.0f;
	private float volumeBGM = 1.0f;

	/// <summary>
	/// Holds the last instance started for each effect type, and a new play of the same type
	/// replaces the entry.
	/// </summary>
	private Dictionary<SoundFXType, EventInstance> fxInstances = new Dictionary<SoundFXType, EventInstance>();
	private EventInstance eBGM;
	private SoundBGMType currentBGM = SoundBGMType.NONE;
	private EventInstance eHeartBeat;

	public void Init(SoundManager manager, SoundLoader loader, float volume, float volumeBGM)
	{
		this.manager = manager;
		this.loader = loader;
		this.volume = volume;
		this.volumeBGM = volumeBGM;
	}

	public void SetVolume(float volume)
	{
		this.volume = volume;
	}

	public void SetVolumeBGM(float volume)
	{
		volumeBGM = volume;
		if (eBGM.isValid())
		{
			eBGM.setVolume(volumeBGM);
		}
	}

	public void PlaySoundFX(SoundFXType type)
	{
		EventInstance previous;
		if (fxInstances.TryGetValue(type, out previous) && previous.isValid())
		{
			// Releasing without stopping lets the earlier sound play out, and FMOD frees it once
			// it stops, so two sounds of the same type can briefly overlap.
			previous.release();
		}

		// The event name is the enum value's name, so each SoundFXType value needs a matching
		// event under FX.
		EventInstance instance = RuntimeManager.CreateInstance(string.Format("event:/FX/{0}", type), transform);
		instance.setVolume(volume);
		instance.start();
		fxInstances[type] = instance;
	}

	public void StopSoundFX(SoundFXType type)
	{
		EventInstance instance;
		if (fxInstances.TryGetValue(type, out instance))
		{
			Stop(instance);
			fxInstances.Remove(type);
		}
	}

	public void StopSoundFX()
	{
		foreach (EventInstance instance in fxInstances.Values)
		{
			Stop(instance);
		}
		fxInstances.Clear();
	}

	public void PlayItemEquip(Item item)
	{
		PlaySoundFX(GameDB.item.Find((int)item).weaponType.GetSoundFXType());
	}

	public void PlaySoundBGM(SoundBGMType type)
	{
		// Asking for the track that is already playing does nothing, so it is not restarted. The
		// same type requested after the track has stopped is created again.
		if (currentBGM == type && IsPlaying_BGM())
		{
			return;
		}

		StopSoundBGM();

		currentBGM = type;
		eBGM = RuntimeManager.CreateInstance(string.Format("event:/BGM/{0}", type), transform);
		eBGM.setVolume(volumeBGM);
		eBGM.start();
	}

	public void StopSoundBGM()
	{
		Stop(eBGM);
		currentBGM = SoundBGMType.NONE;
	}

	public bool IsPlaying_BGM()
	{
		if (!eBGM.isValid())
		{
			return false;
		}

		PLAYBACK_STATE state;
		eBGM.getPlaybackState(out state);
		return state == PLAYBACK_STATE.PLAYING;
	}

	public void PlaySoundHeartBeat()
	{
		// At most one heartbeat plays: a call while the handle is still valid is ignored.
		if (eHeartBeat.isValid())
		{
			return;
		}

		eHeartBeat = RuntimeManager.CreateInstance("event:/FX/HeartBeat", transform);
		eHeartBeat.setVolume(volume);
		eHeartBeat.start();
	}

	public void StopSoundHeartBeat()
	{
		Stop(eHeartBeat);
	}

	/// <summary>
	/// Stops the instance at once, with no fade-out, and frees it. Invalid or never-created handles
	/// are skipped, so this may be called on empty slots.
	/// </summary>
	void Stop(EventInstance instance)
	{
		if (instance.isValid())
		{
			instance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			instance.release();
		}
	}
}
