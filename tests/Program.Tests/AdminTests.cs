/*
 * Tests that drive the game through GameHost and EngineHost. Most tests enter the lobby as a debug
 * build, open the admin panel, send it button messages and run frames until a popup shows the
 * expected alert text. xUnit builds a new instance for each test, so the constructor and Dispose
 * run around every test. The constructor records the device-id file and the encrypted user number,
 * and Dispose restores both, because several tests reset or delete the user. The
 * SERVER_ADMIN_COMMANDS variable sets whether the server accepts the admin edits. Other tests
 * start a fresh engine to check the Story debugger over TCP, the TestZone screens and the chat
 * admin commands.
 */
using System;
using System.IO;
using BlackSurvival;
using BlackSurvival.Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using Valvador.Http;
using Scenario;
using Xunit;

public class AdminTests : IDisposable
{
	/// <summary>
	/// Object paths for GameHost.Send, Tap and EngineHost.FindByPath: the lobby's home container
	/// and the admin popup under BigPopupPanel.
	/// </summary>
	const string Home = "Lobby_Initializer/root/TabPanel/Containers/Default";
	const string Admin = "Lobby_Initializer/root/BigPopupPanel/Admin";

	/// <summary>
	/// Text of the device-id file before the test, or null when there was none; Dispose either
	/// writes it back or deletes the file.
	/// </summary>
	readonly string deviceId;
	/// <summary>
	/// Saved so Dispose can put the earlier guest's number back after a test resets or deletes the
	/// user.
	/// </summary>
	readonly string userNum;

	// The admin jobs run as a user of their own; the device's earlier guest is given back afterwards.
	public AdminTests()
	{
		GameHost.EnsureServer();
		string file = Path.Combine(Application.persistentDataPath, "device-id");
		deviceId = File.Exists(file) ? File.ReadAllText(file) : null;
		userNum = GlobalData.GetEncryptedUserNum();
		// Set for every test in this class and cleared in Dispose.
		Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", "1");
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", null);
		// Cleared here even when a test set it without restoring it, so later tests start with
		// admin commands off.
		Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", null);
		string file = Path.Combine(Application.persistentDataPath, "device-id");
		if (deviceId != null)
		{
			File.WriteAllText(file, deviceId);
		}
		else
		{
			// When no file existed at the start, this removes any id created during the test;
			// File.Delete does nothing if the file is absent.
			File.Delete(file);
		}
		GlobalData.SaveEncryptedUserNum(userNum);
	}

	// A debug build from the Title: the server list first, then the guest login, the terms and the Lobby.
	static void EnterDebugLobby()
	{
		// The flag keeps the ServerButton tap to one, however often EnterLobby calls the callback;
		// the assert then shows that the server list appeared at all.
		bool serverPicked = false;
		LobbyTests.EnterLobby(() =>
		{
			GameObject server = EngineHost.FindByPath("Main Camera/Panel/ServerButton");
			if (!serverPicked && server != null && server.activeInHierarchy)
			{
				serverPicked = true;
				GameHost.Tap("Main Camera/Panel/ServerButton");
			}
		});
		Assert.True(serverPicked);
	}

	static string AlertText()
	{
		// Reads the popup's first content label and gives null when it isn't found, so the waits
		// below compare against null until a popup is built.
		Transform label = PopUpControl.inst.transform.Find("ContentPivot/Substance_0");
		return label == null ? null : label.GetComponent<UILabel>().text;
	}

	static void Do(string method, object arg, string alert)
	{
		GameHost.Send(Admin, method, arg);
		// Waits with a 10f limit for an open popup that has stopped fading and shows exactly the
		// expected text; on failure the message carries the current alert and a screen dump.
		Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen() && !PopUpControl.inst.IsFading() && AlertText() == alert, 10f), AlertText() + "\n" + GameHost.Screen());
		PopUpControl.inst.ClosePopUp();
		// Runs the game on after the close, so the next command doesn't arrive in the same frame
		// as the close.
		GameHost.RunFor(0.6f);
	}

	static void LeagueChanged(League league)
	{
		// Only the suffix is compared because the alert begins with the league's name; the user's
		// league is then checked separately.
		Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen() && AlertText() != null && AlertText().EndsWith("로 리그 변경 완료.") && !PopUpControl.inst.IsFading(), 10f), AlertText() + "\n" + GameHost.Screen());
		Assert.Equal(league, Lobby.inst.user.PlayUser.league);
		PopUpControl.inst.ClosePopUp();
		GameHost.RunFor(0.6f);
	}

	// The league tapped in the admin panel's league box.
	static void PickLeague(League league)
	{
		GameHost.Tap(Admin + "/leagueBox/SeletedBox");
		GameHost.RunFor(0.3f);
		// Picks the label whose text is the league's localized name and whose grandparent is named
		// Container, then taps its sibling Bg. If no label matches, Array.Find gives null and the
		// test fails with an exception.
		LobbyTests.TapObject(Array.Find(LobbyTests.All<UILabel>(), l => l.text == league.GetLocalizationName() && l.transform.parent.parent.name == "Container").transform.parent.Find("Bg").gameObject);
		LeagueChanged(league);
	}

	[Fact]
	public void AdminPanelOfADebugBuildEditsTheUserOnTheServer()
	{
		// Not restored in this test; Dispose clears it.
		Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", "1");
		EnterDebugLobby();
		// The Admin button on the home screen is active in a debug build.
		Assert.True(EngineHost.FindByPath(Home + "/Contents/Sub_Content/Admin").activeSelf);
		// The third argument here is the button's path string, while the Practice test passes its
		// ButtonProperty component.
		GameHost.Send(Home, "OnClickAdmin", Home + "/Contents/Sub_Content/Admin");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Admin).activeInHierarchy, 10f), GameHost.Screen());
		GameHost.RunFor(1f);

		int gold = Lobby.inst.user.PlayUser.gold;
		Do("OnClickCurrency", null, "재화 충전 완료");
		Assert.True(Lobby.inst.user.PlayUser.gold > gold);

		// The quick button sets FOX5 directly; picking FOX3 from the box must also close its
		// Container.
		GameHost.Tap(Admin + "/QuickLeague/FOX5");
		LeagueChanged(League.FOX5);
		PickLeague(League.FOX3);
		Assert.False(EngineHost.FindByPath(Admin + "/leagueBox/Container").activeSelf);

		Do("OnClickHideLeague", null, "배치 상태로 변경 완료.");
		// After the league is hidden, choosing NONE from the box must still report a change.
		PickLeague(League.NONE);

		Do("OnClickKillEnterCharacter", null, "출전 캐릭 사망 완료");
		Do("OnClickEnterCharRevival", null, "출전 캐릭 부활 완료");
		Do("OnClickResetAssets", null, "재화 초기화 완료");
		// Resetting the assets brings gold down to zero, after the grant above raised it.
		Assert.Equal(0, Lobby.inst.user.PlayUser.gold);

		long userNum = Lobby.inst.user.PlayUser.userNum;
		// Account init asks for confirmation first, then shows a completion popup whose confirm
		// goes back to the Title and clears the stored user number.
		GameHost.Send(Admin, "OnClickUserInit");
		Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen(), 5f));
		GameHost.RunFor(0.6f);
		BattleTests.TapPopUpButton("확인");
		Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen() && AlertText() == "계정 초기화 완료.\n 타이틀로 돌아갑니다.", 10f), AlertText() + "\n" + GameHost.Screen());
		GameHost.RunFor(0.6f);
		BattleTests.TapPopUpButton("확인");
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Title", 10f));
		Assert.True(string.IsNullOrEmpty(GlobalData.GetEncryptedUserNum()));
	}

	// Once the admin panel has deleted the user, opening Practice finds the session gone: the popup says so and goes back to the Title.
	[Fact]
	public void PracticeAfterTheUserIsDeletedTellsTheSessionExpiredAndGoesBackToTheTitle()
	{
		// The earlier value is kept and put back in finally, so the variable is restored even when
		// an assert fails.
		string adminCommands = Environment.GetEnvironmentVariable("SERVER_ADMIN_COMMANDS");
		Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", "1");
		try
		{
			EnterDebugLobby();
			GameHost.Send(Home, "OnClickAdmin", EngineHost.FindByPath(Home + "/Contents/Sub_Content/Admin").GetComponent<ButtonProperty>());
			Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Admin).activeInHierarchy, 10f), GameHost.Screen());
			GameHost.Send(Admin, "OnClickUserInit");
			Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen() && !PopUpControl.inst.IsFading(), 5f), GameHost.Screen());
			BattleTests.TapPopUpButton("확인");
			// The completion popup is left open; the Practice click below is sent while the user
			// no longer exists on the server.
			Assert.True(GameHost.RunUntil(() => AlertText() == "계정 초기화 완료.\n 타이틀로 돌아갑니다.", 10f), AlertText() + "\n" + GameHost.Screen());

			GameHost.Send("Lobby_Initializer/root/Training_Panel", "OnClick", "Mode_Practice");
			// The expected text comes from LocalizationDB.Dynamic, so the comparison does not
			// depend on a literal alert string.
			Assert.True(GameHost.RunUntil(() => AlertText() == LocalizationDB.Dynamic("서버와 세션이 만료") && !PopUpControl.inst.IsFading(), 10f), AlertText() + "\n" + GameHost.Screen());
			BattleTests.TapPopUpButton("확인");
			Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Title", 10f), GameHost.Screen());
		}
		finally
		{
			Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", adminCommands);
		}
	}

	// A server without admin commands refuses the admin panel's edits: the currency grant changes nothing.
	[Fact]
	public void AdminPanelEditsAreRefusedByAServerWithoutAdminCommands()
	{
		// SERVER_ADMIN_COMMANDS is not set here; Dispose of every test in this class leaves it
		// unset.
		EnterDebugLobby();
		GameHost.Send(Home, "OnClickAdmin", Home + "/Contents/Sub_Content/Admin");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Admin).activeInHierarchy, 10f), GameHost.Screen());
		int gold = Lobby.inst.user.PlayUser.gold;
		GameHost.Send(Admin, "OnClickCurrency");
		// A fixed run instead of RunUntil, because the check is that nothing changes: no success
		// alert and the same gold.
		GameHost.RunFor(2f);
		Assert.NotEqual("재화 충전 완료", AlertText());
		Assert.Equal(gold, Lobby.inst.user.PlayUser.gold);
	}

	// The story debugger listens on a fixed port; another test run on this machine may hold it for a while.
	static void WaitForFreePort(int port)
	{
		// A 30-second wall-clock deadline; when it passes the method returns quietly, and the test
		// then fails on the connection.
		DateTime end = DateTime.UtcNow.AddSeconds(30);
		while (DateTime.UtcNow < end)
		{
			// A listener on loopback starts only when the port is free; it is stopped at once so
			// the debugger can bind it, and a SocketException means waiting 200 ms and retrying.
			var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, port);
			try
			{
				probe.Start();
				probe.Stop();
				return;
			}
			catch (System.Net.Sockets.SocketException)
			{
				System.Threading.Thread.Sleep(200);
			}
		}
	}

	[Fact]
	public void StoryDebuggerRunsTheScriptsItIsSentAndTheScriptTesterItsOwn()
	{
		GameHost.NewEngine();
		// Clears the scenario loader so no script from an earlier test is left loaded before Story
		// starts.
		ScenarioLoader.Instance.Clear();
		WaitForFreePort(10414);
		SceneManager.LoadScene("Story");
		Assert.True(GameHost.RunUntil(() => ScenarioManager.Instance != null, 5f));
		ScenarioManager m = ScenarioManager.Instance;

		// The tester runs its textXml once run is set and then turns run off, which the assert on
		// run checks.
		ScenarioTest tester = new GameObject("ScenarioTest").AddComponent<ScenarioTest>();
		tester.textXml = "<switch id='tested' value='true'/>";
		tester.run = true;
		Assert.True(GameHost.RunUntil(() => m.GetSwitch("tested") == "true", 5f));
		Assert.False(tester.run);

		Assert.NotNull(EngineHost.FindByPath("UIRoot/StoryDebugCamera/ScenarioDebugger"));
		// Connects to the debugger port on loopback and writes the script as raw UTF-8 bytes with
		// no terminator; the switch it sets shows that the debugger ran it.
		using (var client = new System.Net.Sockets.TcpClient("127.0.0.1", 10414))
		{
			byte[] script = System.Text.Encoding.UTF8.GetBytes("@<contents><switch id='debugged' value='true'/></contents>");
			client.GetStream().Write(script, 0, script.Length);
			Assert.True(GameHost.RunUntil(() => m.GetSwitch("debugged") == "true", 5f));
		}
	}

	[Fact]
	public void TestScreensSwitchTheirViewsAndShowTheFrameRate()
	{
		GameHost.NewEngine();
		SceneManager.LoadScene("TestZone");
		// Two frames let the TestZone scene's objects start before they are looked up.
		EngineHost.RunFrames(2);

		TestZone_Switch zone = (TestZone_Switch)UnityEngine.Object.FindObjectOfType(typeof(TestZone_Switch));
		string path = LobbyTests.PathOf(zone.transform);
		Assert.True(zone.live2D.activeSelf);
		Assert.False(zone.lamp.activeSelf);
		// Send acts within the call, so the views and labels are checked at once; each press
		// toggles between live2D and the lamp view and changes the button text.
		GameHost.Send(path, "OnClickSwitch");
		Assert.True(zone.lamp.activeSelf);
		Assert.False(zone.live2D.activeSelf);
		Assert.Equal("탐색화면", zone.button_label.text);
		GameHost.Send(path, "OnClickSwitch");
		Assert.Equal("live2D", zone.button_label.text);
		// The time button alternates too, Daytime on the first press and Nighttime on the second.
		GameHost.Send(path, "OnClickTime");
		Assert.Equal("Daytime", zone.time_label.text);
		GameHost.Send(path, "OnClickTime");
		Assert.Equal("Nighttime", zone.time_label.text);

		FPSDisplay fps = (FPSDisplay)UnityEngine.Object.FindObjectOfType(typeof(FPSDisplay));
		// Runs half a unit of game time so the label shows a reading, for example "16.7 ms (60
		// fps)", which matches the pattern.
		GameHost.RunFor(0.5f);
		Assert.Matches(@"^\d+\.\d ms \(\d+ fps\)$", fps.label.text);
	}

	// The admin panel's test-scene button opens the effect test scene: an attack there plays the hit effect, and the frame checker reports.
	[Fact]
	public void TestSceneButtonOpensTheEffectSceneWhereAnAttackPlaysItsHit()
	{
		EnterDebugLobby();
		GameHost.Send(Home, "OnClickAdmin", Home + "/Contents/Sub_Content/Admin");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Admin).activeInHierarchy, 10f), GameHost.Screen());
		GameHost.Send(Admin, "OnClickTestScene");
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Ingame_Effect", 5f), GameHost.Screen());
		// Sends MyAttack with a blade to the test battle manager; the hit sprite is taken from the
		// EffectManager panel's Battle_Hit child.
		GameHost.Send("UIRoot/testBattleManager", "MyAttack", WeaponType.BLADE);
		UISprite hit = Ingame_Panel<EffectManager>.inst.transform.Find("Battle_Hit").GetComponent<UISprite>();
		Assert.True(GameHost.RunUntil(() => hit.gameObject.activeSelf && hit.spriteName == "Fx_Battle_Hit", 2f), GameHost.Screen());
		// The screen dump holds a GUI line with the frame-time text, which shows that the frame
		// checker is drawing.
		Assert.Matches(@"GUI ""\d+\.\d ms \(\d+ fps\)""", GameHost.Screen());
	}

	[Fact]
	public void AdminChatCommandsOfADebugBuildReachTheServerWhichRefusesThem()
	{
		EnterDebugLobby();
		// Starts an AI match straight from the lobby; the player's level is recorded to show the
		// command changed nothing.
		Round.StartFromLobby(PlayMode.AI);

		int level = Ingame.inst.player.ability.level;
		GameHost.Send("UIRoot/Ingame_Basic", "OnClickChat");
		Assert.True(GameHost.RunUntil(() => Ingame_Panel<ChattingManager>.inst.IsOpened(), 5f), GameHost.Screen());
		var log = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is redirected to capture the server error; finally restores the console
		// even when the wait fails.
		Console.SetOut(log);
		try
		{
			GameHost.Send("UIRoot/ChattingManager", "SendChatMessage", "L5");
			// The chat text L5 is sent as an admin command, and the log must show the NO_ADMIN
			// code as its integer value.
			Assert.True(GameHost.RunUntil(() => log.ToString().Contains("ErrorCode: " + (int)BattleActionErrorType.NO_ADMIN), 10f), log.ToString());
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Equal(level, Ingame.inst.player.ability.level);
		// Giving up ends the match, and the test waits for the PLAYEND mode status.
		GameHost.Send("UIRoot/Ingame_Basic", "OnClickGiveUp");
		Assert.True(GameHost.RunUntil(() => GlobalData.ModeStatus == GameMode.PLAYEND, 10f), GameHost.Screen());
	}
}
