/*
 * Keeps the registry of lobby panels and opens or closes them in groups. Each Lobby_Panel adds
 * itself here in Awake and removes itself in OnDestroy, so the list holds the panels that are
 * alive. Panels are matched by reference. Grouping uses each panel's static and closable flags:
 * static panels form the base lobby and the rest behave as popups.
 */
using UnityEngine;
using System.Collections.Generic;

public class LobbyPanelManager : Singleton<LobbyPanelManager>
{
	public List<Lobby_Panel_Interface> panelList;
    
	public LobbyPanelManager(){
		panelList = new List<Lobby_Panel_Interface>();
    }

    /// <summary>
    /// A panel already in the list is logged and skipped, so each panel appears at most once.
    /// </summary>
    public void addPanel(Lobby_Panel_Interface panel)
    {
        if (panelList.Contains(panel))
        {
            ArchLogger.DebugHighlight("[Lobby_Panel] already exist panel = {0}", panel.Name());
            return;
        }

        panelList.Add(panel);
    }

	public void removePanel(Lobby_Panel_Interface panel){
		panelList.Remove (panel);
	}

    /// <summary>
    /// Returns the live list, not a copy, so changes made by the caller alter the registry.
    /// </summary>
    public List<Lobby_Panel_Interface> getPanels()
    {
		return panelList;
	}

	/// <summary>
	/// Runs the callback on the first panel the predicate matches. With no match or a null
	/// callback, nothing happens.
	/// </summary>
	public void findPanel(System.Predicate<Lobby_Panel_Interface> predicate, System.Action<Lobby_Panel_Interface> callback)
	{
		Lobby_Panel_Interface foundPanel = panelList.Find(predicate);

		if (foundPanel != null && callback != null)
		{
			callback(foundPanel);
		}
	}

    /// <summary>
    /// Popups are closed before static panels are reopened, leaving only the base lobby visible.
    /// </summary>
    public void returnLobby()
    {
        closeAllPopupPanel();
        openAllStaticPanel();
    }

    /// <summary>
    /// A panel that is not registered here is ignored.
    /// </summary>
    public void openPanel(Lobby_Panel_Interface targetPanel)
    {
        foreach (Lobby_Panel_Interface panel in panelList)
        {
            if (panel == targetPanel) { panel.open(); }
        }
    }

    public void closePanel(Lobby_Panel_Interface targetPanel)
    {
        foreach (Lobby_Panel_Interface panel in panelList)
        {
            if (panel == targetPanel) { panel.close(); }
        }
    }

    /// <summary>
    /// Closes every registered panel, including static ones and those without the closable flag.
    /// </summary>
    public void closeAll()
    {
        foreach (Lobby_Panel_Interface panel in panelList)
        {
            panel.close();
        }
    }

    public void closeAll(Lobby_Panel_Interface excludePanel)
    {
        foreach (Lobby_Panel_Interface panel in panelList)
        {
            if (panel == excludePanel) continue;
            panel.close();
        }
    }

    /// <summary>
    /// Closes only non-static panels that are closable and currently open. IsOpenedPopupPanel below
    /// uses the same test.
    /// </summary>
    public void closeAllPopupPanel()
    {
        foreach (Lobby_Panel_Interface panel in panelList)
        {
            if (panel.IsStaticPanel()) continue; // static panel은 스킵
            if( panel.IsClosable() && panel.IsOpened()) { panel.close(); }
        }
    }

    public bool IsOpenedPopupPanel()
    {
        foreach (Lobby_Panel_Interface panel in panelList)
        {
            if (panel.IsStaticPanel()) continue; // static panel은 스킵
            if (panel.IsClosable() && panel.IsOpened()) { return true; }
        }
        return false;
    }

    public void openAllStaticPanel()
    {
        foreach (Lobby_Panel_Interface panel in panelList)
        {
            if (panel.IsStaticPanel())
            {
                panel.open();
            }
        }
    }

    public void closeAllStaticPanel()
    {
        foreach (Lobby_Panel_Interface panel in panelList)
        {
            if (panel.IsStaticPanel())
            {
                panel.close();
            }
        }
    }
}
