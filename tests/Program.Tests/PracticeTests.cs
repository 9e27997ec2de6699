/*
 * Plays the practice scenario stage to its end through GameHost. EnterPractice opens the stage
 * from the training panel and clicks through its opening dialogue. Act repeats an in-round action,
 * settling before each try, until a condition holds, and MoveTo builds on Act. TakeTheSystemKey
 * restarts the stage until a search in field 1 yields the key. The test then searches the
 * laboratory, answers its choice, expects the CLEAR result and checks the lobby's task and gold.
 */
using System;
using BlackSurvival;
using BlackSurvival.Model;
using Scenario;
using Scenario.ScenarioUI;
using UnityEngine;
using Xunit;

public class PracticeTests
{
	const string LobbyRoot = "Lobby_Initializer/root/";
	const string Manager = "UIRoot/ScenarioManager/";

	/// <summary>
	/// Starts the stage and returns once the dialogue has left its typing states. It asserts that
	/// the mode is SCENARIO and that the first scenario entry is 20001, the task later checked as
	/// cleared.
	/// </summary>
	static void EnterPractice()
	{
		TraningView view = StoryTests.OpenTraining("Mode_Practice");
		GameHost.Tap(LobbyRoot + "BigPopupPanel/" + view.name + "/Button");
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Ingame" && Ingame_Panel<EffectManager>.inst != null && MonoBehaviourInstance<IntroEffect>.inst != null && MonoBehaviourInstance<IntroEffect>.inst.IsEnd, 20f), GameHost.Screen());
		Assert.Equal(PlayMode.SCENARIO, Ingame.inst.game.PlayMode);
		Assert.Equal("20001", ScenarioLoader.Instance.GetScenarioData()[0].id);
		DialogueUI dialogue = EngineHost.FindByPath(Manager + "Dialogue").GetComponent<DialogueUI>();
		Assert.True(GameHost.RunUntil(() => dialogue.GetState() == DialogueUI.State.Typing || dialogue.GetState() == DialogueUI.State.TypeFinished, 10f), GameHost.Screen());
		// Each click finishes the typing or moves to the next line; the loop has no upper bound
		// and runs until the dialogue leaves both states.
		while (dialogue.GetState() == DialogueUI.State.Typing || dialogue.GetState() == DialogueUI.State.TypeFinished)
		{
			GameHost.Send(Manager + "Dialogue", "OnClick");
			GameHost.RunFor(0.2f);
		}
	}

	// Settles what came upon the player and sends the action again, until it is done.
	static bool Act(Action send, Func<bool> done, int tries = 15)
	{
		// done is checked before each try, so a goal that already holds sends nothing. With the
		// default 15 tries, a goal that never holds returns false after 15 sends.
		for (int i = 0; i < tries && !done(); i++)
		{
			Round.Settle();
			// Waits for at least 10 stamina before sending, but the wait's result is ignored, so a
			// tired player still sends.
			GameHost.RunUntil(() => Ingame.inst.player.ability.stamina >= 10, 10f);
			send();
			// Stops waiting early on a fight, an item popup or an ended search, which the next
			// try's Settle deals with.
			GameHost.RunUntil(() => done() || Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle || Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened() || MonoBehaviourInstance<SearchManager>.inst.GetSequence() == SearchManager.SequenceSearch.None, 15f);
		}
		return done();
	}

	/// <summary>
	/// Opens the minimap and taps the field's map object, retried through Act; the test fails when
	/// the player is not in that field after the tries.
	/// </summary>
	static void MoveTo(int field)
	{
		Assert.True(Act(() =>
		{
			GameHost.Send(Round.Basic, "OnClickMoveBtn");
			GameHost.RunUntil(() => Ingame_Panel<Ingame_MiniMap>.inst.IsOpened(), 5f);
			GameHost.Send("UIRoot/Ingame_MiniMap", "OnClickPlace", "UIRoot/Ingame_MiniMap/Map/" + field);
			GameHost.RunUntil(() => Ingame.inst.player.currentFieldType == field, 10f);
		}, () => Ingame.inst.player.currentFieldType == field), GameHost.Screen());
	}

	/// <summary>
	/// Returns the lobby task with that number, or null when none is listed.
	/// </summary>
	static TaskSummary Task(int taskNum)
	{
		return Lobby.inst.lobby.Tasks.Find(t => t.taskNum == taskNum);
	}

	// An entrant may search the one system key out of the archery range first: the player then gives the round up and plays the stage again.
	static void TakeTheSystemKey()
	{
		// The loop has no bound of its own: the assert below fails the test when round 2, the
		// third attempt, ends without the key.
		for (int round = 0; ; round++)
		{
			EnterPractice();
			MoveTo(1);
			// Each attempt gets only ten searches.
			if (Act(() => GameHost.Send(Round.Basic, "OnClickSearch"), () => Ingame.inst.player.inventory.HaveItem(RoundSkillTests.SystemKey), 10))
			{
				return;
			}
			Assert.True(round < 2, GameHost.Screen());
			Round.GiveUp();
			// The scenario result must show before the left button returns to the lobby, and the
			// next EnterPractice needs the lobby's task list loaded.
			Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_Result>.inst.ResultStatus == Result_Status.SCENARIO && Ingame_Panel<Ingame_Result>.inst.gameObject.activeInHierarchy, 15f), GameHost.Screen());
			GameHost.Send("UIRoot/Ingame_Result", "OnClickLeft");
			Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Lobby" && Lobby_Initializer.inst != null && Lobby.inst.lobby.Tasks != null, 20f), GameHost.Screen());
			GameHost.RunFor(1f);
		}
	}

	// The practice stage is played to its end: the player, revived whenever he falls, hacks the laboratory with the system key, wins, and the cleared stage is rewarded back in the lobby.
	[Fact]
	public void PracticeIsPlayedToItsEndAndIsClearedAndRewarded()
	{
		// Scenario 10101 is cleared through the API before practice is entered; a null error
		// counts as success, and the request is waited on for 10 seconds.
		new StoryTests().EnterLobbyAsNewPlayer();
		bool cleared = false;
		RequestDelegate.request<ScenarioApi.ScenarioClearResult>(ScenarioApi.ScenarioClear(10101), false, (err, res) => cleared = err == null);
		Assert.True(GameHost.RunUntil(() => cleared, 10f));
		// Gold is read before the round so the reward can be seen as an increase.
		int gold = Lobby.inst.user.PlayUser.gold;
		TakeTheSystemKey();
		MoveTo(RoundSkillTests.Laboratory);
		// The laboratory search must open the choices panel, and the first choice must put the
		// game in PASSCODE mode.
		Assert.True(Act(() => GameHost.Send(Round.Basic, "OnClickSearch"), () => Ingame_Panel<Ingame_Choices>.inst.IsOpened()), GameHost.Screen());
		GameHost.Send("UIRoot/Ingame_Choices", "SelectQuestion", "UIRoot/Ingame_Choices/Select_01");
		Assert.Equal(GameMode.PASSCODE, GlobalData.ModeStatus);
		Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_Result>.inst.ResultStatus == Result_Status.SCENARIO && EngineHost.FindByPath("UIRoot/GameWinEffect").activeInHierarchy, 15f), GameHost.Screen());
		Assert.Equal("CLEAR", EngineHost.FindByPath("UIRoot/Ingame_Result/Panel/bg_top/labelTitle").GetComponent<UILabel>().text);
		GameHost.RunFor(4.5f);
		GameHost.Send("UIRoot/GameWinEffect", "OnClickEnd");
		Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_Result>.inst.IsOpened(), 10f), GameHost.Screen());
		GameHost.Send("UIRoot/Ingame_Result", "OnClickLeft");
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Lobby" && Lobby_Initializer.inst != null && Lobby.inst.lobby.Tasks != null && Task(20001) != null && Task(20001).cleared, 20f), GameHost.Screen());
		// Once the stage is cleared, the scenario loader must hold no data.
		Assert.Empty(ScenarioLoader.Instance.GetScenarioData());
		Assert.True(GameHost.RunUntil(() => Lobby.inst.user.PlayUser.gold > gold, 10f), GameHost.Screen());
	}
}
