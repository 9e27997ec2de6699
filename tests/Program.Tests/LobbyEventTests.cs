/*
 * Checks the lobby's event, quest, banner and mini-league screens with the same GameHost
 * drive-and-poll pattern. PopupText and Day read the reward popup and the attendance list, and
 * Printed captures console output so page openings logged by Application.OpenURL can be asserted.
 * PlaySingleRoundAgainstAi plays a whole single-mode game, from the training panel through the
 * waiting room, an in-game give-up and the result screen back to the lobby, and the quest test
 * builds on it. QuestItem maps a quest id to its progress and then to the list item that shows it.
 */
using System;
using BlackSurvival;
using BlackSurvival.Model;
using UnityEngine;
using Valvador.Http;
using Xunit;

public class LobbyEventTests
{
	/// <summary>
	/// Path of the event view inside the big popup.
	/// </summary>
	const string Events = LobbyTests.Popup + "/EventView";

	/// <summary>
	/// Joins the text of the popup control's active labels, one per line.
	/// </summary>
	static string PopupText()
	{
		return string.Join("\n", Array.ConvertAll(PopUpControl.inst.GetComponentsInChildren<UILabel>(), l => l.text));
	}

	/// <summary>
	/// Returns the day whose Count equals the given number, or null.
	/// </summary>
	static AttendanceItem Day(EventAttendanceTypeA attendance, int count)
	{
		return attendance.itemList.Find(i => i.Count == count);
	}

	// A new user's first Lobby starts with no exception, marks the first day of both attendance events and opens the event view by itself; it shows each reward in turn, marks the day as taken and, closed on the first Lobby, brings up the promotion banners.
	[Fact]
	public void AttendanceEventsShowTodaysRewardsOneAfterTheOther()
	{
		// A fresh engine gives a new user, whose first lobby brings up the attendance popups.
		GameHost.NewEngine();
		// Console.Error is redirected so exceptions logged during the first entry can be checked;
		// it is restored in finally even if the wait fails.
		System.IO.TextWriter console = Console.Error;
		var errors = new System.IO.StringWriter();
		Console.SetError(errors);
		try
		{
			LobbyTests.EnterLobby(keepFirstPopups: true);
			Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Events).activeInHierarchy && PopUpControl.inst.IsOpen() && !PopUpControl.inst.IsFading(), 10f), GameHost.Screen());
		}
		finally
		{
			Console.SetError(console);
		}
		Assert.False(errors.ToString().Contains("Exception:"), errors.ToString());
		Assert.All(Lobby.inst.lobby.AttendanceEventRecords, r => Assert.True(r.isActivatedNow && r.attendanceCount == 1));
		// The true argument includes the inactive event, so both attendance events are found while
		// only one is shown.
		EventAttendanceTypeA[] events = EngineHost.FindByPath(Events).GetComponentsInChildren<EventAttendanceTypeA>(true);
		Assert.Equal(2, events.Length);
		Assert.Contains("x100", PopupText());
		EventAttendanceTypeA first = Array.Find(events, e => e.gameObject.activeSelf);
		Assert.False(Day(first, 1).complete.activeSelf);
		Assert.Equal("x100", Day(first, 1).bottomDesc.text);
		Assert.Equal("x5", Day(first, 2).bottomDesc.text);
		DateTime expiry = Lobby.inst.lobby.AttendanceEventRecords.Find(r => r.eventId == 1).expireDtm;
		// The event runs more than 29 days from now, and its period label ends with the expiry
		// date in the form yyyy.MM.dd.
		Assert.True(expiry > DateTime.Now.AddDays(29), expiry.ToString());
		Assert.EndsWith(expiry.ToString("yyyy.MM.dd"), first.priod.text);

		// Taking the first reward brings up the second event's popup, x10 instead of x100, and
		// marks the first day done.
		LobbyTests.TapPopupButton();
		Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen() && PopupText().Contains("x10") && !PopupText().Contains("x100"), 5f), PopupText());
		Assert.True(GameHost.RunUntil(() => Day(first, 1).complete.activeSelf, 5f));
		LobbyTests.TapPopupButton();
		Assert.True(GameHost.RunUntil(() => !PopUpControl.inst.IsOpen(), 5f), PopupText());
		// Closing the event view on the first lobby brings up the banners.
		GameHost.Send(LobbyTests.Popup, "OnClickClose");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath("Lobby_Initializer/root/Panel_Notice").activeInHierarchy, 5f), GameHost.Screen());
	}

	// The /lobby reply's bonus reward events become icons in their order; a tap shows the event's description.
	[Fact]
	public void BonusRewardEventsShowTheirIconsAndTellWhatTheyGive()
	{
		LobbyTests.EnterLobby();
		LobbyBonusEventView view = LobbyTests.All<LobbyBonusEventView>()[0];
		// Only the pool's active entries are events; sorting by GetOrder puts them in display
		// order for the icon check.
		LobbyBonusEventEntry[] entries = view.bonusPool.FindAll(e => e.gameObject.activeSelf).ToArray();
		Array.Sort(entries, (a, b) => a.GetOrder().CompareTo(b.GetOrder()));
		Assert.Equal(new[] { "Lobby_Icon_EventGold", "Lobby_Icon_EventBP" }, Array.ConvertAll(entries, e => e.icon.spriteName));
		// Tapping an entry fills the shared tooltip with that event's description.
		LobbyTests.TapObject(entries[1].gameObject);
		Assert.StartsWith("Bear point bonus x2 in rank games", view.tooltip.desc.text);
		LobbyTests.TapObject(entries[0].gameObject);
		Assert.StartsWith("Gold bonus x2 in normal and rank games", view.tooltip.desc.text);
	}

	/// <summary>
	/// Root of the lobby scene, prefixed to panel paths.
	/// </summary>
	const string Root = "Lobby_Initializer/root/";
	const string Quest = LobbyTests.Popup + "/Quest";

	// A round against AI from a single room: given up at once, it still counts as a finished single-mode game.
	internal static void PlaySingleRoundAgainstAi()
	{
		GameHost.Send(Root + "Training_Panel", "OnClick", "Mode_Single");
		// The ready view must be open and the supply list loaded before a room can be made.
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Root + "BigPopupPanel/MatchingReadyView").activeInHierarchy && Lobby.inst.lobby.SupplyIdList != null, 10f), GameHost.Screen());
		GameHost.Send(Root + "BigPopupPanel/MatchingReadyView", "OnclickCreateRoom");
		// The room is ready once it waits and has a secret key.
		Assert.True(GameHost.RunUntil(() => Lobby_Panel<LobbyWaitingRoom>.inst.Status == Wait_Room_Status.WAIT && !string.IsNullOrEmpty(GlobalData.secretRoomKey), 10f), GameHost.Screen());
		// Adds an AI player, then starts the game after a second.
		GameHost.Send(Root + "Panel_WaitingRoom", "OnClickWaitRoom", BattleTests.RoomButton("AI"));
		GameHost.RunFor(1f);
		GameHost.Send(Root + "Panel_WaitingRoom", "OnClickWaitRoom", BattleTests.RoomButton("Start"));
		// The game scene must be idle with its basic panel before a give-up is accepted.
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Ingame" && Ingame.inst != null && Ingame.inst.game.gameStatus == GameContext.IngameStatus.Idle && Ingame_Panel<Ingame_Basic>.inst != null, 20f), GameHost.Screen());
		GameHost.Send("UIRoot/Ingame_Basic", "OnClickGiveUp");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath("UIRoot/GameOverEffect") != null && EngineHost.FindByPath("UIRoot/GameOverEffect").activeInHierarchy && GlobalData.ModeStatus == GameMode.PLAYEND, 10f), GameHost.Screen());
		// Lets the game-over effect run before its end handler is called.
		GameHost.RunFor(2f);
		GameHost.Send("UIRoot/GameOverEffect", "OnClickEnd");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath("UIRoot/Ingame_Result") != null && EngineHost.FindByPath("UIRoot/Ingame_Result").activeInHierarchy, 10f), GameHost.Screen());
		GameHost.Send("UIRoot/Ingame_Result", "OnClickLeft");
		// The lobby counts as back only once quest progress and the menu containers are loaded,
		// since callers read them at once.
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Lobby" && Lobby_Initializer.inst != null && MonoBehaviourInstance<LobbyQuestManager>.inst.questProgresses != null && Lobby_Panel<Lobby_MainMenu>.inst.containers.Count > 0, 20f), GameHost.Screen());
		GameHost.RunFor(1f);
	}

	/// <summary>
	/// Finds the quest's progress by id, then the active list item showing that progress id;
	/// returns null while no such item is shown.
	/// </summary>
	static LobbyQuestItem QuestItem(int questId)
	{
		QuestProgress progress = MonoBehaviourInstance<LobbyQuestManager>.inst.questProgresses.Find(q => q.questId == questId);
		return Array.Find(LobbyTests.All<LobbyQuestItem>(), i => i.gameObject.activeInHierarchy && i.IsSameQuest(progress.questProgressId));
	}

	/// <summary>
	/// Reads the text next to the quest's confirm button: Obtained, Incomplete or Done in these
	/// checks.
	/// </summary>
	static string QuestButton(int questId)
	{
		return QuestItem(questId).transform.Find("ConfirmButtonLabel").GetComponent<UILabel>().text;
	}

	// The growth quests that a single-mode game fulfils are rewarded one by one and all at once; the unfinished one stays unrewarded.
	[Fact]
	public void GrowthQuestsFinishedInARoundAreClearedOneThenAll()
	{
		LobbyTests.EnterLobby();
		PlaySingleRoundAgainstAi();
		User user = Lobby.inst.user.PlayUser;
		int gold = user.gold;
		int bearPoint = user.bearPoint;
		GameHost.Tap(LobbyTests.Home + "/Contents/Sub_Content/Button_Quest");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Quest).activeInHierarchy, 5f), GameHost.Screen());
		GameHost.Tap(Quest + "/Tabs/TUTORIAL");
		Assert.True(GameHost.RunUntil(() => QuestItem(7) != null, 5f), GameHost.Screen());
		// Quest 7's growth group shows MOUSE league progress at 2 of 3.
		Assert.Equal(LeagueTypeDetail.MOUSE.GetLocalizationName() + " (2/3)", QuestItem(7).GetComponentInParent<GrowthQuest>().desc.text);
		Assert.Equal("Obtained", QuestButton(7));
		Assert.Equal("Obtained", QuestButton(6));
		Assert.Equal("Incomplete", QuestButton(5));

		// An incomplete quest's button does nothing: no popup opens and no gold is given.
		LobbyTests.TapObject(QuestItem(5).transform.Find("ConfirmButton").gameObject);
		GameHost.RunFor(0.5f);
		Assert.False(PopUpControl.inst.IsOpen());
		Assert.Equal(gold, user.gold);

		// Quest 7 pays 150 gold and turns to Done.
		LobbyTests.TapObject(QuestItem(7).transform.Find("ConfirmButton").gameObject);
		Assert.True(GameHost.RunUntil(() => user.gold == gold + 150 && PopUpControl.inst.IsOpen(), 5f), "gold " + user.gold);
		Assert.True(GameHost.RunUntil(() => QuestButton(7) == "Done", 5f), QuestButton(7));
		LobbyTests.TapPopupButton();

		// Clear all takes the remaining finished quest, 6, worth 20 bear points, and leaves quest
		// 5 and the gold as they were.
		GameHost.Tap(Quest + "/Btn_ClearAll");
		Assert.True(GameHost.RunUntil(() => user.bearPoint == bearPoint + 20 && PopUpControl.inst.IsOpen(), 5f), "bear points " + user.bearPoint);
		Assert.Equal("Done", QuestButton(6));
		Assert.Equal("Incomplete", QuestButton(5));
		Assert.Equal(gold + 150, user.gold);
	}

	/// <summary>
	/// Path of the banners panel.
	/// </summary>
	const string Notice = "Lobby_Initializer/root/Panel_Notice";

	// The Lobby's banners, opened from the home screen of a new user.
	static void OpenBanners()
	{
		LobbyTests.EnterLobby();
		GameHost.Send(LobbyTests.Home, "OnClickNotice");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Notice).activeInHierarchy, 5f));
	}

	// What the engine prints while the action runs, where Application.OpenURL tells the page it opens.
	static string Printed(Action action)
	{
		// Console.Out is swapped for a buffer during the action and restored in finally, even if
		// the action throws.
		System.IO.TextWriter console = Console.Out;
		var printed = new System.IO.StringWriter();
		Console.SetOut(printed);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return printed.ToString();
	}

	// The first banner's button asks the server for the user's key and opens its page with the key and the nickname.
	[Fact]
	public void PromotionKeyLinkOpensItsPageWithTheUsersKeyAndNickname()
	{
		OpenBanners();
		string opened = Printed(() =>
		{
			// The handler asks the server for the key and then opens the page; a second of run
			// time lets the answer arrive.
			GameHost.Send(Notice, "OnClickBtnEvent1");
			GameHost.RunFor(1f);
		});
		// Fetches the key from the same endpoint, expecting the same key for this user, and checks
		// the printed address carries it with the URL-escaped nickname.
		string key = MatchingTests.Call<Lobby_Notice.TransferKey>(HttpRequestFactory.Get(ApiConstants.Url("/esoul/registration/issue"))).key;
		Assert.Contains("Application.OpenURL: https://events.example.com/register?key=" + key + "&name=" + WWW.EscapeURL(Lobby.inst.user.PlayUser.nickname), opened);
	}

	// The second banner's web button opens its page and leaves the banners up; a jump into the inventory closes them.
	[Fact]
	public void PromotionWebButtonOpensItsPageAndTheInventoryJumpClosesTheBanners()
	{
		OpenBanners();
		// ArrowLeft moves the selection to index 1, the second banner.
		GameHost.Send(Notice, "OnClickNotice", LobbyTests.Property("ArrowLeft"));
		Assert.Equal(1, Lobby_Panel<Lobby_Notice>.inst.Selected_Notice_Index);
		Assert.Equal("Event page", EngineHost.FindByPath(Notice + "/Btn_Notice_Event2/Label_Btn_Noice_Event").GetComponent<UILabel>().text);

		string opened = Printed(() => GameHost.Send(Notice, "OnClickNotice", LobbyTests.Property("Event2")));
		Assert.Contains("Application.OpenURL: https://events.example.com/promotion/2", opened);
		Assert.True(EngineHost.FindByPath(Notice).activeInHierarchy);

		// The inventory jump closes the banners and shows the Collection container.
		GameHost.Send(Notice, "GoToInven");
		Assert.True(GameHost.RunUntil(() => !EngineHost.FindByPath(Notice).activeInHierarchy && EngineHost.FindByPath("Lobby_Initializer/root/TabPanel/Containers/Collection").activeInHierarchy, 5f), GameHost.Screen());
	}

	// A herbivore sees the mini-league locked and is turned away; so is a player the admin panel lifts into a carnivore league before his placement games.
	[Fact]
	public void MiniLeagueTurnsAwayHerbivoresAndPlayersStillInPlacement()
	{
		LobbyTests.EnterLobby();
		MiniLeagueButton button = LobbyTests.All<MiniLeagueButton>()[0];
		// A herbivore sees the READY tier sprite tinted grey (150, 150, 150).
		Assert.True(GameHost.RunUntil(() => button.iconTier.spriteName == MiniLeagueTier.READY.GetSpriteName(), 5f));
		Assert.Equal((Color)new Color32(150, 150, 150, 255), button.iconTier.color);
		GameHost.Send(LobbyTests.Home, "OnMiniLeagueClick");
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains("Only the Carnivore league can enter"), 5f), LobbyTests.SmallPopup());
		Assert.False(EngineHost.FindByPath(LobbyTests.Popup + "/MiniLeagueView").activeInHierarchy);
		LobbyTests.TapPopupButton();

		// Switches the admin panel on inline to move the user to FOX5; the variables are cleared
		// in finally.
		Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", "1");
		Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", "1");
		try
		{
			GameHost.Send("Lobby_Initializer/root/TabPanel", "OnClickAdmin");
			GameHost.Tap(LobbyTests.Popup + "/Admin/QuickLeague/FOX5");
			Assert.True(GameHost.RunUntil(() => Lobby.inst.user.PlayUser.league == League.FOX5 && PopUpControl.inst.IsOpen(), 5f));
		}
		finally
		{
			Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", null);
			Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", null);
		}
		LobbyTests.TapPopupButton();
		GameHost.Send(LobbyTests.Popup, "OnClickClose");
		// The user is now in a carnivore league but still in placement (IsAssigningLeague), and
		// the refusal stays the same.
		Assert.False(Lobby.inst.user.IsHerbivoreLeague);
		Assert.True(Lobby.inst.lobby.IsAssigningLeague);
		GameHost.Send(LobbyTests.Home, "OnMiniLeagueClick");
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains("Only the Carnivore league can enter"), 5f), LobbyTests.SmallPopup());
		Assert.False(EngineHost.FindByPath(LobbyTests.Popup + "/MiniLeagueView").activeInHierarchy);
	}
}
