/*
 * Lists up to ten observed players in fixed rows that are bound at Awake. The rows are refreshed
 * on every observer update, and search-log and death messages go to the row whose nickname matches
 * the given name.
 */
using BlackSurvival.Model;
using System.Collections.Generic;
using UnityEngine;

public class Observer_UserList : Ingame_Panel<Observer_UserList>
{
    /// <summary>
    /// Number of rows bound from the panel, named UserListInfo_00 to UserListInfo_09 under
    /// Detail/Grid.
    /// </summary>
    const int MAX_USER_LIST = 10;

    List<ObserverUserInfo> UserListInfo;

    private GameObject Panel;

    protected override void _Awake()
    {
        SetOption(Options.Closable);
        UserListInfo = new List<ObserverUserInfo>();

        for (int i = 0; i < MAX_USER_LIST; i++)
        {
            var row = GameUtil.Bind<ObserverUserInfo>(transform, string.Format("Detail/Grid/UserListInfo_{0:00}", i));
            UserListInfo.Add(row);
        }
    }
    /// <summary>
    /// Draws the list once before subscribing, so the rows are filled before the first update
    /// arrives.
    /// </summary>
    protected override void OnInit()
    {
        UpdateList();

        Ingame.inst.observer.OnUpdated += UpdateList;
        Ingame.inst.observer.OnUpdateSearchLog += UpdateSearchLog;
        Ingame.inst.observer.OnDeadTarget += Dead;
    }

    protected override void _OnDestroy()
    {
        for (int i = 0; i < MAX_USER_LIST; i++)
        {
            UserListInfo[i].TexClear();
        }

        if (Ingame.inst != null)
        {
            Ingame.inst.observer.OnUpdated -= UpdateList;
            Ingame.inst.observer.OnUpdateSearchLog -= UpdateSearchLog;
            Ingame.inst.observer.OnDeadTarget -= Dead;
        }
    }

    protected override void OnClose()
    {
    }

    /// <summary>
    /// Fills rows in the order of the player dictionary and blanks the rest; for example, 7 players
    /// fill rows 0 to 6 and rows 7 to 9 are set empty.
    /// </summary>
    void UpdateList()
    {
        int i = 0;
        foreach (var player in Ingame.inst.observer.PlayerInfos.Players.Values)
        {
            UserListInfo[i].UpdateInfo(player);
            i++;
        }

        for (int t = i; t < MAX_USER_LIST; t++)
        {
            UserListInfo[t].SetEmpty();
        }
    }

    /// <summary>
    /// Messages for a name with no matching row are dropped.
    /// </summary>
    void UpdateSearchLog(string target, string text)
    {
        if (!UserListInfo.Exists(info => info.nickName.Equals(target)))
        {
            return;
        }
        ObserverUserInfo i = UserListInfo.Find(info => info.nickName.Equals(target));
        i.UpdateSearchLog(text);
    }

    /// <summary>
    /// The death reason is rendered as its game-over message text before being shown in the
    /// matching row.
    /// </summary>
    void Dead(string name, DeadReasonResult dr)
    {
        if (!UserListInfo.Exists(info => info.nickName.Equals(name)))
        {
            return;
        }
        ObserverUserInfo i = UserListInfo.Find(info => info.nickName.Equals(name));
        i.UpdateDead(dr.GetDeadReasonString(BlackSurvival.Model.DeadReasonResult.MsgType.GameOverMessage, string.Empty));
    }
}
