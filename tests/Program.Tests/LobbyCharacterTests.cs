/*
 * Drives the lobby's character, preset and settings screens through GameHost, tapping scene paths
 * or sending handler messages and then polling with RunUntil until the model or a label shows the
 * expected result. Most tests start from LobbyTests.EnterLobby and reach a character's page
 * through OpenDetail, then read the state the lobby keeps after each server answer through Owned
 * and User. Admin switches the admin panel on only for the length of its callback.
 * ToCarnivoreLeague and KillEntryAndOpenIt build on it to change the user's league or kill the
 * entry character before the revive paths are checked. Popup cuts the small popup's lines out of
 * the screen dump, so assertions and failure messages see only that part.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BlackSurvival;
using BlackSurvival.Model;
using UnityEngine;
using Xunit;

public class LobbyCharacterTests
{
	/// <summary>
	/// Scene paths of the character detail page and of the promotion popup opened from it; child
	/// paths are appended to them.
	/// </summary>
	const string Detail = "Lobby_Initializer/root/Character_Panel";
	const string PromotionPopup = "Lobby_Initializer/root/PanelPromotionPopup";

	// The character's card in the list, tapped.
	internal static void OpenDetail(int characterClass)
	{
		LobbyTests.ShowTab(ContainerTab.Character);
		Lobby250Item card = null;
		// Polls for up to 5 seconds because the character tab fills its list after it is shown. A
		// card counts only if it is active, sits under the character container and has the class
		// as its ButtonProperty option number, so cards of the same type elsewhere, such as the
		// detail page's skins, are not matched.
		Assert.True(GameHost.RunUntil(() => (card = Array.Find(LobbyTests.All<Lobby250Item>(), i => i.gameObject.activeInHierarchy && LobbyTests.PathOf(i.transform).StartsWith("Lobby_Initializer/root/TabPanel/Containers/Character/") && i.GetComponent<ButtonProperty>().optionNumber == characterClass)) != null, 5f), GameHost.Screen());
		LobbyTests.TapObject(card.uiButton.gameObject);
		// The page counts as open only when it is active and the detail panel has switched to this
		// class, so a page still showing the previous character is not accepted.
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Detail).activeInHierarchy && Lobby_Panel<LobbyCharacterDetail>.inst.SelectedCharacterClass == characterClass, 5f));
		GameHost.RunFor(0.5f);
	}

	/// <summary>
	/// Looks the class up in the detail panel's character list and returns null when no entry has
	/// that class.
	/// </summary>
	static Character Owned(int characterClass)
	{
		return Lobby_Panel<LobbyCharacterDetail>.inst.CharacterList.Find(c => c.characterClass == characterClass);
	}

	/// <summary>
	/// Each injection adds 25 experience for 100 gold, and the popup caps the count at what fills
	/// the bar. Six plus taps from 0/100 stop at 4 (100/100), and one minus leaves 3, so confirming
	/// gives 75 experience for 300 gold. A second visit allows only one more injection (75 + 25 =
	/// 100), bringing the cost to 400. The full bar makes the button read Promote, and the
	/// promotion raises the class to two stars, resets experience to 0, updates the entry character
	/// and charges no further gold.
	/// </summary>
	[Fact]
	public void InjectionsRaiseTheExperienceThenThePromotionRaisesTheGrade()
	{
		LobbyTests.EnterLobby();
		int gold = Lobby.inst.user.PlayUser.gold;
		OpenDetail(1);
		GameHost.Tap(Detail + "/classContainer/Promotion");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(PromotionPopup).activeInHierarchy, 5f), GameHost.Screen());
		// Six taps, more than the four that fit, check that plus stops at the cap.
		for (int i = 0; i < 6; i++)
		{
			GameHost.Send(PromotionPopup, "OnClickPlus");
		}
		LobbyPromotionPopup popup = Lobby_Panel<LobbyPromotionPopup>.inst;
		Assert.Equal("4", popup.expInjectionCount.text);
		Assert.Equal("100 / 100 (100%)", EngineHost.FindByPath(PromotionPopup + "/Basic/Injection/ExpContainer/DetailExpLabel").GetComponent<UILabel>().text);
		GameHost.Send(PromotionPopup, "OnClickMinus");
		GameHost.Tap(PromotionPopup + "/buttonConfirm");
		Assert.True(GameHost.RunUntil(() => popup.resultObject.activeSelf, 5f), GameHost.Screen());
		Assert.Equal(75, Owned(1).enhanceExp);
		Assert.Equal("75", popup.enhanceExp.text);
		Assert.Equal(gold - 300, Lobby.inst.user.PlayUser.gold);

		GameHost.Send(PromotionPopup, "OnClickClose");
		GameHost.RunFor(0.5f);
		GameHost.Tap(Detail + "/classContainer/Promotion");
		// Two taps leave the count at 1, since only 25 experience is left to fill.
		GameHost.Send(PromotionPopup, "OnClickPlus");
		GameHost.Send(PromotionPopup, "OnClickPlus");
		Assert.Equal("1", popup.expInjectionCount.text);
		GameHost.Tap(PromotionPopup + "/buttonConfirm");
		Assert.True(GameHost.RunUntil(() => Owned(1).enhanceExp == 100, 5f));
		GameHost.Send(PromotionPopup, "OnClickClose");
		GameHost.RunFor(0.5f);
		Assert.Equal("Promote", EngineHost.FindByPath(Detail + "/classContainer/Promotion/Desc").GetComponent<UILabel>().text);

		GameHost.Tap(Detail + "/classContainer/Promotion");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath("Lobby_Initializer/root/PanelPromotionAni/ConfirmButton").activeInHierarchy, 10f), GameHost.Screen());
		GameHost.Tap("Lobby_Initializer/root/PanelPromotionAni/ConfirmButton");
		Assert.True(GameHost.RunUntil(() => Owned(1).characterGrade == CharacterGrade.TWO_STAR, 5f));
		Assert.Equal(0, Owned(1).enhanceExp);
		Assert.Equal(CharacterGrade.TWO_STAR, Lobby.inst.lobby.EnterCharacter.characterGrade);
		Assert.Equal(gold - 400, Lobby.inst.user.PlayUser.gold);

		GameHost.Tap(Detail + "/classContainer/Promotion");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(PromotionPopup).activeInHierarchy, 5f), GameHost.Screen());
		// At two stars gold limits the count: the loop taps once more than the (gold - 400) / 100
		// injections the user can pay for. With 1000 gold left, for example, 10 are affordable and
		// 11 taps are made; the count stays at 10 and the extra tap brings up the not-enough-gold
		// popup.
		for (int i = 0; i <= (gold - 400) / 100; i++)
		{
			GameHost.Send(PromotionPopup, "OnClickPlus");
		}
		Assert.Equal(((gold - 400) / 100).ToString(), popup.expInjectionCount.text);
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains("Not enough gold."), 5f), LobbyTests.SmallPopup());
	}

	// The small popup's part of the screen: its line and the deeper lines under it.
	static string Popup()
	{
		string[] lines = GameHost.Screen().Split('\n');
		// Finds the first line whose trimmed text starts with SmallPopupPanel; leading whitespace
		// in the dump shows the depth of each object.
		int start = Array.FindIndex(lines, l => l.TrimStart().StartsWith("SmallPopupPanel"));
		if (start < 0)
		{
			return string.Empty;
		}
		// The indent is the count of leading whitespace characters. For a header at indent 4,
		// lines at 6 or 8 are kept, and the first line back at 4 or less ends the range, so a
		// sibling after the popup is left out.
		int indent = lines[start].Length - lines[start].TrimStart().Length;
		int end = start + 1;
		while (end < lines.Length && lines[end].Length - lines[end].TrimStart().Length > indent)
		{
			end++;
		}
		// Returns the header line and its deeper lines; end is exclusive.
		return string.Join("\n", lines, start, end - start);
	}

	/// <summary>
	/// Reads the playing user from the lobby on every access, so a user object replaced by a later
	/// answer is still seen.
	/// </summary>
	static User User
	{
		get { return Lobby.inst.user.PlayUser; }
	}

	/// <summary>
	/// Runs an action against the admin panel. The two environment variables switch the panel on,
	/// and the callback gets the admin view's path. After 0.7 seconds the result popup's button is
	/// tapped and the big popup closed. The finally block clears both variables even when the
	/// action or a tap throws, so later steps run without admin features.
	/// </summary>
	static void Admin(Action<string> use)
	{
		Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", "1");
		Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", "1");
		try
		{
			GameHost.Send("Lobby_Initializer/root/TabPanel", "OnClickAdmin");
			use(LobbyTests.Popup + "/Admin");
			GameHost.RunFor(0.7f);
			GameHost.Tap(LobbyTests.PopupButton);
			GameHost.Send(LobbyTests.Popup, "OnClickClose");
		}
		finally
		{
			Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", null);
			Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", null);
		}
	}

	// The admin's league box moves the user to a carnivore league.
	static void ToCarnivoreLeague()
	{
		Admin(admin => GameHost.Tap(admin + "/QuickLeague/FOX5"));
		// Polls because the league changes only when the admin command's answer arrives.
		Assert.True(GameHost.RunUntil(() => User.league == League.ELEPHANT1 + 1, 5f));
	}

	/// <summary>
	/// Kills the entry character through the admin panel, then opens class 1's page, which these
	/// tests use as the entry. The label must read Revive before the given button is tapped:
	/// spriteEntry for the free or gold revive, adsButton for the ad path. The resulting popup is
	/// left open for the caller to answer.
	/// </summary>
	static void KillEntryAndOpenIt(string button = "spriteEntry")
	{
		Admin(admin => GameHost.Send(admin, "OnClickKillEnterCharacter"));
		OpenDetail(1);
		Assert.Equal("Revive", EngineHost.FindByPath(Detail + "/labelEntry").GetComponent<UILabel>().text);
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Detail + "/" + button).activeInHierarchy, 5f), GameHost.Screen());
		GameHost.Tap(Detail + "/" + button);
		GameHost.RunFor(0.6f);
	}

	// The dead entry character revived from its page with the popup's first button, as the user does.
	internal static void ReviveEntry()
	{
		// Opens whichever class is the entry, so it works whatever character the user has made the
		// entry.
		OpenDetail(Lobby.inst.lobby.EnterCharacter.characterClass);
		GameHost.Tap(Detail + "/spriteEntry");
		GameHost.RunFor(0.6f);
		// The popup's first button accepts the revive.
		GameHost.Tap(LobbyTests.PopupButton);
		Assert.True(GameHost.RunUntil(() => Lobby.inst.lobby.EnterCharacter.characterStatus == CharacterStatus.NORMAL, 5f), GameHost.Screen());
		// Leaves the page so the caller is back on the character list.
		GameHost.Tap(Detail + "/BackPage");
	}

	/// <summary>
	/// In a herbivore league the revive costs nothing; after the move to a carnivore league each
	/// revive costs the recover product's price until the gold runs short. With 1000 gold and a
	/// price of 300, for example, three revives leave 100 gold, and the fourth is refused with the
	/// character still dead.
	/// </summary>
	[Fact]
	public void DeadEntryIsRevivedFreeInTheHerbivoreLeaguesAndForGoldAboveUntilTheGoldIsShort()
	{
		LobbyTests.EnterLobby();
		int gold = User.gold;
		KillEntryAndOpenIt();
		GameHost.Tap(LobbyTests.PopupButton);
		Assert.True(GameHost.RunUntil(() => Owned(1).characterStatus == CharacterStatus.NORMAL, 5f), GameHost.Screen());
		Assert.Equal(CharacterStatus.NORMAL, Lobby.inst.lobby.EnterCharacter.characterStatus);
		Assert.Equal(gold, User.gold);

		GameHost.Tap(Detail + "/BackPage");
		ToCarnivoreLeague();
		int price = (int)GameDB.product.FindCharacterRecover().price;
		// Runs gold / price paid revives, as many as the starting gold pays for, so the kill after
		// the loop is the first the user cannot pay.
		for (int paid = 1; paid <= gold / price; paid++)
		{
			KillEntryAndOpenIt();
			// The popup states the price before it is accepted.
			Assert.Contains(price.ToString(), Popup());
			GameHost.Tap(LobbyTests.PopupButton);
			Assert.True(GameHost.RunUntil(() => Owned(1).characterStatus == CharacterStatus.NORMAL, 5f), GameHost.Screen());
			Assert.Equal(gold - paid * price, User.gold);
			GameHost.Tap(Detail + "/BackPage");
		}
		KillEntryAndOpenIt();
		GameHost.Tap(LobbyTests.PopupButton);
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains("Not enough gold."), 5f), LobbyTests.SmallPopup());
		// The refused revive leaves the remainder untouched.
		Assert.Equal(gold % price, User.gold);
		Assert.Equal(CharacterStatus.DEAD, Owned(1).characterStatus);
		Assert.Equal("Revive", EngineHost.FindByPath(Detail + "/labelEntry").GetComponent<UILabel>().text);
	}

	/// <summary>
	/// Uses the ad button in a carnivore league: the popup shows the views left, and the finished
	/// ad revives the entry and takes one view away.
	/// </summary>
	[Fact]
	public void AdWatchedToTheEndRevivesTheEntryAndUsesOneView()
	{
		LobbyTests.EnterLobby();
		ToCarnivoreLeague();
		int views = User.GetRemainAdViewCount();
		KillEntryAndOpenIt("adsButton");
		Assert.Contains(views.ToString(), Popup());
		GameHost.Tap(LobbyTests.PopupButton);
		Assert.True(GameHost.RunUntil(() => Owned(1).characterStatus == CharacterStatus.NORMAL, 5f), GameHost.Screen());
		Assert.Equal(views - 1, User.GetRemainAdViewCount());
		Assert.Equal(CharacterStatus.NORMAL, Lobby.inst.lobby.EnterCharacter.characterStatus);
	}

	// The list reaches the sixth character; the detail page lists the class's skins that are not owned yet: one bought there is worn and sent as the entry's skin, and the default one can be chosen again.
	[Fact]
	public void SkinBoughtOnTheDetailPageBecomesTheEntrySkin()
	{
		LobbyTests.EnterLobby();
		LobbyMoreTests.AdminGrant();
		OpenDetail(6);
		GameHost.Tap(Detail + "/BackPage");
		OpenDetail(1);
		// Skin 102 is not owned yet, so tapping it opens the purchase view rather than selecting
		// it.
		TapSkin(102);
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(LobbyTests.Popup + "/PurchaseView").activeInHierarchy, 5f), GameHost.Screen());
		Assert.Equal("A second look for Jackie.", EngineHost.FindByPath(LobbyTests.Popup + "/PurchaseView/Right/SkinDesc").GetComponent<UILabel>().text);
		GameHost.Tap(LobbyTests.Popup + "/PurchaseView/Right/PurchaseButton");
		// Ownership is read from the detail panel's skin list, which the purchase answer updates.
		Assert.True(GameHost.RunUntil(() => Lobby_Panel<LobbyCharacterDetail>.inst.SkinList.Exists(s => s.characterSkinType == 102 && s.owned), 5f), Popup());
		LobbyTests.TapPopupButton();
		GameHost.RunFor(0.6f);
		// Selecting the owned skin and then the entry button sends it as the entry's active skin.
		TapSkin(102);
		GameHost.Tap(Detail + "/spriteEntry");
		Assert.True(GameHost.RunUntil(() => Lobby.inst.lobby.EnterCharacter.activeCharacterSkinType == 102, 5f), Popup());
		LobbyTests.TapPopupButton();
		// Skin 101, the class's default, is chosen again the same way.
		TapSkin(101);
		GameHost.Tap(Detail + "/spriteEntry");
		Assert.True(GameHost.RunUntil(() => Lobby.inst.lobby.EnterCharacter.activeCharacterSkinType == 101, 5f), Popup());
	}

	/// <summary>
	/// Unlike OpenDetail this does not poll: the card must already be active under the page's Skin
	/// child, otherwise the assertion fails with the screen dump.
	/// </summary>
	static void TapSkin(int skin)
	{
		Lobby250Item card = Array.Find(LobbyTests.All<Lobby250Item>(), i => i.gameObject.activeInHierarchy && LobbyTests.PathOf(i.transform).StartsWith(Detail + "/Skin/") && i.GetComponent<ButtonProperty>().optionNumber == skin);
		Assert.True(card != null, GameHost.Screen());
		LobbyTests.TapObject(card.uiButton.gameObject);
	}

	/// <summary>
	/// Path of the diary view inside the big popup.
	/// </summary>
	const string Diary = LobbyTests.Popup + "/StoryView";

	/// <summary>
	/// The test expects class 2 to be owned. Its record tab is enabled, the story is shown first,
	/// and the record list has as many buttons as the diary data for class 2. Opening the pattern
	/// record hides the list. For class 3 the diary shows only the story, with the record tab
	/// disabled.
	/// </summary>
	[Fact]
	public void DiaryShowsTheStoryAndTheRecordsOfAnOwnedCharacterOnly()
	{
		LobbyTests.EnterLobby();
		OpenDetail(2);
		GameHost.Tap(Detail + "/Diary");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Diary).activeInHierarchy, 5f), GameHost.Screen());
		GameHost.RunFor(0.5f);
		LobbyStoryView view = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<LobbyStoryView>();
		Assert.True(view.tabs.recordTabCollider.enabled);
		Assert.True(view.detail.story.gameObject.activeSelf);
		Assert.StartsWith("[77CAFF]Fiora (002)[-]\nA test subject", ((StoryNoImgType)view.detail.story).contentLabel.text);
		GameHost.Tap(Diary + "/tabs/recordTabCollider");
		LobbyRecordButton[] records = Array.FindAll(LobbyTests.All<LobbyRecordButton>(), b => b.gameObject.activeInHierarchy);
		Assert.Equal(GameDB.character.FindDiaryData(2).size, records.Length);
		// The first record button counts found behaviour patterns, none of three so far.
		Assert.Equal("Behavior patterns\n(0/3)", EngineHost.FindByPath(Diary + "/list/Exp_Bg_Button 1/label").GetComponent<UILabel>().text);
		// Sends the record type as the handler's argument, as the button would.
		GameHost.Send(Diary, "viewRecord", (int)RecordType.PATTERN);
		Assert.True(view.detail.record.gameObject.activeSelf);
		Assert.Equal("Looks for a blunt weapon first and fights with it.", ((StoryImgType)view.detail.record).contentLabel.text);
		Assert.False(view.list.gameObject.activeSelf);

		GameHost.Send(LobbyTests.Popup, "OnClickClose");
		GameHost.RunFor(0.6f);
		GameHost.Tap(Detail + "/BackPage");
		OpenDetail(3);
		GameHost.Tap(Detail + "/Diary");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Diary).activeInHierarchy, 5f), GameHost.Screen());
		// The same view object serves the reopened diary, so the earlier reference now shows class
		// 3's state.
		Assert.False(view.tabs.recordTabCollider.enabled);
		Assert.True(view.detail.story.gameObject.activeSelf);
	}

	/// <summary>
	/// Path of the small popup's first ButtonPivot button, which these tests tap to confirm the
	/// rename, reset, device-code and language dialogs.
	/// </summary>
	const string OkButton = "Lobby_Initializer/root/SmallPopupPanel/ButtonPivot/Button_-1";
	/// <summary>
	/// Preset page inside the dictionary tab.
	/// </summary>
	const string Preset = "Lobby_Initializer/root/TabPanel/Containers/Dictionary/Preset";

	/// <summary>
	/// Waits up to 5 seconds for an active text input under the small popup. It sets the input's
	/// value directly rather than by key presses, lets 0.6 seconds pass and taps the given button,
	/// LobbyTests.PopupButton by default.
	/// </summary>
	static void TypeInPopup(string text, string button = LobbyTests.PopupButton)
	{
		UIInput input = null;
		Assert.True(GameHost.RunUntil(() => (input = Array.Find(LobbyTests.All<UIInput>(), i => i.gameObject.activeInHierarchy && LobbyTests.PathOf(i.transform).Contains("SmallPopupPanel"))) != null, 5f), GameHost.Screen());
		input.value = text;
		GameHost.RunFor(0.6f);
		GameHost.Tap(button);
	}

	[Fact]
	public void PresetSlotTakesAnItemAndGroupsAreBoughtAndRenamedWithCheckedNames()
	{
		LobbyTests.EnterLobby();
		LobbyTests.ShowTab(ContainerTab.Dictionary);
		// Keeps the current list so the wait below can tell, by reference, when the preset page's
		// answer has replaced it.
		List<NavPresetGroup> before = Lobby.inst.user.PresetGroups;
		GameHost.Tap("Lobby_Initializer/root/TabPanel/Containers/Dictionary/Tabs/Preset");
		// The preset page's own list comes with its answer, which replaces the user's.
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Preset).activeInHierarchy && Lobby.inst.user.PresetGroups != null && Lobby.inst.user.PresetGroups != before, 5f), GameHost.Screen());
		// The picker is expected to list items in the same order as this query, so its found-th
		// entry carries items[found].code.
		List<ItemData> items = GameDB.item.FindItemsByTypes(ItemType.NONE, WeaponType.BLADE);
		foreach (int slot in new[] { 2, 5 })
		{
			// Slot 2 takes the first listed item and slot 5 the second.
			int found = slot == 2 ? 0 : 1;
			GameHost.Tap(Preset + "/itemContainer/Slot_" + slot);
			Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(LobbyTests.Popup + "/PresetItemListView").activeInHierarchy, 5f), GameHost.Screen());
			GameHost.Tap(LobbyTests.Popup + "/PresetItemListView/SearchList/Grid/SearchItem_01 (" + found + ")");
			Assert.True(GameHost.RunUntil(() => Lobby.inst.user.PresetGroups[0].presets.Exists(p => p.slotNum == slot && p.item == items[found].code), 5f), GameHost.Screen());
			Assert.True(EngineHost.FindByPath(Preset + "/itemContainer/Slot_" + slot + "/Info").activeSelf);
			GameHost.RunFor(0.3f);
		}
		// Deleting slot 5 must leave slot 2 filled.
		GameHost.Tap(Preset + "/itemContainer/Slot_5/Delete");
		Assert.True(GameHost.RunUntil(() => !Lobby.inst.user.PresetGroups[0].presets.Exists(p => p.slotNum == 5), 5f));
		Assert.False(EngineHost.FindByPath(Preset + "/itemContainer/Slot_5/Info").activeSelf);
		Assert.True(EngineHost.FindByPath(Preset + "/itemContainer/Slot_2/Info").activeSelf);

		// A new group costs 300 gold. A name with a forbidden word is refused before any gold is
		// taken, and an accepted name adds the group as the second tab.
		int gold = User.gold;
		GameHost.Tap(Preset + "/addPresetGroupButton");
		GameHost.RunFor(0.6f);
		Assert.Contains("300", Popup());
		TypeInPopup("bitch");
		Assert.True(GameHost.RunUntil(() => Popup().Contains("forbidden word"), 5f), Popup());
		Assert.Equal(gold, User.gold);
		LobbyTests.TapPopupButton();
		TypeInPopup("Weapons");
		Assert.True(GameHost.RunUntil(() => Lobby.inst.user.PresetGroups.Count == 2, 5f), Popup());
		Assert.Equal(gold - 300, User.gold);
		Assert.Equal("Weapons", EngineHost.FindByPath(Preset + "/GroupTabs/Tab_1/Label").GetComponent<UILabel>().text);
		Assert.True(EngineHost.FindByPath(Preset + "/GroupTabs/Tab_1").activeSelf);
		LobbyTests.TapPopupButton();

		GameHost.Tap(Preset + "/Options/Option_0/Rename");
		// An empty name is refused under the rule of 2 to 8 characters.
		TypeInPopup("", OkButton);
		Assert.True(GameHost.RunUntil(() => Popup().Contains("Enter 2 to 8 characters."), 5f), Popup());
		LobbyTests.TapPopupButton();
		TypeInPopup("Armor", OkButton);
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Preset + "/GroupTabs/Tab_0/Label").GetComponent<UILabel>().text == "Armor", 5f), Popup());
		LobbyTests.TapPopupButton();
		// Reset, once confirmed, empties the group's presets, and slot 2's info goes away.
		GameHost.Tap(Preset + "/Options/Option_0/Reset");
		GameHost.RunFor(0.6f);
		GameHost.Tap(OkButton);
		Assert.True(GameHost.RunUntil(() => Lobby.inst.user.PresetGroups[0].presets.Count == 0, 5f), Popup());
		Assert.False(EngineHost.FindByPath(Preset + "/itemContainer/Slot_2/Info").activeSelf);

		// Leaving the tab and opening it again reloads the page; the renamed and bought groups
		// must still be there.
		LobbyTests.ShowTab(ContainerTab.Default);
		LobbyTests.ShowTab(ContainerTab.Dictionary);
		GameHost.Tap("Lobby_Initializer/root/TabPanel/Containers/Dictionary/Tabs/Preset");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Preset + "/GroupTabs/Tab_0/Label").GetComponent<UILabel>().text == "Armor", 5f));
		Assert.Equal("Weapons", EngineHost.FindByPath(Preset + "/GroupTabs/Tab_1/Label").GetComponent<UILabel>().text);
	}

	/// <summary>
	/// Path of the settings view inside the big popup.
	/// </summary>
	const string Setting = LobbyTests.Popup + "/SettingView";

	[Fact]
	public void DeviceTransferMovesTheAccountByCodeAndLinkingStopsAtSignIn()
	{
		LobbyTests.EnterLobby();
		string sender = User.nickname;
		GameHost.Send(LobbyTests.Home, "OnSettingClick");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Setting).activeInHierarchy, 5f));
		GameHost.Send(Setting, "OnClickSocial");
		// Account linking stops here with the failed account information request.
		Assert.True(GameHost.RunUntil(() => Popup().Contains("Failed to request account information"), 5f), Popup());
		GameHost.Send(Setting, "OnClickSendDevice");
		// The send path shows an eight-digit transfer code in the popup.
		Assert.True(GameHost.RunUntil(() => Regex.IsMatch(Popup(), "\\d{8}"), 5f), Popup());
		string code = Regex.Match(Popup(), "\\d{8}").Value;

		// Entering the lobby again makes a fresh user, checked by its nickname differing from the
		// sender's.
		LobbyTests.EnterLobby();
		Assert.NotEqual(sender, User.nickname);
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(LobbyTests.Home) != null && EngineHost.FindByPath(LobbyTests.Home).activeInHierarchy, 5f), GameHost.Screen());
		GameHost.Send(LobbyTests.Home, "OnSettingClick");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Setting).activeInHierarchy, 5f));
		GameHost.Send(Setting, "OnClickGetDevice");
		// Picks an eight-digit code different from the real one, so this attempt is always wrong.
		TypeInPopup(code == "12345678" ? "87654321" : "12345678", OkButton);
		Assert.True(GameHost.RunUntil(() => Popup().Contains("The code is wrong"), 5f), Popup());
		LobbyTests.TapPopupButton();
		// Moves the server clock 181 seconds ahead, after which the real code is refused as well.
		// The finally block resets the shift so later steps and tests run on normal time.
		Server.Micros.Shift = 181 * Server.Micros.Second;
		try
		{
			GameHost.Send(Setting, "OnClickGetDevice");
			TypeInPopup(code, OkButton);
			Assert.True(GameHost.RunUntil(() => Popup().Contains("The code is wrong"), 5f), Popup());
		}
		finally
		{
			Server.Micros.Shift = 0;
		}
		LobbyTests.TapPopupButton();
		GameHost.Send(Setting, "OnClickGetDevice");
		TypeInPopup(code, OkButton);
		// The right code in time moves the account and asks for a restart.
		Assert.True(GameHost.RunUntil(() => Popup().Contains("restart"), 5f), Popup());
		LobbyTests.TapPopupButton();
		// The restart lands on the title scene, whose popup button is tapped on every poll until
		// the lobby is back with the sender's nickname; the wait is 30 seconds because scenes are
		// loaded again.
		Assert.True(GameHost.RunUntil(() =>
		{
			EngineHost.SendMessage("SceneTitle/UIPanel/Panel_PopUp/ButtonPivot/Button_-1", "OnClick", null);
			return GameHost.ActiveScene == "Lobby" && Lobby.inst != null && Lobby.inst.user.PlayUser.nickname == sender;
		}, 30f), GameHost.Screen());
	}

	// The language list opened from its box, and a language tapped in it.
	static void PickLanguage(SupportLanguage language)
	{
		GameHost.Tap(Setting + "/languageBox/SeletedBox");
		GameHost.RunFor(0.3f);
		// Each entry in the language list is a child named by the language's FromDesc text.
		GameHost.Tap(Setting + "/languageBox/Container/" + language.FromDesc() + "/Bg");
		GameHost.RunFor(0.6f);
	}

	/// <summary>
	/// The FAQ popup is closed and its new-icon cleared. The first language pick is declined and
	/// changes nothing; the second is confirmed and restarts at the title in the new language.
	/// </summary>
	[Fact]
	public void HelpOpensTheFaqAndANewLanguageRestartsAtTheTitle()
	{
		LobbyTests.EnterLobby();
		SupportLanguage language = LocalizationDB.language;
		GameHost.Send(LobbyTests.Home, "OnSettingClick");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Setting).activeInHierarchy, 5f));
		GameHost.Send(Setting, "OnClickFAQ");
		GameHost.RunFor(0.6f);
		Assert.Contains("Improving Translation", Popup());
		GameHost.Tap("Lobby_Initializer/root/SmallPopupPanel/ButtonGridPivot/Button_-1");
		GameHost.RunFor(0.6f);
		Assert.False(EngineHost.FindByPath("Lobby_Initializer/root/SmallPopupPanel").activeInHierarchy);
		Assert.False(EngineHost.FindByPath(Setting + "/newFAQIcon").activeSelf);
		try
		{
			PickLanguage(SupportLanguage.Japanese);
			Assert.Contains("Really change the language setting?", Popup());
			// The popup's first button declines here, so the label and the language stay as they
			// were.
			GameHost.Tap(LobbyTests.PopupButton);
			GameHost.RunFor(0.6f);
			Assert.Equal(language.FromDesc(), EngineHost.FindByPath(Setting + "/languageBox/SeletedBox/Label").GetComponent<UILabel>().text);
			Assert.Equal(language, LocalizationDB.language);
			PickLanguage(SupportLanguage.Japanese);
			// OkButton confirms, and the confirmation already arrives in the new language.
			GameHost.Tap(OkButton);
			Assert.True(GameHost.RunUntil(() => Popup().Contains("言語が変更されました。"), 5f), Popup());
			LobbyTests.TapPopupButton();
			Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Title", 10f), GameHost.Screen());
			Assert.Equal(SupportLanguage.Japanese, LocalizationDB.language);
		}
		finally
		{
			// Restores the static language so later tests run with the original one, even after a
			// failure.
			LocalizationDB.SetLanguage(language);
		}
	}
}
