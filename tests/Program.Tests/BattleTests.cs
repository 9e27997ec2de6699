/*
 * Plays whole lobby-to-round flows against the test server: cancelling and then finishing a normal
 * match, checking private room keys, observing a private room, and playing a single room with AI
 * through to the result. The helpers find waiting-room buttons, read popups and press their
 * buttons by localized label, and build full object paths for GameHost.Send and GameHost.Tap. Each
 * step waits with GameHost.RunUntil and fails with the screen dump. Values carried across a round,
 * such as gold, gems and league, are read from Lobby.inst.user.PlayUser before an action and
 * checked after it.
 */
using System;
using BlackSurvival;
using BlackSurvival.Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using Valvador.Http;
using Xunit;

public class BattleTests
{
	const string Root = "Lobby_Initializer/root/";
	const string Home = Root + "TabPanel/Containers/Default";
	const string Ready = Root + "BigPopupPanel/MatchingReadyView";
	const string WaitingRoom = Root + "Panel_WaitingRoom";
	const string Basic = "UIRoot/Ingame_Basic";
	const string ItemPopup = "UIRoot/Ingame_ItemPopup";
	const string MiniMap = "UIRoot/Ingame_MiniMap";
	const string GameOver = "UIRoot/GameOverEffect";
	const string Result = "UIRoot/Ingame_Result";

	// A button of the waiting room, as the scene holds it under the panel.
	internal static GameObject RoomButton(string name)
	{
		// Looks up the button under the panel's Hidden/Button, e.g. RoomButton("AI") finds
		// Hidden/Button/AI; an unknown name makes .gameObject throw.
		return Lobby_Panel<LobbyWaitingRoom>.inst.transform.Find("Hidden/Button/" + name).gameObject;
	}

	static string PopUpText()
	{
		// Returns the first content label's text, or null when the popup has no such label.
		Transform label = PopUpControl.inst.transform.Find("ContentPivot/Substance_0");
		return label == null ? null : label.GetComponent<UILabel>().text;
	}

	static string PathOf(Transform t)
	{
		// Builds the full scene path by walking up the parents: a button under PopUp under UIRoot
		// yields UIRoot/PopUp/button.
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	internal static void TapPopUpButton(string text)
	{
		// Presses the first popup button whose label equals the localized text for the key,
		// sending OnClick to its path; if none matches, the test fails with the screen.
		foreach (Popup_Button button in PopUpControl.inst.GetComponentsInChildren<Popup_Button>())
		{
			if (button.transform.Find("Button_Label").GetComponent<UILabel>().text == LocalizationDB.Dynamic(text))
			{
				GameHost.Send(PathOf(button.transform), "OnClick");
				return;
			}
		}
		Assert.Fail("no popup button " + text + "\n" + GameHost.Screen());
	}

	static void OpenReadyView(string mode)
	{
		GameHost.Tap(Home + "/Contents/Main_Content/Modes/" + mode);
		// The ready view counts as ready only once it is active and the lobby's supply list has
		// arrived, which the supply and booster lookups need.
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Ready) != null && EngineHost.FindByPath(Ready).activeInHierarchy && Lobby.inst.lobby.SupplyIdList != null, 10f), GameHost.Screen());
	}

	[Fact]
	public void NormalMatchingCanBeCancelledAndThenMatchesIntoARound()
	{
		LobbyTests.EnterLobby();
		MatchingTests.Edit(0);
		MatchingTests.Edit(100);
		// After the two edits the player is expected in league MOUSE4, which the demotion to
		// MOUSE5 at the end depends on.
		Assert.Equal(League.MOUSE4, Lobby.inst.user.PlayUser.league);
		OpenReadyView("Normal");
		ButtonProperty start = EngineHost.FindByPath(Ready).GetComponent<LobbyReadyView>().buttons.btnStartRight.GetComponent<ButtonProperty>();
		// The start button's ButtonProperty is passed as the argument, as the wired button would
		// send it.
		GameHost.Send(Ready, "OnClickStart", start);
		// Matching counts as waiting once the panel says so and the matching socket exists.
		Assert.True(GameHost.RunUntil(() => Lobby_Panel<Lobby_WaitingMatch>.inst.IsWaiting() && MatchingSocket.inst != null, 10f), GameHost.Screen());
		// Cancelling is confirmed through a popup; six more seconds then pass and the scene must
		// still be Lobby, so the cancelled match started no round.
		GameHost.Send(Root + "Panel_Waiting_Match", "OnClickStopWaitingMatching");
		Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen() && !PopUpControl.inst.IsFading(), 5f), GameHost.Screen());
		TapPopUpButton("확인");
		Assert.True(GameHost.RunUntil(() => !Lobby_Panel<Lobby_WaitingMatch>.inst.IsWaiting(), 10f), GameHost.Screen());
		GameHost.RunFor(6f);
		Assert.Equal("Lobby", GameHost.ActiveScene);

		OpenReadyView("Normal");
		int gem = Lobby.inst.user.PlayUser.gem;
		int gold = Lobby.inst.user.PlayUser.gold;
		LobbyReadyView view = EngineHost.FindByPath(Ready).GetComponent<LobbyReadyView>();
		// Picks one supply and one booster by product id; together they cost 100 gems at once, and
		// starting the match charges nothing more.
		LobbyTests.TapObject(view.supply.supplyList.Find(c => c.productId == "SBGM001").gameObject);
		LobbyTests.TapObject(view.item.boosterList.Find(c => c.productId == "GBGM001").gameObject);
		Assert.Equal(gem - 100, Lobby.inst.user.PlayUser.gem);
		GameHost.Send(Ready, "OnClickStart", start);
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Ingame", 20f), GameHost.Screen());
		Assert.Equal(gem - 100, Lobby.inst.user.PlayUser.gem);
		Assert.Equal(PlayMode.NORMAL, Ingame.inst.game.PlayMode);
		Assert.True(GameHost.RunUntil(() => Ingame.inst.game.gameStatus != GameContext.IngameStatus.None && Ingame_Panel<Ingame_Basic>.inst != null, 20f), GameHost.Screen());
		// Giving up ends the round as PLAYEND; the end button then leads to the demotion effect
		// and the result.
		GameHost.Send(Basic, "OnClickGiveUp");
		Assert.True(GameHost.RunUntil(() => GlobalData.ModeStatus == GameMode.PLAYEND, 10f), GameHost.Screen());
		GameHost.RunFor(2f);
		GameHost.Send(GameOver, "OnClickEnd");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath("UIRoot/RankDownEffect/Label_RankDown_Desc").GetComponent<UILabel>().text.Length > 0, 15f), GameHost.Screen());
		Assert.Equal(LocalizationDB.StringFormat("{0}리그로 강등되었습니다!", League.MOUSE5.GetLocalizationName()), EngineHost.FindByPath("UIRoot/RankDownEffect/Label_RankDown_Desc").GetComponent<UILabel>().text);
		// The wait is on the booster row being filled in; the gold reward must then equal base
		// plus booster.
		Assert.True(GameHost.RunUntil(() => GoldReward("Booster") > 0, 10f), GameHost.Screen());
		Assert.Equal(GoldReward("Gold reward"), GoldReward("Base") + GoldReward("Booster"));
		int reward = GoldReward("Gold reward");
		GameHost.Send(Result, "OnClickLeft");
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Lobby" && Lobby_Initializer.inst != null, 20f), GameHost.Screen());
		// Back in the lobby, the gem label must show the lowered gems and the stored gold must
		// equal the earlier gold plus the result's reward.
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Root + "TopPanel/Table/Gem_Area/Label").GetComponent<UILabel>().text == (gem - 100).ToString(), 10f), GameHost.Screen());
		Assert.True(GameHost.RunUntil(() => Lobby.inst.user.PlayUser.gold == gold + reward, 10f), "gold " + gold + " + " + reward + " -> " + Lobby.inst.user.PlayUser.gold);
	}

	// The shown amount of a row of the result's gold rewards.
	static int GoldReward(string title)
	{
		// Finds the row in the result's first reward group whose title matches; a missing row or
		// an empty amount counts as 0, and any other text is parsed as an int, so non-numeric text
		// throws.
		IngameRewardEntry entry = Array.Find(EngineHost.FindByPath(Result + "/widgetRight/rewardTable/Group_0").GetComponentsInChildren<IngameRewardEntry>(), e => e.title.text == title);
		return entry == null || entry.desc.text == string.Empty ? 0 : int.Parse(entry.desc.text);
	}

	[Fact]
	public void PrivateRoomKeyThatMatchesNoRoomIsRefused()
	{
		LobbyTests.EnterLobby();
		GameHost.Send(Root + "Training_Panel", "OnClick", "Mode_Private");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Ready) != null && EngineHost.FindByPath(Ready).activeInHierarchy && Lobby.inst.lobby.SupplyIdList != null, 10f), GameHost.Screen());
		// Key 0 is refused with the localized not-found message.
		GameHost.Send(Ready + "/buttons", "ValidationRoomKey", "0");
		Assert.True(GameHost.RunUntil(() => PopUpText() == LocalizationDB.Dynamic("방을 찾을 수 없습니다."), 5f), GameHost.Screen());
		// The popup is closed, and the second key is tried after a second's wait.
		PopUpControl.inst.ClosePopUp();
		GameHost.RunFor(1f);
		// Key 999999 is expected to return the literal text invalid room key, and no room is
		// joined.
		GameHost.Send(Ready + "/buttons", "ValidationRoomKey", "999999");
		Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen() && PopUpText() == "invalid room key", 10f), GameHost.Screen());
		Assert.NotEqual(Wait_Room_Status.WAIT, Lobby_Panel<LobbyWaitingRoom>.inst.Status);
	}

	[Fact]
	public void ObserverOfAPrivateRoomWatchesTheRoundInTheObserverScene()
	{
		// Runs twice from the lobby: the first round is watched to its end, its result and the
		// roulette, and the second is given up while playing.
		for (int round = 0; round < 2; round++)
		{
			LobbyTests.EnterLobby();
			GameHost.Send(Root + "Training_Panel", "OnClick", "Mode_Private");
			Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Ready) != null && EngineHost.FindByPath(Ready).activeInHierarchy && Lobby.inst.lobby.SupplyIdList != null, 10f), GameHost.Screen());
			// Observer mode is set before the room is created; the AI button is then pressed
			// twice, a second apart, before Start.
			GameHost.Send(Ready, "OnClickObserverMode");
			GameHost.Send(Ready, "OnclickCreateRoom");
			Assert.True(GameHost.RunUntil(() => Lobby_Panel<LobbyWaitingRoom>.inst.Status == Wait_Room_Status.WAIT && !string.IsNullOrEmpty(GlobalData.secretRoomKey), 10f), GameHost.Screen());
			GameHost.Send(WaitingRoom, "OnClickWaitRoom", RoomButton("AI"));
			GameHost.RunFor(1f);
			GameHost.Send(WaitingRoom, "OnClickWaitRoom", RoomButton("AI"));
			GameHost.RunFor(1f);
			GameHost.Send(WaitingRoom, "OnClickWaitRoom", RoomButton("Start"));
			// Start leads into the Observer scene, and the observer panel being open with
			// ModeStatus PLAYING marks that the watch has begun.
			Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Observer" && Ingame.inst != null && Ingame.inst.observer != null, 20f), GameHost.Screen());
			Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_Observer>.inst != null && Ingame_Panel<Ingame_Observer>.inst.IsOpened() && PopUpControl.inst != null && GlobalData.ModeStatus == GameMode.PLAYING, 20f), GameHost.Screen());
			if (round == 0)
			{
				// shown latches once any event stat label has had text, since later frames can
				// clear it; ended checks the end effect's result button.
				bool shown = false;
				Func<bool> ended = () => EngineHost.FindByPath("UIRoot/Observer_EndEffect/Btn_Result") != null && EngineHost.FindByPath("UIRoot/Observer_EndEffect/Btn_Result").activeInHierarchy;
				try
				{
					// Up to 60 tries, each waiting two seconds; while the round has not ended with
					// an event shown, 120 seconds are added to the server clock's shift, up to
					// 7200 seconds in all.
					for (int i = 0; i < 60 && !GameHost.RunUntil(() => (shown |= Array.Exists(MonoBehaviourInstance<Observer_EffectUI>.inst.eventStats, e => e.transform.Find("LabelBack/Label").GetComponent<UILabel>().text != "")) && ended(), 2f); i++)
					{
						Server.Micros.Shift += 120 * Server.Micros.Second;
					}
				}
				finally
				{
					// The shift is reset even on failure, so later tests see the server's
					// unshifted time.
					Server.Micros.Shift = 0;
				}
				Assert.True(shown && ended(), GameHost.Screen());
				GameHost.Tap("UIRoot/Observer_EndEffect/Btn_Result");
				// The result must show an AI's nickname, the end button and the roulette button.
				Assert.True(GameHost.RunUntil(() => Observer_Result.inst.roulette_btn.activeInHierarchy && EngineHost.FindByPath("UIRoot/Observer_Result/BasicResult/Btn_End").activeInHierarchy && EngineHost.FindByPath("UIRoot/Observer_Result/BasicResult/Label_NickName").GetComponent<UILabel>().text.StartsWith("AI-"), 15f), GameHost.Screen());
				GameHost.Tap(PathOf(Observer_Result.inst.roulette_btn.transform));
				Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen() && !PopUpControl.inst.IsFading(), 5f), GameHost.Screen());
				// The roulette popup gets 1 in its input before it is confirmed.
				PopUpControl.inst.transform.Find("ContentPivot/PopupInput").GetComponent<UIInput>().value = "1";
				TapPopUpButton("확인");
				// The roulette names an AI and then shows its confirm button; pressing it leaves
				// the effect's panel at alpha 0.
				Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath("UIRoot/Roulette_Effect/Spr_Character/Label_Name").GetComponent<UILabel>().text.StartsWith("AI-"), 5f), GameHost.Screen());
				Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath("UIRoot/Roulette_Effect/Btn_Confirm").activeInHierarchy, 15f), GameHost.Screen());
				GameHost.Tap("UIRoot/Roulette_Effect/Btn_Confirm");
				Assert.Equal(0f, Roulette_Effect.inst.GetComponent<UIPanel>().alpha);
				GameHost.Tap("UIRoot/Observer_Result/BasicResult/Btn_End");
				Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Lobby" && Lobby_Initializer.inst != null, 20f), GameHost.Screen());
				continue;
			}
			// Standard error is captured for the give-up path and restored in the finally; any
			// Exception: text written while leaving fails the test and shows the captured text.
			System.IO.TextWriter console = Console.Error;
			var errors = new System.IO.StringWriter();
			Console.SetError(errors);
			try
			{
				// Giving up as an observer asks for confirmation before returning to the lobby.
				GameHost.Send("UIRoot/Ingame_Observer", "OnClickGiveUp");
				Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen() && !PopUpControl.inst.IsFading(), 5f), GameHost.Screen());
				TapPopUpButton("예");
				Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Lobby" && Lobby_Initializer.inst != null, 20f), GameHost.Screen());
			}
			finally
			{
				Console.SetError(console);
			}
			Assert.False(errors.ToString().Contains("Exception:"), errors.ToString());
		}
	}

	[Fact]
	public void SingleRoomWithAiPlaysARoundToTheResultAndBackToTheLobby()
	{
		LobbyTests.EnterLobby();
		// Gold is read before the round; the test only requires it to have grown by the time the
		// lobby is back.
		int gold = Lobby.inst.user.PlayUser.gold;
		GameHost.Send(Root + "Training_Panel", "OnClick", "Mode_Single");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Ready) != null && EngineHost.FindByPath(Ready).activeInHierarchy && Lobby.inst.lobby.SupplyIdList != null, 10f), GameHost.Screen());
		GameHost.Send(Ready, "OnclickCreateRoom");
		Assert.True(GameHost.RunUntil(() => Lobby_Panel<LobbyWaitingRoom>.inst.Status == Wait_Room_Status.WAIT && !string.IsNullOrEmpty(GlobalData.secretRoomKey), 10f), GameHost.Screen());
		// The AI button is pressed once before Start.
		GameHost.Send(WaitingRoom, "OnClickWaitRoom", RoomButton("AI"));
		GameHost.RunFor(2f);
		GameHost.Send(WaitingRoom, "OnClickWaitRoom", RoomButton("Start"));
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Ingame" && Ingame_Panel<EffectManager>.inst != null, 20f), GameHost.Screen());
		Assert.True(GameHost.RunUntil(() => Ingame.inst != null && Ingame.inst.game.gameStatus == GameContext.IngameStatus.Idle, 20f), GameHost.Screen());
		// After three seconds the tooltip opens the start weapon panel, and a tap on the main
		// collider closes it without picking.
		GameHost.RunFor(3f);
		GameHost.Tap("UIRoot/PanelTooltip/button");
		Assert.True(GameHost.RunUntil(() => Ingame_Panel<PanelStartWeapon>.inst.IsOpened(), 5f), GameHost.Screen());
		GameHost.Tap("UIRoot/Ingame_MainCollider");
		Assert.True(GameHost.RunUntil(() => !Ingame_Panel<PanelStartWeapon>.inst.IsOpened(), 5f), GameHost.Screen());
		// The baseline count lets the first pickup show as growth of the field items.
		int carried = Ingame.inst.player.inventory.FieldItems.Count;
		bool picked = false;
		bool attacked = false;
		bool moved = false;
		bool enemyShown = false;
		int empty = 0;
		// Up to 30 steps, stopping early once an item has been picked up, an attack made and a
		// move done.
		for (int i = 0; i < 30 && !(picked && attacked && moved); i++)
		{
			// Waits, with the result ignored, until the player is idle or in battle with no item
			// popup, search or map intro running.
			GameHost.RunUntil(() => (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Idle || Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle) && !Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened() && MonoBehaviourInstance<SearchManager>.inst.GetSequence() == SearchManager.SequenceSearch.None && MonoBehaviourInstance<BackGroundMapEffect>.inst.GetSequence() == Const.INTRO_NONE, 5f);
			// Battle comes first: attack, then wait for the battle to end, latching enemyShown if
			// the enemy info panel was ever active.
			if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle)
			{
				GameHost.Send(Basic, "OnClickAttack1");
				attacked = true;
				Assert.True(GameHost.RunUntil(() => (enemyShown |= Ingame_Panel<Ingame_EnemyInfo>.inst.gameObject.activeInHierarchy) && Ingame.inst.game.gameStatus != GameContext.IngameStatus.Battle, 10f), GameHost.Screen());
				continue;
			}
			Round.RestIfTired();
			// Moves after two empty searches in a row, or once an item has been picked and no move
			// has succeeded yet.
			if (empty >= 2 || (picked && !moved))
			{
				int from = Ingame.inst.player.currentFieldType;
				// The next field in a cycle of 1 to 8: from 3 it goes to 4, and from 8 back to 1.
				int place = from % 8 + 1;
				GameHost.Send(Basic, "OnClickMoveBtn");
				Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(MiniMap) != null && EngineHost.FindByPath(MiniMap).activeInHierarchy, 5f), GameHost.Screen());
				GameHost.Send(MiniMap, "OnClickPlace", MiniMap + "/Map/" + place);
				// A battle can interrupt the trip, so moved is true only if the player arrived;
				// either way, empty restarts at 0.
				GameHost.RunUntil(() => Ingame.inst.player.currentFieldType == place || Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle, 15f);
				moved = Ingame.inst.player.currentFieldType == place;
				empty = 0;
				continue;
			}
			GameHost.Send(Basic, "OnClickSearch");
			// A search ends on a battle, on an opened popup with found items, or when the search
			// sequence returns to None.
			GameHost.RunUntil(() => Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle || (Ingame_Panel<Ingame_ItemPopup>.inst.GetFindItemCount() > 0 && Ingame_Panel<Ingame_ItemPopup>.inst.GetItemPopUpStatus() == ItemPopupStatus.OPENED) || MonoBehaviourInstance<SearchManager>.inst.GetSequence() == SearchManager.SequenceSearch.None, 15f);
			if (Ingame_Panel<Ingame_ItemPopup>.inst.GetItemPopUpStatus() == ItemPopupStatus.OPENED && Ingame_Panel<Ingame_ItemPopup>.inst.GetFindItemCount() > 0)
			{
				GameHost.Send(ItemPopup, "OnClickGetNewItem");
				// Only the first pickup must grow the inventory; later pickups just press get.
				Assert.True(picked || GameHost.RunUntil(() => Ingame.inst.player.inventory.FieldItems.Count > carried, 10f), GameHost.Screen());
				picked = true;
			}
			else if (Ingame.inst.game.gameStatus != GameContext.IngameStatus.Battle)
			{
				// An empty search counts only when no battle started.
				empty++;
			}
		}
		// All four events must have happened, and the action log's first line must have text.
		Assert.True(picked && attacked && moved && enemyShown, GameHost.Screen());
		Assert.NotEmpty(EngineHost.FindByPath(Basic + "/ActionLog/ActionLog/Log_01").GetComponent<UILabel>().text);
		GameHost.RunFor(3f);
		GameHost.Send(Basic, "OnClickGiveUp");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(GameOver) != null && EngineHost.FindByPath(GameOver).activeInHierarchy && GlobalData.ModeStatus == GameMode.PLAYEND, 10f), GameHost.Screen());
		GameHost.RunFor(2f);
		GameHost.Send(GameOver, "OnClickEnd");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Result) != null && EngineHost.FindByPath(Result).activeInHierarchy, 10f), GameHost.Screen());
		// The result screen must show a label whose text is the localized string for that key.
		Assert.True(GameHost.RunUntil(() => GameHost.Screen().Contains("[UILabel \"" + LocalizationDB.Dynamic("플레이어 킬") + "\"]"), 10f), GameHost.Screen());
		GameHost.Send(Result, "OnClickLeft");
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Lobby" && Lobby_Initializer.inst != null, 20f), GameHost.Screen());
		Assert.True(GameHost.RunUntil(() => Lobby.inst.user.PlayUser.gold > gold, 10f), "gold " + gold + " -> " + Lobby.inst.user.PlayUser.gold);
	}
}
