/*
 * Toggles a league list entry: selection shows the highlight sprite, recolours the fill and
 * expands the Detail child with a TweenScale, and deselection reverses all three.
 */
using UnityEngine;

public class ArchLeagueTabButton : ArchTabButton {
	private Color LEAGUE_ITEM_UNSELECTED = new Color (21 / 255f, 25 / 255f, 33 / 255f);
	private Color LEAGUE_ITEM_SELECTED = new Color (23 / 255f, 34 / 255f, 59 / 255f);

	private UISprite selection;
	private UISprite bgFill;
	private TweenScale tweener;

	protected override void Awake() {
		Init ();
		base.Awake ();
	}

	private void Init() {
		selection = transform.Bind<UISprite> ("Summary/Selection");
		bgFill = transform.Bind<UISprite> ("Summary/Bg/Fill");
		tweener = transform.Bind<TweenScale> ("Detail");
	}

	protected override void SelectEvent() {
		selection.alpha = 1f;
		bgFill.color = LEAGUE_ITEM_SELECTED;
		// The tween plays only when not already at its end: forward while y scale is below 1, and
		// reverse while it is above 0.02.
		if (tweener.transform.localScale.y < 1f)
			tweener.PlayForward ();
	}
	protected override void DeselectEvent() {
		selection.alpha = 0f;
		bgFill.color = LEAGUE_ITEM_UNSELECTED;
		if (tweener.transform.localScale.y > 0.02)
			tweener.PlayReverse ();
	}
}
