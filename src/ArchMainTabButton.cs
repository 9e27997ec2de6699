/*
 * Main tab styling: when selected, label and icon are white, the label is outlined and the
 * Selected child is shown; when deselected, they use the two muted colours with no outline and
 * that child is hidden.
 */
using UnityEngine;

public class ArchMainTabButton : ArchTabButton {
	private readonly Color32 MAIN_TAB_COLOR = new Color32 (170, 182, 191, 255);
	private readonly Color32 MAIN_ICON_COLOR = new Color32 (156, 165, 175, 255);

	private GameObject selected;
	private UISprite icon;
	private UILabel label;

	/// <summary>
	/// Init assigns the references before base.Awake runs.
	/// </summary>
	protected override void Awake() {
		Init ();
		base.Awake ();
	}

	private void Init() {
		selected = transform.Find ("Selected").gameObject;
		icon = transform.Bind<UISprite> ("Icon");
		label = transform.Bind<UILabel> ("Label");
	}
		
	protected override void SelectEvent() {
		label.color = Color.white;
		label.effectStyle = UILabel.Effect.Outline8;
		icon.color = Color.white;

		selected.SetActive (true);
	}

	protected override void DeselectEvent() {
		label.color = MAIN_TAB_COLOR;
		label.effectStyle = UILabel.Effect.None;
		icon.color = MAIN_ICON_COLOR;

		selected.SetActive (false);
	}
}
