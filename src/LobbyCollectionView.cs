/*
 * Base for collection subviews: Enable activates the object, marks it enabled, runs RequestData,
 * then calls _OnEnable on success or undoes both steps on failure. Subclasses override the hooks.
 */
using System;
using UnityEngine;

public abstract class LobbyCollectionView : MonoBehaviour
{
	public CollectionCategory category;
	public bool isEnabled;

	protected virtual void _OnEnable ()
	{
	}

	protected virtual void _OnDisable ()
	{
	}

	/// <summary>
	/// By default the request succeeds at once.
	/// </summary>
	protected virtual void RequestData (Action<bool> responsedCallback)
	{
		responsedCallback (true);
	}

	public void Enable ()
	{
		if (isEnabled) {
			return;
		}
		this.gameObject.SetActive (true);
		isEnabled = true;
		RequestData ((bool isSucess) => {
			if (isSucess) {
				_OnEnable ();
			} else {
				this.gameObject.SetActive (false);
				isEnabled = false;
			}
		});
	}

	public bool IsEnabled ()
	{
		return isEnabled;
	}

	public void Disable ()
	{
		// Only the flag changes here; the caller deactivates the object.
		_OnDisable ();
		isEnabled = false;
	}
}
