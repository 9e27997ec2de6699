/*
 * Locks the rank button for herbivore leagues by showing the lock sprite and disabling its
 * collider, and unlocks it otherwise.
 */
using UnityEngine;

public class LobbyRankButton : MonoBehaviour
{
    private const string BUTTON_LOCK = "Main_Lock";
    private const string BUTTON_OPEN = "Main_Rank";

    public UISprite buttonSprite;
    public BoxCollider2D col;

    public void SetRankButton(bool IsHerbivoreLeague)
    {
        if (IsHerbivoreLeague)
        {
            buttonSprite.spriteName = BUTTON_LOCK;
            col.enabled = false;
        }
        else
        {
            col.enabled = true;
            buttonSprite.spriteName = BUTTON_OPEN;
        }
    }
}
