/*
 * Housing subview that clears BackKeyControl's return action when it is disabled or its back
 * button is pressed, if that instance exists.
 */
using UnityEngine;

public class LobbyCollectionViewHousing : LobbyCollectionView
{
    void Awake ()
    {
    }
    
    private void OnDisable ()
    {
        if( MonoBehaviourInstance<BackKeyControl>.inst != null) {
            MonoBehaviourInstance<BackKeyControl>.inst.ClearReurnAction();
        }
    }
    
    public void OnClickBack()
    {
        if (MonoBehaviourInstance<BackKeyControl>.inst != null)
        {
            MonoBehaviourInstance<BackKeyControl>.inst.ClearReurnAction();
        }
    }
}
