/*
 * Base for big popups. When BigPopupControl is closed, Open asks it to open this view's category.
 * When the control is already open, Open activates the view, runs the subclass's RequestData, and
 * calls OnOpen only on success, hiding the view on failure. Disabling clears isOpend and calls
 * OnClose.
 */
using System;
using UnityEngine;


public abstract class BigPopUpView : MonoBehaviour
{
	public BigPopupCategory category;

	public bool IsDoingAction
	{
		get;
		protected set;
	}

	public bool isOpend;

	public void Open ()
	{
		IsDoingAction = false;
		if (!Lobby_Panel<BigPopupControl>.inst.IsOpened())
		{
			Lobby_Panel<BigPopupControl>.inst.open(category);
		}
		else
		{
			gameObject.SetActive(true);
			isOpend = true;
			this.RequestData (delegate (bool isSucess) {
				if(isSucess)
				{
					this.OnOpen();
				}
				else
				{
					gameObject.SetActive(false);
					ArchLogger.Error("[BigPopUpView.Open] response is error");
				}
			});
		}
	}
	
	public abstract void RequestData(Action<bool> responsedCallback);

	protected virtual void OnOpen()
	{
	}

	protected virtual void OnClose()
	{
		
	}

	protected void OnDisable()
	{
		isOpend = false;
		if(gameObject.activeSelf)
		{
			gameObject.SetActive(false);
		}

		this.OnClose ();
	}
}
