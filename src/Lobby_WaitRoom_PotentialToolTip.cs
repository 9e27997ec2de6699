/*
 * Fills the tooltip with the current player's potential name and description each time it becomes
 * active.
 */
using UnityEngine;
using BlackSurvival.Model;

public class Lobby_WaitRoom_PotentialToolTip : MonoBehaviour 
{
    #region LOCAL_VARIABLE

    //UI
    public UILabel tipName;
    public UILabel desc;

    #endregion

    void OnEnable()
    {
        tipName.text = Lobby.inst.user.PlayUser.potential.GetName();
        desc.text = Lobby.inst.user.PlayUser.potential.GetDesc();
    }

}
