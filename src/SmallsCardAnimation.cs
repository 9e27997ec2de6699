/*
 * Handlers that hide the big card and, in Finish, unblock the BearPointCardView.
 */
using UnityEngine;

public class SmallsCardAnimation : MonoBehaviour
{
    public GameObject bigCard;
    public void DisableBigCard()
    {
        bigCard.SetActive(false);
    }

    public void Finish()
    {
        Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<BearPointCardView>().SetBlock(false);
    }
}
