/*
 * Manages a collider object whose active state sets the in-scene back-key status: active sets
 * CLOSE, and inactive sets NONE. It starts inactive. A click on it closes the current panel
 * through IngamePanelManager and then deactivates the collider.
 */
using UnityEngine;

public class Ingame_MainCollider : MonoBehaviourInstance <Ingame_MainCollider>{

	protected override void _Awake()
	{
		SetActiveMainCollider(false);
	}
	
	public void SetActiveMainCollider(bool _Active)
	{
		gameObject.SetActive(_Active);
		if(_Active)
		{
			GlobalData.BackKeyStatusInScence = BackKeyStatus.CLOSE;
		}
		else
		{
			GlobalData.BackKeyStatusInScence = BackKeyStatus.NONE;
		}
	}
	
	public void Close()
	{
		OnClickCloseCollider();
	}

	public void OnClickAutoCloseCollider()
	{
		OnClickCloseCollider();
	}
	
	public void OnClickCloseCollider()
	{
		// Ignored while the collider is inactive or while the panel manager reports a blocking
		// panel; in the blocking case the collider stays active.
		if(!gameObject.activeSelf) {
			ArchLogger.Debug("[Ingame_MainCollider] this gameobject is deactive");
			return;
		}
		
		if(Singleton<IngamePanelManager>.inst.IsExistBlockPanel())
		{
			ArchLogger.Debug("[Ingame_MainCollider] IsExistBlockPanel =  true");
			return;
		}
		
		Singleton<IngamePanelManager>.inst.closeOpenedPanel();
		SetActiveMainCollider(false);
	}

	public void CloseAllPopupPanel()
	{
		Singleton<IngamePanelManager>.inst.closeAllPopupPanel();
		SetActiveMainCollider(false);
	}
	
	public void CloseAllPanel()
	{
		Singleton<IngamePanelManager>.inst.closeAll();
		SetActiveMainCollider(false);
	}
}
