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
		Assert.False(EngineHost.FindByPath(Notice + "/Btn_Notice_Event1").activeSelf);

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
		User user = Lobby.inst.user.PlayUser;
		string before = user.nickname;
		int gem = user.gem;
		GameHost.Send(LobbyTests.Home, "OnProfileClick");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(LobbyTests.Popup + "/ProfileView").activeInHierarchy, 5f));
		GameHost.RunFor(1f);
		GameHost.Send(LobbyTests.Popup + "/ProfileView", "OnClickNickName");
		TypeNickname("nkpoor");
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains("Not enough gems."), 5f), LobbyTests.SmallPopup());
		GameHost.Tap(LobbyTests.PopupButton);

		Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", "1");
		try
		{
			GameHost.Send("Lobby_Initializer/root/TabPanel", "OnClickAdmin");
			GameHost.Send(LobbyTests.Popup + "/Admin", "OnClickCurrency");
			Assert.True(GameHost.RunUntil(() => user.gem == gem + 1000, 5f));
		}
		finally
		{
			Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", null);
		}
		gem = user.gem;
		LobbyTests.TapPopupButton();
		GameHost.Send(LobbyTests.Popup, "OnClickClose");
		GameHost.Send(LobbyTests.Home, "OnProfileClick");
		GameHost.RunFor(1f);
		GameHost.Send(LobbyTests.Popup + "/ProfileView", "OnClickNickName");
		TypeNickname("bitch");
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains("forbidden word"), 5f), LobbyTests.SmallPopup());
		Assert.Equal(before, user.nickname);

		LobbyTests.TapPopupButton();
		string name = "nk" + Guid.NewGuid().ToString("N").Substring(0, 6);
		TypeNickname(name);
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains(name), 5f), LobbyTests.SmallPopup());
		LobbyTests.TapPopupButton();
		Assert.True(GameHost.RunUntil(() => user.nickname == name, 5f), LobbyTests.SmallPopup());
		Assert.Equal(gem - 300, user.gem);
	}
}
