/*
 * Drives the character info screen and tracks an inner sub-state: character view, item popup or
 * give-up popup. CheckState recomputes that sub-state on every call from the item popup's alpha
 * and whether the shared PopUpControl object is active. It moves the cursor only when the
 * sub-state changes: to "itemPopup", back to the remembered lastNode (or "defaultNode"), or hidden
 * for the give-up popup. CURSOR_SELECT saves lastNode before selecting, so the cursor can return
 * there after a popup closes. The unequip, make, give-up and close keys branch on the sub-state.
 */
using UnityEngine;

class CharacterStateKeyController : BaseKeyController
{
	enum InnerState
	{
		CHARACTER,
		ITEM_POPUP,
		GIVEUP_POPUP
	}

	InnerState state;
	/// <summary>
	/// Field initializers run during construction, so Ingame_CharInfo and PopUpControl must exist
	/// before this controller is built.
	/// </summary>
	UIPanel itemPopup = Ingame_Panel<Ingame_CharInfo>.inst.transform.Bind<UIPanel>("ItemPopup");
	GameObject popup = PopUpControl.inst.gameObject;

	string lastNode; // for itemPopup

	public override void EnterState()
	{
		state = InnerState.CHARACTER;
		// With a pad, the cursor starts on the "weapon" node and is shown.
		if (IsPlayerUsingPad())
		{
			cursorController.SetNode("weapon");
			MonoBehaviourInstance<Ingame_Cursor>.inst.Show();
		}
		if (!CommandOverlay.Instance.IsUsingPad())
		{
			MonoBehaviourInstance<Ingame_Cursor>.inst.Hide();
		}
	}

	// return state
	public override IngameState CheckState()
	{
		// The item popup counts as open when its alpha is above 0.1 and no popup is active; for
		// example, alpha 0.5 with the popup inactive gives ITEM_POPUP.
		if (itemPopup.alpha > .1f && !popup.activeSelf)
		{
			if (state != InnerState.ITEM_POPUP)
			{
				cursorController.SetNode("itemPopup");
			}
			state = InnerState.ITEM_POPUP;
		}
		else if (!popup.activeSelf)
		{
			// The cursor is restored only on the transition back, so ordinary calls in the
			// character view leave it where the player moved it.
			if (state != InnerState.CHARACTER)
			{
				if (lastNode != null)
				{
					cursorController.SetNode(lastNode);
				}
				else
				{
					// exception
					cursorController.SetNode("defaultNode");
				}
				// Cleared so that a later transition does not reuse a stale node.
				lastNode = null;
			}
			state = InnerState.CHARACTER;
		}

		// This test runs after the other two, so an active popup always ends as GIVEUP_POPUP, and
		// the cursor is hidden only on entering it.
		if (popup.activeSelf)
		{
			if (state != InnerState.GIVEUP_POPUP)
			{
				MonoBehaviourInstance<Ingame_Cursor>.inst.Hide();
			}
			state = InnerState.GIVEUP_POPUP;
		}

		// MAKE_ITEM is checked before CHARACTER, so it wins when both panels are open.
		if (Ingame_Panel<Ingame_MakeItem>.inst.IsOpened())
		{
			return IngameState.MAKE_ITEM;
		}
		else if (Ingame_Panel<Ingame_CharInfo>.inst.IsOpened())
		{
			return IngameState.CHARACTER;
		}
		else
		{
			return IngameState.BASIC;
		}
	}

	public override void ExitState()
	{
		cursorController.Cancel();
	}

	//------------------------------------------------------
	ICursorController cursorController = new CharacterCursorController();

	// navigate key set
	public CharacterStateKeyController() : base()
	{
		DefAction(ArchActionCode.CURSOR_CANCEL, (ArchInput input) =>
		{
			if (input.isKeyDown && MonoBehaviourInstance<Ingame_Cursor>.inst.isVisible)
			{
				cursorController.Cancel();
				// Cancel clears the cursor position, so inside the item popup the cursor is put
				// back on "itemPopup" before the panel closes.
				if (state == InnerState.ITEM_POPUP)
				{
					cursorController.SetNode("itemPopup");
				}
				Singleton<IngamePanelManager>.inst.closeOpenedPanel();

				return false;
			}
			return true;
		});

		DefAction(ArchActionCode.CURSOR_SELECT, (ArchInput input) =>
		{
			if (input.isKeyDown && MonoBehaviourInstance<Ingame_Cursor>.inst.isVisible)
			{
				lastNode = cursorController.GetCurrentNodeTag();
				cursorController.Select();
				return false;
			}
			return true;
		});

		BindCursor(cursorController);

		DefAction(ArchActionCode.CHARACTER_SELECT_GIVE_UP, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				Ingame_Panel<Ingame_Basic>.inst.OnPopupGiveup();
				return false;
			}
			return true;
		});

		DefAction(ArchActionCode.CHARACTER_GIVE_UP, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				// The give-up action runs only in the give-up popup, but a key-down is consumed in
				// every sub-state.
				if (state == InnerState.GIVEUP_POPUP)
				{
					SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
					Ingame_Panel<Ingame_Basic>.inst.OnClickGiveUp();
					PopUpControl.inst.ClosePopUp();
				}

				return false;
			}
			return true;
		});

		// Equipped
		DefAction(ArchActionCode.CHARACTER_UNEQUIP, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				if (state == InnerState.CHARACTER)
				{
					// Node tags map to slot numbers: weapon 1, arm 2, trinket 3, head 4, cloth 5,
					// leg 6. Any other node releases nothing, but the sound still plays.
					if (cursorController.CheckNode("weapon"))
					{
						Ingame_Panel<Ingame_CharInfo>.inst.ReleaseItem(1);
					}
					else if (cursorController.CheckNode("arm"))
					{
						Ingame_Panel<Ingame_CharInfo>.inst.ReleaseItem(2);
					}
					else if (cursorController.CheckNode("trinket"))
					{
						Ingame_Panel<Ingame_CharInfo>.inst.ReleaseItem(3);
					}
					else if (cursorController.CheckNode("head"))
					{
						Ingame_Panel<Ingame_CharInfo>.inst.ReleaseItem(4);
					}
					else if (cursorController.CheckNode("cloth"))
					{
						Ingame_Panel<Ingame_CharInfo>.inst.ReleaseItem(5);
					}
					else if (cursorController.CheckNode("leg"))
					{
						Ingame_Panel<Ingame_CharInfo>.inst.ReleaseItem(6);
					}
				}
				else
				{
					// In either popup sub-state, unequipping goes through the popup's own button
					// handler.
					Ingame_Panel<Ingame_CharInfo>.inst.OnClickUnEquipItem();
				}
				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				return false;
			}
			return true;
		});

		DefAction(ArchActionCode.CHARACTER_MAKE, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				if (state == InnerState.ITEM_POPUP)
				{
					Ingame_Panel<Ingame_CharInfo>.inst.OnClickMakeItem();
					SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				}

				return false;
			}
			return true;
		});

		DefAction(ArchActionCode.CHARACTER_CLOSE, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				if (state == InnerState.ITEM_POPUP)
				{
					Ingame_Panel<Ingame_CharInfo>.inst.OnClickClosePopup();
				}
				else if (state == InnerState.GIVEUP_POPUP)
				{
					PopUpControl.inst.ClosePopUp();
					// The cursor was hidden on entering the give-up popup, so closing that popup
					// shows it again.
					MonoBehaviourInstance<Ingame_Cursor>.inst.Show();
				}
				else
				{
					Singleton<IngamePanelManager>.inst.closeOpenedPanel();
				}

				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				return false;
			}
			return true;
		});
	}
}
