// The host's part: starts the server stand-in, points the client at it, registers each scene's root and runs frames.
using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Start
{
	public static void Main(string[] args)
	{
		// When SERVER_PORT is unset the port falls back to 18080. int.Parse throws on any other
		// non-numeric value, and nothing here catches it.
		int port = int.Parse(Environment.GetEnvironmentVariable("SERVER_PORT") ?? "18080");
		// If something already accepts connections on the port, it is reused. Otherwise the server
		// runs on a background thread, so it ends with the process, and the host waits for it to
		// listen.
		if (!Listening(port))
		{
			new Thread(() => Server.Program.Main(new[] { "--port", port.ToString() })) { IsBackground = true }.Start();
			WaitForPort(port);
		}
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", "http://127.0.0.1:" + port);

		RegisterScenes();

		// Standard input is read on its own thread into a blocking queue. The main thread, which
		// runs every frame, therefore sleeps between commands, and no frames run while it waits.
		// CompleteAdding at end of input ends the loop below and with it Main.
		var lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				lines.Add(line);
			}
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();

		SceneManager.LoadScene("Title");
		foreach (string line in lines.GetConsumingEnumerable())
		{
			// QuitRequested is checked only after each command. Frames requested inside a command
			// stop early on quit through RunFor.
			if (!Handle(line.Trim()) || EngineHost.QuitRequested)
			{
				break;
			}
		}
	}

	public static void RegisterScenes()
	{
		EngineHost.RegisterScene("Title", typeof(SceneTitle));
		EngineHost.RegisterScene("Story", "UIRoot", typeof(Scenario.ScenarioManager), typeof(UITexturePool), typeof(StoryDebugCamera));
		EngineHost.RegisterScene("Lobby", typeof(Lobby_Initializer), typeof(Lobby_Fade), typeof(LobbyUIManager), typeof(Lobby_Product_Manager), typeof(LobbyQuestManager), typeof(Lobby_InAppPurchase), typeof(Lobby_InAppPurchaseResult), typeof(LobbySocialManager), typeof(LobbyDeadMonitor), typeof(BackKeyControl), typeof(LobbySceneWiring), typeof(LobbyBonusEventView), typeof(MiniLeagueButton));
		EngineHost.RegisterScene("Ingame", "UIRoot", typeof(IntroEffect), typeof(Ingame_Basic), typeof(Ingame_ItemPopup), typeof(Ingame_MakeItem), typeof(EffectManager), typeof(Ingame_MiniMap), typeof(Ingame_Result), typeof(Ingame_Result_Players), typeof(Ingame_Corpse), typeof(Ingame_RememberBox), typeof(ChattingManager), typeof(Ingame_CharInfo), typeof(GameOverEffect), typeof(GameWinEffect), typeof(EventEffect), typeof(BloodEffect), typeof(Ingame_Rest), typeof(Ingame_Stance), typeof(Ingame_Choices), typeof(Ingame_AliveList), typeof(Ingame_StartEquip), typeof(Ingame_SmartCommand), typeof(PanelSkillCasting), typeof(PanelStartWeapon), typeof(PanelTooltip), typeof(PanelHacking), typeof(MoveMapEffect), typeof(IngameLoading), typeof(IngameUIManager), typeof(SearchManager), typeof(BattleManager), typeof(BattleCharacter), typeof(Ingame_MainCollider), typeof(Ingame_Cursor), typeof(Ingame_TreeNavigator), typeof(BackGroundMapEffect), typeof(CastingUI), typeof(DamageEffect), typeof(InventoryRotate), typeof(PanelStatusIcon), typeof(RankUpEffect), typeof(RankDownEffect), typeof(BackKeyControl), typeof(Scenario.ScenarioManager), typeof(UITexturePool), typeof(IngameSceneWiring), typeof(Ingame_Emoji));
		SceneFields.Set();
		EngineHost.RegisterScene("Observer", "UIRoot", typeof(IntroEffect), typeof(Ingame_Observer), typeof(ObserverUserUI), typeof(Observer_UserList), typeof(Observer_Minimap), typeof(Observer_Result), typeof(Observer_EndEffect), typeof(ObserverItemPopup), typeof(ObserverCorpse), typeof(Observer_EffectUI), typeof(Observer_CharacterAnim), typeof(BloodEffect), typeof(Ingame_MainCollider), typeof(Observer_ChatLog), typeof(Observer_StatusIconUI), typeof(ObserverBattleManager), typeof(Roulette_Effect), typeof(EffectManager), typeof(Ingame_MiniMap), typeof(Ingame_EnemyInfo), typeof(ChattingManager), typeof(MoveMapEffect), typeof(BackGroundMapEffect), typeof(CastingUI), typeof(DamageEffect), typeof(BackKeyControl));
		ToolScenes.Register();
	}

	/// <summary>
	/// Returns false only for "quit". Unknown lines return true. A single unknown word does
	/// nothing, and two or more words fall through to SendMessage. For example, "UI Root/Btn"
	/// OnClick splits into the path UI Root/Btn and the method OnClick, with no argument.
	/// </summary>
	static bool Handle(string line)
	{
		string[] words = Split(line);
		if (words.Length == 0)
		{
			RunFor(0.1f);
		}
		else if (words[0] == "quit")
		{
			return false;
		}
		else if (words[0] == "wait")
		{
			// float.Parse throws on a non-numeric duration, and the exception leaves Handle and
			// Main uncaught.
			RunFor(words.Length > 1 ? float.Parse(words[1]) : 1f);
		}
		else if (words[0] == "screen")
		{
			EngineHost.DumpHierarchy(Console.Out);
		}
		else if (words[0] == "scene" && words.Length > 1)
		{
			SceneManager.LoadScene(words[1]);
			RunFor(0.1f);
		}
		else if (words[0] == "tap" && words.Length > 1)
		{
			// The path is the whole rest of the line after "tap", so spaces in an unquoted path
			// survive, and surrounding quotes are trimmed.
			Tap(line.Substring(4).Trim().Trim('"'));
		}
		else if (words[0] == "key" && words.Length > 1)
		{
			// The key name is matched case-insensitively. Frames run between press and release,
			// and after release, so per-frame input checks see both edges.
			KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), words[1], true);
			InputFeed.Press(key);
			RunFor(0.1f);
			InputFeed.Release(key);
			RunFor(0.1f);
		}
		else if (words[0] == "type" && words.Length > 2)
		{
			// The text after "type" is split again. Its first piece is the input's path and the
			// remaining pieces become the typed text.
			Type(Split(line.Substring(5).Trim()));
		}
		else if (words.Length >= 2)
		{
			if (!EngineHost.SendMessage(words[0], words[1], words.Length > 2 ? words[2] : null))
			{
				Console.WriteLine("no object at " + words[0]);
			}
			RunFor(0.1f);
		}
		return true;
	}

	static void Tap(string path)
	{
		GameObject target = EngineHost.FindByPath(path);
		if (target == null || !target.activeInHierarchy)
		{
			Console.WriteLine("no object at " + path);
			return;
		}
		Touch(target);
		RunFor(0.1f);
	}

	// A touch pressed and released over the object, as NGUI's camera reports it; the camera hits no switched-off collider and no invisible widget.
	public static void Touch(GameObject target)
	{
		// Only components on the target itself are checked, not those of its parents or children.
		if (Array.Exists(target.GetComponents<Collider2D>(), c => !c.enabled) || Array.Exists(target.GetComponents<Collider>(), c => !c.enabled) || Array.Exists(target.GetComponents<UIWidget>(), w => w.alpha < 0.001f))
		{
			Console.WriteLine("nothing to hit at " + target.name + ": its collider is off or it is not visible");
			return;
		}
		UICamera.hoveredObject = target;
		// A UI camera is created when none exists, so the fake input always has a camera to go
		// through.
		UICamera camera = UICamera.first ?? new GameObject("UI Camera").AddComponent<UICamera>();
		camera.FakeInput(Vector2.zero, true, false, true, false);
		camera.FakeInput(Vector2.zero, false, true, false, false);
	}

	static void Type(string[] words)
	{
		GameObject target = EngineHost.FindByPath(words[0]);
		UIInput input = target == null ? null : target.GetComponent<UIInput>();
		if (input == null)
		{
			Console.WriteLine("no input at " + words[0]);
			return;
		}
		// Pieces after the path are joined with single spaces. Because Split keeps its last piece
		// whole, any spacing inside that piece is kept.
		input.value = string.Join(" ", words, 1, words.Length - 1);
		try
		{
			// An exception from Submit is logged rather than rethrown, so the session continues
			// and the frames below still run.
			input.Submit();
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
		RunFor(0.1f);
	}

	/// <summary>
	/// With a leading quote, the quoted text is the first word. For example, "Panel/OK Button"
	/// OnClick 3 gives Panel/OK Button, OnClick and 3. Without one, the line splits into at most
	/// three pieces and the third keeps the remainder. An unmatched opening quote falls back to a
	/// plain split, so the quote stays in the first word.
	/// </summary>
	static string[] Split(string line)
	{
		int close = line.StartsWith("\"") ? line.IndexOf('"', 1) : -1;
		if (close < 0)
		{
			return line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
		}
		string[] rest = line.Substring(close + 1).Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string[] words = new string[rest.Length + 1];
		words[0] = line.Substring(1, close - 1);
		rest.CopyTo(words, 1);
		return words;
	}

	static void RunFor(float seconds)
	{
		// Frames run by wall-clock time, with about 16 ms of sleep each. A 0.1 s call therefore
		// runs roughly six frames, and zero or a negative value runs none.
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (DateTime.UtcNow < end && !EngineHost.QuitRequested)
		{
			EngineHost.Frame();
			Thread.Sleep(16);
		}
	}

	static void WaitForPort(int port)
	{
		// Polls up to 200 times, 50 ms apart, for about ten seconds in all. It then returns
		// whether or not the port answers.
		for (int i = 0; i < 200 && !Listening(port); i++)
		{
			Thread.Sleep(50);
		}
	}

	static bool Listening(int port)
	{
		try
		{
			// A completed TCP connect to loopback counts as listening, and the connection is
			// closed at once. Only a SocketException counts as not listening.
			using (var client = new TcpClient("127.0.0.1", port))
			{
				return true;
			}
		}
		catch (SocketException)
		{
			return false;
		}
	}
}
