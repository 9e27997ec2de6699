/*
 * Covers the notice promotions, quests, nickname change, league records and dictionary pages. Also
 * provides AdminGrant, the currency top-up that other test files call. Every test starts from
 * LobbyTests.EnterLobby and drives the UI by hierarchy path, polling with GameHost.RunUntil.
 * AdminGrant must run with a Lobby already entered. It sets two environment variables around the
 * admin panel's currency command. It waits for the panel's own loads before granting, then closes
 * its popups. Entry and Cards find dictionary entries by page, so that
 * DictionaryPagesOpenTheirEntries can walk every page the same way.
 */
using System;
using System.Collections.Generic;
using BlackSurvival;
using BlackSurvival.Model;
using UnityEngine;
using Xunit;

public class LobbyMoreTests
{
	const string Notice = "Lobby_Initializer/root/Panel_Notice";

	[Fact]
	public void PromotionBannersPageAndTheirButtonJumpsToTheShop()
	{
		LobbyTests.EnterLobby();
		GameHost.Send(LobbyTests.Home, "OnClickNotice");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Notice).activeInHierarchy, 5f));
		Lobby_Notice notice = Lobby_Panel<Lobby_Notice>.inst;
		// Two promotions are expected, and the second's event button starts hidden.
		Assert.Equal(2, notice.promotions.Count);
		Assert.False(EngineHost.FindByPath(Notice + "/Btn_Notice_Event2").activeSelf);

		// True steps forward and false steps back, both wrapping over two items: 0 to 1, 1 to 0,
		// then back from 0 to 1.
		GameHost.Send(Notice, "OnClickChangeNextNotice", true);
		Assert.Equal(1, notice.Selected_Notice_Index);
		Assert.True(EngineHost.FindByPath(Notice + "/Btn_Notice_Event1").activeSelf);
		Assert.Equal("Shop", EngineHost.FindByPath(Notice + "/Btn_Notice_Event1/Label_Btn_Noice_Event").GetComponent<UILabel>().text);
		GameHost.Send(Notice, "OnClickChangeNextNotice", true);
		Assert.Equal(0, notice.Selected_Notice_Index);
		GameHost.Send(Notice, "OnClickChangeNextNotice", false);
		Assert.Equal(1, notice.Selected_Notice_Index);

		// The first event button, labelled Shop, must close the notice and show the Shop
		// container.
		GameHost.Send(Notice, "OnClickBtnEvent1");
		Assert.True(GameHost.RunUntil(() => !EngineHost.FindByPath(Notice).activeInHierarchy && EngineHost.FindByPath("Lobby_Initializer/root/TabPanel/Containers/Shop").activeInHierarchy, 5f), GameHost.Screen());
	}

	static LobbyQuestItem[] QuestItems()
	{
		return Array.FindAll(LobbyTests.All<LobbyQuestItem>(), q => q.gameObject.activeInHierarchy);
	}

	// Quest progress only moves in a battle, so in the Lobby every quest lists as unfinished and clear-all has nothing to clear.
	[Fact]
	public void QuestsListByRenewalTypeAndUnfinishedOnesStayUnrewarded()
	{
		LobbyTests.EnterLobby();
		int bearPoint = Lobby.inst.user.PlayUser.bearPoint;
		GameHost.Tap(LobbyTests.Home + "/Contents/Sub_Content/Button_Quest");
		// Polls until the quest popup is open and lists two quests, each labelled Incomplete. The
		// weekly tab must also list two.
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(LobbyTests.Popup + "/Quest").activeInHierarchy && QuestItems().Length == 2, 5f), GameHost.Screen());
		Assert.All(QuestItems(), q => Assert.Equal("Incomplete", EngineHost.FindByPath(LobbyTests.PathOf(q.transform) + "/ConfirmButtonLabel").GetComponent<UILabel>().text));

		GameHost.Tap(LobbyTests.Popup + "/Quest/Tabs/WEEKLY");
		Assert.Equal(2, QuestItems().Length);

		GameHost.Send(LobbyTests.Popup + "/Quest", "OnClickClearAll");
		GameHost.RunFor(0.5f);
		// Clear-all must leave bear points as they were and the weekly completed count at zero.
		Assert.Equal(bearPoint, Lobby.inst.user.PlayUser.bearPoint);
		Assert.Equal(0, MonoBehaviourInstance<LobbyQuestManager>.inst.completeQuestCount(QuestRenewalType.WEEKLY));
	}

	// The admin panel's currency grant (a debug build's tool).
	internal static void AdminGrant()
	{
		// Gems are read before the grant so that the grant can be checked as exactly +1000.
		int gem = Lobby.inst.user.PlayUser.gem;
		// Both variables are set only for the grant, and the finally block clears them even when
		// an assert throws.
		Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", "1");
		Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", "1");
		try
		{
			bool productsAnswered = false;
			// Subscribed before the panel opens, so that the product refresh the panel triggers is
			// not missed.
			MonoBehaviourInstance<Lobby_Product_Manager>.inst.OnUpdateAllProduct += () => productsAnswered = true;
			GameHost.Send("Lobby_Initializer/root/TabPanel", "OnClickAdmin");
			// The panel's own loads answer with the currencies from before the grant: a late one would undo it on the client, so the grant waits for them.
			Assert.True(GameHost.RunUntil(() => productsAnswered && Loaded("skins") && Loaded("characters"), 10f), GameHost.Screen());
			GameHost.Send(LobbyTests.Popup + "/Admin", "OnClickCurrency");
			Assert.True(GameHost.RunUntil(() => Lobby.inst.user.PlayUser.gem == gem + 1000, 15f), gem + " -> " + Lobby.inst.user.PlayUser.gem + "\n" + GameHost.Screen());
		}
		finally
		{
			Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", null);
			Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", null);
		}
		// Closes the grant's result popup, then the admin panel.
		LobbyTests.TapPopupButton();
		GameHost.Send(LobbyTests.Popup, "OnClickClose");
	}

	/// <summary>
	/// Reads the admin view's private instance field by reflection. A non-null value means that
	/// load has answered, and false is returned while the panel is inactive.
	/// </summary>
	static bool Loaded(string field)
	{
		GameObject admin = EngineHost.FindByPath(LobbyTests.Popup + "/Admin");
		return admin.activeInHierarchy && typeof(LobbyAdminView).GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(admin.GetComponent<LobbyAdminView>()) != null;
	}

	/// <summary>
	/// Polls for an active UIInput inside the small popup, sets its value directly and confirms
	/// with Button_0.
	/// </summary>
	static void TypeNickname(string name)
	{
		UIInput input = null;
		Assert.True(GameHost.RunUntil(() => (input = Array.Find(LobbyTests.All<UIInput>(), i => i.gameObject.activeInHierarchy && LobbyTests.PathOf(i.transform).Contains("SmallPopupPanel"))) != null, 5f), GameHost.Screen());
		input.value = name;
		LobbyTests.TapPopupButton();
	}

	[Fact]
	public void PaidNicknameChangeRefusesSwearWordsThenBuysTheName()
	{
		LobbyTests.EnterLobby();
		string before = Lobby.inst.user.PlayUser.nickname;
		int gem = Lobby.inst.user.PlayUser.gem;
		GameHost.Send(LobbyTests.Home, "OnProfileClick");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(LobbyTests.Popup + "/ProfileView").activeInHierarchy, 5f));
		GameHost.RunFor(1f);
		GameHost.Send(LobbyTests.Popup + "/ProfileView", "OnClickNickName");
		// Before the grant, the paid change must be refused for lack of gems.
		TypeNickname("nkpoor");
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains("Not enough gems."), 5f), LobbyTests.SmallPopup());
		GameHost.Tap(LobbyTests.PopupButton);

		AdminGrant();
		gem = Lobby.inst.user.PlayUser.gem;
		GameHost.Send(LobbyTests.Home, "OnProfileClick");
		GameHost.RunFor(1f);
		GameHost.Send(LobbyTests.Popup + "/ProfileView", "OnClickNickName");
		// A forbidden word must be refused and must leave the nickname unchanged.
		TypeNickname("bitch");
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains("forbidden word"), 5f), LobbyTests.SmallPopup());
		Assert.Equal(before, Lobby.inst.user.PlayUser.nickname);

		LobbyTests.TapPopupButton();
		// Six hex digits from a new GUID keep the name unique across runs, e.g. "nk" plus
		// "3fa09c".
		string name = "nk" + Guid.NewGuid().ToString("N").Substring(0, 6);
		TypeNickname(name);
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains(name), 5f), LobbyTests.SmallPopup());
		GameHost.RunFor(0.6f);
		// The name is confirmed with Button_-1, and the change must then cost exactly 300 gems.
		GameHost.Tap("Lobby_Initializer/root/SmallPopupPanel/ButtonPivot/Button_-1");
		Assert.True(GameHost.RunUntil(() => Lobby.inst.user.PlayUser.nickname == name, 5f), Lobby.inst.user.PlayUser.nickname);
		Assert.Equal(gem - 300, Lobby.inst.user.PlayUser.gem);
	}

	[Fact]
	public void LeagueShowsRecordsAndTheTop100WithMyRank()
	{
		LobbyTests.EnterLobby();
		// Plays one round first so that the league has a recent record to list.
		LobbyEventTests.PlaySingleRoundAgainstAi();
		const string League = LobbyTests.Popup + "/LeagueView";
		GameHost.Send(LobbyTests.Home, "OnLeagueClick");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(League).activeInHierarchy, 5f), GameHost.Screen());
		GameHost.RunFor(1f);
		Assert.True(EngineHost.FindByPath(League + "/RecentRecord").activeInHierarchy);
		const string Record = League + "/RecentRecord/RecordListScroll/ListTable/RecordItem(Clone)";
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Record) != null, 5f), GameHost.Screen());
		// The record's start time must begin with today's date in yyyy-MM-dd form.
		Assert.StartsWith(DateTime.Now.ToString("yyyy-MM-dd"), EngineHost.FindByPath(Record + "/Summary/GameTime/GameStartTime").GetComponent<UILabel>().text);
		GameHost.Tap(Record);
		// Tapping the record expands it. Its attack line must begin with the localized key
		// followed by ": ".
		Assert.StartsWith(LocalizationDB.Dynamic("공격") + ": ", EngineHost.FindByPath(Record + "/Detail/DetailInfo/Attack").GetComponent<UILabel>().text);
		GameHost.Tap(League + "/Tab/TotalRecord");
		Assert.True(EngineHost.FindByPath(League + "/TotalRecord").activeInHierarchy);
		GameHost.Tap(League + "/Tab/Top100");
		Assert.True(EngineHost.FindByPath(League + "/Top100").activeInHierarchy);
		Assert.False(EngineHost.FindByPath(League + "/TotalRecord").activeInHierarchy);
		// The user's nickname must appear in the screen text after the first "Top100".
		Assert.Contains(Lobby.inst.user.PlayUser.nickname, GameHost.Screen().Substring(GameHost.Screen().IndexOf("Top100")));
	}

	// Each page of the dictionary opens two of its entries in their popups; the item page lists the weapon type its check box picks, and an empty row of it opens nothing; an item's popup lists the items made from it, and a monster's shows its attack and defence in their own slots.
	[Fact]
	public void DictionaryPagesOpenTheirEntries()
	{
		LobbyTests.EnterLobby();
		const string Dictionary = "Lobby_Initializer/root/TabPanel/Containers/Dictionary";
		LobbyTests.ShowTab(ContainerTab.Dictionary);
		// Guide has no popup. Its entries open a detail view instead, handled by the null branch
		// below.
		foreach (var page in new (string tab, string popup)[] { ("Item", "ItemView"), ("Map", "MapView"), ("Monster", "MonsterView"), ("Guide", null) })
		{
			GameHost.Tap(Dictionary + "/Tabs/" + page.tab);
			Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Dictionary + "/" + page.tab).activeInHierarchy, 5f), GameHost.Screen());
			GameHost.RunFor(0.3f);
			if (page.tab == "Monster")
			{
				// The monster page lists one card per class whose monsterClass is not 0.
				Assert.Equal(GameDB.monster.FindClassAll().FindAll(m => m.monsterClass != 0).Count, Cards(Dictionary + "/Monster").Length);
			}
			if (page.tab == "Item")
			{
				foreach (WeaponType weapon in new[] { WeaponType.BOW, WeaponType.GUN, WeaponType.BLADE })
				{
					// Check box names carry the weapon enum's int value. The first row must name
					// the first item of that weapon type.
					GameHost.Tap(Dictionary + "/Item/CheckButtons/Check_Weapon/Check_Weapon_" + (int)weapon + "/Collider");
					Assert.Contains(GameDB.item.FindItemsByTypes(ItemType.NONE, weapon)[0].GetDicItemName(), Entry(Dictionary + "/Item", 0).transform.Find("Label_Name").GetComponent<UILabel>().text);
					if (weapon == WeaponType.GUN)
					{
						// Row index Count is one past the last gun item, so it is an empty row,
						// and tapping it must leave the item view closed.
						GameHost.Tap(LobbyTests.PathOf(Entry(Dictionary + "/Item", GameDB.item.FindItemsByTypes(ItemType.NONE, weapon).Count).transform));
						GameHost.RunFor(0.5f);
						GameObject view = EngineHost.FindByPath(LobbyTests.Popup + "/ItemView");
						Assert.False(view != null && view.activeInHierarchy);
					}
				}
			}
			// Opens entry 1 first, then entry 0.
			for (int entry = 1; entry >= 0; entry--)
			{
				LobbyTests.TapObject(Entry(Dictionary + "/" + page.tab, entry));
				if (page.popup == null)
				{
					Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Dictionary + "/Guide/Guide_Detail").activeInHierarchy, 5f), GameHost.Screen());
					GameHost.Send(Dictionary + "/Guide", "OnClickBack");
					continue;
				}
				Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(LobbyTests.Popup + "/" + page.popup).activeInHierarchy, 5f), GameHost.Screen());
				if (page.tab == "Item")
				{
					GameHost.RunFor(0.3f);
					HighRankInfo[] made = Array.FindAll(LobbyTests.All<HighRankInfo>(), h => h.gameObject.activeInHierarchy);
					// BLADE was the last weapon ticked, so entry n is the nth blade item. Its
					// popup's active rows must list, in order, the colored names of the items made
					// from it.
					Assert.Equal(GameDB.item.FindItemsByTypes(ItemType.NONE, WeaponType.BLADE)[entry].GetSynthesizableItems().ConvertAll(i => i.GetItemColorName()), Array.ConvertAll(made, h => h.transform.Find("Label_Name").GetComponent<UILabel>().text));
				}
				if (page.tab == "Monster")
				{
					// Fields with codes up to 22 each have a map sprite. At least one must be
					// white and at least one gray.
					List<UISprite> places = GameDB.fieldType.FindAll().FindAll(f => f.code <= 22).ConvertAll(f => EngineHost.FindByPath(LobbyTests.Popup + "/MonsterView/Obj_Map_List/Spr_Map_" + f.MapCode).GetComponent<UISprite>());
					Assert.Equal(22, places.Count);
					Assert.Contains(places, m => m.color == Color.white);
					Assert.Contains(places, m => m.color == Color.gray);
					// The shown monster is found by its displayed name. Its attack and defence
					// must appear in their own slots.
					MonsterClassData shown = GameDB.monster.FindClassAll().Find(m => m.GetName() == EngineHost.FindByPath(LobbyTests.Popup + "/MonsterView/UIPart_PicFrame/Label_Name").GetComponent<UILabel>().text);
					Assert.Equal(shown.attack.ToString(), EngineHost.FindByPath(LobbyTests.Popup + "/MonsterView/Stat_Atk/Label").GetComponent<UILabel>().text);
					Assert.Equal(shown.defence.ToString(), EngineHost.FindByPath(LobbyTests.Popup + "/MonsterView/Stat_Dfc/Label").GetComponent<UILabel>().text);
				}
				GameHost.Send(LobbyTests.Popup, "OnClickClose");
				GameHost.RunFor(0.3f);
			}
		}
	}

	// The n-th entry of a dictionary page: a search row, a field, a monster card or a guide button.
	static GameObject Entry(string page, int n)
	{
		if (page.EndsWith("Item"))
		{
			// Item rows are named by index, e.g. n = 2 gives "SearchItem_01 (2)".
			return EngineHost.FindByPath(page + "/SearchList/Grid/SearchItem_01 (" + n + ")");
		}
		if (page.EndsWith("Map"))
		{
			// Map entries are named by the code of the nth field in GameDB order.
			return EngineHost.FindByPath(page + "/Fields/" + GameDB.fieldType.FindAll()[n].code);
		}
		if (page.EndsWith("Monster"))
		{
			return Cards(page)[n].uiButton.gameObject;
		}
		// Guide buttons are the active ones whose path starts with the page path, taken in the
		// order that All returns them.
		return Array.FindAll(LobbyTests.All<LobbyGiudeButton>(), b => b.gameObject.activeInHierarchy && LobbyTests.PathOf(b.transform).StartsWith(page))[n].button.gameObject;
	}

	/// <summary>
	/// Active LobbyItems whose path starts with the page path.
	/// </summary>
	static LobbyItem[] Cards(string page)
	{
		return Array.FindAll(LobbyTests.All<LobbyItem>(), i => i.gameObject.activeInHierarchy && LobbyTests.PathOf(i.transform).StartsWith(page));
	}
}
