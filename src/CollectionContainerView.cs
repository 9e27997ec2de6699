/*
 * Switches among collection subviews by category: each enabled subview is disabled and
 * deactivated, then the one whose category number matches is enabled.
 */
using System.Collections.Generic;
using BlackSurvival;

public class CollectionContainerView : ContainerView
{
	public List<LobbyCollectionView> view;

	public override void ShowCategory (int category)
	{
		ResetView ();
		LobbyCollectionView subview = view.Find (x => {
			return (int)x.category == category;
		});
		// With no match the error is logged and every subview stays hidden.
		if (subview == null) {
			ArchLogger.Error ("[CollectionContainerView.open] view is null : {0}", category);
			return;
		}
		subview.Enable ();
	}

	void ResetView ()
	{
		// container view
		foreach (LobbyCollectionView childView in view) {
			if (!childView.IsEnabled ()) {
				continue;
			}
			childView.Disable ();
			childView.gameObject.SetActive (false);
		}
	}

	/*
	 * UIs
	 */
	public void OnSelctTab (ButtonProperty property)
	{
		// Tab text maps to categories 0 to 2; any other text does nothing.
		switch (property.optionText) {
		case "inven":
			ShowCategory (0);
			break;
		case "housing":
			ShowCategory (1);
			break;
		case "story":
			ShowCategory (2);
			break;
		}
	}
}
