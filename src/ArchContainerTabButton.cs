/*
 * Styles a sub-tab: selecting it brightens the label, adds an eight-way outline, switches to the
 * selected sprite and shows the Shadow child; deselecting restores the muted colour, removes the
 * outline and hides the shadow.
 */
using UnityEngine;

public class ArchContainerTabButton : ArchTabButton {
	private const string NORMAL_CONTAINER_TAB = "Lobby_tab_sub_normal";
	private const string SELECTED_CONTAINER_TAB = "Lobby_tab_sub_select";
	private Color CONTAINER_TAB_COLOR  = new Color(167 / 255f, 177 / 255f, 190 / 255f, 1);
	private Color CONTAINER_TAB_SELECTED_COLOR  = new Color(230 / 255f, 229 / 255f, 229 / 255f, 1);
	private UISprite selectionEffect;
	private UISprite uiSprite;
	private UILabel uiLabel;

	protected override void Awake() {
		Init ();
		base.Awake ();
	}

	/// <summary>
	/// The shadow starts hidden to match the deselected look, and Init runs before base.Awake.
	/// </summary>
	private void Init() {
		uiSprite = transform.GetComponent<UISprite> ();
		uiLabel = transform.Bind<UILabel>("Label");
		selectionEffect = transform.Bind<UISprite> ("Shadow");
		selectionEffect.enabled = false;
	}

	protected override void SelectEvent() {
		uiLabel.color = CONTAINER_TAB_SELECTED_COLOR;
		uiLabel.effectStyle = UILabel.Effect.Outline8;
		uiSprite.spriteName = SELECTED_CONTAINER_TAB;
		selectionEffect.enabled = true;
	}
	protected override void DeselectEvent() {
		uiLabel.color = CONTAINER_TAB_COLOR;
		uiLabel.effectStyle = UILabel.Effect.None;
		uiSprite.spriteName = NORMAL_CONTAINER_TAB;
		selectionEffect.enabled = false;
	}
}
