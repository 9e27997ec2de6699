/*
 * Routes item-popup input to the shared Ingame_ItemPopup panel, and most keys act differently
 * depending on the popup type. The constructor registers one handler per action code. Each handler
 * returns false once it has acted and true when it leaves the input alone. EnterState caches the
 * popup type in popupType before any key is handled, then picks the cursor's starting node. The
 * cursor controller is bound between the cancel handler and the popup-specific actions, and
 * ExitState cancels it.
 */
using UnityEngine;

class ItemPopupStateKeyController : BaseKeyController
{
    /// <summary>
    /// Set in EnterState. It keeps its previous value until the next entry, so every handler below
    /// branches on the type that was current when the state was entered.
    /// </summary>
    Ingame_ItemPopup.PopupType popupType;

    private ICursorController cursorController = new ItemPopupCursorController();

    public ItemPopupStateKeyController()
    {
        DefAction(ArchActionCode.ITEM_POPUP_USE, delegate (ArchInput input)
        {
            if (input.isKeyUp && popupType == Ingame_ItemPopup.PopupType.FindMultipleItem)
            {
                // Reacts on key release, only in multi-item popups. The pre-increment means a
                // focus index of 0 calls GetFocusItem(1). A negative index skips the call, and the
                // input passes through.
                int index = Ingame_Panel<Ingame_ItemPopup>.inst.GetFocusIndex();
                if (index >= 0)
                {
                    Ingame_Panel<Ingame_ItemPopup>.inst.GetFocusItem(++index);
                    return false;
                }
            }
            return true;
        });

        DefAction(ArchActionCode.CURSOR_CANCEL, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                // The cursor is cancelled only while it is visible, but the opened panel is closed
                // in either case.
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

        DefAction(ArchActionCode.ITEM_POPUP_CLOSE, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                Singleton<IngamePanelManager>.inst.closeOpenedPanel();
                return false;
            }
            return true;
        });

        // Looked up once, when the controller is built, so the popup panel must already exist
        // then. The collider's enabled flag later decides whether the use key may use an inventory
        // item.
        var useCollider = GameUtil.Bind<BoxCollider2D>(Ingame_Panel<Ingame_ItemPopup>.inst.transform, "ItemFrameBasic/Btn_01");

        DefAction(ArchActionCode.ITEM_POPUP_USE, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                // FindItem takes the new item. Inventory uses the item only while the use button's
                // collider is enabled. For every type, including ones neither branch handles, the
                // sound still plays and the key is consumed.
                if (popupType == Ingame_ItemPopup.PopupType.FindItem)
                {
                    Ingame_Panel<Ingame_ItemPopup>.inst.OnClickGetNewItem();
                }
                else if (popupType == Ingame_ItemPopup.PopupType.Inventory)
                {
                    if (useCollider.enabled)
                    {
                        Ingame_Panel<Ingame_ItemPopup>.inst.OnClickUseItem();
                    }
                }
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                return false;
            }
            return true;
        });

        DefAction(ArchActionCode.ITEM_POPUP_MAKE, delegate (ArchInput input)
        {
            // Crafting can only be opened from an Inventory popup; for other types the key passes
            // on untouched.
            if (input.isKeyDown && popupType == Ingame_ItemPopup.PopupType.Inventory)
            {
                Ingame_Panel<Ingame_ItemPopup>.inst.OnClickMakeItemPopup();
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                return false;
            }
            return true;
        });

        DefAction(ArchActionCode.ITEM_POPUP_ABANDON, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                // Inventory popups drop the item, and every other popup type dumps it.
                if (popupType == Ingame_ItemPopup.PopupType.Inventory)
                {
                    Ingame_Panel<Ingame_ItemPopup>.inst.OnClickDropItem();
                }
                else
                {
                    Ingame_Panel<Ingame_ItemPopup>.inst.OnClickDumpItem();
                }
                SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
                return false;
            }
            return true;
        });

        DefAction(ArchActionCode.ITEM_POPUP_SELECT_1, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                // Keys 1 to 3 pass their slot number straight through, so SELECT_1 asks for slot
                // 1.
                return GetMutiItem(1);
            }
            return true;
        });

        DefAction(ArchActionCode.ITEM_POPUP_SELECT_2, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                return GetMutiItem(2);
            }
            return true;
        });

        DefAction(ArchActionCode.ITEM_POPUP_SELECT_3, delegate (ArchInput input)
        {
            if (input.isKeyDown)
            {
                return GetMutiItem(3);
            }
            return true;
        });
    }

    /// <summary>
    /// Picks the given slot and returns false only in a multi-item popup. Any other popup type
    /// returns true, so the number key passes on.
    /// </summary>
    private bool GetMutiItem(int index)
    {
        if (popupType == Ingame_ItemPopup.PopupType.FindMultipleItem)
        {
            Ingame_Panel<Ingame_ItemPopup>.inst.GetFocusItem(index);
            return false;
        }
        return true;
    }

    public override void EnterState()
    {
        // Read first so the node choice below and every later handler agree on the same popup
        // type.
        popupType = Ingame_Panel<Ingame_ItemPopup>.inst.GetItemPopupType();
        if (popupType == Ingame_ItemPopup.PopupType.FindMultipleItem)
        {
            // "multiItem" is set first. A pad player is then moved on to "firstSlot" and the
            // cursor is shown; otherwise the cursor stays on "multiItem".
            cursorController.SetNode("multiItem");
            if (IsPlayerUsingPad())
            {
                cursorController.SetNode("firstSlot");
                MonoBehaviourInstance<Ingame_Cursor>.inst.Show();
            }
        }
        else
        {
            cursorController.SetNode("singleItem");
        }
    }

    public override IngameState CheckState()
    {
        // The crafting panel is checked before the popup, so opening crafting from the popup
        // switches state even while the popup is still open.
        if (Ingame_Panel<Ingame_MakeItem>.inst.IsOpened())
        {
            return IngameState.MAKE_ITEM;
        }

        if (Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened())
        {
            return IngameState.ITEMPOPUP;
        }

        return IngameState.BASIC;
    }

    public override void ExitState()
    {
        // Cancels the cursor on leaving, whichever state comes next.
        cursorController.Cancel();
    }
}
