/*
 * Maps input actions onto the Ingame_MakeItem crafting panel. The actions cover cursor select and
 * cancel, close, confirm, return to goal selection, stepping through the high-rank list, and
 * direct picks of slots 0 to 3. The search transform and button colliders are bound from that
 * panel during construction, so the panel must exist first. The cursor's "hiRankList" node is the
 * hub: select without a visible cursor, or next/back while elsewhere, first jumps there instead of
 * acting. CheckState hands over to ITEM_DIC when the search panel is mostly visible, stays on
 * MAKE_ITEM while the panel is open, and otherwise falls back to BASIC.
 */
using UnityEngine;

class MakeItemStateKeyController : BaseKeyController
{
    private ICursorController cursorController = new MakeItemCursorController();

    /// <summary>
    /// Search panel root. CheckState reads its UIWidget alpha to tell whether the item dictionary
    /// is showing.
    /// </summary>
    private Transform itemDic;
    private BoxCollider2D rtnBtn = GameUtil.Bind<BoxCollider2D>(Ingame_Panel<Ingame_MakeItem>.inst.transform, "MakeParent/Return");
    /// <summary>
    /// Its enabled flag decides whether ITEM_MAKE_CONFIRM crafts anything.
    /// </summary>
    private BoxCollider2D makeBtn = GameUtil.Bind<BoxCollider2D>(Ingame_Panel<Ingame_MakeItem>.inst.transform, "MakeParent/CurrentItem/Btn_Make");

    public MakeItemStateKeyController()
    {
        itemDic = GameUtil.Bind<Transform>(Ingame_Panel<Ingame_MakeItem>.inst.transform, "SearchParent");

        DefAction(ArchActionCode.CURSOR_SELECT, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                // With the cursor visible, the focused node is selected. Otherwise the press only
                // places the cursor on "hiRankList", and a second press is needed to select. The
                // sound plays in both cases.
                if (MonoBehaviourInstance<Ingame_Cursor>.inst.isVisible)
                {
                    cursorController.Select();
                }
                else
                {
                    cursorController.SetNode("hiRankList");
                }
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                return false;
            }
            return true;
        });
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

        DefAction(ArchActionCode.ITEM_MAKE_CLOSE, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                Singleton<IngamePanelManager>.inst.closeOpenedPanel();
                return false;
            }
            return true;
        });

        DefAction(ArchActionCode.ITEM_MAKE_CONFIRM, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                // While the make button is disabled, the key is still consumed, but no sound plays
                // and nothing is crafted.
                if (makeBtn.enabled)
                {
                    SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                    Ingame_Panel<Ingame_MakeItem>.inst.OnClickMakeSelectItem();
                }
                return false;
            }
            return true;
        });

        DefAction(ArchActionCode.ITEM_MAKE_BACK_SELECT_GOAL, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                Ingame_Panel<Ingame_MakeItem>.inst.OnClickSelectTarget();
                return false;
            }
            return true;
        });

        DefAction(ArchActionCode.ITEM_MAKE_NEXT_SELECT, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                // On the list, a press steps right. Elsewhere, the first press only jumps to the
                // list without moving along it.
                if (cursorController.CheckNode("hiRankList"))
                {
                    cursorController.Move(CursorMover.RIGHT);
                }
                else
                {
                    cursorController.SetNode("hiRankList");
                }
                return false;
            }
            return true;
        });

        DefAction(ArchActionCode.ITEM_MAKE_BACK_SELECT, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                // Mirror of the next-select handler, stepping left instead.
                if (cursorController.CheckNode("hiRankList"))
                {
                    cursorController.Move(CursorMover.LEFT);
                }
                else
                {
                    cursorController.SetNode("hiRankList");
                }
                return false;
            }
            return true;
        });

        DefAction(ArchActionCode.ITEM_MAKE_SELECT_1, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                // The slot argument is zero-based, so SELECT_1 updates index 0 and SELECT_4
                // updates index 3.
                Ingame_Panel<Ingame_MakeItem>.inst.UpdateHighRankItem(0);
                return false;
            }
            return true;
        });

        DefAction(ArchActionCode.ITEM_MAKE_SELECT_2, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                Ingame_Panel<Ingame_MakeItem>.inst.UpdateHighRankItem(1);
                return false;
            }
            return true;
        });

        DefAction(ArchActionCode.ITEM_MAKE_SELECT_3, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                Ingame_Panel<Ingame_MakeItem>.inst.UpdateHighRankItem(2);
                return false;
            }
            return true;
        });

        DefAction(ArchActionCode.ITEM_MAKE_SELECT_4, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                Ingame_Panel<Ingame_MakeItem>.inst.UpdateHighRankItem(3);
                return false;
            }
            return true;
        });
    }

    public override void EnterState()
    {
        // Pad players start on the list. The cursor is hidden whenever CommandOverlay reports no
        // pad, which is a separate check from IsPlayerUsingPad.
        if (IsPlayerUsingPad())
        {
            cursorController.SetNode("hiRankList");
        }
        if (!CommandOverlay.Instance.IsUsingPad())
        {
            MonoBehaviourInstance<Ingame_Cursor>.inst.Hide();
        }
    }

    public override IngameState CheckState()
    {
        if (Ingame_Panel<Ingame_MakeItem>.inst.IsOpened())
        {
            if (itemDic != null)
            {
                // Example: an alpha of 0.8 or 0.95 gives ITEM_DIC, while 0.5 stays on MAKE_ITEM.
                // If itemDic is null, the open panel always gives MAKE_ITEM.
                if (itemDic.gameObject.GetComponent<UIWidget>().alpha >= 0.8f)
                {
                    return IngameState.ITEM_DIC;
                }
            }

            return IngameState.MAKE_ITEM;
        }

        return IngameState.BASIC;
    }

    public override void ExitState()
    {
        // Cancels the cursor on leaving, including when switching to ITEM_DIC.
        cursorController.Cancel();
    }
}
