/*
 * Plays every UITweener on the same GameObject forward on selection and in reverse on deselection.
 * The tweeners are gathered in Awake before base.Awake runs.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class ArchToggleButton : ArchTabButton
{
	private UITweener[] tweeners;

	protected override void Awake()
	{
		this.Init();
		base.Awake();
	}

	private void Init()
	{
		this.tweeners = base.GetComponents<UITweener>();
	}

	protected override void SelectEvent()
	{
		if(this.tweeners != null && tweeners.Length > 0)
		{
			for(int i=0; i<tweeners.Length; i++)
			{
				this.tweeners[i].PlayForward();
			}
		}
	}

	protected override void DeselectEvent()
	{
		if(this.tweeners != null && tweeners.Length > 0)
		{
			for(int i=0; i<tweeners.Length; i++)
			{
				this.tweeners[i].PlayReverse();
			}
		}
	}
}
