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
	const string Home = "Lobby_Initializer/root/TabPanel/Containers/Default";
	const string Admin = "Lobby_Initializer/root/BigPopupPanel/Admin";

	readonly string deviceId;
	readonly string userNum;

	// The admin jobs run as a user of their own; the device's earlier guest is given back afterwards.
	public AdminTests()
	{
		GameHost.EnsureServer();
		string file = Path.Combine(Application.persistentDataPath, "device-id");
		deviceId = File.Exists(file) ? File.ReadAllText(file) : null;
		userNum = GlobalData.GetEncryptedUserNum();
		Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", "1");
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", null);
		Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", null);
		string file = Path.Combine(Application.persistentDataPath, "device-id");
		if (deviceId != null)
		{
			File.WriteAllText(file, deviceId);
		}
		else
		{
			File.Delete(file);
		}
		GlobalData.SaveEncryptedUserNum(userNum);
	}

	// A debug build from the Title: the server list first, then the guest login, the terms and the Lobby.
	static void EnterDebugLobby()
	{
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
		Transform label = PopUpControl.inst.transform.Find("ContentPivot/Substance_0");
		return label == null ? null : label.GetComponent<UILabel>().text;
	}

	static void Do(string method, object arg, string alert)
	{
		GameHost.Send(Admin, method, arg);
		Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen() && !PopUpControl.inst.IsFading() && AlertText() == alert, 10f), AlertText() + "\n" + GameHost.Screen());
		PopUpControl.inst.ClosePopUp();
		GameHost.RunFor(0.6f);
	}

	[Fact]
	public void AdminPanelOfADebugBuildEditsTheUserOnTheServer()
	{
		Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", "1");
		EnterDebugLobby();
		Assert.True(EngineHost.FindByPath(Home + "/Contents/Sub_Content/Admin").activeSelf);
		GameHost.Send(Home, "OnClickAdmin", new GameObject("Admin").AddComponent<ButtonProperty>());
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Admin).activeInHierarchy, 10f), GameHost.Screen());
		GameHost.RunFor(1f);

		int gold = Lobby.inst.user.PlayUser.gold;
		Do("OnClickCurrency", null, "재화 충전 완료");
		Assert.True(Lobby.inst.user.PlayUser.gold > gold);

		ButtonProperty league = new GameObject("League").AddComponent<ButtonProperty>();
		league.optionNumber = (int)League.FOX3;
		GameHost.Send(Admin, "OnClickQuickLeague", league);
		Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen() && AlertText() != null && AlertText().EndsWith("로 리그 변경 완료.") && !PopUpControl.inst.IsFading(), 10f), AlertText() + "\n" + GameHost.Screen());
		Assert.Equal(League.FOX3, Lobby.inst.user.PlayUser.league);
		PopUpControl.inst.ClosePopUp();
		GameHost.RunFor(0.6f);

		Do("OnClickHideLeague", null, "배치 상태로 변경 완료.");

		Do("OnClickKillEnterCharacter", null, "출전 캐릭 사망 완료");
		Do("OnClickEnterCharRevival", null, "출전 캐릭 부활 완료");
		Do("OnClickResetAssets", null, "재화 초기화 완료");
		Assert.Equal(0, Lobby.inst.user.PlayUser.gold);

		long userNum = Lobby.inst.user.PlayUser.userNum;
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

	// A server without admin commands refuses the admin panel's edits: the currency grant changes nothing.
	[Fact]
	public void AdminPanelEditsAreRefusedByAServerWithoutAdminCommands()
	{
		EnterDebugLobby();
		GameHost.Send(Home, "OnClickAdmin", new GameObject("Admin").AddComponent<ButtonProperty>());
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Admin).activeInHierarchy, 10f), GameHost.Screen());
		int gold = Lobby.inst.user.PlayUser.gold;
		GameHost.Send(Admin, "OnClickCurrency");
		GameHost.RunFor(2f);
		Assert.NotEqual("재화 충전 완료", AlertText());
		Assert.Equal(gold, Lobby.inst.user.PlayUser.gold);
	}

	// The story debugger listens on a fixed port; another test run on this machine may hold it for a while.
	static void WaitForFreePort(int port)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(30);
		while (DateTime.UtcNow < end)
		{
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
		ScenarioLoader.Instance.Clear();
		SceneManager.LoadScene("Story");
		Assert.True(GameHost.RunUntil(() => ScenarioManager.Instance != null, 5f));
		ScenarioManager m = ScenarioManager.Instance;

		ScenarioTest tester = new GameObject("ScenarioTest").AddComponent<ScenarioTest>();
		tester.textXml = "<switch id='tested' value='true'/>";
		tester.run = true;
		Assert.True(GameHost.RunUntil(() => m.GetSwitch("tested") == "true", 5f));
		Assert.False(tester.run);

		WaitForFreePort(10414);
		GameObject camera = new GameObject("Camera");
		camera.AddComponent<Camera>();
		GameObject debugger = new GameObject("ScenarioDebugger");
		debugger.transform.parent = camera.transform;
		debugger.AddComponent<ScenarioDebugger>();
		EngineHost.RunFrames(2);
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
		EngineHost.RegisterScene("TestZone", typeof(TestZone_Switch), typeof(FPSDisplay));
		SceneManager.LoadScene("TestZone");
		EngineHost.RunFrames(2);

		TestZone_Switch zone = (TestZone_Switch)UnityEngine.Object.FindObjectOfType(typeof(TestZone_Switch));
		string path = LobbyTests.PathOf(zone.transform);
		Assert.True(zone.live2D.activeSelf);
		Assert.False(zone.lamp.activeSelf);
		GameHost.Send(path, "OnClickSwitch");
		Assert.True(zone.lamp.activeSelf);
		Assert.False(zone.live2D.activeSelf);
		Assert.Equal("탐색화면", zone.button_label.text);
		GameHost.Send(path, "OnClickSwitch");
		Assert.Equal("live2D", zone.button_label.text);
		GameHost.Send(path, "OnClickTime");
		Assert.Equal("Daytime", zone.time_label.text);
		GameHost.Send(path, "OnClickTime");
		Assert.Equal("Nighttime", zone.time_label.text);

		FPSDisplay fps = (FPSDisplay)UnityEngine.Object.FindObjectOfType(typeof(FPSDisplay));
		GameHost.RunFor(0.5f);
		Assert.Matches(@"^\d+\.\d ms \(\d+ fps\)$", fps.label.text);
	}

	[Fact]
	public void AdminChatCommandsOfADebugBuildReachTheServerWhichRefusesThem()
	{
		EnterDebugLobby();
		Round.StartFromLobby(PlayMode.AI);

		int level = Ingame.inst.player.ability.level;
		GameHost.Send("UIRoot/Ingame_Basic", "OnClickChat");
		Assert.True(GameHost.RunUntil(() => Ingame_Panel<ChattingManager>.inst.IsOpened(), 5f), GameHost.Screen());
		var log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try
		{
			GameHost.Send("UIRoot/ChattingManager", "SendChatMessage", "L5");
			Assert.True(GameHost.RunUntil(() => log.ToString().Contains("ErrorCode: " + (int)BattleActionErrorType.NO_ADMIN), 10f), log.ToString());
		}
		finally
		{
			Console.SetOut(console);
		}
		Assert.Equal(level, Ingame.inst.player.ability.level);
		GameHost.Send("UIRoot/Ingame_Basic", "OnClickGiveUp");
		Assert.True(GameHost.RunUntil(() => GlobalData.ModeStatus == GameMode.PLAYEND, 10f), GameHost.Screen());
	}
}
