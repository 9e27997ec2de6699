/*
 * Moves a minimap cursor with the analogue mini-map axes and closes the minimap on the cancel or
 * close keys. The horizontal handler reads the vertical input itself and fires one move per push.
 * preAxiPressed latches after a move and clears only once both axes are released. EnterState puts
 * the cursor on the node for the player's current field, and cancel returns it to that same tag.
 */
using UnityEngine;

class MiniMapStateKeyController : BaseKeyController
{
    /// <summary>
    /// Edge latch: true from one move until both axes are released, so holding the stick does not
    /// repeat moves.
    /// </summary>
    private bool preAxiPressed;
    /// <summary>
    /// Map code of the player's field, captured in EnterState.
    /// </summary>
    string currentFieldTag;

    private Vector2 virtualAxi = new Vector2();

    private ICursorController cursorController = new MiniMapCursorController();

    public MiniMapStateKeyController()
    {
        DefAction(ArchActionCode.MINI_MAP_HORIZONTAL, delegate (ArchInput inputH)
        {
            ArchInput inputV = SingletonMonoBehaviour<ArchInputManager>.Instance.GetInput(ArchActionCode.MINI_MAP_VERTICAL);

            if (!preAxiPressed)
            {
                if (inputH.isPressed || inputV.isPressed)
                {
                    Vector2 axis = new Vector2(inputH.GetAxi(), inputV.GetAxi());
                    // Dead zone check. For example, (0.2, 0.2) has a magnitude of about 0.28 and
                    // is ignored without latching, while (0.3, 0.3), about 0.42, moves the cursor
                    // once.
                    if (axis.magnitude < 0.3f)
                    {
                        return true;
                    }
                    preAxiPressed = true;
                    cursorController.Move(axis);
                    return false;
                }
            }

            if (!(inputH.isPressed || inputV.isPressed))
            {
                preAxiPressed = false;
            }

            return true;
        });

        DefAction(ArchActionCode.CURSOR_CANCEL, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                // Cancel only acts while the cursor is visible. When it is hidden, the key is
                // consumed and the panel stays open.
                if (MonoBehaviourInstance<Ingame_Cursor>.inst.isVisible)
                {
                    cursorController.SetNode(currentFieldTag);
                    MonoBehaviourInstance<Ingame_Cursor>.inst.Hide();
                    Singleton<IngamePanelManager>.inst.closeOpenedPanel();
                }
                return false;
            }
            return true;
        });

        BindCursor(cursorController);

        DefAction(ArchActionCode.MINI_MAP_CLOSE, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                Singleton<IngamePanelManager>.inst.closeOpenedPanel();
                return false;
            }
            return true;
        });
    }

    public override void EnterState()
    {
        // Current position
        var type = Ingame.inst.player.currentFieldType;
        var info = GameDB.fieldType.Find(type);
        currentFieldTag = info.MapCode;

        cursorController.SetNode(currentFieldTag);

        // Starting latched means a stick already held when the map opens does not move the cursor
        // until it has been released.
        preAxiPressed = true;
        if (!CommandOverlay.Instance.IsUsingPad())
        {
            MonoBehaviourInstance<Ingame_Cursor>.inst.Hide();
        }
    }

    public override IngameState CheckState()
    {
        if (Ingame_Panel<Ingame_MiniMap>.inst.IsOpened())
        {
            return IngameState.MINI_MAP;
        }

        return IngameState.BASIC;
    }

    public override void ExitState()
    {
        cursorController.Cancel();
    }
}
