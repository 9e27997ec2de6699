/*
 * Drives the corpse looting panel. CheckState reports CORPSE while the panel is open. EnterState
 * puts a pad cursor on "inven1", and ExitState cancels the cursor. The cancel and close keys close
 * the open panel on key-down, while select acts on key-up and takes the selected item.
 */
using UnityEngine;

public class CorpseStateKeyController : BaseKeyController
{
	public override void EnterState()
	{
		if (IsPlayerUsingPad())
		{
			cursorController.SetNode("inven1");
		}
	}

	// return state
	public override IngameState CheckState()
	{
		if (Ingame_Panel<Ingame_Corpse>.inst.IsOpened())
		{
			return IngameState.CORPSE;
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
	ICursorController cursorController = new CorpseCursorController();

	// navigate key set
	public CorpseStateKeyController() : base()
	{
		DefAction(ArchActionCode.CURSOR_CANCEL, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				if (MonoBehaviourInstance<Ingame_Cursor>.inst.isVisible)
				{
					cursorController.Cancel();
				}
				// The panel closes on key-down even when the cursor is hidden; only the cursor
				// cancel depends on visibility.
				Singleton<IngamePanelManager>.inst.closeOpenedPanel();
				return false;
			}
			return true;
		});

		BindCursor(cursorController);

		DefAction(ArchActionCode.CURSOR_SELECT, (ArchInput input) =>
		{
			// Acts on key-up. A negative index means nothing is selected, so the input is not
			// handled and returns true.
			if (input.isKeyUp)
			{
				if (Ingame_Panel<Ingame_Corpse>.inst.GetSelectedIndex() >= 0)
				{
					Ingame_Panel<Ingame_Corpse>.inst.GetSelectedItem();
					SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
					return false;
				}
			}
			return true;
		});

		// close corpse
		DefAction(ArchActionCode.CORPSE_CLOSE, (ArchInput input) =>
		{
			if (input.isKeyDown)
			{
				SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.UI_BTN_WEAK);
				Singleton<IngamePanelManager>.inst.closeOpenedPanel();
				return false;
			}
			return true;
		});
	}
}
