/*
 * Plays voice lines through FMOD. Most lines use one foreground slot, eVoice, and each new line
 * cuts off the previous one. A second slot holds voice lines that take the place of the background
 * music. Each event path combines the supported voice language, a speaker folder (Character, Skin
 * or Monster) and the situation name. The Check_Announce variant skips the slot and hands its
 * instance to SoundVoiceQueueManager, which plays entries one at a time in priority order.
 */
using BlackSurvival.Model;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;

public class SoundVoice : MonoBehaviour
{
	/// <summary>
	/// Number of seconds a queued voice plays before it is stopped and the next entry starts.
	/// </summary>
	private const float default_duration = 3.0f;

	private SoundLoader loader;
	private SoundManager manager;
	private float volume = 1.0f;

	private EventInstance eVoice;
	private EventInstance eChangeBGM;

	public void Init(SoundManager manager, SoundLoader loader, float volume)
	{
		this.manager = manager;
		this.loader = loader;
		this.volume = volume;
	}

	public void SetVolume(float volume)
	{
		this.volume = volume;
	}

	public void StopAll()
	{
		Stop(eVoice);
		Stop(eChangeBGM);
	}

	EventInstance GetVoice(string speaker, SoundTotalSituation situation)
	{
		return RuntimeManager.CreateInstance(string.Format("event:/Voice/{0}/{1}/{2}", LocalizationDB.voiceLanguage.GetSupportedVoice(), speaker, situation), transform);
	}

	void Play(EventInstance instance)
	{
		// Only one foreground voice plays at a time: the previous line is stopped at once before
		// the new instance takes the slot.
		Stop(eVoice);
		eVoice = instance;
		eVoice.setVolume(volume);
		eVoice.start();
	}

	public void PlaySoundVoice_Character(int characterClass, SoundTotalSituation situation)
	{
		Play(GetVoice(string.Format("Character/{0}", characterClass), situation));
	}

	public void PlaySoundVoice_Character_InGame(int skinType, SoundTotalSituation situation, bool isEnemy = false)
	{
		EventInstance instance = GetVoice(string.Format("Skin/{0}", skinType), situation);
		// The event's Enemy parameter is 1 for an enemy speaker and 0 otherwise.
		instance.setParameterByName("Enemy", isEnemy ? 1f : 0f);
		Play(instance);
	}

	public void PlaySoundVoice_Character_InGame_Check_Announce(int skinType, SoundTotalSituation situation)
	{
		EventInstance instance = GetVoice(string.Format("Skin/{0}", skinType), situation);
		SoundVoiceQueueManager.Instance.PlayVoice(instance, 0, default_duration, volume, (int)VoicePriority.DEFAULT);
	}

	public void PlaySoundVoice_Character_Skill(int skinType, SoundTotalSituation situation)
	{
		Play(GetVoice(string.Format("Skin/{0}", skinType), situation));
	}

	public void PlaySoundVoice_Character_ChangeBGM(int characterClass, SoundTotalSituation situation)
	{
		// The BGM is stopped first so the voice plays in its place.
		// StopSoundVoice_Character_ChangeBGM brings music back afterwards.
		manager.GetFx().StopSoundBGM();

		Stop(eChangeBGM);
		eChangeBGM = GetVoice(string.Format("Character/{0}", characterClass), situation);
		eChangeBGM.setVolume(volume);
		eChangeBGM.start();
	}

	public void StopSoundVoice_Character_ChangeBGM(int fieldType)
	{
		// Only a valid change-BGM instance is stopped and followed by the field's music, and
		// fieldType is cast straight to SoundBGMType.
		if (!eChangeBGM.isValid())
		{
			return;
		}

		Stop(eChangeBGM);
		manager.GetFx().PlaySoundBGM((SoundBGMType)fieldType);
	}

	public void PlaySoundVoice_Monster(int monsterClass, SoundTotalSituation situation)
	{
		Play(RuntimeManager.CreateInstance(string.Format("event:/Voice/Monster/{0}/{1}", (MonsterClass)monsterClass, situation), transform));
	}

	public void EnemySound(int charSkin, int mobClass, SoundTotalSituation situation)
	{
		// A nonzero mobClass selects a monster voice. Zero falls back to the skin voice, with the
		// Enemy parameter set.
		if (mobClass != 0)
		{
			PlaySoundVoice_Monster(mobClass, situation);
		}
		else
		{
			PlaySoundVoice_Character_InGame(charSkin, situation, true);
		}
	}

	void Stop(EventInstance instance)
	{
		if (instance.isValid())
		{
			instance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
			instance.release();
		}
	}
}
