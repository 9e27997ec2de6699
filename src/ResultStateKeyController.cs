/*
 * Handles input on the end-of-game result screen: scrolling the player list, confirming, closing
 * the exit popup and opening player details. CheckState runs a two-value inner state, EXIT while
 * the PopUpControl popup is active and RESULT otherwise, and both RESULT_CONFIRM and RESULT_CLOSE
 * branch on it. CheckState also shows the overlay result panel only while the end button is
 * active, and it always returns RESULT.
 */
using UnityEngine;

public class ResultStateKeyController : BaseKeyController
{
    /// <summary>
    /// Component lookups in field initialisers run at construction, so the popup and both result
    /// panels must already exist.
    /// </summary>
    GameObject popup = PopUpControl.inst.gameObject;
    private UIPanel gameResult = Ingame_Panel<Ingame_Result>.inst.GetComponent<UIPanel>();
    private UIPanel gameResultPlayer = Ingame_Panel<Ingame_Result_Players>.inst.GetComponent<UIPanel>();

    private UIScrollBar scrollBar;
    const int limitScrollCount = 5;
    private float scrollSpeed = 1f;

    GameObject resultButton;
    UIPanel overlayPanel;

    enum InnerState
    {
        RESULT, EXIT,
    }

    InnerState state;

    public ResultStateKeyController()
    {
        scrollBar = GameUtil.Bind<UIScrollBar>(gameResultPlayer.transform, "Scrollbar");
        resultButton = gameResult.transform.Find("Panel/btn_end").gameObject;
        overlayPanel = CommandOverlay.Instance.GetPanel("OverlayResultPanel");
        DefAction(ArchActionCode.ALIVELIST_SCROLL_VERTICAL, delegate (ArchInput input)
        {
            if (input.isPressed)
            {
                // Example: with 4 characters nothing scrolls. With 5 or more, an axis of 0.5 adds
                // 0.5 to the scrollbar value at scrollSpeed 1. The handler returns true in every
                // case, so scrolling never consumes the input.
                if (Ingame_Panel<Ingame_Result_Players>.inst.FieldCharacterCount < limitScrollCount)
                {
                    return true;
                }
                scrollBar.value += input.GetAxi() * scrollSpeed;
            }
            return true;
        });

        DefAction(ArchActionCode.RESULT_CONFIRM, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                // On the result view the back key is triggered. While the exit popup is open,
                // OnClickLeft is triggered instead.
                if (state == InnerState.RESULT)
                {
                    Ingame_Panel<Ingame_Result>.inst.OnClickBackKey();
                }
                else
                {
                    Ingame_Panel<Ingame_Result>.inst.OnClickLeft();
                }
                return false;
            }
            return true;
        });

        DefAction(ArchActionCode.RESULT_CLOSE, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                // Closes the popup only in EXIT. In RESULT the key is consumed with no effect.
                if (state == InnerState.EXIT)
                {
                    SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                    PopUpControl.inst.ClosePopUp();
                }
                return false;
            }
            return true;
        });

        DefAction(ArchActionCode.RESULT_VIEW, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                Ingame_Panel<Ingame_Result>.inst.OnOpenPlayers();
                Ingame_Panel<Ingame_Result_Players>.inst.OnClickDetail();
                return false;
            }
            return true;
        });
    }

    public override IngameState CheckState()
    {
        // The overlay shows at alpha 1 only while the end button is active, and at 0 otherwise.
        overlayPanel.alpha = resultButton.activeSelf ? 1 : 0;

        if (popup.activeSelf)
        {
            // Recomputed on every check, so the handlers always see whether the popup is open
            // right now.
            state = InnerState.EXIT;
        }
        else
        {
            state = InnerState.RESULT;
        }
        return IngameState.RESULT;
    }
}
