/*
 * Lets the player choose one of four remember boxes by key, or close the panel. Each box's
 * BoxCollider2D is bound from the Ingame_RememberBox panel during construction, just before that
 * box's action is defined. A key only works while its collider is enabled. Choosing a box ends any
 * open casting UI, runs RememberSearch with the zero-based box index and closes the panel. Pad
 * players start with the cursor on "box1", and the cursor is hidden when CommandOverlay reports no
 * pad.
 */
using UnityEngine;

class RememberStateKeyController : BaseKeyController
{
    /// <summary>
    /// Backgrounds of boxes 1 to 4 in order. Their enabled flags decide which boxes can be chosen.
    /// </summary>
    private BoxCollider2D box1;
    private BoxCollider2D box2;
    private BoxCollider2D box3;
    private BoxCollider2D box4;

    private ICursorController cursorController = new RememberCursorController();

    public RememberStateKeyController()
    {
        DefAction(ArchActionCode.CURSOR_CANCEL, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                if (MonoBehaviourInstance<Ingame_Cursor>.inst.isVisible)
                {
                    cursorController.Cancel();
                }
                Singleton<IngamePanelManager>.inst.closeOpenedPanel();
                return false;
            }
            return true;
        });

        BindCursor(cursorController);

        DefAction(ArchActionCode.REMEMBER_BOX_CLOSE, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                Singleton<IngamePanelManager>.inst.closeOpenedPanel();
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                return false;
            }
            return true;
        });

        box1 = GameUtil.Bind<BoxCollider2D>(Ingame_Panel<Ingame_RememberBox>.inst.transform, "Remember_Box_Grid/Box_01/BG");
        DefAction(ArchActionCode.REMEMBER_BOX_SELECT_1, delegate (ArchInput input)
        {
            // A disabled box lets the key pass through with nothing done.
            if (input.isKeyDown && box1.enabled)
            {
                // An open casting UI is ended before the search is issued and the panel closed.
                if (MonoBehaviourInstance<CastingUI>.inst.IsOpened())
                {
                    MonoBehaviourInstance<CastingUI>.inst.OnEnd();
                }
                // Box 1 maps to index 0, and the same offset holds for boxes 2 to 4.
                Ingame_Panel<Ingame_RememberBox>.inst.RememberSearch(0);
                Ingame_Panel<Ingame_RememberBox>.inst.close();
                return false;
            }
            return true;
        });

        box2 = GameUtil.Bind<BoxCollider2D>(Ingame_Panel<Ingame_RememberBox>.inst.transform, "Remember_Box_Grid/Box_02/BG");
        DefAction(ArchActionCode.REMEMBER_BOX_SELECT_2, delegate (ArchInput input)
        {
            if (input.isKeyDown && box2.enabled)
            {
                if (MonoBehaviourInstance<CastingUI>.inst.IsOpened())
                {
                    MonoBehaviourInstance<CastingUI>.inst.OnEnd();
                }
                Ingame_Panel<Ingame_RememberBox>.inst.RememberSearch(1);
                Ingame_Panel<Ingame_RememberBox>.inst.close();
                return false;
            }
            return true;
        });

        box3 = GameUtil.Bind<BoxCollider2D>(Ingame_Panel<Ingame_RememberBox>.inst.transform, "Remember_Box_Grid/Box_03/BG");
        DefAction(ArchActionCode.REMEMBER_BOX_SELECT_3, delegate (ArchInput input)
        {
            if (input.isKeyDown && box3.enabled)
            {
                if (MonoBehaviourInstance<CastingUI>.inst.IsOpened())
                {
                    MonoBehaviourInstance<CastingUI>.inst.OnEnd();
                }
                Ingame_Panel<Ingame_RememberBox>.inst.RememberSearch(2);
                Ingame_Panel<Ingame_RememberBox>.inst.close();
                return false;
            }
            return true;
        });

        box4 = GameUtil.Bind<BoxCollider2D>(Ingame_Panel<Ingame_RememberBox>.inst.transform, "Remember_Box_Grid/Box_04/BG");
        DefAction(ArchActionCode.REMEMBER_BOX_SELECT_4, delegate (ArchInput input)
        {
            if (input.isKeyDown && box4.enabled)
            {
                if (MonoBehaviourInstance<CastingUI>.inst.IsOpened())
                {
                    MonoBehaviourInstance<CastingUI>.inst.OnEnd();
                }
                Ingame_Panel<Ingame_RememberBox>.inst.RememberSearch(3);
                Ingame_Panel<Ingame_RememberBox>.inst.close();
                return false;
            }
            return true;
        });
    }

    public override void EnterState()
    {
        if (IsPlayerUsingPad())
        {
            // Only pad players get a starting node. Cursor visibility is decided separately from
            // CommandOverlay.
            cursorController.SetNode("box1");
        }
        if (!CommandOverlay.Instance.IsUsingPad())
        {
            MonoBehaviourInstance<Ingame_Cursor>.inst.Hide();
        }
    }

    public override IngameState CheckState()
    {
        if (Ingame_Panel<Ingame_RememberBox>.inst.IsOpened())
        {
            // Holds the state while the remember box is open and drops back to BASIC once a box
            // pick or close shuts it.
            return IngameState.REMAMBER_BOX;
        }

        return IngameState.BASIC;
    }

    public override void ExitState()
    {
        cursorController.Cancel();
    }
}
