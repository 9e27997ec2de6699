/*
 * Plays FMOD announcer voice events from paths of the form event:/Announce/{character}/{announce
 * type}. Most announcements are queued in SoundVoiceQueueManager with a priority. The lobby and
 * kill announcements bypass the queue: a coroutine starts the instance, waits for its duration,
 * then stops and releases it. One number per announcement sets the timeline start and names the
 * event user property whose float value is the duration. The fallback is 3 seconds when the
 * description is invalid. Without a loader, every lookup returns an invalid instance.
 */
using System.Collections;
using DG.Tweening;
using FMOD;
using FMOD.Studio;
using FMODUnity;
using UnityEngine;



public class SoundAnnounce : MonoBehaviour {

    private SoundLoader loader;
    private SoundManager manager;
    private string announceCharacter;
    private EventInstance eAnnounceLobby;
    /// <summary>
    /// Volume applied when an announcement is started or queued; SetVolume affects only
    /// announcements that come later.
    /// </summary>
    float volume = 1.0f;

    /// <summary>
    /// Fallback length in seconds for an instance with no valid event description.
    /// </summary>
    private const float temp_default_duration = 3.0f;

    public void Init(SoundManager manager, SoundLoader loader, float volume)
    {
        ArchLogger.Debug("[SoundAnnounce.Init]");

        this.manager = manager;
        this.loader = loader;

        this.volume = volume;
        
        // Default voice folder; ChangeVoiceCharacter switches it for later GetAnnounce calls.
        announceCharacter = "Tomas";
    }

    public void ChangeVoiceCharacter(string announceType)
    {
        announceCharacter = announceType;
    }

    public void SetVolume(float volume)
    {
        this.volume = volume;
    }

    public void AllClearAnnounce()
    {
        SoundVoiceQueueManager.Instance.AllClear();
    }

    //공지 재생 시작.
    void CheckSound(EventInstance _instance, float _fTime)
    {
        // Plays the instance directly, bypassing SoundVoiceQueueManager.
        if (_instance.isValid())
        {
            StartCoroutine(CheckNRelease(_instance, _fTime));
        }
    }

    /// <summary>
    /// The event is cut off with IMMEDIATE and released after _fTime, even if it runs longer, so
    /// the duration value decides how much is heard.
    /// </summary>
    IEnumerator CheckNRelease(EventInstance _instance, float _fTime)
    {
        if (_instance.isValid())
        {
            //보이스 볼륨 조절
            _instance.setVolume(volume);
            //보이스 재생
            _instance.start();
        }

        //타임라인 만큼 대기타 다가 완료되면 release
        yield return new WaitForSeconds(_fTime);

        // Validity is checked again after the wait, before the stop and release.
        if (_instance.isValid())
        {
            //보이스 종료. 
            _instance.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            //해당 보이스 이벤트 삭제
            _instance.release();
        }
    }

    public void PlayAnnounceStartSound()
    {
        EventInstance eAnnounce = GetAnnounce( AnnounceType.alarm_game_start);

        if (eAnnounce.isValid())
        {
            CheckSound_AddQueue(eAnnounce, 0, GetAnnounceDuration(eAnnounce, 0), volume, (int)VoicePriority.ANNOUNCE_START);
        }
    }

    public void PlayAnnounceSoundLobby(string announceCharacter)
    {
        // The instance is kept in a field so that StopAnnounceSoundLobby can cut it off. It uses
        // the character passed in, not announceCharacter, and starts at timeline position 0.
        eAnnounceLobby = GetAnnounce(AnnounceType.alarm_game_select, announceCharacter);
        if (eAnnounceLobby.isValid()) {
            eAnnounceLobby.setTimelinePositionBySecond(0);
            CheckSound(eAnnounceLobby, GetAnnounceDuration(eAnnounceLobby, 0));
        }
    }

    public void StopAnnounceSoundLobby()
    {
        if (eAnnounceLobby.isValid())
        {
            eAnnounceLobby.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        }
    }

    public void PlayAnnounceSomeoneDieSound()
    {
        EventInstance eAnnounce = GetAnnounce(AnnounceType.alarm_someone_die);

        if (eAnnounce.isValid())
        {
            CheckSound_AddQueue(eAnnounce, 0, GetAnnounceDuration(eAnnounce, 0), volume, (int)VoicePriority.ANNOUNCE_SOMONEDIE);
        }
    }

    public void PlayAnnounceBanSound(AnnounceBanType banType, AnnounceKeyValueBan ban)
    {
        // Plays the ban announcement from the timeline point given by ban, with ban priority.
        PlayAnnounceSound(AnnounceType.alarm_megaphone_ban, ban);
    }

    void CheckSound_AddQueue(EventInstance _instance, int timeLinePos, float duration, float volume, int priority = (int)VoicePriority.DEFAULT)
    {
        if (_instance.isValid())
        {
            SoundVoiceQueueManager.Instance.PlayVoice(_instance, timeLinePos, duration, volume, priority);
        }
    }

    public void PlayAnnounceSuvivorSound(AnnouceKeyValueSurvivor survivorType)
    {
        EventInstance eAnnounce = GetAnnounce(AnnounceType.alarm_survivor);

        if (eAnnounce.isValid())
        {
            // The priority is the survivor value added to ANNOUNCE_LIVING, so each survivor value
            // gets its own priority.
            CheckSound_AddQueue(eAnnounce, (int)survivorType, GetAnnounceDuration(eAnnounce, (int)survivorType), volume, (int)survivorType + (int)VoicePriority.ANNOUNCE_LIVING);
        }
    }

    public void PlayAnnounceKillSound(AnnounceKeyValueKill killCount)
    {
        EventInstance eAnnounce = GetAnnounce(AnnounceType.alarm_kill);

        if (eAnnounce.isValid())
        {
            // Kill announcements set their own timeline position and play at once through
            // CheckSound instead of the queue.
            eAnnounce.setTimelinePositionBySecond((int)killCount);

            CheckSound(eAnnounce, GetAnnounceDuration(eAnnounce, (int)killCount));
        }
    }

    public void PlayAnnounceLabSound(AnnounceKeyValueLab lab)
    {
        EventInstance eAnnounce = GetAnnounce(AnnounceType.alarm_lab);

        if (eAnnounce.isValid())
        {
            // Lab announcements are queued with the default priority.
            CheckSound_AddQueue(eAnnounce, (int)lab, GetAnnounceDuration(eAnnounce, (int)lab), volume);
        }
    }

    void PlayAnnounceSound(AnnounceType announceSoundType, AnnounceKeyValueBan ban)
    {
        EventInstance eAnnounce = GetAnnounce(announceSoundType);

        if (eAnnounce.isValid())
        {
            CheckSound_AddQueue(eAnnounce, (int)ban, GetAnnounceDuration(eAnnounce, (int)ban), volume, (int)VoicePriority.ANNOUNCE_BAN);
        }
    }

    EventInstance GetAnnounce(AnnounceType announceSoundType)
    {
        if (loader == null)
        {
            ArchLogger.Warning("[PlayAnnounceSound] loader is null");
            // Returns an instance with a zero handle, which the callers' isValid checks reject, so
            // nothing plays.
            return new EventInstance { handle = (System.IntPtr)(0) };
        }

        // Argument {1} is the character and {0} is the type, so alarm_kill with Tomas gives
        // event:/Announce/Tomas/alarm_kill.
        return (RuntimeManager.CreateInstance(string.Format("event:/Announce/{1}/{0}", announceSoundType.ToString(), announceCharacter), transform));
    }

    EventInstance GetAnnounce(AnnounceType announceSoundType, string announce)
    {
        if (loader == null)
        {
            ArchLogger.Warning("[PlayAnnounceSound] loader is null");
            return new EventInstance { handle = (System.IntPtr)(0) };
        }

        return (RuntimeManager.CreateInstance(string.Format("event:/Announce/{1}/{0}", announceSoundType.ToString(), announce), transform));
    }

    /// <summary>
    /// Reads the user property whose name is the number as text; for example, type 2 reads property
    /// "2". Its float value is used as the duration in seconds.
    /// </summary>
    float GetAnnounceDuration(EventInstance instance, int type)
    {
        FMOD.Studio.EventDescription desc;

        instance.getDescription(out desc);

        if (desc.isValid() == false)
        {
            return temp_default_duration;
        }

        FMOD.Studio.USER_PROPERTY property;
        desc.getUserProperty(type.ToString(), out property);

        return property.floatValue();
    }
}
