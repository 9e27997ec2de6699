/*
 * Restyles a tab sprite from a toggle's value: main tabs switch between white and a muted tint,
 * and container tabs swap between the selected and normal sprite names.
 */
using UnityEngine;

public class ArchMainTabUISprite : UISprite 
{
	const string NORMAL_CONTAINER_TAB = "Lobby_tab_sub_normal";
	const string SELECTED_CONTAINER_TAB = "Lobby_tab_sub_select";	

	public void MainTabSelected(UIToggle selected)
	{
		this.color = selected.value ? Color.white : new Color(170F / 255F, 182F / 255F, 191F / 255F);
	}

    public void ContainerTabSelected(UIToggle toggle)
	{
		this.spriteName = toggle.value ? SELECTED_CONTAINER_TAB : NORMAL_CONTAINER_TAB;
	}
}
