/// <summary>
/// Shows one dictionary category at a time from the LobbyDictionaryView components on its direct
/// children. ShowCategory collects them lazily, closes any open one and enables the match, while
/// OnSelctTab maps tab text to a category number.
/// </summary>
public class DictionaryContainerView : ContainerView
{
	private System.Collections.Generic.List<LobbyDictionaryView> view;

	private bool isInitialized;

	private void OnDisable()
	{
		ResetView();
	}

	private void Initialize()
	{
		if (isInitialized)
		{
			return;
		}
		view = new System.Collections.Generic.List<LobbyDictionaryView>();
		for (int i = 0; i < base.transform.childCount; i++)
		{
			LobbyDictionaryView component = base.transform.GetChild(i).GetComponent<LobbyDictionaryView>();
			// When two children share a category, only the first in sibling order is kept.
			if (component != null && !view.Exists((LobbyDictionaryView x) => x.category == component.category))
			{
				view.Add(component);
			}
		}
		isInitialized = true;
	}

	public override void ShowCategory(int category)
	{
		Initialize();
		ResetView();
		LobbyDictionaryView lobbyDictionaryView = view.Find((LobbyDictionaryView x) => (int)x.category == category);
		// No match only logs an error, which leaves every view closed.
		if (lobbyDictionaryView == null)
		{
			ArchLogger.Error("[DictionaryContainerView.open] view is null : {0}", category);
		}
		else
		{
			lobbyDictionaryView.Enable();
		}
	}

	private void ResetView()
	{
		// view stays null until the first ShowCategory.
		if (view == null)
		{
			return;
		}
		foreach (LobbyDictionaryView item in view)
		{
			if (item.IsEnabled())
			{
				item.Disable();
				item.gameObject.SetActive(value: false);
			}
		}
	}

	public void OnSelctTab(ButtonProperty property)
	{
		// Unmatched text changes nothing.
		switch (property.optionText)
		{
		case "preset":
			ShowCategory(0);
			break;
		case "item":
			ShowCategory(1);
			break;
		case "map":
			ShowCategory(2);
			break;
		case "monster":
			ShowCategory(3);
			break;
		case "guide":
			ShowCategory(4);
			break;
		}
	}
}
