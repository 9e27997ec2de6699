/*
 * Handles input while the tree navigator's target-select list is shown. Cancel closes that panel,
 * the bound cursor handles movement, and pad players start on the "category" node. The state stays
 * NAVIGATOR for as long as the list's GameObject is active.
 */
using UnityEngine;

public class NavigatorStateKeyController : BaseKeyController
{
    private ICursorController cursorController = new NavigatorCursorController();

    public NavigatorStateKeyController()
    {
        DefAction(ArchActionCode.CURSOR_CANCEL, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                MonoBehaviourInstance<Ingame_TreeNavigator>.inst.CloseTargetSelectPanel();
                return false;
            }
            return true;
        });
        BindCursor(cursorController);
    }

    public override void EnterState()
    {
        if (IsPlayerUsingPad())
        {
            cursorController.SetNode("category");
        }
    }

    public override IngameState CheckState()
    {
        if (MonoBehaviourInstance<Ingame_TreeNavigator>.inst.targetSelectList.gameObject.activeSelf)
        {
            return IngameState.NAVIGATOR;
        }

        return IngameState.BASIC;
    }

    public override void ExitState()
    {
        cursorController.Cancel();
    }
}
