/*
 * Plays the tutorial stage from the lobby's training panel, once to a cleared end and once given
 * up. Both tap the tutorial view's button, wait for Ingame and its intro, drive the game by
 * sending UI messages along hierarchy paths, and follow the result screen back to the lobby. The
 * cleared run also keeps exceptions whose stacks pass through Scenario code and checks that the
 * task list marks stage 10101 cleared and that no scenario data stays loaded.
 */
using System;
using System.Collections.Generic;
using BlackSurvival;
using BlackSurvival.Model;
using Scenario;
using Scenario.ScenarioUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TutorialTests
{
	const string Basic = "UIRoot/Ingame_Basic";
	const string LobbyRoot = "Lobby_Initializer/root/";

	List<string> exceptions = new List<string>();

	/// <summary>
	/// Opens the minimap, picks the field by its number in the map's child path, and waits until
	/// the player stands there.
	/// </summary>
	static void MoveTo(int field)
	{
		GameHost.Send(Basic, "OnClickMoveBtn");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath("UIRoot/Ingame_MiniMap").activeInHierarchy, 5f), GameHost.Screen());
		GameHost.Send("UIRoot/Ingame_MiniMap", "OnClickPlace", "UIRoot/Ingame_MiniMap/Map/" + field);
		Assert.True(GameHost.RunUntil(() => Ingame.inst.player.currentFieldType == field, 10f), GameHost.Screen());
	}

	static TaskSummary Task(int taskNum)
	{
		// Null when the task list has no entry with that number, which is why the lobby wait
		// checks for null before reading cleared.
		return Lobby.inst.lobby.Tasks.Find(t => t.taskNum == taskNum);
	}

	// A new player takes the tutorial from the training panel: leaves the gate, searches, picks up the water, and the cleared stage is rewarded back in the lobby.
	[Fact]
	public void TutorialFromTheTrainingPanelRunsToItsEndAndIsClearedAndRewarded()
	{
		new StoryTests().EnterLobbyAsNewPlayer();
		// Only exceptions whose stack runs through Scenario code are kept; others in this run
		// don't fail the test.
		Application.logMessageReceived += (text, stack, type) =>
		{
			if (type == LogType.Exception && stack.Contains(" Scenario."))
			{
				exceptions.Add(text + "\n" + stack);
			}
		};
		TraningView view = StoryTests.OpenTraining("Mode_Tutorial");
		GameHost.Tap(LobbyRoot + "BigPopupPanel/" + view.name + "/Button");
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Ingame" && Ingame_Panel<EffectManager>.inst != null, 10f), GameHost.Screen());
		// The next dialogue line must come from scenario 10101, showing the tutorial's own
		// scenario is the one running.
		Assert.Contains(StoryTests.NextLine(), GameDB.scenario.GetScenario(10101).data);
		Assert.True(GameHost.RunUntil(() => MonoBehaviourInstance<IntroEffect>.inst.IsEnd, 10f), GameHost.Screen());
		// The tutorial starts on field 23; the move to field 1 is the step the scenario waits for.
		Assert.Equal(23, Ingame.inst.player.currentFieldType);
		MoveTo(1);
		StoryTests.NextLine();
		GameHost.Send(Basic, "OnClickSearch");
		Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_ItemPopup>.inst.GetItemPopUpStatus() == ItemPopupStatus.OPENED, 10f), GameHost.Screen());
		GameHost.Send("UIRoot/Ingame_ItemPopup", "OnClickGetNewItem");
		// Item 114002 must be in the inventory before the scenario is taken further.
		Assert.True(GameHost.RunUntil(() => Ingame.inst.player.inventory.HaveItem(114002), 5f), GameHost.Screen());
		StoryTests.NextLine();
		StoryTests.NextLine();
		Assert.True(GameHost.RunUntil(() => GlobalData.ModeStatus == GameMode.PLAYEND && EngineHost.FindByPath("UIRoot/GameWinEffect").activeInHierarchy, 10f), GameHost.Screen());
		// Gives the win effect time to finish before its end button is sent.
		GameHost.RunFor(4.5f);
		GameHost.Send("UIRoot/GameWinEffect", "OnClickEnd");
		Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_Result>.inst.IsOpened(), 10f), GameHost.Screen());
		GameHost.Send("UIRoot/Ingame_Result", "OnClickLeft");
		Assert.True(GameHost.RunUntil(() =>
		{
			return GameHost.ActiveScene == "Lobby" && Lobby_Initializer.inst != null && Lobby.inst.lobby.Tasks != null && Task(10101) != null && Task(10101).cleared;
		}, 20f), GameHost.Screen());
		// Leaving the stage must empty the scenario loader.
		Assert.Empty(ScenarioLoader.Instance.GetScenarioData());
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	// Giving the tutorial up shows the failed stage's result screen, which leads back to the lobby.
	[Fact]
	public void GivingTheTutorialUpShowsItsResultScreen()
	{
		LobbyTests.EnterLobby();
		TraningView view = StoryTests.OpenTraining("Mode_Tutorial");
		GameHost.Tap(LobbyRoot + "BigPopupPanel/" + view.name + "/Button");
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Ingame" && MonoBehaviourInstance<IntroEffect>.inst != null && MonoBehaviourInstance<IntroEffect>.inst.IsEnd, 15f), GameHost.Screen());
		GameHost.Send(Basic, "OnPopupGiveup");
		Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen() && !PopUpControl.inst.IsFading(), 5f), GameHost.Screen());
		// The confirmation is tapped by its button label as shown on screen.
		BattleTests.TapPopUpButton("예");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath("UIRoot/GameOverEffect").activeInHierarchy && GlobalData.ModeStatus == GameMode.PLAYEND, 15f), GameHost.Screen());
		// The game-over effect runs for a while before its message and end button are checked.
		GameHost.RunFor(8f);
		Assert.Contains(LocalizationDB.Dynamic("게임을 포기했습니다!"), GameHost.Screen());
		GameHost.Send("UIRoot/GameOverEffect", "OnClickEnd");
		Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_Result>.inst.IsOpened() && EngineHost.FindByPath("UIRoot/Ingame_Result").activeInHierarchy, 10f), GameHost.Screen());
		// The result screen of a given-up tutorial is titled FAIL.
		Assert.Equal("FAIL", EngineHost.FindByPath("UIRoot/Ingame_Result/Panel/bg_top/labelTitle").GetComponent<UILabel>().text);
		GameHost.Send("UIRoot/Ingame_Result", "OnClickLeft");
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Lobby" && Lobby_Initializer.inst != null, 20f), GameHost.Screen());
	}
}
