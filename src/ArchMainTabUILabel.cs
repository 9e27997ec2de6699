/*
 * Recolors a tab label from its toggle's value. Selected tabs get a lighter color and an eight-way
 * outline, unselected ones a muted color and no effect, and main tabs and container tabs each use
 * their own palette.
 */
using UnityEngine;

public class ArchMainTabUILabel : UILabel 
{
	Color MAIN_TAB_COLOR = new Color(170F / 255F, 182F / 255F, 191F / 255F);
	Color CONTAINER_TAB_COLOR = new Color(167F / 255F, 177F / 255F, 190F / 255F);
	Color CONTAINER_TAB_SELECTED_COLOR = new Color(230F / 255F, 229F / 255F, 229F / 255F);

	public void MainTabSelected(UIToggle selected)
	{
		this.color = selected.value ? Color.white : MAIN_TAB_COLOR;
		this.effectStyle = selected.value ? UILabel.Effect.Outline8 : UILabel.Effect.None;
	}

    public void ContainerTabSelected(UIToggle selected)
	{
		this.color = selected.value ? CONTAINER_TAB_SELECTED_COLOR : CONTAINER_TAB_COLOR;
		this.effectStyle = selected.value ? UILabel.Effect.Outline8 : UILabel.Effect.None;
	}
}
