/// <summary>
/// Ties a serialized tab to show and close hooks: Init wires Show and Close to its select and
/// deselect events, Show also pushes the tab, and the active flag stops either hook repeating.
/// </summary>
public class ContainerSubView : UnityEngine.MonoBehaviour
{
	[UnityEngine.SerializeField]
	private ArchTabButton tab;

	private bool active;

	public void Init()
	{
		if (tab == null)
		{
			ArchLogger.Error("{0}'s tab is null", base.gameObject.name);
			return;
		}
		tab.onSelect.Add(new EventDelegate(Show));
		tab.onDeselect.Add(new EventDelegate(Close));
		OnInit();
	}

	public void Show()
	{
		if (tab != null && !active)
		{
			active = true;
			tab.PushButton();
			OnShow();
		}
	}

	public void Close()
	{
		if (active)
		{
			active = false;
			OnClose();
		}
	}

	protected virtual void OnInit()
	{
	}

	protected virtual void OnShow()
	{
	}

	protected virtual void OnClose()
	{
	}
}
