/*
 * Handles the item dictionary inside the make-item panel. While that panel is open, CheckState
 * returns ITEM_DIC when the SearchParent widget's alpha is at least 0.8 and MAKE_ITEM otherwise.
 * When the panel is closed, it returns BASIC. A pad cursor starts on "category", leaving the state
 * cancels the cursor, and the close key closes the open panel.
 */
using UnityEngine;

public class ItemDicStateKeyController : BaseKeyController
{
	ICursorController cursorController = new ItemDicCursorController();

	//------------------------------------------------------

	Transform itemDic;

	// return state
	public override IngameState CheckState()
	{
		if (Ingame_Panel<Ingame_MakeItem>.inst.IsOpened())
		{
			// Example: an alpha of 0.5, or a missing SearchParent, gives MAKE_ITEM.
			if (itemDic != null && itemDic.gameObject.GetComponent<UIWidget>().alpha >= .8f)
			{
				return IngameState.ITEM_DIC;
			}
			else
			{
				return IngameState.MAKE_ITEM;
			}
		}
		else
		{
			return IngameState.BASIC;
		}
	}

	// Operation by state
	public override void EnterState()
	{
		if (IsPlayerUsingPad())
		{
			cursorController.SetNode("category");
		}
	}
	public override void ExitState() { cursorController.Cancel(); }

	// navigate key set
	public ItemDicStateKeyController() : base()
	{
		// Looked up once during construction, so Ingame_MakeItem must exist by then.
		itemDic = Ingame_Panel<Ingame_MakeItem>.inst.transform.Bind<Transform>("SearchParent");
		BindCursor(cursorController);

		// close item dic
		DefAction(ArchActionCode.ITEM_BOOK_CLOSE, (ArchInput input) =>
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
