/*
 * Owns the three sound components on its GameObject. Init adds SoundFX, SoundVoice and
 * SoundAnnounce once, then pushes the saved volumes into them on every call. Release stops every
 * channel, and each volume setter saves the value before applying it. The FX volume also drives
 * voice and announce, while the BGM volume reaches only SoundFX.
 */
using UnityEngine;

public class SoundManager : MonoBehaviourInstance<SoundManager>
{
	SoundFX fx;
	SoundVoice voice;
	SoundAnnounce announce;

	public void Init(SoundLoader loader)
	{
		// The three components are only ever added together, so checking fx alone keeps repeated
		// Init calls from adding duplicates.
		if (fx == null)
		{
			fx = gameObject.AddComponent<SoundFX>();
			voice = gameObject.AddComponent<SoundVoice>();
			announce = gameObject.AddComponent<SoundAnnounce>();
		}

		fx.Init(this, loader, GlobalData.GetVolumeFX(), GlobalData.GetVolumeBGM());
		voice.Init(this, loader, GlobalData.GetVolumeFX());
		announce.Init(this, loader, GlobalData.GetVolumeFX());
	}

	public void Release()
	{
		fx.StopSoundBGM();
		fx.StopSoundHeartBeat();
		fx.StopSoundFX();
		voice.StopAll();
		announce.AllClearAnnounce();
	}

	public SoundFX GetFx()
	{
		return fx;
	}

	public SoundVoice GetVoice()
	{
		return voice;
	}

	public SoundAnnounce GetAnnounce()
	{
		return announce;
	}

	public void SetVolumeBGM(float volume)
	{
		GlobalData.SaveVolumeBGM(volume);
		fx.SetVolumeBGM(volume);
	}

	public void SetVolumeFX(float volume)
	{
		GlobalData.SaveVolumeFX(volume);
		fx.SetVolume(volume);
		voice.SetVolume(volume);
		announce.SetVolume(volume);
	}
}
