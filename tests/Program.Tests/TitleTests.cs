/*
 * Plays the title scene from a cold start and checks where each kind of start leads: guest
 * sign-up, returning and legacy logins, an unknown stored key, a detected hack tool, cached tables
 * and the debug server prompt. Each start goes through StartApp, which builds a new engine, hooks
 * the log so every exception is kept with the scene active when it was logged, resets the sign-in
 * statics, optionally wipes the install's identity, and loads Title. The helpers find UI by
 * hierarchy path, poll with GameHost.RunUntil and attach GameHost.Screen() to every failed wait.
 * Dispose removes the identity again so the next test starts from nothing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TitleTests : IDisposable
{
	/// <summary>
	/// Button on the title popup that leads into guest sign-up; both SignUpAsGuest and the
	/// hack-tool test tap it first.
	/// </summary>
	const string GuestButton = "SceneTitle/UIPanel/Panel_PopUp/ButtonPivot/Button_-1";
	/// <summary>
	/// Ends in a slash so child names can be appended directly, as TermsText and SignUpAsGuest do.
	/// </summary>
	const string Terms = "SceneTitle/UIPanel/Panel_AccessTerms/";

	/// <summary>
	/// Each entry is "Scene: message\nstack"; AssertNoException filters it, and
	/// EnterLobbyAsNamedUser clears it between its two starts.
	/// </summary>
	List<string> exceptions = new List<string>();

	// Leaves a fresh install behind, as the tests found it.
	public void Dispose()
	{
		GlobalData.isSigninSession = false;
		GameInitializeEntry_IntializePlugin.IsInitialized = false;
		GlobalData.RemoveEncryptedUserNum();
		File.Delete(Path.Combine(Application.persistentDataPath, "device-id"));
	}

	// A new process: the engine, the statics that outlive a scene, and the title scene loaded.
	void StartApp(bool newInstall)
	{
		GameHost.NewEngine();
		// Prefixing the active scene is what lets AssertNoException's "Title: " prefix pick out
		// title-scene exceptions.
		Application.logMessageReceived += (text, stack, type) =>
		{
			if (type == LogType.Exception)
			{
				exceptions.Add(GameHost.ActiveScene + ": " + text + "\n" + stack);
			}
		};
		// These statics outlive scene changes inside the process, so they are reset before Title
		// loads rather than left from the previous start.
		GlobalData.isSigninSession = false;
		GameInitializeEntry_IntializePlugin.IsInitialized = false;
		LocalizationDB.SetLanguage(SupportLanguage.English);
		// True removes the device id file and the stored encrypted user number, so Title finds no
		// prior account; false keeps both, which is how the second start of a test logs in again.
		if (newInstall)
		{
			File.Delete(Path.Combine(Application.persistentDataPath, "device-id"));
			GlobalData.RemoveEncryptedUserNum();
		}
		SceneManager.LoadScene("Title");
	}

	// Exceptions in the title scene, and those of other scenes' code that the filter names.
	void AssertNoException(string alsoIn = "SceneTitle")
	{
		// With alsoIn "at Lobby_Initializer.Start()", a "Lobby: ..." entry whose stack runs
		// through that method counts, while other lobby exceptions are ignored; by default only
		// stacks through SceneTitle code are added to Title's own.
		List<string> found = exceptions.FindAll(e => e.StartsWith("Title: ") || e.Contains(alsoIn));
		Assert.True(found.Count == 0, string.Join("\n", found));
	}

	static bool Shown(string path)
	{
		GameObject go = EngineHost.FindByPath(path);
		// A GameObject that exists under an inactive parent counts as not shown.
		return go != null && go.activeInHierarchy;
	}

	static string DebugLabel()
	{
		return EngineHost.FindByPath("SceneTitle/UIPanel/LabelObject/LabelDebug").GetComponent<UILabel>().text;
	}

	static string TermsText()
	{
		GameObject label = EngineHost.FindByPath(Terms + "Scroll_AccessTerms_Desc/Table_AccessTerms_Desc/Label_AccessTerms_Desc");
		// Empty until the terms panel has built its label, so waiting for a non-empty value waits
		// for the terms text to load.
		return label == null ? string.Empty : label.GetComponent<UILabel>().text;
	}

	static void TapWhenShown(string path)
	{
		// Fails with a dump of the screen if the path never becomes active within RunUntil's
		// default wait.
		Assert.True(GameHost.RunUntil(() => Shown(path)), GameHost.Screen());
		// Half a second of further frames before the tap, so a button that has only just become
		// active is not hit at once.
		GameHost.RunFor(0.5f);
		GameHost.Tap(path);
	}

	// Google refuses, the popup offers the guest login, the terms are agreed.
	void SignUpAsGuest()
	{
		TapWhenShown(GuestButton);
		// The two toggles are tapped only after the terms text is there; the callers expect
		// ticking both to carry sign-up on without another tap.
		Assert.True(GameHost.RunUntil(() => TermsText() != string.Empty), GameHost.Screen());
		GameHost.Tap(Terms + "Toggle_AccessTerms");
		GameHost.Tap(Terms + "Toggle_AccessTerms_PrivacyPolicy");
	}

	[Fact]
	public void NewGuestIsSignedUpAndGoesToTheStory()
	{
		StartApp(true);
		SignUpAsGuest();
		bool pushRegistered = false;
		Assert.True(GameHost.RunUntil(() =>
		{
			// Checked on every frame because the handler sits on the title scene, which is gone
			// once Story loads; |= keeps a completion seen before the switch.
			ArchPushHandler_Android push = SceneTitle.Instance == null ? null : SceneTitle.Instance.GetComponent<ArchPushHandler_Android>();
			pushRegistered |= push != null && push.IsDone();
			return GameHost.ActiveScene == "Story";
		}), GameHost.Screen());

		// Everything below is checked only after Story is reached: a stored key, a localization
		// bundle, the cached item table, loaded scenario and item data, agreed terms, a promotion
		// image on disk and a task list.
		string writable = ArchFileHandler.GetWritablePath();
		Assert.NotEqual(string.Empty, GlobalData.GetEncryptedUserNum());
		Assert.True(File.Exists(Path.Combine(writable, "assetbundles", "L10n_Common_1.unity3d")));
		Assert.True(File.Exists(Path.Combine(writable, "saved_data_item")));
		Assert.NotNull(GameDB.item);
		Assert.NotNull(GameDB.scenario.GetScenario(0));
		Assert.True(Lobby.inst.user.TermsAgree());
		Assert.NotEmpty(Lobby.inst.lobby.PromotionNotice);
		Assert.True(File.Exists(Path.Combine(writable, Lobby.inst.lobby.PromotionNotice[0].bigSizeImage)));
		Assert.NotNull(Lobby.inst.lobby.Tasks);
		Assert.True(pushRegistered);
		List<BlackSurvival.Model.WebResource> images = GameDB.webResource.webResourceData.FindAll(x => x.require);
		Assert.NotEmpty(images);
		// Every web resource marked as required must be on disk as a .png; the failure message
		// names the image.
		Assert.All(images, x => Assert.True(File.Exists(WebResourceDB.WEB_RESOURCE_PATH + "/" + x.img + ".png"), x.img));
		AssertNoException();
	}

	// A new guest reaches the story and takes a nickname, as the intro does; the next start goes to the lobby.
	long EnterLobbyAsNamedUser()
	{
		StartApp(true);
		SignUpAsGuest();
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Story"), GameHost.Screen());
		long userNum = Lobby.inst.user.PlayUser.userNum;
		bool named = false;
		// The nickname is set with the API call instead of the intro's UI; "title" plus the user
		// number is what the returning-user test compares against.
		RequestDelegate.request<UserApi.NicknameModifyResult>(UserApi.createNickname("title" + userNum), false, (err, res) => named = err == null);
		Assert.True(GameHost.RunUntil(() => named));

		// Cleared so exceptions from the first start are not held against the caller's checks.
		exceptions.Clear();
		StartApp(false);
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Lobby"), GameHost.Screen());
		// One more second so the lobby's start code runs and anything it throws is logged before
		// the caller asserts.
		GameHost.RunFor(1f);
		return userNum;
	}

	static string PathOf(Transform t)
	{
		// Example: "Button_0" under "ButtonPivot" under a root "PopUp" gives
		// "PopUp/ButtonPivot/Button_0", the form FindByPath and Tap take.
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	[Fact]
	public void ReturningUserWithNicknameLogsInWithTheStoredKeyAndGoesToTheLobby()
	{
		long userNum = EnterLobbyAsNamedUser();

		Assert.Equal(userNum, Lobby.inst.user.PlayUser.userNum);
		Assert.Equal("title" + userNum, Lobby.inst.user.Nickname);
		AssertNoException("at Lobby_Initializer.Start()");
	}

	[Fact]
	public void BattleResumeWithNoRunningBattleSaysSoAndRestoresTheSessionThroughTheTitle()
	{
		long userNum = EnterLobbyAsNamedUser();

		// The error handler gets the battle-resume refusal directly, with no server call; it
		// returns true when it has handled it.
		Assert.True(ApiErrorHandler.OnServerError(BlackSurvival.Model.ErrorType.ABNORMAL_ACCESS, ErrorAction.BATTLE_RESUME, "a battle is running"));
		Assert.True(GameHost.RunUntil(() => PopupText(PopUpControl.inst.transform) == "The game has already ended."), GameHost.Screen());
		// The popup is not under the title hierarchy, so its button path is built from the popup's
		// own transform.
		TapWhenShown(PathOf(PopUpControl.inst.transform.Find("ButtonPivot/Button_0")));

		// Title must come first and Lobby after it: the session is restored by going through the
		// title again.
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Title"), GameHost.Screen());
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Lobby"), GameHost.Screen());
		Assert.Equal(userNum, Lobby.inst.user.PlayUser.userNum);
		AssertNoException("at Lobby_Initializer.Start()");
	}

	// A round left by quitting the program is rejoined at the next start: the Title's task list is refused with the running battle.
	[Fact]
	public void RoundLeftByQuittingIsRejoinedAtTheNextStart()
	{
		EnterLobbyAsNamedUser();
		// The round is never left; StartApp(false) right after stands in for quitting the program
		// mid-round.
		Round.StartFromLobby(PlayMode.AI);

		StartApp(false);
		// Up to 30 seconds, since the rejoin passes through the Title and the Ingame load before
		// the rejoin object and effect panel exist.
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Ingame" && EngineHost.FindByPath("Ingame_Socket_Rejoin") != null && Ingame_Panel<EffectManager>.inst != null, 30f), GameHost.Screen());
		AssertNoException();
	}

	static string PopupText(Transform popup = null)
	{
		// Without an argument this reads the title's own popup; another popup's transform can be
		// passed, as the battle-resume test does.
		Transform label = (popup ?? EngineHost.FindByPath("SceneTitle/UIPanel/Panel_PopUp").transform).Find("ContentPivot/Substance_0");
		// An inactive label reads as empty, so a popup closed before its text changed doesn't
		// match.
		return label == null || !label.gameObject.activeInHierarchy ? string.Empty : label.GetComponent<UILabel>().text;
	}

	[Fact]
	public void RunningHackToolIsReportedAndHoldsTheStartUntilTheWarningIsClosed()
	{
		// A fresh directory per run, so repeated or concurrent runs don't share the copied file.
		string dir = Path.Combine(Path.GetTempPath(), "title-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		string tool = Path.Combine(dir, "gamehacker");
		// A copy of sleep, run under the name the detector is expected to report, stays alive for
		// 60 seconds while the title checks for it.
		File.Copy("/bin/sleep", tool);
		using (Process hack = Process.Start(tool, "60"))
		{
			try
			{
				StartApp(true);
				TapWhenShown(GuestButton);
				// Waits for the detector's own message, then pins its exact English text.
				Assert.True(GameHost.RunUntil(() => PopupText() == ArchHackProcessDetector.popupMessage), GameHost.Screen());
				Assert.Equal("An unauthorized program has been detected. Malicious tampering with game settings or data may lead to restrictions or legal action.", PopupText());
				// A second later the debug label still reads "Check Safety": the start is held
				// while the warning is open.
				GameHost.RunFor(1f);
				Assert.Equal("Check Safety", DebugLabel());

				// Closing the warning lets sign-up go on to the terms.
				TapWhenShown("SceneTitle/UIPanel/Panel_PopUp/ButtonPivot/Button_0");
				Assert.True(GameHost.RunUntil(() => TermsText() != string.Empty), GameHost.Screen());
				AssertNoException();
			}
			finally
			{
				// In finally so a failed assertion doesn't leave the process running or the
				// directory behind.
				hack.Kill();
				Directory.Delete(dir, true);
			}
		}
	}

	[Fact]
	public void SecondStartKeepsTheBundlesAndReadsTheTablesFromTheCacheWhileTheirVersionHolds()
	{
		StartApp(true);
		SignUpAsGuest();
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Story"), GameHost.Screen());
		string writable = ArchFileHandler.GetWritablePath();
		string bundle = Path.Combine(writable, "assetbundles", "Atlas_Android_1.unity3d");
		string item = Path.Combine(writable, "saved_data_item");
		string skill = Path.Combine(writable, "saved_data_skill");
		DateTime bundleTime = File.GetLastWriteTimeUtc(bundle);
		DateTime itemTime = File.GetLastWriteTimeUtc(item);
		DateTime skillTime = File.GetLastWriteTimeUtc(skill);
		// The item cache is not stored as plain JSON: its first byte is not an opening brace.
		Assert.NotEqual((byte)'{', File.ReadAllBytes(item)[0]);
		// "0" makes only the skill table's stored version stale, and nulling GameDB.item makes its
		// later NotNull prove the item table was reloaded.
		PlayerPrefs.SetString("MetaVersion/skill", "0");
		GameDB.item = null;

		StartApp(false);
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Story"), GameHost.Screen());

		// The bundle and the item cache keep their write times, so they were reused; the skill
		// cache was rewritten and its version replaced.
		Assert.Equal(bundleTime, File.GetLastWriteTimeUtc(bundle));
		Assert.Equal(itemTime, File.GetLastWriteTimeUtc(item));
		Assert.NotNull(GameDB.item);
		Assert.NotEqual(skillTime, File.GetLastWriteTimeUtc(skill));
		Assert.NotEqual("0", PlayerPrefs.GetString("MetaVersion/skill"));
		AssertNoException();
	}

	[Fact]
	public void UnknownStoredKeyFallsBackToSignUp()
	{
		StartApp(true);
		// A stored key the server has no account for; sign-up must replace it with a new one.
		GlobalData.SaveEncryptedUserNum("AAAAAAAAAAAAAAAAAAAAAA==");
		TapWhenShown(GuestButton);
		Assert.True(GameHost.RunUntil(() => TermsText() != string.Empty), GameHost.Screen());
		Assert.NotEqual("AAAAAAAAAAAAAAAAAAAAAA==", GlobalData.GetEncryptedUserNum());
		AssertNoException();
	}

	[Fact]
	public void OldGuestWithALegacyUserNumIsSignedInAsAGuestWithoutAsking()
	{
		StartApp(true);
		SignUpAsGuest();
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Story"), GameHost.Screen());
		long userNum = Lobby.inst.user.PlayUser.userNum;

		StartApp(false);
		// The stored key is removed and the user number is written as a plain int instead, the
		// form the test treats as legacy.
		GlobalData.RemoveEncryptedUserNum();
		PlayerPrefs.SetInt("UserNum", (int)userNum);
		// The first check is lost on the way: the retry still finds the stored number.
		bool cut = false;
		// The first "Try Login" log points the server URL elsewhere so the check fails; the next
		// "/check =>" log after that restores it, so the retry reaches the server.
		Application.logMessageReceived += (text, stack, type) =>
		{
			if (!cut && text.Contains("Try Login"))
			{
				cut = true;
				ApiConstants.SetServerUrl("http://127.0.0.1:1");
			}
			else if (cut && text.Contains("/check =>"))
			{
				ApiConstants.SetServerUrl(GameHost.ServerUrl);
			}
		};
		bool asked = false;
		Assert.True(GameHost.RunUntil(() =>
		{
			// Latches whether the guest popup was shown at any point before Story.
			asked |= Shown(GuestButton);
			return GameHost.ActiveScene == "Story";
		}), GameHost.Screen());

		Assert.True(cut);
		Assert.False(asked);
		Assert.Equal(userNum, Lobby.inst.user.PlayUser.userNum);
		// After login the plain number is gone, read back as 0, and an encrypted key is stored in
		// its place.
		Assert.Equal(0, GlobalData.GetUserNum());
		Assert.NotEqual(string.Empty, GlobalData.GetEncryptedUserNum());
		AssertNoException();
	}

	[Fact]
	public void DebugBuildAsksForTheServerFirst()
	{
		// The environment variable is process-wide, so it is cleared in finally even when an
		// assertion fails.
		Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", "1");
		try
		{
			StartApp(true);
			// With no server set, the debug build must stop and ask before going on.
			ApiConstants.SetServerUrl(null);
			GameHost.RunFor(1f);
			Assert.Equal(string.Empty, DebugLabel());
			TapWhenShown("Main Camera/Panel/ServerButton");
			// Tapping the server button picks the test server and shows the local version label.
			Assert.Equal(GameHost.ServerUrl, ApiConstants.RootHttpsUrl);
			Assert.Equal("Version LOCAL.1.0.0", EngineHost.FindByPath("SceneTitle/UIPanel/LabelObject/Label_Version").GetComponent<UILabel>().text);
			Assert.True(GameHost.RunUntil(() => Shown(GuestButton)), GameHost.Screen());
			AssertNoException();
		}
		finally
		{
			Environment.SetEnvironmentVariable("ENGINE_DEBUG_BUILD", null);
		}
	}
}
