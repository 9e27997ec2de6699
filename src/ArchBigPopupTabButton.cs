/*
 * Swaps the tab's own sprite between the normal and selected sprite names when ArchTabButton calls
 * the select and deselect hooks.
 */
using UnityEngine;

public class ArchBigPopupTabButton : ArchTabButton
{
	private UISprite uiSprite;

	const string BUTTON_NORMAL = "PopupTabButton_Normal";
	const string BUTTON_SELECT = "PopupTabButton_Select";

	/// <summary>
	/// Init runs first so uiSprite is already assigned when base.Awake runs.
	/// </summary>
	protected override void Awake() {
		Init ();
		base.Awake ();
	}

	private void Init() {
		uiSprite = transform.GetComponent<UISprite> ();
	}

	protected override void SelectEvent() {
		uiSprite.spriteName = BUTTON_SELECT;
	}
	protected override void DeselectEvent() {
		uiSprite.spriteName = BUTTON_NORMAL;
	}
}
