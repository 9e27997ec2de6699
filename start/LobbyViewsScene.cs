// What the Lobby scene holds by hand in its dictionary and presets, league, quests, profile motto, settings, admin panel and waiting-room chat.
using System;
using BlackSurvival.Model;
using BlackSurvival.Protocol;
using UnityEngine;

public static class LobbyViewsScene
{
	/// <summary>
	/// A view's index becomes its LobbyDicCategory, so the order sets the categories: Preset 0,
	/// Item 1, Map 2, Monster 3, Guide 4.
	/// </summary>
	static readonly (string name, Type view)[] DictionaryViews =
	{
		("Preset", typeof(LobbyDictionaryViewPreset)),
		("Item", typeof(LobbyDictionaryViewItem)),
		("Map", typeof(LobbyDictionaryViewMap)),
		("Monster", typeof(LobbyDictionaryViewMonster)),
		("Guide", typeof(LobbyDictionaryViewGuide)),
	};

	/// <summary>
	/// Each type lists its check box numbers, and the first number is the one checked at start; a
	/// type's position plus one is the number of its BigType button.
	/// </summary>
	static readonly (string type, int[] numbers)[] ItemChecks =
	{
		("Weapon", new[] { 1, 6, 4, 8, 5, 2, 7, 12 }),
		("Armor", new[] { 2, 3, 1, 4, 5 }),
		("Food", new[] { 6, 7 }),
		("Miscellany", new[] { 9, 14, 13 }),
	};

	/// <summary>
	/// The child names under QuickLeague are the enum names, e.g. QuickLeague/MOUSE5.
	/// </summary>
	static readonly League[] QuickLeagues = { League.MOUSE5, League.RABBIT5, League.HORSE5, League.BUFFALO5, League.ELEPHANT5, League.FOX5, League.WOLF5, League.LION5, League.BEAR5, League.DRAGON5 };

	// A button of the scene: its collider, its property, and a tap that hands the property to the method.
	internal static ButtonProperty Button(Transform button, Component target, string method)
	{
		button.GetComponent<BoxCollider2D>();
		// Casting target to MonoBehaviour throws if the component is not one.
		return LobbyGoodsScene.Click(button.GetComponent<ArchTweenButton>().onClick, button, (MonoBehaviour)target, method);
	}

	// A button of the scene whose tap calls the target's method, which takes nothing.
	internal static void Call(Transform button, Component target, string method)
	{
		button.GetComponent<BoxCollider2D>();
		button.GetComponent<ArchTweenButton>().onClick.Add(new EventDelegate((MonoBehaviour)target, method));
	}

	// A button of a row prefab whose tap calls the row's method, which takes nothing.
	internal static void RowCall(Transform button, Component row, string method)
	{
		button.GetComponent<BoxCollider2D>();
		// RowButton reads row and method in its own Awake, so both must be set before it wakes.
		RowButton wiring = button.GetComponent<RowButton>();
		wiring.row = (MonoBehaviour)row;
		wiring.method = method;
	}

	// The item list's type buttons and their check boxes, a radio group a type from the given one, the first of each checked as the scene starts.
	static void CheckBoxes(Component list, int group)
	{
		// The four types give BigType_01 to BigType_04, numbered 1 to 4.
		for (int i = 0; i < ItemChecks.Length; i++)
		{
			Button(list.transform.Find("CheckButtons/BigType_0" + (i + 1)), list, "SetupItemDetailType").optionNumber = i + 1;
			foreach (int number in ItemChecks[i].numbers)
			{
				// For Food and 6 the path is CheckButtons/Check_Food/Check_Food_6/Collider.
				Transform check = list.transform.Find(string.Format("CheckButtons/Check_{0}/Check_{0}_{1}/Collider", ItemChecks[i].type, number));
				check.GetComponent<BoxCollider2D>();
				UIToggle toggle = check.GetComponent<UIToggle>();
				// Each type gets its own radio group: the item list, called with 1, uses groups 1
				// to 4, and the preset list, called with 1 + 4 = 5, uses 5 to 8, so the two lists
				// never share a group.
				toggle.group = group + i;
				// Only the first number of a type starts checked, e.g. Weapon's 1 and Armor's 2.
				toggle.Set(number == ItemChecks[i].numbers[0], false);
				// A change of the toggle hands the property, which carries the type and number, to
				// ToggleCheckBox.
				ButtonProperty property = LobbyGoodsScene.Click(toggle.onChange, check, (MonoBehaviour)list, "ToggleCheckBox");
				property.optionText = ItemChecks[i].type;
				property.optionNumber = number;
			}
		}
	}

	// The search rows of an item list, numbered in their order.
	static void SearchRows(Component list)
	{
		for (int i = 0; i < 8; i++)
		{
			// The rows are named SearchItem_01 (0) to SearchItem_01 (7) and numbered 0 to 7.
			Button(list.transform.Find(string.Format("SearchList/Grid/SearchItem_01 ({0})", i)), list, "OnClickSearchItem").optionNumber = i;
		}
	}

	// The home screen's quest button, opening the daily quests.
	public static void Home(Component home)
	{
		Button(home.transform.Find("Contents/Sub_Content/Button_Quest"), home, "OnClickQuest").optionNumber = (int)QuestRenewalType.DAILY;
	}

	public static void Set()
	{
		EngineHost.SetSceneFields(typeof(DictionaryContainerView), c =>
		{
			for (int i = 0; i < DictionaryViews.Length; i++)
			{
				// Each view starts hidden, and its tab carries the lowercase name, e.g. "preset".
				GameObject child = c.transform.Find(DictionaryViews[i].name).gameObject;
				child.SetActive(false);
				((LobbyDictionaryView)child.GetComponent(DictionaryViews[i].view)).category = (LobbyDicCategory)i;
				Button(c.transform.Find("Tabs/" + DictionaryViews[i].name), c, "OnSelctTab").optionText = DictionaryViews[i].name.ToLower();
			}
		});
		EngineHost.SetSceneFields(typeof(LobbyDictionaryViewItem), c =>
		{
			SearchRows(c);
			CheckBoxes(c, 1);
		});
		EngineHost.SetSceneFields(typeof(PresetItemListView), c =>
		{
			// The list drops its own preset view and uses the dictionary's, so both edit one
			// preset.
			UnityEngine.Object.DestroyImmediate(((PresetItemListView)c).preset.gameObject);
			((PresetItemListView)c).preset = Lobby_Panel<Lobby_MainMenu>.inst.transform.Find("Containers/Dictionary/Preset").GetComponent<LobbyDictionaryViewPreset>();
			SearchRows(c);
			CheckBoxes(c, 1 + ItemChecks.Length);
		});
		EngineHost.SetSceneFields(typeof(LobbyItemView), c =>
		{
			UIWrapContent grid = c.transform.Find("HighRank/Grid").GetComponent<UIWrapContent>();
			// Sets the grid to skip inactive items.
			grid.hideInactive = true;
			for (int i = 0; i < 5; i++)
			{
				// The five items sit along X one item size apart: with an itemSize of 100 they
				// land at 0, 100, 200, 300 and 400.
				grid.transform.Find("HighRankItem_" + (i + 1)).localPosition = new Vector3(i * grid.itemSize, 0f, 0f);
			}
		});
		// Each field type's button is found by its code and carries that code.
		EngineHost.SetSceneFields(typeof(LobbyDictionaryViewMap), c => GameDB.fieldType.FindAll().ForEach(f => Button(c.transform.Find("Fields/" + f.code), c, "OnClick").optionNumber = f.code));
		EngineHost.SetSceneFields(typeof(LobbyDictionaryViewPreset), c =>
		{
			LobbyDictionaryViewPreset preset = (LobbyDictionaryViewPreset)c;
			// Each of the eight slots and its Delete button share the index 0 to 7.
			for (int i = 0; i < 8; i++)
			{
				Transform slot = preset.itemContainer.Find("Slot_" + i);
				Button(slot, c, "OnClickItem").optionNumber = i;
				Button(slot.Find("Delete"), c, "OnClickDelete").optionNumber = i;
			}
			// For each of the five groups, its tab, label and option are added at the same index
			// across groupTabs, groupNames and options.
			for (int i = 0; i < 5; i++)
			{
				GameObject tab = c.transform.Find("GroupTabs/Tab_" + i).gameObject;
				Button(tab.transform, c, "OnClickGroup").optionNumber = i;
				preset.groupTabs.Add(tab);
				preset.groupNames.Add(tab.transform.Find("Label").GetComponent<UILabel>());
				preset.options.Add(c.transform.Find("Options/Option_" + i).gameObject);
				Call(c.transform.Find("Options/Option_" + i + "/Rename"), preset, "OnClickGroupNameEditor");
				Call(c.transform.Find("Options/Option_" + i + "/Reset"), preset, "OnClickResetGroup");
			}
			Call(preset.addPresetGroupButton, preset, "OnClickAddGroup");
		});
		EngineHost.SetSceneFields(typeof(LeagueView), c =>
		{
			foreach (string name in new[] { "RecentRecord", "TotalRecord", "Top100" })
			{
				Transform tab = c.transform.Find("Tab/" + name);
				tab.GetComponent<BoxCollider2D>();
				tab.GetComponent<ButtonProperty>().optionText = name;
				// The three tabs share the group "LeagueTab".
				tab.GetComponent<ArchTabButton>().groupName = "LeagueTab";
			}
			for (int i = 0; i < 6; i++)
			{
				c.transform.Find("Top100/ListScroll/WrapContent").GetChild(i).GetComponent<Top100Item>();
			}
			// The deny label's text is set from the localization key here.
			c.transform.Find("TotalRecord/DenyLabel").GetComponent<UILabel>().text = LocalizationDB.Dynamic("Lobby_RUI/Record_Total/Deny");
		});
		EngineHost.SetSceneFields(typeof(LobbyQuestView), c =>
		{
			foreach (QuestRenewalType type in new[] { QuestRenewalType.DAILY, QuestRenewalType.WEEKLY, QuestRenewalType.TUTORIAL })
			{
				// The tabs are named by enum name, and each carries its enum value.
				Button(c.transform.Find("Tabs/" + type), c, "OnClickRenewalType").optionNumber = (int)type;
			}
			Call(c.transform.Find("Btn_ClearAll"), c, "OnClickClearAll");
		});
		// Each quest row's confirm calls its own row's onButton through RowButton.
		EngineHost.SetSceneFields(typeof(LobbyQuestItem), c => RowCall(c.transform.Find("ConfirmButton"), c, "onButton"));
		EngineHost.SetSceneFields(typeof(LobbyProfileSpeech), c =>
		{
			foreach (string input in new[] { "watchWord", "LastWord" })
			{
				// Each input's label is its Bg/Label child.
				c.transform.Find(input).GetComponent<UIInput>().label = c.transform.Find(input + "/Bg/Label").GetComponent<UILabel>();
			}
		});
		EngineHost.SetSceneFields(typeof(SettingView), c =>
		{
			SettingView setting = (SettingView)c;
			setting.spriteGameButton = setting.gameTabButton.GetComponent<UISprite>();
			setting.spriteSteamButton = setting.steamTabButton.GetComponent<UISprite>();
			foreach (var tab in new (string name, Transform button)[] { ("Basic", setting.spriteBasicButton.transform), ("Game", setting.gameTabButton.transform), ("Steam", setting.steamTabButton.transform) })
			{
				// The three settings tabs reach OnClickTab, which tells them apart by name.
				Button(tab.button, c, "OnClickTab").optionText = tab.name;
			}
		});
		EngineHost.SetSceneFields(typeof(LobbyAdminView), c =>
		{
			LobbyAdminView admin = (LobbyAdminView)c;
			foreach (League league in QuickLeagues)
			{
				// Each quick-league button carries its league's enum value.
				Button(c.transform.Find("QuickLeague/" + league), c, "OnClickQuickLeague").optionNumber = (int)league;
			}
			admin.leagueBox.transform.Find("SeletedBox").GetComponent<BoxCollider2D>();
			admin.gradeBox.transform.Find("SeletedBox").GetComponent<BoxCollider2D>();
		});
	}

	// Once the Lobby's panels are awake: the waiting-room chat's input, whose submit sends its text.
	public static void Wire()
	{
		Lobby_Chatting chat = Lobby_Panel<Lobby_Chatting>.inst;
		UIInput input = chat.transform.Find("Widget/Spr_InputBox/Label_Input").GetComponent<UIInput>();
		// The label is the UILabel on the input's own object.
		input.label = input.GetComponent<UILabel>();
		// The lambda reads input.value on submit, so the text sent is what was typed.
		input.onSubmit.Add(new EventDelegate(() => chat.SendChatMessage(input.value)));
	}
}

// A row prefab's button, wired in the prefab to its row: each copy of the row calls its own.
public class RowButton : MonoBehaviour
{
	public MonoBehaviour row;
	public string method;

	void Awake()
	{
		// The delegate is built once here, so a row or method set after Awake has no effect.
		GetComponent<ArchTweenButton>().onClick.Add(new EventDelegate(row, method));
	}
}
