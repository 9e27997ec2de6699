/*
 * Keeps a registry of in-game panels and opens or closes them one at a time or in groups, filtered
 * by each panel's invincible, static, closable and back-blocking flags. One popup at a time is
 * tracked as the opened panel, and opening it also turns on the main collider. The tracked popup
 * is forgotten when it is removed, closed through closeOpenedPanel, or swept by a bulk close or
 * deactivation.
 */
using UnityEngine;
using System.Collections.Generic;

public class IngamePanelManager : Singleton<IngamePanelManager>
{
	public List<Ingame_Panel_Interface> panelList;

	Ingame_Panel_Interface openedPanel;

	public IngamePanelManager(){
		panelList = new List<Ingame_Panel_Interface>();
    }

    public void addPanel(Ingame_Panel_Interface panel)
    {
        // A duplicate registration is logged and ignored, so each panel appears at most once.
        if (panelList.Contains(panel))
        {
            ArchLogger.DebugHighlight("[Ingame_Panel] already exist panel = {0}", panel.Name());
            return;
        }

        panelList.Add(panel);
    }

	public void removePanel(Ingame_Panel_Interface panel){
		panelList.Remove (panel);
		if (openedPanel == panel)
		{
			openedPanel = null;
		}
	}

    public void openPanel(Ingame_Panel_Interface targetPanel)
    {
        // Only registered panels are opened; an unregistered target is silently ignored.
        // closePanel works the same way.
        foreach (Ingame_Panel_Interface panel in panelList)
        {
            if (panel == targetPanel) { panel.open(); }
        }
    }

    public void openPopupPanel(Ingame_Panel_Interface targetPanel)
    {
        // Unlike openPanel, this does not check that the panel is registered.
        targetPanel.open();
        openedPanel = targetPanel;

        MonoBehaviourInstance<Ingame_MainCollider>.inst.SetActiveMainCollider(true);
    }

    public void closePanel(Ingame_Panel_Interface targetPanel)
    {
        foreach (Ingame_Panel_Interface panel in panelList)
        {
            if (panel == targetPanel) { panel.close(); }
        }
    }

    public void closeOpenedPanel()
    {
        if (openedPanel == null) return;

        // Cleared before closing, so a close that calls back into this manager finds no tracked
        // popup.
        Ingame_Panel_Interface panel = openedPanel;
        openedPanel = null;

        if (panel.IsOpened()) { panel.close(); }
    }

    public void closeAll()
    {
        // Iterates a snapshot, so the loop survives panels being added or removed during close().
        foreach (Ingame_Panel_Interface panel in panelList.ToArray())
        {
            if (panel.IsInvincible()) continue;
            panel.close();
        }
        openedPanel = null;
    }

    public void closeAllPopupPanel()
    {
        foreach (Ingame_Panel_Interface panel in panelList.ToArray())
        {
            if (panel.IsStaticPanel()) continue;
            if (panel.IsClosable() && panel.IsOpened()) { panel.close(); }
        }
        openedPanel = null;
    }

    public void deactiveAllPopupPanel()
    {
        foreach (Ingame_Panel_Interface panel in panelList.ToArray())
        {
            if (panel.IsStaticPanel()) continue;
            // Calls each non-static panel's fade-out completion handler without checking whether
            // the panel is open or closable.
            panel.onfinishedFadeOut();
        }
        openedPanel = null;
    }

    public bool IsExistBlockPanel()
    {
        foreach (Ingame_Panel_Interface panel in panelList)
        {
            if (panel.IsBlockBackEvent() && panel.IsOpened()) { return true; }
        }
        return false;
    }

    public void openAllStaticPanel()
    {
        foreach (Ingame_Panel_Interface panel in panelList.ToArray())
        {
            if (panel.IsStaticPanel())
            {
                panel.open();
            }
        }
    }
}
