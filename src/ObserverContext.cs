/*
 * Holds the observer's shared state: the player table, the nickname of the player being watched,
 * and events that views subscribe to. Each changing method updates ObservePlayerInfos first and
 * raises its events afterwards, so handlers always read data that has already changed. Each raise
 * method does nothing when no handler is subscribed.
 */
using System.Collections.Generic;
using BlackSurvival.Model;

public class ObserverContext
{
    private ObservePlayerInfos playerInformations;
    private string _targetUser;
    
    private bool initialize;

    /// <summary>
    /// The first list entry becomes the starting target. With a null or empty list no target is
    /// set, and targetPlayerInfo stays null until ChangeTarget is called.
    /// </summary>
    public ObserverContext(List<ObservePlayerInfo> infoList)
    {
        this.playerInformations = new ObservePlayerInfos();
        playerInformations.Initialize(infoList);
        if (infoList != null && infoList.Count > 0)
        {
            this.ChangeTarget(infoList[0].fieldCharacter.userNickname);
        }
    }

    public event UpdatedHandler OnUpdated;
    public void Updated()
    {
        if (OnUpdated != null)
        {
            OnUpdated();
        }
    }

    public event UpdatedHandler OnUpdateField;
    public void UpdateField()
    {
        if (OnUpdateField != null)
        {
            OnUpdateField();
        }
    }

    public event UpdatedHandler OnChangeUser;
    public void ChangeUser()
    {
        if (OnChangeUser != null)
        {
            OnChangeUser();
        }
    }

    public event StatusActivatedHandler OnStatusActivated;
    public void StatusActivated(TargetStatus status, bool target)
    {
        if (OnStatusActivated != null)
        {
            OnStatusActivated(status, target);
        }
    }

    public event StatusActivatedHandler OnStatusUpdated;
    public void StatusUpdated(TargetStatus status, bool target)
    {
        if (OnStatusUpdated != null)
        {
            OnStatusUpdated(status, target);
        }
    }

    public event StatusDeactivatedHandler OnStatusDeactivated;
    public void StatusDeactivated(StatusType type, int id, bool target)
    {
        if (OnStatusDeactivated != null)
        {
            OnStatusDeactivated(type, id, target);
        }
    }

    public event WoundHandler OnMakeWound;
    public void MakeWound(List<WoundType> wounds)
    {
        if (OnMakeWound != null)
        {
            OnMakeWound(wounds);
        }
    }

    public event PlayerHandler OnUpdatePlayer;
    /// <summary>
    /// Raises OnUpdatePlayer with one player's info. Unlike the FieldCharacter overload below, it
    /// changes no data.
    /// </summary>
    public void UpdatePlayer(ObservePlayerInfo info)
    {
        if (OnUpdatePlayer != null)
        {
            OnUpdatePlayer(info);
        }
    }

    public event SearchLogHandler OnUpdateSearchLog;
    public void UpdateSearchLog(string target,string text)
    {
        if (OnUpdateSearchLog != null)
        {
            OnUpdateSearchLog(target,text);
        }
    }

    public event AnimationSkinHandler OnAnimateUpdate;
    public void UpdateAnimationSkin(string motion, string name)
    {
        if (OnAnimateUpdate != null)
        {
            OnAnimateUpdate(motion, name);
        }
    }

    public event DeadCheckHandler OnDeadTarget;
    public void DeadTarget(string name , DeadReasonResult dr)
    {
        if (OnDeadTarget != null)
        {
            OnDeadTarget(name,dr);
        }
    }

    /// <summary>
    /// Setting this only changes the stored nickname and raises no event; ChangeTarget also
    /// notifies subscribers.
    /// </summary>
    public string targetUser
    {
        get
        {
            return this._targetUser;
        }
        set
        {
            this._targetUser = value;
        }
    }

    public ObservePlayerInfos PlayerInfos
    {
        get
        {
            return this.playerInformations;
        }
    }

    /// <summary>
    /// Returns null when no target is set or the stored nickname is not in the table, so an
    /// outdated target name does not throw here.
    /// </summary>
    public ObservePlayerInfo targetPlayerInfo
    {
        get
        {
            if (this.playerInformations == null || this.playerInformations.Players == null)
            {
                return null;
            }

            if (this._targetUser == null || !this.playerInformations.Players.ContainsKey(this._targetUser))
            {
                return null;
            }

            return this.playerInformations.Players[this._targetUser];
        }
    }

    /// <summary>
    /// Needs a valid target, because targetPlayerInfo is used without a null check.
    /// </summary>
    public bool IsTarget(string nickname)
    {
        return targetPlayerInfo.userName.Equals(nickname);
    }

    /// <summary>
    /// userName must already be a key in the table, or the indexer throws KeyNotFoundException. The
    /// events fire in this order: OnUpdatePlayer with the new target's info, then OnUpdated, then
    /// OnChangeUser.
    /// </summary>
    public void ChangeTarget(string userName)
    {
        this._targetUser = userName;
        UpdatePlayer(playerInformations.Players[userName]);

        Updated();
        ChangeUser();
    }

    /// <summary>
    /// Refreshes the character data before the field, so OnUpdateField handlers see both changes.
    /// The field is stored under the character's nickname.
    /// </summary>
    public void ShiftField(FieldCharacter fieldCharacter, int fieldType)
    {
        playerInformations.UpdatePlayer(fieldCharacter);
        playerInformations.UpdateField(fieldCharacter.userNickname, fieldType);
        
        Updated();
        UpdateField();
    }

    /// <summary>
    /// Raises OnUpdateField as well, even though no field type changes, so field views redraw after
    /// any character update.
    /// </summary>
    public void UpdatePlayer(FieldCharacter fieldCharacter)
    {
        playerInformations.UpdatePlayer(fieldCharacter);

        Updated();
        UpdateField();
    }

    /// <summary>
    /// Unknown names are dropped here before they reach the table, and only OnUpdated is raised.
    /// </summary>
    public void UpdatePlayerStatus(string userName, CharacterAbility characterAbility)
    {
        if (playerInformations.Players == null || !playerInformations.Players.ContainsKey(userName))
        {
            return;
        }
        
        playerInformations.UpdatePlayerStatus(userName, characterAbility);
        Updated();
    }

    /// <summary>
    /// Marks the player dead and sets the character's health to 0 directly. It raises OnDeadTarget
    /// with the reason before OnUpdated and OnUpdateField, so the death handler runs before the
    /// views refresh. Unknown names do nothing.
    /// </summary>
    public void PlayerIsDead(string name, DeadReasonResult deadReasonResult)
    {
        if (playerInformations.Players == null || !playerInformations.Players.ContainsKey(name))
        {
            return;
        }

        playerInformations.Players[name].playerStatus = CharacterStatus.DEAD;
        playerInformations.Players[name].fieldCharacter.characterAbility.health = 0;
        DeadTarget(name,deadReasonResult);
        Updated();
        UpdateField();
    }

    /// <summary>
    /// Signatures for the events above. StatusActivatedHandler serves both OnStatusActivated and
    /// OnStatusUpdated.
    /// </summary>
    public delegate void AnimationSkinHandler(string motion_name, string nick);
    public delegate void DeadCheckHandler(string name, DeadReasonResult dr);
    public delegate void PlayerHandler(ObservePlayerInfo info);
    public delegate void SearchLogHandler(string target, string text);
    public delegate void StatusActivatedHandler(TargetStatus status, bool target);
    public delegate void StatusDeactivatedHandler(StatusType type, int id, bool target);
    public delegate void UpdatedHandler();
    public delegate void WoundHandler(List<WoundType> wounds);
}
