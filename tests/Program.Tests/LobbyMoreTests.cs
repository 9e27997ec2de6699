using System;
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
		Assert.Equal(2, notice.promotions.Count);
		Assert.False(EngineHost.FindByPath(Notice + "/Btn_Notice_Event2").activeSelf);

		GameHost.Send(Notice, "OnClickChangeNextNotice", true);
		Assert.Equal(1, notice.Selected_Notice_Index);
		Assert.True(EngineHost.FindByPath(Notice + "/Btn_Notice_Event1").activeSelf);
		Assert.Equal("Shop", EngineHost.FindByPath(Notice + "/Btn_Notice_Event1/Label_Btn_Noice_Event").GetComponent<UILabel>().text);
		GameHost.Send(Notice, "OnClickChangeNextNotice", true);
		Assert.Equal(0, notice.Selected_Notice_Index);
		GameHost.Send(Notice, "OnClickChangeNextNotice", false);
		Assert.Equal(1, notice.Selected_Notice_Index);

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
		ButtonProperty daily = LobbyTests.Property(null);
		daily.optionNumber = (int)QuestRenewalType.DAILY;
		GameHost.Send(LobbyTests.Home, "OnClickQuest", daily);
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(LobbyTests.Popup + "/Quest").activeInHierarchy && QuestItems().Length == 2, 5f), GameHost.Screen());
		Assert.All(QuestItems(), q => Assert.Equal("Incomplete", EngineHost.FindByPath(LobbyTests.PathOf(q.transform) + "/ConfirmButtonLabel").GetComponent<UILabel>().text));

		ButtonProperty weekly = LobbyTests.Property(null);
		weekly.optionNumber = (int)QuestRenewalType.WEEKLY;
		GameHost.Send(LobbyTests.Popup + "/Quest", "OnClickRenewalType", weekly);
		Assert.Equal(2, QuestItems().Length);

		GameHost.Send(LobbyTests.Popup + "/Quest", "OnClickClearAll");
		GameHost.RunFor(0.5f);
		Assert.Equal(bearPoint, Lobby.inst.user.PlayUser.bearPoint);
		Assert.Equal(0, MonoBehaviourInstance<LobbyQuestManager>.inst.completeQuestCount(QuestRenewalType.WEEKLY));
	}

	// The admin panel's currency grant (a debug build's tool).
	internal static void AdminGrant()
	{
		int gem = Lobby.inst.user.PlayUser.gem;
		Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", "1");
		Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", "1");
		try
		{
			GameHost.Send("Lobby_Initializer/root/TabPanel", "OnClickAdmin");
			GameHost.Send(LobbyTests.Popup + "/Admin", "OnClickCurrency");
			Assert.True(GameHost.RunUntil(() => Lobby.inst.user.PlayUser.gem == gem + 1000, 5f));
		}
		finally
		{
			Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", null);
			Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", null);
		}
		LobbyTests.TapPopupButton();
		GameHost.Send(LobbyTests.Popup, "OnClickClose");
	}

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
		TypeNickname("nkpoor");
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains("Not enough gems."), 5f), LobbyTests.SmallPopup());
		GameHost.Tap(LobbyTests.PopupButton);

		AdminGrant();
		gem = Lobby.inst.user.PlayUser.gem;
		GameHost.Send(LobbyTests.Home, "OnProfileClick");
		GameHost.RunFor(1f);
		GameHost.Send(LobbyTests.Popup + "/ProfileView", "OnClickNickName");
		TypeNickname("bitch");
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains("forbidden word"), 5f), LobbyTests.SmallPopup());
		Assert.Equal(before, Lobby.inst.user.PlayUser.nickname);

		LobbyTests.TapPopupButton();
		string name = "nk" + Guid.NewGuid().ToString("N").Substring(0, 6);
		TypeNickname(name);
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains(name), 5f), LobbyTests.SmallPopup());
		GameHost.RunFor(0.6f);
		GameHost.Tap("Lobby_Initializer/root/SmallPopupPanel/ButtonPivot/Button_-1");
		Assert.True(GameHost.RunUntil(() => Lobby.inst.user.PlayUser.nickname == name, 5f), Lobby.inst.user.PlayUser.nickname);
		Assert.Equal(gem - 300, Lobby.inst.user.PlayUser.gem);
	}

	[Fact]
	public void LeagueShowsRecordsAndTheTop100WithMyRank()
	{
		LobbyTests.EnterLobby();
		const string League = LobbyTests.Popup + "/LeagueView";
		GameHost.Send(LobbyTests.Home, "OnLeagueClick");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(League).activeInHierarchy, 5f), GameHost.Screen());
		GameHost.RunFor(1f);
		GameHost.Send(League, "OnToggle", LobbyTests.Property("TotalRecord"));
		Assert.True(EngineHost.FindByPath(League + "/TotalRecord").activeInHierarchy);
		GameHost.Send(League, "OnToggle", LobbyTests.Property("Top100"));
		Assert.True(EngineHost.FindByPath(League + "/Top100").activeInHierarchy);
		Assert.False(EngineHost.FindByPath(League + "/TotalRecord").activeInHierarchy);
		Assert.Contains(Lobby.inst.user.PlayUser.nickname, GameHost.Screen().Substring(GameHost.Screen().IndexOf("Top100")));
	}

	[Fact]
	public void DictionaryListsTheMonstersOfTheTableAndOpensOne()
	{
		LobbyTests.EnterLobby();
		const string Dictionary = "Lobby_Initializer/root/TabPanel/Containers/Dictionary";
		GameObject monster = EngineHost.FindByPath(Dictionary).transform.Find("Monster").gameObject;
		monster.SetActive(false);
		monster.GetComponent<LobbyDictionaryViewMonster>().category = LobbyDicCategory.MONSTER;
		LobbyTests.ShowTab(ContainerTab.Dictionary);
		GameHost.Send(Dictionary, "OnSelctTab", LobbyTests.Property("monster"));
		Assert.True(GameHost.RunUntil(() => monster.activeInHierarchy, 5f), GameHost.Screen());
		LobbyItem[] cards = Array.FindAll(LobbyTests.All<LobbyItem>(), i => i.gameObject.activeInHierarchy && LobbyTests.PathOf(i.transform).StartsWith(Dictionary + "/Monster"));
		Assert.Equal(GameDB.monster.FindClassAll().FindAll(m => m.monsterClass != 0).Count, cards.Length);

		LobbyTests.TapObject(cards[1].uiButton.gameObject);
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(LobbyTests.Popup + "/MonsterView").activeInHierarchy, 5f));
	}
}
