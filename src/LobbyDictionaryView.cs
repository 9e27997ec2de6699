/// <summary>
/// Base for a dictionary category view: Enable activates and flags it at once, then RequestData
/// either opens it or reverts both; Disable runs _OnClose and clears the flag but leaves the object
/// active.
/// </summary>
public abstract class LobbyDictionaryView : UnityEngine.MonoBehaviour
{
	public LobbyDicCategory category;

	public bool isEnabled = false;

	protected virtual void _OnOpen()
	{
	}

	protected virtual void _OnClose()
	{
	}

	protected virtual void RequestData(System.Action<bool> responsedCallback)
	{
		responsedCallback(true);
	}

	public void Enable()
	{
		if (!isEnabled)
		{
			base.gameObject.SetActive(value: true);
			isEnabled = true;
			RequestData(delegate(bool isSucess)
			{
				if (isSucess)
				{
					_OnOpen();
				}
				else
				{
					base.gameObject.SetActive(value: false);
					isEnabled = false;
				}
			});
		}
	}

	public bool IsEnabled()
	{
		return isEnabled;
	}

	public void Disable()
	{
		_OnClose();
		isEnabled = false;
	}
}
