/*
 * Plays the story flow as a brand-new guest, driving the UI by object paths and waiting on state
 * before each tap. StartAsNewGuest clears the device id and sign-in state, then goes from Title
 * through the guest popup and the terms toggles into the Story scene. It also records each logged
 * exception in the instance list that tests require to be empty. NextLine, EnterNickname and
 * TapPopUp move the dialogue and the nickname popup forward in the order the intro needs. Other
 * tests feed inline XML scripts to the script runner, or boot a second time into the lobby to
 * check the training panel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BlackSurvival.Model;
using BlackSurvival;
using Scenario;
using Scenario.ScenarioUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StoryTests
{
	const string Manager = "UIRoot/ScenarioManager/";
	const string PopUp = "Main Camera/PopUp/";
	const string PopUpOk = PopUp + "ButtonPivot/Button_-1";
	const string PopUpOnlyButton = PopUp + "ButtonPivot/Button_0";
	const string Terms = "SceneTitle/UIPanel/Panel_AccessTerms/";

	/// <summary>
	/// xUnit makes a new instance for each test, so this list starts empty in every test.
	/// </summary>
	List<string> exceptions = new List<string>();

	// A new guest on a new device from the program's start: signed up, terms agreed, the Story scene running the intro.
	void StartAsNewGuest()
	{
		GameHost.NewEngine();
		// Removing the stored device id makes start-up treat this as a new device.
		File.Delete(Path.Combine(Application.persistentDataPath, "device-id"));
		Application.logMessageReceived += (text, stack, type) =>
		{
			if (type == LogType.Exception)
			{
				exceptions.Add(text + "\n" + stack);
			}
		};
		GlobalData.isSigninSession = false;
		GameInitializeEntry_IntializePlugin.IsInitialized = false;
		GlobalData.RemoveEncryptedUserNum();
		SceneManager.LoadScene("Title");
		// The guest button is tapped first, then both terms toggles; only after both are on does
		// the scene switch to Story.
		TapWhenShown("SceneTitle/UIPanel/Panel_PopUp/ButtonPivot/Button_-1");
		TapWhenShown(Terms + "Toggle_AccessTerms");
		GameHost.Tap(Terms + "Toggle_AccessTerms_PrivacyPolicy");
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Story"), GameHost.Screen());
	}

	static bool Shown(string path)
	{
		GameObject go = EngineHost.FindByPath(path);
		return go != null && go.activeInHierarchy;
	}

	static void TapWhenShown(string path)
	{
		Assert.True(GameHost.RunUntil(() => Shown(path)), GameHost.Screen());
		// Runs a short moment and checks again, so the tap is made only on a button that stays
		// shown.
		GameHost.RunFor(0.3f);
		Assert.True(Shown(path), GameHost.Screen());
		GameHost.Tap(path);
	}

	static DialogueUI Dialogue
	{
		// The lookup runs on every access, so the wait lambdas always read the dialogue component
		// currently in the scene.
		get { return EngineHost.FindByPath(Manager + "Dialogue").GetComponent<DialogueUI>(); }
	}

	// Waits for the next dialogue line, reads it and taps it away (a tap while typing shows the whole line, the next one ends it).
	internal static string NextLine()
	{
		Assert.True(GameHost.RunUntil(() => Dialogue.GetState() == DialogueUI.State.Typing || Dialogue.GetState() == DialogueUI.State.TypeFinished, 10f), GameHost.Screen());
		// A line still typing takes two sends: one completes the text for reading, and one ends
		// the line. A finished line takes just the ending send. Either way the state must then be
		// Idle.
		if (Dialogue.GetState() == DialogueUI.State.Typing)
		{
			GameHost.Send(Manager + "Dialogue", "OnClick");
		}
		string text = EngineHost.FindByPath(Manager + "Dialogue/Position/Label_Text").GetComponent<UILabel>().text;
		GameHost.Send(Manager + "Dialogue", "OnClick");
		Assert.Equal(DialogueUI.State.Idle, Dialogue.GetState());
		return text;
	}

	static string PopUpText()
	{
		GameObject popUp = EngineHost.FindByPath("Main Camera/PopUp");
		// Joins the text of every label under the popup, one per line. With no popup it returns an
		// empty string, so Contains checks keep waiting rather than throwing.
		return popUp == null ? "" : string.Join("\n", Array.ConvertAll(popUp.GetComponentsInChildren<UILabel>(), l => l.text));
	}

	static void EnterNickname(string nickname)
	{
		Assert.True(GameHost.RunUntil(() => Shown(PopUp + "ContentPivot/PopupInput"), 10f), GameHost.Screen());
		// The value is set on the input directly, and then the OK button submits it.
		EngineHost.FindByPath(PopUp + "ContentPivot/PopupInput").GetComponent<UIInput>().value = nickname;
		TapPopUp(PopUpOk);
	}

	// A popup button, once the popup has faded in and takes touches.
	static void TapPopUp(string path)
	{
		Assert.True(GameHost.RunUntil(() => Shown(path) && !PopUpControl.inst.IsFading(), 10f), GameHost.Screen());
		GameHost.Tap(path);
	}

	static string Xml(string scenarioId)
	{
		// The scenario's raw script text, where the tests look for a line they have just read.
		return GameDB.scenario.GetScenario(scenarioId).data;
	}

	[Fact]
	public void IntroStoryCreatesTheFirstNicknameAndLeadsIntoTheTutorial()
	{
		StartAsNewGuest();
		Assert.Equal("00000", ScenarioLoader.Instance.GetScenarioData()[0].id);
		Assert.Contains(NextLine(), Xml("00000"));
		NextLine();
		// A filled second option label marks the choices as ready; Select1 then sets the "listen"
		// switch to "true".
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Manager + "Choices/Select_02/Label_Name").GetComponent<UILabel>().text != ""), GameHost.Screen());
		GameHost.Send(Manager + "Choices", "Select1");
		Assert.Equal("true", ScenarioManager.Instance.GetSwitch("listen"));
		Assert.Contains(NextLine(), Xml("00000"));
		NextLine();

		// Building the name from the user number gives each new guest a name of its own.
		string nickname = "st" + Lobby.inst.user.PlayUser.userNum;
		EnterNickname(nickname);
		// The confirm popup repeats the name, and its OK button stores it on the user.
		Assert.True(GameHost.RunUntil(() => PopUpText().Contains(nickname), 10f), GameHost.Screen());
		TapPopUp(PopUpOk);
		Assert.True(GameHost.RunUntil(() => Lobby.inst.user.PlayUser.nickname == nickname, 10f), GameHost.Screen());
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));

		// After one more line, the Ingame scene loads with scenario 10101 first.
		NextLine();
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Ingame", 10f), GameHost.Screen());
		Assert.Equal("10101", ScenarioLoader.Instance.GetScenarioData()[0].id);
		Assert.NotNull(Ingame.inst);
		bool taken = false;
		// Asking the server about the same name now gives UNAVAILABLE_NICKNAME, so the name was
		// saved there.
		RequestDelegate.request<UserApi.ExistNickNameResult>(UserApi.checkExistNickName(nickname), false, (err, res) => taken = err != null && err.errorType == ErrorType.UNAVAILABLE_NICKNAME);
		Assert.True(GameHost.RunUntil(() => taken, 10f));
	}

	// Story start to the intro's choice, answered with the given option.
	void ReachTheChoiceAndPick(string option)
	{
		StartAsNewGuest();
		NextLine();
		NextLine();
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Manager + "Choices/Select_02/Label_Name").GetComponent<UILabel>().text != ""), GameHost.Screen());
		GameHost.Send(Manager + "Choices", option);
	}

	[Fact]
	public void SkippingTheIntroLoadsTheShortScriptStraightToTheNickname()
	{
		// Select2 loads the short script "00001" instead of "00000" and leaves "listen" unset.
		ReachTheChoiceAndPick("Select2");
		string line = NextLine();
		Assert.Contains(line, Xml("00001"));
		Assert.DoesNotContain(line, Xml("00000"));
		Assert.Null(ScenarioManager.Instance.GetSwitch("listen"));
		Assert.True(GameHost.RunUntil(() => Shown(PopUp + "ContentPivot/PopupInput"), 10f), GameHost.Screen());
		Assert.Equal("", Lobby.inst.user.PlayUser.nickname ?? "");
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	[Fact]
	public void NicknameRefusesSwearWordsShortAndTakenNamesAndAsksAgain()
	{
		ReachTheChoiceAndPick("Select2");
		NextLine();
		// The first word in the SwearWord resource is trimmed and wrapped inside a longer name, so
		// the filter must find it within other text.
		string swear = Resources.Load<TextAsset>("SwearWord").text.Split('\n')[0].Trim();
		EnterNickname("xx" + swear + "1");
		Assert.True(GameHost.RunUntil(() => PopUpText().Contains(LocalizationDB.Dynamic("닉네임에 금지 단어가 포함되어 있습니다."))), GameHost.Screen());
		// Button_0 is the only button on these error popups.
		TapPopUp(PopUpOnlyButton);

		EnterNickname("a");
		Assert.True(GameHost.RunUntil(() => PopUpText().Contains(LocalizationDB.Dynamic("글자수 미만"))), GameHost.Screen());
		TapPopUp(PopUpOnlyButton);

		// This name is created through the API first, so entering it in the popup is refused as
		// already existing.
		string taken = "tk" + Lobby.inst.user.PlayUser.userNum;
		bool named = false;
		RequestDelegate.request<UserApi.NicknameModifyResult>(UserApi.createNickname(taken), false, (err, res) => named = err == null);
		Assert.True(GameHost.RunUntil(() => named));
		EnterNickname(taken);
		Assert.True(GameHost.RunUntil(() => PopUpText().Contains(LocalizationDB.Dynamic("닉네임이 이미 존재합니다.")), 10f), GameHost.Screen());
		TapPopUp(PopUpOnlyButton);

		// After each refusal the input comes back, and the user still has no nickname.
		Assert.True(GameHost.RunUntil(() => Shown(PopUp + "ContentPivot/PopupInput"), 10f), GameHost.Screen());
		Assert.Equal("", Lobby.inst.user.PlayUser.nickname ?? "");
		Assert.True(exceptions.Count == 0, string.Join("\n", exceptions));
	}

	[Fact]
	public void ScriptRunnerFollowsSwitchesConditionsParallelsWaitsBlocksAndLoops()
	{
		GameHost.NewEngine();
		ScenarioLoader.Instance.Clear();
		SceneManager.LoadScene("Story");
		Assert.True(GameHost.RunUntil(() => ScenarioManager.Instance != null, 5f));
		ScenarioManager m = ScenarioManager.Instance;
		// Condition a is set, so ranA runs, while b is unset and ranB is skipped. The parallel
		// block lets the script go on at once, so afterParallel is set before its 300 ms wait
		// ends. The wait marked block='false' holds nothing, but the next 300 ms wait holds
		// afterWait. At the first check, afterFreeWait is set while parallelDone and afterWait are
		// still null.
		m.BindQueue(new JobQueue(@"<contents>
<switch id='a' value='true'/>
<condition switch='a'><switch id='ranA' value='true'/></condition>
<condition switch='b'><switch id='ranB' value='true'/></condition>
<parallel><wait ms='300'/><switch id='parallelDone' value='true'/></parallel>
<switch id='afterParallel' value='true'/>
<wait ms='300' block='false'/>
<switch id='afterFreeWait' value='true'/>
<wait ms='300'/>
<switch id='afterWait' value='true'/>
<loop switch='again'><switch id='tick' value='true'/><wait ms='100'/></loop>
</contents>"));
		Assert.True(GameHost.RunUntil(() => m.GetSwitch("afterFreeWait") != null, 5f));
		Assert.Equal("true", m.GetSwitch("ranA"));
		Assert.Null(m.GetSwitch("ranB"));
		Assert.Equal("true", m.GetSwitch("afterParallel"));
		Assert.Null(m.GetSwitch("parallelDone"));
		Assert.Null(m.GetSwitch("afterWait"));

		Assert.True(GameHost.RunUntil(() => m.GetSwitch("afterWait") != null, 5f));
		Assert.Equal("true", m.GetSwitch("parallelDone"));
		Assert.True(GameHost.RunUntil(() => m.GetSwitch("tick") != null, 5f));

		// With "again" unset the loop keeps running, and each pass sets tick again.
		for (int i = 0; i < 2; i++)
		{
			m.SetSwitch("tick", null);
			EngineHost.RunFrames(12);
			Assert.Equal("true", m.GetSwitch("tick"));
		}
		// Setting "again" to "false" ends the loop. The 12 frames let the current pass finish
		// before tick is cleared, and 30 more frames leave it null.
		m.SetSwitch("again", "false");
		EngineHost.RunFrames(12);
		m.SetSwitch("tick", null);
		EngineHost.RunFrames(30);
		Assert.Null(m.GetSwitch("tick"));

		// A picture moved off the screen lends its texture to the next one and comes back as it was.
		m.BindQueue(new JobQueue(@"<contents>
<img id='a' src='' target='t' x='0' y='0' z='1' ms='0' a='1' absolute='true' width='100' height='100'/>
<imgMove id='a' target='t' x='5000' y='0' z='1' ms='0'/>
<wait ms='100'/>
<img id='b' src='' target='t' x='0' y='0' z='1' ms='0' a='1' absolute='true' width='100' height='100'/>
<wait ms='100'/>
<imgMove id='a' target='t' x='0' y='0' z='1' ms='0'/>
<switch id='back' value='true'/>
</contents>"));
		Assert.True(GameHost.RunUntil(() => m.GetSwitch("back") != null, 5f));
		// Alpha 1 on texture "a" shows it came back as it was after lending its texture to "b".
		Assert.Equal(1f, UITexturePool.Instance.GetTexture("a").alpha);
	}

	// A new guest who got his nickname, back at the program's start and into the lobby.
	internal void EnterLobbyAsNewPlayer()
	{
		StartAsNewGuest();
		bool named = false;
		// The name is created through the API, so the second boot finds a named user.
		RequestDelegate.request<UserApi.NicknameModifyResult>(UserApi.createNickname("tr" + Lobby.inst.user.PlayUser.userNum), false, (err, res) => named = err == null);
		Assert.True(GameHost.RunUntil(() => named));
		// Clearing the lobby makes the wait see one rebuilt by the second boot from Title, which
		// goes to the Lobby scene.
		Lobby.inst = null;
		GameHost.NewEngine();
		GlobalData.isSigninSession = false;
		GameInitializeEntry_IntializePlugin.IsInitialized = false;
		SceneManager.LoadScene("Title");
		Assert.True(GameHost.RunUntil(() =>
		{
			// The lobby counts as ready once its scene is active, its initializer exists and its
			// task list is set.
			return GameHost.ActiveScene == "Lobby" && Lobby_Initializer.inst != null && Lobby.inst.lobby.Tasks != null;
		}, 30f), GameHost.Screen());
		GameHost.RunFor(1f);
	}

	internal static TraningView OpenTraining(string mode)
	{
		GameHost.Send(LobbyRoot + "Training_Panel", "OnClick", mode);
		TraningView view = Lobby_Panel<BigPopupControl>.inst.GetBigPopupInst<TraningView>();
		// A filled "State" label marks the training view as loaded.
		Assert.True(GameHost.RunUntil(() => view.gameObject.activeInHierarchy && view.transform.Find("State").GetComponent<UILabel>().text != "", 10f), GameHost.Screen());
		return view;
	}

	const string LobbyRoot = "Lobby_Initializer/root/";

	[Fact]
	public void TrainingShowsTheScenarioStagesAndLocksPracticeUntilTheTutorialIsCleared()
	{
		EnterLobbyAsNewPlayer();
		TraningView view = OpenTraining("Mode_Practice");
		ScenarioInfo practice = GameDB.scenario.GetScenario(20001);
		// The practice stage, 20001, shows its scene name, description and goal. Tapping its
		// button loads no script and opens a popup saying the tutorial must be cleared first.
		// Button_0 closes that popup, and OnClickClose closes the big popup.
		Assert.Equal(practice.sceneName, view.transform.Find("Texture/Label").GetComponent<UILabel>().text);
		Assert.Equal(practice.desc, view.transform.Find("TextBox/Desc").GetComponent<UILabel>().text);
		Assert.Contains(practice.goal, view.transform.Find("TextBox/Info").GetComponent<UILabel>().text);
		GameHost.Tap(LobbyRoot + "BigPopupPanel/" + view.name + "/Button");
		Assert.Empty(ScenarioLoader.Instance.GetScenarioData().FindAll(x => x.id == "20001"));
		Assert.True(GameHost.RunUntil(() => PopUpControl.inst.gameObject.activeInHierarchy), GameHost.Screen());
		Assert.Equal(LocalizationDB.Dynamic("튜토리얼을 클리어한 이후에\\n진입 가능합니다."), PopUpControl.inst.transform.Find("ContentPivot/Substance_0").GetComponent<UILabel>().text);
		GameHost.Tap(LobbyRoot + "SmallPopupPanel/ButtonPivot/Button_0");
		GameHost.Send(LobbyRoot + "BigPopupPanel", "OnClickClose");

		view = OpenTraining("Mode_Tutorial");
		Assert.Equal(GameDB.scenario.GetScenario(10101).sceneName, view.transform.Find("Texture/Label").GetComponent<UILabel>().text);
		// The tutorial, 10101, opens straight into the Ingame scene with isTutorial set.
		GameHost.Tap(LobbyRoot + "BigPopupPanel/" + view.name + "/Button");
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Ingame", 10f), GameHost.Screen());
		Assert.Equal("10101", ScenarioLoader.Instance.GetScenarioData()[0].id);
		Assert.True(GlobalData.isTutorial);
	}
}
