using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using BlackSurvival;
using BlackSurvival.Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ToolTests
{
	const string Basic = "UIRoot/Ingame_Basic";
	const string Chat = "UIRoot/ChattingManager";

	// From the Title through a single room with one AI into the round, a debug build from the lobby on, its chat open.
	static void EnterDebugRound()
	{
		LobbyTests.EnterLobby();
		// Set only after EnterLobby returns, so the Title does not stop to ask for a server as a
		// debug build does.
		Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", "1");
		Round.StartFromLobby(PlayMode.AI);
		GameHost.Send(Basic, "OnClickChat");
		Assert.True(GameHost.RunUntil(() => Ingame_Panel<ChattingManager>.inst.IsOpened(), 5f), GameHost.Screen());
	}

	static void LeaveRound()
	{
		// Gives up only a round that is really being played, so cleanup after an earlier failure
		// doesn't send to a missing panel.
		if (GameHost.ActiveScene == "Ingame" && Ingame.inst != null && Ingame_Socket.Instance != null && GlobalData.ModeStatus == GameMode.PLAYING)
		{
			GameHost.Send(Basic, "OnClickGiveUp");
			// Result ignored: this is cleanup, and the flags below are cleared either way.
			GameHost.RunUntil(() => GlobalData.ModeStatus == GameMode.PLAYEND, 10f);
		}
		Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", null);
		Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", null);
	}

	static void Say(string command, Func<bool> done)
	{
		// The chat may have closed after an earlier action; the round is settled first and then
		// the chat is reopened.
		if (!Ingame_Panel<ChattingManager>.inst.IsOpened())
		{
			Round.Settle();
			GameHost.Send(Basic, "OnClickChat");
			Assert.True(GameHost.RunUntil(() => Ingame_Panel<ChattingManager>.inst.IsOpened(), 5f), GameHost.Screen());
		}
		GameHost.Send(Chat, "SendChatMessage", command);
		// The failure message starts with the command, so the failing step can be told apart.
		Assert.True(GameHost.RunUntil(done, 10f), command + "\n" + GameHost.Screen());
	}

	/// <summary>
	/// Static, set by the admin test while Console.Out writes into it; the "WE" check reads the
	/// server's error code from it.
	/// </summary>
	static StringWriter log;

	static string Log()
	{
		return log.ToString();
	}

	static FieldItem Weapon()
	{
		return Ingame.inst.player.equipments.GetEquipItem(ItemType.WEAPON);
	}

	static float Familiarity(WeaponType type)
	{
		FamiliarityStatus f = Ingame.inst.player.fieldCharacter.weaponVeteranGrades.FirstOrDefault(x => x.weaponType == type);
		// 0 when the player has no familiarity entry for that weapon type yet.
		return f == null ? 0 : f.baseFamiliarity;
	}

	[Fact]
	public void AdminChatCommandsAreCarriedOutByADevelopmentServer()
	{
		Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", "1");
		TextWriter console = Console.Out;
		log = new StringWriter();
		try
		{
			EnterDebugRound();
			// Redirected only after the round has started, so the log holds output from the
			// commands alone.
			Console.SetOut(log);
			PlayerContext player = Ingame.inst.player;
			int level = player.ability.level;
			Say("L3", () => Ingame.inst.player.ability.level == level + 3);
			Say("P40", () => Ingame.inst.player.GetHealth() == 40);
			Say("S25", () => Ingame.inst.player.GetStamina() == 25);
			// 120 and then -20 lands on 100, so T changes familiarity by its amount rather than
			// setting it.
			Say("T120", () => Familiarity(WeaponType.BLUNT) == 120);
			Say("T-20", () => Familiarity(WeaponType.BLUNT) == 100);
			// The admin confirmation must also show on screen, not only change the value.
			Assert.Contains("[Admin] HP를 40로 변경", GameHost.Screen());

			// With no weapon equipped, WE is refused with NO_ITEM_EXISTS, which shows up only in
			// the console log.
			Say("WE", () => Log().Contains("ErrorCode: " + (int)BattleActionErrorType.NO_ITEM_EXISTS));
			Ingame_Socket.Instance.TakeStartEquip(WeaponType.BLUNT);
			Assert.True(GameHost.RunUntil(() => Weapon() != null, 10f), Log());
			Assert.Equal(WeaponType.BLUNT, Weapon().ItemData.weaponType);
			// With the weapon on: WE raises offenceAdd to 1, WHB marks it almost broken, WRHB
			// undoes that, and WB breaks it so the slot is empty.
			Say("WE", () => Weapon().offenceAdd == 1);
			Say("WHB", () => Weapon().weaponAlmostBroken);
			Say("WRHB", () => !Weapon().weaponAlmostBroken);
			Say("WB", () => Weapon() == null);
			// The weapon commands left the level from L3 unchanged.
			Assert.Equal(level + 3, Ingame.inst.player.ability.level);
		}
		finally
		{
			// Console output is restored before LeaveRound, so cleanup logs go to the real
			// console.
			Console.SetOut(console);
			LeaveRound();
		}
	}

	// A level-up the server pushes while the player searches waits in the queue until the search has shown its result.
	[Fact]
	public void AbilityUpdateArrivingMidSearchWaitsForTheSearchToEnd()
	{
		Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", "1");
		try
		{
			EnterDebugRound();
			RoundSkillTests.MoveTo(1);
			int level = Ingame.inst.player.ability.level;
			List<string> errors = new List<string>();
			Application.logMessageReceived += (text, stack, type) =>
			{
				if (type == LogType.Error && text.Contains("CharacterAbilityUpdated"))
				{
					errors.Add(text);
				}
			};
			GameHost.Send(Basic, "OnClickSearch");
			Assert.Equal(GameContext.IngameStatus.Searching, Ingame.inst.game.gameStatus);
			// For level 5 this sends "E100"; the test expects the amount to add exactly one level.
			GameHost.Send(Chat, "SendChatMessage", "E" + level * 20);
			// Stops once the update is queued or the search is over; the next line needs it to be
			// the queue, with the search still running.
			Assert.True(GameHost.RunUntil(() => SingletonMonoBehaviour<NotificationsQueueMananger>.Instance.IsRemainQue() || Ingame.inst.game.gameStatus != GameContext.IngameStatus.Searching, 10f), GameHost.Screen());
			Assert.Equal(GameContext.IngameStatus.Searching, Ingame.inst.game.gameStatus);
			Assert.True(GameHost.RunUntil(() => Ingame.inst.game.gameStatus != GameContext.IngameStatus.Searching, 15f), GameHost.Screen());
			// A search that leads into a battle is fought out with at most ten attacks so the
			// queue can drain.
			for (int i = 0; i < 10 && Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle; i++)
			{
				GameHost.Send(Basic, "OnClickAttack1");
				GameHost.RunUntil(() => Ingame.inst.game.gameStatus != GameContext.IngameStatus.Battle, 10f);
			}
			// Once the queue is empty the level must be up by one and no CharacterAbilityUpdated
			// error logged.
			Assert.True(GameHost.RunUntil(() => !SingletonMonoBehaviour<NotificationsQueueMananger>.Instance.IsRemainQue(), 5f), GameHost.Screen());
			Assert.Equal(level + 1, Ingame.inst.player.ability.level);
			Assert.Empty(errors);
		}
		finally
		{
			LeaveRound();
		}
	}

	// The lobby's matching socket as its subclass sees it: its connection, its requests and the answers it waits for.
	class ProbeMatchingSocket : MatchingSocket
	{
		public void Open(string url, Action onConnect)
		{
			// Lets the test open the connection itself and run onConnect once connected.
			Connect(url, onConnect);
		}

		public void Ask(string method, Action<MatchingRequest, object> done)
		{
			// Req builds the request for the method; the callback gets the request back with
			// whatever result came for it.
			Send<object>(Req(method), (req, res) => done(req, res));
		}
	}

	// Answers come back by request id, packed or plain, a refusal carries its matching error, and a server that stops answering the ping is left with the disconnect notice.
	[Fact]
	public void MatchingSocketTakesAnswersByRequestIdAndGivesUpOnASilentServer()
	{
		LobbyTests.EnterLobby();
		HttpListener listener = NetworkTests.Listen(out int port);
		var asked = new List<string>();
		// Accepts one WebSocket, reads three requests and records their method names in order
		// under a lock, since the test thread reads the same list.
		System.Threading.Tasks.Task server = System.Threading.Tasks.Task.Run(async () =>
		{
			HttpListenerContext ctx = await listener.GetContextAsync();
			System.Net.WebSockets.WebSocket ws = (await ctx.AcceptWebSocketAsync(null)).WebSocket;
			var buffer = new byte[4096];
			var requests = new List<JObject>();
			while (requests.Count < 3)
			{
				WebSocketReceiveResult r = await ws.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
				JObject q = JObject.Parse(Encoding.UTF8.GetString(buffer, 0, r.Count));
				requests.Add(q);
				lock (asked)
				{
					asked.Add((string)q["mtd"]);
				}
				// After the second request, a ping, three messages go out: the ping's OK gzipped
				// as binary, an unasked NoBattleHost push with rid 0, then the refusal of the
				// first request with code 2001, so answers come out of order.
				if (requests.Count == 2)
				{
					await ws.SendAsync(NetworkTests.Gzip("{\"rid\":" + requests[1]["rid"] + ",\"cod\":200,\"msg\":\"OK\"}"), WebSocketMessageType.Binary, true, CancellationToken.None);
					await ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes("{\"mtd\":\"NoBattleHost\",\"rid\":0,\"cod\":200}")), WebSocketMessageType.Text, true, CancellationToken.None);
					await ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes("{\"rid\":" + requests[0]["rid"] + ",\"cod\":2001,\"msg\":\"AlreadyJoinedMatching\"}")), WebSocketMessageType.Text, true, CancellationToken.None);
				}
			}
			// After the third request, the second ping, the server stays silent, which is what
			// makes the client give up.
			await System.Threading.Tasks.Task.Delay(10000);
		});

		ProbeMatchingSocket socket = new GameObject("MatchingSocket").AddComponent<ProbeMatchingSocket>();
		MatchingRequest entered = null;
		// A non-null marker, so the Null check proves the callback really ran with a null result.
		object enteredResult = "unset";
		socket.Open("ws://127.0.0.1:" + port + "/", () => socket.Ask("EnterMatching", (req, res) => { entered = req; enteredResult = res; }));
		Assert.True(GameHost.RunUntil(() => entered != null, 10f));
		Assert.Null(enteredResult);
		Assert.Equal((int)MatchingError.AlreadyJoinedMatching, entered.getCode());
		Assert.Equal("AlreadyJoinedMatching", entered.Exception.ToString());
		// The refusal neither replaced the socket's static instance nor opened a popup.
		Assert.Same(socket, MatchingSocket.inst);
		Assert.False(PopUpControl.inst.IsOpen());

		// Without a ping answer the socket clears its instance within 15 seconds; only then is the
		// disconnect popup expected.
		Assert.True(GameHost.RunUntil(() => MatchingSocket.inst == null, 15f));
		listener.Stop();
		Assert.Equal(new[] { "EnterMatching", "Ping", "Ping" }, asked);
		Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen(), 5f), GameHost.Screen());
		Assert.Contains(LocalizationDB.Dynamic("서버와 접속이 끊겨 게임을 재시작합니다."), GameHost.Screen());
	}

	// The sound tester, opened once the sound banks are loaded, lists every sound, and the entry picked is the one its button plays.
	[Fact]
	public void SoundTestPlaysTheSoundPickedInItsList()
	{
		LobbyTests.EnterLobby();
		SceneManager.LoadScene("SoundTest");
		EngineHost.RunFrames(2);
		SoundTest tester = (SoundTest)UnityEngine.Object.FindObjectOfType(typeof(SoundTest));
		// The combo box has one entry for each SoundFXType name.
		Assert.Equal(Enum.GetNames(typeof(SoundFXType)).Length, tester.comboBox.Count);
		tester.comboBox.SelectItem(SoundFXType.USE_BLACKIRON.ToString());
		Assert.Equal((int)SoundFXType.USE_BLACKIRON, tester.property.optionNumber);
		Assert.Equal(SoundFXType.USE_BLACKIRON.ToString(), tester.comboBox.SelectedItem);
		GameHost.Send(LobbyTests.PathOf(tester.transform), "OnClick", tester.property);
		// The FX instances are private, so they are read by reflection to check the playback
		// state.
		var played = (System.Collections.Generic.Dictionary<SoundFXType, FMOD.Studio.EventInstance>)typeof(SoundFX).GetField("fxInstances", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(SoundManager.Instance.GetFx());
		played[SoundFXType.USE_BLACKIRON].getPlaybackState(out FMOD.Studio.PLAYBACK_STATE state);
		Assert.Equal(FMOD.Studio.PLAYBACK_STATE.PLAYING, state);
	}

	// The test zone's lamp screen: a search walks the shader from its start values to its end values, and day turns to night.
	[Fact]
	public void LampTestSearchesAndTurnsToNight()
	{
		// No lobby is needed: a fresh engine loads TestZone directly.
		GameHost.NewEngine();
		SceneManager.LoadScene("TestZone");
		EngineHost.RunFrames(2);
		GameHost.Send("TestZone_Switch", "OnClickSwitch");
		LampTest lamp = EngineHost.FindByPath("TestZone_Switch/lamp").GetComponent<LampTest>();
		Material material = lamp.BackGround.material;
		// Start values: _Duration1 0.3 and no night; after the search _MovingTime has reached 1,
		// and after the day-night switch _NightAmount is 1.
		Assert.Equal(0.3f, material.GetFloat("_Duration1"));
		Assert.Equal(0f, material.GetFloat("_NightAmount"));
		string path = LobbyTests.PathOf(lamp.transform);
		GameHost.Send(path, "Search");
		GameHost.RunFor(2f);
		Assert.Equal(1f, material.GetFloat("_MovingTime"));
		GameHost.Send(path, "OnDayAndNightTime");
		GameHost.RunFor(2.5f);
		Assert.Equal(1f, material.GetFloat("_NightAmount"));
	}
}
