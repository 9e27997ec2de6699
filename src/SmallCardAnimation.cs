/*
 * Handlers for a small card: Select blocks the BearPointCardView that was fetched in OnEnable, and
 * Exit shows that view's reward popup for Once cards.
 */
using UnityEngine;

public class SmallCardAnimation : MonoBehaviour {
    Animator animator;
    BearPointCardView view;

    void Awake() {
        animator = gameObject.GetComponent<Animator>();
    }

    void OnEnable() {
        view = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<BearPointCardView>();
    }

    public void Select() {
        view.SetBlock(true);
    }

    public void Exit() {
        if(view.CardKind == BearPointCard.CardKind.Once) {
            view.ShowRewardPopup();
        }
    }
}
