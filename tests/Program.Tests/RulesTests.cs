/*
 * Drives game services through the headless engine host and checks their results, files and
 * captured output. Most tests start from a fresh engine; three instead boot the Title scene
 * through BootToTables until the tables are loaded. After that set-up, each test calls the
 * services directly rather than through screens. Tables, Lobby.inst and singletons are shared
 * static state, so each test resets what it reads before using it. The league cache test writes
 * its original cache back before it ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BlackSurvival.Model;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The jobs a caller uses without the UI: start-up plumbing, tables and their cache, web resources, the swear filter, input, popups, the platform bridge, analytics and the model rules.
public class RulesTests
{
	const string GuestButton = "SceneTitle/UIPanel/Panel_PopUp/ButtonPivot/Button_-1";

	/// <summary>
	/// Clears the sign-in flags, the stored user number and three table fields, then loads Title.
	/// It waits up to 20 seconds for either the guest button or a loaded miniLeague table. A
	/// non-null miniLeague is this file's signal that the tables have loaded.
	/// </summary>
	static void BootToTables()
	{
		GameHost.NewEngine();
		// Without these resets, start-up would reuse the plugin set-up and sign-in left by an
		// earlier test on the same statics.
		GameInitializeEntry_IntializePlugin.IsInitialized = false;
		GlobalData.isSigninSession = false;
		PlayerPrefs.DeleteKey("EncryptedUserNum");
		// Nulling the tables makes the waits below see them filled by this boot, not left over
		// from an earlier one.
		GameDB.item = null;
		GameDB.league = null;
		GameDB.miniLeague = null;
		SceneManager.LoadScene("Title");
		Func<bool> guestOffered = () => EngineHost.FindByPath(GuestButton) != null && EngineHost.FindByPath(GuestButton).activeInHierarchy;
		Assert.True(GameHost.RunUntil(() => guestOffered() || GameDB.miniLeague != null, 20f), "no login" + GameHost.Screen());
		// The guest popup shows only on some boots; otherwise the tables load with no tap.
		if (guestOffered())
		{
			// Lets the popup run for a second before the tap, as the popup test below also does.
			GameHost.RunFor(1f);
			GameHost.Tap(GuestButton);
		}
		Assert.True(GameHost.RunUntil(() => GameDB.miniLeague != null, 20f), "the tables did not load" + GameHost.Screen());
	}

	[Fact]
	public void StartUpRecordsTheBundlesLoadsTheTablesAndKeepsTheirEncryptedCache()
	{
		BootToTables();

		BlackSurvival.Model.AssetBundle l10n = BlackSurvival.Model.AssetBundles.Instance.GetAssetBundles().Find(b => b.name == "L10n");
		// The bundle's recorded version, 1, is the same number that ends the stored file name
		// L10n_Common_1.
		Assert.Equal(1, BlackSurvival.Model.AssetBundles.Instance.GetAssetBundleVersion(l10n));
		Assert.True(File.Exists(Path.Combine(BlackSurvival.Model.AssetBundles.AssetBundlePath, "L10n_Common_1.unity3d")));

		Assert.Equal("Kitchen Knife", GameDB.item.Find(101001).name);
		Assert.Contains(GameDB.item.Find(101001).GetSynthesizableItems(), i => i.code == 101101);
		Assert.Equal(113001, GameDB.item.Find(101101).GetMaterialData2().code);
		Assert.Equal(2, GameDB.league.GetLeagueByPoint(150));
		int bearPoint = Lobby.inst.user.PlayUser.bearPoint;
		// A local reply server answers /wallet with gold and gem in response headers, not the
		// body. Afterwards gold is 777 and gem is 12, so the request path reads the wallet from
		// those headers. The unchanged bearPoint shows that no other field is touched.
		using (var server = new NetworkTests.Replies())
		{
			server.Add("/wallet", 200, "{\"cod\":200,\"msg\":\"OK\",\"eac\":0}", "X-Bs-GOLD", "777", "x-bs-gem", "12");
			bool answered = false;
			RequestDelegate.request<object>(Valvador.Http.HttpRequestFactory.Get(server.Url + "/wallet"), false, (err, res) => answered = true);
			Assert.True(GameHost.RunUntil(() => answered, 5f));
		}
		Assert.Equal(777, Lobby.inst.user.PlayUser.gold);
		Assert.Equal(12, Lobby.inst.user.PlayUser.gem);
		Assert.Equal(bearPoint, Lobby.inst.user.PlayUser.bearPoint);

		string cache = Path.Combine(ArchFileHandler.GetWritablePath(), "saved_data_league");
		// The file on disk has no plain "rpl" key; only the decrypted text does.
		Assert.DoesNotContain("\"rpl\"", File.ReadAllText(cache));
		string json = ArchFileHandler.ReadEncryptFile(cache);
		Assert.Contains("\"rpl\":100", json);

		// Writes the cache back encrypted with "rpu" changed from 99 to 129, then reloads the
		// table. With the cached copy read back, a point of 120 now maps to league 1.
		ArchFileHandler.WriteEncryptFile(cache, json.Replace("\"rpu\":99}", "\"rpu\":129}"));
		GameDB.league = null;
		GameDBLoader.Instance.Load();
		Assert.True(GameHost.RunUntil(() => GameDB.league != null, 10f));
		Assert.Equal(1, GameDB.league.GetLeagueByPoint(120));
		// Puts the original cache back so later tests read the unchanged league table.
		ArchFileHandler.WriteEncryptFile(cache, json);
	}

	[Fact]
	public void WebResourcesAreFetchedOnceRecordedByVersionAndFetchedAgainWhenTheVersionMoves()
	{
		BootToTables();
		var fetched = new List<string>();
		WebResourceUpdater updater = WebResourceUpdater.Instance;
		updater.OnWebResourceUpdate += key => fetched.Add(key);
		// With the local version records removed, this first update fetches BACKGROUND_BASIC,
		// saves it as bg_basic.png and skips ANNOUNCE_STAR. After the update, no further update is
		// required.
		WebResourceUpdater.LocalVersion.RemoveLocalVersion();
		updater.UpdateCheckReset();
		bool done = false;
		updater.UpdateResource(() => done = true);
		Assert.True(GameHost.RunUntil(() => done, 10f));
		Assert.Contains("BACKGROUND_BASIC", fetched);
		Assert.DoesNotContain("ANNOUNCE_STAR", fetched);
		Assert.True(File.Exists(WebResourceDB.WEB_RESOURCE_PATH + "/bg_basic.png"));
		Assert.False(updater.IsUpdateRequire(null));

		updater.UpdateCheckReset();
		fetched.Clear();
		// The JSON round trip builds new objects, so bumping bg_blue below leaves the loaded
		// table's entries untouched.
		var served = JsonConvert.DeserializeObject<WebResourceDB.Model>(JsonConvert.SerializeObject(new WebResourceDB.Model { webResourceData = GameDB.webResource.webResourceData }));
		served.webResourceData.Find(w => w.img == "bg_blue").version = 2;
		GameDB.webResource = new WebResourceDB(served);
		// Only bg_blue's version moves, to 2. Because of that, just BACKGROUND_BLUE_ROOM is
		// fetched again and progress ends at 1.
		Assert.True(updater.IsUpdateRequire(null));
		done = false;
		float progress = 0f;
		updater.UpdateResource(() => done = true, p => progress = p);
		Assert.True(GameHost.RunUntil(() => done, 10f));
		Assert.Equal(new[] { "BACKGROUND_BLUE_ROOM" }, fetched.ToArray());
		Assert.Equal(1f, progress);
	}

	[Fact]
	public void TheSwearFilterCatchesItsLoadedWordsAndMasksThem()
	{
		GameHost.NewEngine();
		SwearWordManager filter = SwearWordManager.Instance;
		// Both "ShIt" and "shit" become four stars each, so matching ignores case and the mask
		// keeps the word's length.
		Assert.Equal("you **** head, ****", filter.CheckAndReplaceChat("you ShIt head, shit"));
		Assert.True(filter.IsSwearWordChat("what the FUCK"));
		Assert.False(filter.IsSwearWordChat("a kind word"));
		// The nickname check still finds the word when dots, dashes, spaces or underscores sit
		// between its letters.
		Assert.True(filter.IsSwearWordNickName("b.i-t c_h"));
		Assert.False(filter.IsSwearWordNickName("Nadja"));
	}

	[Fact]
	public void TheKeySettingBindsKeysAndAxesThatFollowThePressesFrameByFrame()
	{
		GameHost.NewEngine();
		ArchInputManager keys = ArchInputManager.Instance;
		// Each line binds one action to comma-separated keys, and text after "//" is dropped. A
		// "+" or "-" prefix gives the key's axis direction. The unknown action name is passed over
		// without an error, and an unbound action returns an empty key list.
		keys.ParseSettingFile("CURSOR_SELECT=Return, JoystickButton0 // confirm\nMINI_MAP_VERTICAL=+UpArrow,-DownArrow\nNO_SUCH_ACTION=Space\n");
		ArchInput select = keys.GetInput(ArchActionCode.CURSOR_SELECT);
		ArchInput vertical = keys.GetInput(ArchActionCode.MINI_MAP_VERTICAL);
		Assert.Equal(new[] { "Return", "JoystickButton0" }, select.GetKeyCodes().ToArray());
		Assert.Empty(keys.GetInput(ArchActionCode.CURSOR_CANCEL).GetKeyCodes());

		// In the frame after the press, isKeyDown is true and DownArrow, bound with "-", gives -1.
		// In the next frame, only isPressed stays true. In the frame after the release, isKeyUp is
		// true and UpArrow gives +1.
		InputFeed.Press(KeyCode.Return);
		InputFeed.Press(KeyCode.DownArrow);
		EngineHost.RunFrames(1);
		Assert.True(select.isKeyDown);
		Assert.True(select.IsUsedRecently());
		Assert.Equal(-1f, vertical.GetAxi());
		EngineHost.RunFrames(1);
		Assert.False(select.isKeyDown);
		Assert.True(select.isPressed);

		InputFeed.Release(KeyCode.Return);
		InputFeed.Release(KeyCode.DownArrow);
		InputFeed.Press(KeyCode.UpArrow);
		EngineHost.RunFrames(1);
		Assert.True(select.isKeyUp);
		Assert.Equal(1f, vertical.GetAxi());
	}

	[Fact]
	public void APopupsButtonsAndItsShadeCallTheirOwnCallbacks()
	{
		BootToTables();
		SceneTitle.Instance.StopAllCoroutines();
		const string popup = "SceneTitle/UIPanel/Panel_PopUp/";
		string picked = null;
		PopUpControl.inst.CustomSimplePopup(ButtonCountType.TWO, PopupTitleType.DEFAULT, "Pick", "Which one?", "Yes", "No", () => picked = "yes", () => picked = "no");
		Assert.Contains("Which one?", GameHost.Screen());
		GameHost.RunFor(1f);
		// Button_-1 is the first, "Yes", button: tapping it runs the first callback and closes the
		// popup.
		GameHost.Tap(popup + "ButtonPivot/Button_-1");
		Assert.Equal("yes", picked);
		Assert.False(PopUpControl.inst.IsOpen());

		picked = null;
		PopUpControl.inst.TwoButtonAlert("Pick", "Again?", () => picked = "yes", () => picked = "no");
		GameHost.RunFor(1f);
		// A tap on the shade behind a two-button alert runs the second, "no", callback.
		GameHost.Tap(popup + "Back_Shade");
		Assert.Equal("no", picked);
	}

	[Fact]
	public void ThePluginsPermissionAnswerReachesTheCheckerThroughTheBridge()
	{
		GameHost.NewEngine();
		ArchAndroidLibsBridge bridge = ArchAndroidLibsBridge.Instance;
		bool? granted = null;
		List<AndroidPermissionRequestResult> seen = null;
		// The payload holds JSON records separated by "|". A RawStatus of -1 comes out as
		// NeverAskAgain, and 0 comes out as PERMISSION_GRANTED. The checker answers false to the
		// first message, where GET_ACCOUNTS is -1, and true to the second.
		ArchAndroidLibsBridge.OnAndroidPermissionCallback += results => seen = results;
		ArchPermissionChecker.Instance.AskPermission_Accounts(ok => granted = ok);

		EngineHost.SendMessage(bridge.gameObject.name, "AndroidPermissionCallback", "{\"Permission\":\"android.permission.GET_ACCOUNTS\",\"RawStatus\":-1}|{\"Permission\":\"android.permission.CAMERA\",\"RawStatus\":0}");
		Assert.False(granted);
		Assert.Equal(2, seen.Count);
		Assert.True(seen[0].NeverAskAgain);
		Assert.Equal(ArchAndroidPermissions.NativeAndroidPermissionStatus.PERMISSION_GRANTED, seen[1].Status);
		Assert.False(seen[1].NeverAskAgain);

		EngineHost.SendMessage(bridge.gameObject.name, "AndroidPermissionCallback", "{\"Permission\":\"android.permission.GET_ACCOUNTS\",\"RawStatus\":0}");
		Assert.True(granted);
	}

	[Fact]
	public void EventsAndEngineLogsReachTheAnalyticsStandIns()
	{
		GameHost.NewEngine();
		TextWriter console = Console.Out;
		var captured = new StringWriter();
		Console.SetOut(captured);
		// Console output is captured for the analytics lines, and the finally block puts the
		// console back even when a call throws.
		try
		{
			// Clearing the flag makes init run again on this fresh engine.
			Singleton<ArchFabric>.inst.isInitialized = false;
			Singleton<ArchFabric>.inst.init();
			Singleton<EventLogger>.inst.LogAbuse("gamehacker", "Title");
			Debug.Log("rules marker line");
		}
		finally
		{
			Console.SetOut(console);
		}
		string lines = captured.ToString();
		Assert.Contains("[Answers] AbuseProcessDetected processName=gamehacker location=Title", lines);
		Assert.Contains("[Crashlytics] rules marker line", lines);
	}

	[Fact]
	public void MicrosecondTimesAreReadAndWrittenAsMicrosecondsSinceTheEpoch()
	{
		var bonus = JsonConvert.DeserializeObject<BonusRewardEvent>("{\"bd\":1600000000123456,\"ed\":null}");
		// The "bd" value is microseconds since the Unix epoch: 1600000000 seconds plus 123456
		// microseconds. At 100 ns per tick, 123456 microseconds is 1234560 ticks. A null "ed"
		// gives default(DateTime), and serialising writes the same integer back.
		Assert.Equal(new DateTime(2020, 9, 13, 12, 26, 40, DateTimeKind.Utc).AddTicks(1234560), bonus.beginDtm.ToUniversalTime());
		Assert.Equal(default(DateTime), bonus.endDtm);
		Assert.Contains("\"bd\":1600000000123456", JsonConvert.SerializeObject(bonus));
	}

	[Fact]
	public void TheSmallHelpersBuildKeysCurvesEnumsAndDumps()
	{
		LocalizationDB.Init();
		// The enum path parts and the key join with slashes into the same key that Dynamic reads.
		Assert.Equal(LocalizationDB.Dynamic("Lobby_LUI/League/GOLD1"), LocalizationControl.GetTextData(eTextPath_01.Lobby_LUI, eTextPath_02.League, "GOLD1"));
		Assert.Equal(3, ModelEncoder.GetCharacterClassBySkinType(305));
		Assert.Equal(PlayMode.RANK, ModelEncoder.ConvertToModel<PlayMode>("RANK"));
		// An unknown name returns the value it was called on, here AI.
		Assert.Equal(PlayMode.AI, PlayMode.AI.ConvertToModel("NO_SUCH_MODE"));

		// At t = 0.5 the quadratic curve weights its points 0.25, 0.5 and 0.25, giving x = 0 + 1 +
		// 1 = 2 and y = 0 + 1 + 0 = 1. The two-point curve at t = 0.25 is a quarter of the way
		// along, at (1,0,0).
		Vector3 mid = new Bezier(Vector3.zero, new Vector3(2f, 2f, 0f), new Vector3(4f, 0f, 0f)).GetVector(0.5f);
		Assert.Equal(new Vector3(2f, 1f, 0f), mid);
		Assert.Equal(new Vector3(1f, 0f, 0f), new Bezier(Vector3.zero, new Vector3(4f, 0f, 0f)).GetVector(0.25f));

		// The dump has the type name and a brace, then one tab-indented "name: value" line per
		// field, then a closing brace.
		string dump = ReflectionBuilder.ToString(new MatchingParam(7, 100, PlayMode.NORMAL, 1, "k"));
		Assert.StartsWith("MatchingParam{\n\tuserNum: 7\n\trankPoint: 100\n", dump);
		Assert.EndsWith("\tbattleSeatKey: k\n}", dump);
	}
}
