/*
 * Runs the player's search action as a small state machine held in currentSequence. Search or
 * SearchFieldItem first checks IsSearchable. It then sets the sequence to Searching, swaps
 * colliders to block input, starts the background animation with both time scales and asks the
 * socket to search. When the animation ends, End takes the socket's result and hands it to
 * SearchResultProcess, or retries if no result has come yet. Ready, called from CancelSearch,
 * GiveUpReTry and SearchResultProcess, restores None and the touch collider. Both time scales
 * follow the status effect with the lantern skill id through event subscriptions.
 */
using BlackSurvival.Model;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SearchManager : MonoBehaviourInstance<SearchManager>
{
    public enum SequenceSearch
    {
        None = 0,
        Searching,
        Interrupt,
        ReTry
    }

    /// <summary>
    /// Skill id of the status effect that changes the search time scales; SlowSearchTime and
    /// ReturnSearchTime both match against it.
    /// </summary>
    const int LemonLightSkillId = 11503;
    /// <summary>
    /// Field type in which IsSearchable refuses to search and writes a prompt to the action log.
    /// </summary>
    const int StartingFieldType = 23;

    public SequenceSearch currentSequence;

    /// <summary>
    /// Set from the play mode in _Awake; passed with lanternTimeScale to the background search
    /// animation.
    /// </summary>
    float searchTimeScale = 1;
    /// <summary>
    /// Stays 1 until the slow effect's events set it.
    /// </summary>
    float lanternTimeScale = 1;

    public SearchResultProcess searchResultProcess;
    /// <summary>
    /// touchCollider takes search taps, and preventiveCollider covers it while a search runs.
    /// BlockSearch, Ready and PrepareSearch always set the two to opposite states.
    /// </summary>
    public GameObject touchCollider;
    public GameObject preventiveCollider;

    /// <summary>
    /// Subscribes first, then applies a slow effect that is already active with a positive
    /// remaining duration, so an effect running when this object wakes also counts.
    /// </summary>
    protected override void _Awake()
    {
        Ingame.inst.eventManager.OnStatusEffectActivated += SlowSearchTime;
        Ingame.inst.eventManager.OnStatusEffectUpdated += SlowSearchTime;
        Ingame.inst.eventManager.OnStatusEffectDeactivated += ReturnSearchTime;

        searchTimeScale = Ingame.inst.game.PlayMode.GetSearchTimeScale();

        var slowStatusEffect = Ingame.inst.player.GetActivatedStatus(LemonLightSkillId);
        if (slowStatusEffect != null && slowStatusEffect.isDuration && slowStatusEffect.duration > 0)
        {
            SlowSearchTime(slowStatusEffect);
        }

        searchResultProcess = new SearchResultProcess(this);
        currentSequence = SequenceSearch.None;
    }

    /// <summary>
    /// Both scales are computed from the play mode scale, not from the current values, so repeated
    /// update events do not stack. With a base of 1.0 this gives searchTimeScale 1.3 and
    /// lanternTimeScale 0.7.
    /// </summary>
    void SlowSearchTime(StatusEffect statusEffectStatus)
    {
        if (statusEffectStatus.skillId == LemonLightSkillId)
        {
            ArchLogger.DebugHighlight("SLOW");
            searchTimeScale = Ingame.inst.game.PlayMode.GetSearchTimeScale() * 1.3f;
            lanternTimeScale = Ingame.inst.game.PlayMode.GetSearchTimeScale() * 0.7f;
        }
    }

    /// <summary>
    /// Compares the int argument with the skill id, then resets both scales to the play mode value.
    /// </summary>
    void ReturnSearchTime(int statusEffectType)
    {
        if (statusEffectType == LemonLightSkillId)
        {
            searchTimeScale = Ingame.inst.game.PlayMode.GetSearchTimeScale();
            lanternTimeScale = Ingame.inst.game.PlayMode.GetSearchTimeScale();
        }
    }

    public void SetTimeScale(float timeScale)
    {
        // Only debug builds may override the scale. The override lasts until a slow-effect event
        // recomputes it.
        if (Debug.isDebugBuild == false)    
            return;
        
        searchTimeScale = timeScale;
    }

    public SequenceSearch GetSequence()
    {
        return currentSequence;
    }
    public void BlockSearch()
    {
        touchCollider.SetActive(false);
        preventiveCollider.SetActive(true);
    }

    public void Ready()
    {
        currentSequence = SequenceSearch.None;
        touchCollider.SetActive(true);
        preventiveCollider.SetActive(false);
    }

    /// <summary>
    /// Game status becomes Searching only when a socket exists; the sequence, colliders and
    /// background animation change regardless.
    /// </summary>
    void PrepareSearch()
    {
        if (Ingame_Socket.Instance != null)
        {
            Ingame.inst.game.gameStatus = GameContext.IngameStatus.Searching;
        }

        PlaySound();
        currentSequence = SequenceSearch.Searching;

        touchCollider.SetActive(false);
        preventiveCollider.SetActive(true);

        ArchLogger.DebugHighlight("[SearchManager] this.searchTimeScale = {0}", this.searchTimeScale);
        MonoBehaviourInstance<BackGroundMapEffect>.Instance.Search(searchTimeScale, lanternTimeScale);
    }

    public void Search()
    {
        if (IsSearchable() == false)
            return;

        ArchLogger.Debug("[SearchManager] START : search");

        PrepareSearch();
        if (Ingame_Socket.Instance != null)
            Ingame_Socket.Instance.StartSearch();
    }

    public void SearchFieldItem(FieldItem fieldItem)
    {
        if (IsSearchable() == false)
            return;

        PrepareSearch();
        if (Ingame_Socket.Instance != null)
            Ingame_Socket.Instance.StartItemSearch(fieldItem);
    }

    /// <summary>
    /// Setting Interrupt stops End from retrying. An enemy encounter also stops running effects and
    /// switches the game to Battle.
    /// </summary>
    public void Interrupt(BattleSearchResultType resultType)
    {
        ArchLogger.Debug("[Search] Interrupt");
        currentSequence = SequenceSearch.Interrupt;
        MonoBehaviourInstance<BackGroundMapEffect>.inst.Interrupt();

        if (resultType == BattleSearchResultType.ENCOUNTER_ENEMY)
        {
            Ingame_Panel<EffectManager>.inst.StopEffect();
            Ingame.inst.game.gameStatus = GameContext.IngameStatus.Battle;
        }
    }

    /// <summary>
    /// Stops the background search and any pending retry coroutine, and clears both the local
    /// result and the socket's stored result. It then calls Ready, so a later End finds None and
    /// returns.
    /// </summary>
    public void CancelSearch()
    {
        MonoBehaviourInstance<BackGroundMapEffect>.Instance.CancelSearch();
        StopAllCoroutines();

        Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;
        searchResultProcess.searchResult = null;
        if (Ingame_Socket.Instance != null)
            Ingame_Socket.Instance.RemoveSearchResult();

        Ready();
    }

    /// <summary>
    /// Returns at once when the sequence is None. In PLAYEND it only resets to Idle. A present
    /// result is processed. No result while still Searching starts a retry, and after Interrupt
    /// with no result nothing happens.
    /// </summary>
    public void End()
    {
        ArchLogger.Debug("[SearhMgr] End  : currentSequence =" + currentSequence.ToString());

        if (currentSequence == SequenceSearch.None)
            return;


        if (Ingame_Socket.Instance != null)
        {
            searchResultProcess.searchResult = Ingame_Socket.Instance.GetSearchResult();
        }

        if (GlobalData.ModeStatus == GameMode.PLAYEND)
        {
            Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;
            return;
        }

        if (searchResultProcess.searchResult != null)
        {
            Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;
            searchResultProcess.ProcessSearchResult();
        }
        else if (currentSequence == SequenceSearch.Searching)
        {
            ReTrySearch();
        }
    }

    /// <summary>
    /// Returns true only when every check passes. The game must not be in PLAYEND, the sequence
    /// must be None, the game Idle and the background at INTRO_NONE. No item popup, trap effect or
    /// casting UI may be active, and the player must not be in the starting field. When a socket
    /// exists, the field must also not be banned and the socket must not be reconnecting.
    /// </summary>
    bool IsSearchable()
    {
        if (GlobalData.ModeStatus == GameMode.PLAYEND)
        {
            ArchLogger.Debug("[IsSearchable] don't search : GlobalData.ModeStatus = {0} ", GlobalData.ModeStatus);
            return false;
        }

        // sequence is not playing
        if (currentSequence != SequenceSearch.None)
        {
            ArchLogger.Debug("[IsSearchable] don't search : crrentSequnce = {0} ", currentSequence);
            return false;
        }

        // ingame status is not idle
        if (Ingame.inst.game.gameStatus != GameContext.IngameStatus.Idle)
        {
            ArchLogger.Debug("[IsSearchable] don't search : game status = {0}", Ingame.inst.game.gameStatus.ToString());
            return false;
        }

        // background status is not idle
        if (MonoBehaviourInstance<BackGroundMapEffect>.inst.GetSequence() != Const.INTRO_NONE)
        {
            ArchLogger.Debug("[IsSearchable] don't search : background sequnce = {0}", MonoBehaviourInstance<BackGroundMapEffect>.inst.GetSequence());
            return false;
        }

        // item popup is opened
        if (Ingame_Panel<Ingame_ItemPopup>.inst != null && Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened())
        {
            ArchLogger.Debug("[IsSearchable] don't search : itemPopup is opened ");
            return false;
        }

        // trap effect is playing
        if (Ingame_Panel<EffectManager>.inst != null && Ingame_Panel<EffectManager>.inst.IsPlayingTrap())
        {
            ArchLogger.Debug("[IsSearchable] don't search : trap animation is playing ");
            return false;
        }

        // card edit popup is opened
        if (MonoBehaviourInstance<CastingUI>.inst != null && MonoBehaviourInstance<CastingUI>.inst.IsOpened())
        {
            ArchLogger.Debug("[IsSearchable] don't search : catingUI is opened");
            return false;
        }

        // Each attempt in the starting field adds the prompt to the action log again.
        if (Ingame.inst.player.currentFieldType == StartingFieldType)
        {
            if (Ingame_Panel<Ingame_Basic>.inst != null)
                Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(AllLogType.LOG, LocalizationDB.Dynamic("어서 이곳을 빠져나가자..."), string.Empty);
            ArchLogger.Debug("[IsSearchable] don't search : staring map = {0}", Ingame.inst.player.currentFieldType);
            return false;
        }

        if (Ingame.inst != null && Ingame_Socket.Instance != null)
        {
            if (Ingame.inst.game.IsSameFieldStatus(Ingame.inst.player.currentFieldType, FieldStatus.Ban))
            {
                ArchLogger.Debug("[IsSearchable] don't search : ban Map = {0}", Ingame.inst.player.currentFieldType);
                return false;
            }

            if (Ingame_Socket.Instance.isReconnecting())
            {
                ArchLogger.Debug("[IsSearchable] IngameSocket is trying to reconnect");
                return false;
            }
        }

        return true;
    }

    void PlaySound()
    {
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.SEARCH);
    }

    void ReTrySearch()
    {
        ArchLogger.Debug("[SearhMgr] ReTrySearch");
        StartCoroutine(WaitReTryStatus());
    }

    void GiveUpReTry()
    {
        Ingame.inst.game.gameStatus = GameContext.IngameStatus.Idle;
        Ready();
    }

    /// <summary>
    /// Waits at most about 3 seconds of frame time for the background to return to INTRO_NONE, then
    /// continues either way. If Interrupt changed the sequence in the meantime, the retry is
    /// dropped. Otherwise it resets to None and reinitialises the background before PrepareSearch
    /// sets Searching again. No new socket request is sent here.
    /// </summary>
    IEnumerator WaitReTryStatus()
    {
        // Background
        var waitLimitTime = 3.0f;
        while (MonoBehaviourInstance<BackGroundMapEffect>.inst.GetSequence() != Const.INTRO_NONE && waitLimitTime > 0)
        {
            waitLimitTime -= Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        if (currentSequence != SequenceSearch.Searching)
            yield break;

        currentSequence = SequenceSearch.None;
        MonoBehaviourInstance<BackGroundMapEffect>.inst.Init();

        PrepareSearch();
    }

    /// <summary>
    /// A tap on the preventive collider while no search runs is only logged, along with the search,
    /// battle and background sequences.
    /// </summary>
    public void OnClickPreventiveCollider()
    {
        if (currentSequence == SearchManager.SequenceSearch.None)
        {
            ArchLogger.Warning("[OnClick = PreventiveCollider] Search = " + currentSequence + "/ Battle = " + SingletonMonoBehaviour<BattleManager>.Instance.GetSequence() + " / BG = " + MonoBehaviourInstance<BackGroundMapEffect>.inst.GetSequence());
        }
    }
}
