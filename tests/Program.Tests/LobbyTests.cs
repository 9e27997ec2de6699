/*
 * Provides the shared harness for the Lobby tests, plus tests of the home screen, mail, shop,
 * character entry, roulette, motto and settings. EnterLobby builds a new engine and removes the
 * stored device identity, so each test plays a fresh guest account. It answers the Title scene's
 * popups and terms until the Lobby's home container exists. It then clears the first popups unless
 * asked to keep them. PathOf, All, TapObject, SmallPopup and TapPopupButton are the helpers that
 * the other Lobby test files use to find objects, tap them and read the small popup. Helpers that
 * tap wait first, so that animated popups are ready.
 */
using System;
using System.IO;
using BlackSurvival;
using BlackSurvival.Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using Valvador.Http;
using Xunit;

public class LobbyTests
{
	/// <summary>
	/// Clicks only a shown toggle that is not yet pushed, so calling it on every poll leaves a
	/// pushed toggle as it is.
	/// </summary>
	static void TapToggle(string path)
	{
		GameObject target = EngineHost.FindByPath(path);
		if (target != null && target.activeInHierarchy && !target.GetComponent<ArchToggleButton>().IsPushed())
		{
			EngineHost.SendMessage(path, "OnClick", null);
		}
	}

	internal static void ShowTab(ContainerTab tab)
	{
		// The tab button's name is the ContainerTab value's name.
		GameHost.Tap("Lobby_Initializer/root/TabPanel/table/" + tab);
	}

	// A new install from the Title scene: guest login, the nickname the story step would create, the terms, then the Lobby scene.
	// eachTry: what else the user answers on the way (a debug build's server list); the first Lobby's popups are answered unless kept.
	internal static void EnterLobby(Action eachTry = null, bool keepFirstPopups = false)
	{
		bool loggedIn = false;
		// Cleared first, so that loggedIn stays false until the new scene creates its Lobby.
		Lobby.inst = null;
		GameHost.NewEngine();
		// Deleting the device id and the encrypted user number makes the login create a new guest
		// account.
		File.Delete(Path.Combine(Application.persistentDataPath, "device-id"));
		GlobalData.RemoveEncryptedUserNum();
		bool nicknameSent = false;
		SceneManager.LoadScene("Title");
		// Runs on every poll. Before login it answers the title popup with Button_-1, afterwards
		// with Button_0. It ticks both terms toggles once the terms text has loaded.
		Assert.True(GameHost.RunUntil(() =>
		{
			eachTry?.Invoke();
			if (!loggedIn)
			{
				EngineHost.SendMessage("SceneTitle/UIPanel/Panel_PopUp/ButtonPivot/Button_-1", "OnClick", null);
			}
			else
			{
				EngineHost.SendMessage("SceneTitle/UIPanel/Panel_PopUp/ButtonPivot/Button_0", "OnClick", null);
			}
			GameObject terms = EngineHost.FindByPath("SceneTitle/UIPanel/Panel_AccessTerms/Scroll_AccessTerms_Desc/Table_AccessTerms_Desc/Label_AccessTerms_Desc");
			if (terms != null && terms.GetComponent<UILabel>().text.Length > 0)
			{
				TapToggle("SceneTitle/UIPanel/Panel_AccessTerms/Toggle_AccessTerms");
				TapToggle("SceneTitle/UIPanel/Panel_AccessTerms/Toggle_AccessTerms_PrivacyPolicy");
			}
			loggedIn = Lobby.inst != null;
			// Requests a nickname only once, and only when the account has none. The reply is
			// written into the play user.
			if (!nicknameSent && Lobby.inst != null && string.IsNullOrEmpty(Lobby.inst.user.Nickname))
			{
				nicknameSent = true;
				RequestDelegate.request<UserApi.NicknameModifyResult>(UserApi.createNickname("lobby" + Guid.NewGuid().ToString("N").Substring(0, 8)), false, (err, res) =>
				{
					Lobby.inst.user.PlayUser.nickname = res.nickname;
				});
			}
			// Done once the Lobby scene is active and its home container exists.
			return GameHost.ActiveScene == "Lobby" && Lobby_Initializer.inst != null && EngineHost.FindByPath(Home) != null;
		}, 60f), GameHost.Screen());
		GameHost.RunFor(2f);
		// If the event popup shows within 10 s, each open popup is answered when it is not fading,
		// until none is open. Then the big popup is closed and the notice panel dismissed.
		if (!keepFirstPopups && GameHost.RunUntil(() => EngineHost.FindByPath(Popup + "/EventView").activeInHierarchy, 10f))
		{
			Assert.True(GameHost.RunUntil(() =>
			{
				if (PopUpControl.inst.IsOpen() && !PopUpControl.inst.IsFading())
				{
					EngineHost.SendMessage(PopupButton, "OnClick", null);
				}
				return !PopUpControl.inst.IsOpen();
			}, 10f), GameHost.Screen());
			GameHost.Send(Popup, "OnClickClose");
			Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath("Lobby_Initializer/root/Panel_Notice").activeInHierarchy, 5f), GameHost.Screen());
			GameHost.Send("Lobby_Initializer/root/Panel_Notice", "close");
			GameHost.RunFor(1f);
		}
	}

	internal const string Home = "Lobby_Initializer/root/TabPanel/Containers/Default";
	internal const string Popup = "Lobby_Initializer/root/BigPopupPanel";
	const string Shop = "Lobby_Initializer/root/TabPanel/Containers/Shop";
	const string Speech = "Lobby_Initializer/root/BigPopupPanel/ProfileView/Speech";
	internal const string PopupButton = "Lobby_Initializer/root/SmallPopupPanel/ButtonPivot/Button_0";

	/// <summary>
	/// Builds the path by recursion up to the root, e.g. Label under Button under root gives
	/// "root/Button/Label", the form that FindByPath and Tap take.
	/// </summary>
	internal static string PathOf(Transform t)
	{
		return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
	}

	internal static T[] All<T>() where T : Component
	{
		// Casts every component that FindObjectsOfType returns for T. Callers filter by active
		// state or path themselves.
		return Array.ConvertAll(UnityEngine.Object.FindObjectsOfType(typeof(T)), o => (T)o);
	}

	static int Gold
	{
		get { return Lobby.inst.user.PlayUser.gold; }
	}

	[Fact]
	public void HomeShowsTheUserAndHisCurrencies()
	{
		EnterLobby();
		Assert.True(EngineHost.FindByPath(Home).activeInHierarchy);
		string screen = GameHost.Screen();
		Assert.Contains("Gold_Area", screen);
		// The gold shown in the top panel must equal the user model's gold.
		Assert.Equal(Gold.ToString(), EngineHost.FindByPath("Lobby_Initializer/root/TopPanel/Table/Gold_Area/Label").GetComponent<UILabel>().text);
	}

	[Fact]
	public void MailRewardIsReceivedAndTheNoticeDeleted()
	{
		EnterLobby();
		int gold = Gold;
		GameHost.Send(Home, "OnMailClick");
		LobbyMailItem reward = null;
		// Polls until the mail list holds the Welcome mail, then counts the list.
		Assert.True(GameHost.RunUntil(() => (reward = Array.Find(MailItems(), m => Label(m, "TitleLabel").text == "Welcome")) != null, 10f));
		int mails = MailItems().Length;
		GameHost.Tap(PathOf(reward.transform) + "/ConfirmButton");
		TapPopupButton();
		// The Welcome reward must add 500 gold and remove one mail.
		Assert.True(GameHost.RunUntil(() => Gold == gold + 500, 10f), "gold " + Gold);
		Assert.True(GameHost.RunUntil(() => MailItems().Length == mails - 1, 5f));
		GameHost.RunFor(0.6f);

		// A mail whose type label does not end with "Reward" is confirmed next, and it must be
		// removed without any gold.
		GameHost.Tap(PathOf(Array.Find(MailItems(), m => !Label(m, "Icon/mailTypeLabel").text.EndsWith("Reward")).transform) + "/ConfirmButton");
		GameHost.RunFor(0.6f);
		TapPopupButton();
		Assert.True(GameHost.RunUntil(() => MailItems().Length == mails - 2, 5f));
		GameHost.Send(Popup, "OnClickClose");
		// Reopening the mail list must show the same count and gold, so the deletions persisted.
		GameHost.Send(Home, "OnMailClick");
		GameHost.RunFor(0.5f);
		Assert.Equal(mails - 2, MailItems().Length);
		Assert.Equal(gold + 500, Gold);
	}

	static LobbyItem ShopItem(string productId)
	{
		return Array.Find(All<LobbyItem>(), i => i.gameObject.activeInHierarchy && i.GetComponent<ButtonProperty>() != null && i.GetComponent<ButtonProperty>().optionText == productId);
	}

	static void OpenShopItems()
	{
		ShowTab(ContainerTab.Shop);
		GameHost.Tap(Shop + "/Tab/Item");
	}

	[Fact]
	public void ShopSellsForGemsAndRefusesWhatTheWalletCannotPay()
	{
		EnterLobby();
		User user = Lobby.inst.user.PlayUser;
		int gem = user.gem;
		OpenShopItems();
		TapObject(ShopItem("AC10").uiButton.gameObject);
		TapPopupButton();
		Assert.True(GameHost.RunUntil(() => user.accessCode == 10, 10f));
		// AC10 must give 10 access codes for 30 gems, and the gem label must follow.
		Assert.Equal(gem - 30, user.gem);
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath("Lobby_Initializer/root/TopPanel/Table/Gem_Area/Label").GetComponent<UILabel>().text == user.gem.ToString(), 5f));

		GameHost.RunFor(0.6f);
		// AC100 must be refused, leaving codes and gems as they were after AC10.
		TapObject(ShopItem("AC100").uiButton.gameObject);
		TapPopupButton();
		GameHost.RunFor(1f);
		Assert.Equal(10, user.accessCode);
		Assert.Equal(gem - 30, user.gem);
		Assert.Contains("Not enough", GameHost.Screen());
	}

	// A potential skill bought for gold lists with the day it has left.
	[Fact]
	public void PotentialSkillBoughtForGoldShowsTheDayLeft()
	{
		EnterLobby();
		int gold = Gold;
		ShowTab(ContainerTab.Shop);
		GameHost.Tap(Shop + "/Tab/Potential");
		// The uiButton of the first potential card in the NoHaveList group.
		string card = Shop + "/Table/ScrollView/Potential/NoHaveList/LobbyItemGroup/LobbyItemCard(Clone)/uiButton";
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(card) != null && EngineHost.FindByPath(card).activeInHierarchy, 5f), GameHost.Screen());
		GameHost.Tap(card);
		TapPopupButton();
		// The potential skill costs 500 gold. The second popup tap closes the purchase result.
		Assert.True(GameHost.RunUntil(() => Gold == gold - 500, 10f), "gold " + Gold);
		TapPopupButton();
		Assert.True(GameHost.RunUntil(() => GameHost.Screen().Contains("23h 59m left"), 5f), GameHost.Screen());
	}

	[Fact]
	public void RealMoneyPurchaseEndsUnpaid()
	{
		EnterLobby();
		User user = Lobby.inst.user.PlayUser;
		int gem = user.gem;
		ShowTab(ContainerTab.Shop);
		GameHost.Tap(Shop + "/Tab/IAP");
		TapObject(ShopItem("GMIP001").uiButton.gameObject);
		TapPopupButton();
		GameHost.RunFor(1f);
		// The real-money product must end with gems unchanged and no REVIVE membership.
		Assert.Equal(gem, user.gem);
		Assert.False(Lobby.inst.inven.HasMembership(MembershipType.REVIVE));
	}

	[Fact]
	public void CharacterDetailMakesTheSecondCharacterTheEntry()
	{
		EnterLobby();
		// The entry character starts as class 1. Choosing class 2 must also set the play user's
		// active character number.
		Assert.Equal(1, Lobby.inst.lobby.EnterCharacter.characterClass);
		LobbyCharacterTests.OpenDetail(2);
		GameHost.Tap("Lobby_Initializer/root/Character_Panel/spriteEntry");
		Assert.True(GameHost.RunUntil(() => Lobby.inst.lobby.EnterCharacter.characterClass == 2, 5f));
		Assert.True(GameHost.RunUntil(() => SmallPopup().Contains("Skin and entry character changed"), 5f));
		Assert.Equal(Lobby.inst.lobby.EnterCharacter.characterNum, Lobby.inst.user.PlayUser.activeCharacterNum);
	}

	[Fact]
	public void BearPointRouletteSpendsPointsAndRefusesWhenShort()
	{
		EnterLobby();
		int points = Lobby.inst.user.PlayUser.bearPoint;
		GameHost.Tap("Lobby_Initializer/root/TopPanel/Table/BP_Area");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Popup + "/ROULETTE").activeInHierarchy, 5f));
		GameHost.Tap(Popup + "/ROULETTE/Main/Buttons/Once");
		// A single spin costs 50 bear points.
		Assert.True(GameHost.RunUntil(() => Lobby.inst.user.PlayUser.bearPoint == points - 50, 5f), "points " + Lobby.inst.user.PlayUser.bearPoint);
		GameHost.Tap(Popup + "/ROULETTE/Rollet/Cards/Card_2");
		Assert.NotEqual("", EngineHost.FindByPath(Popup + "/ROULETTE/Rollet/Cards/Card_2/ProductItem/Label").GetComponent<UILabel>().text);
		Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen(), 5f), GameHost.Screen());
		TapPopupButton();
		// Escape is pressed and released a frame apart to close the roulette.
		InputFeed.Press(KeyCode.Escape);
		GameHost.RunFor(0.1f);
		InputFeed.Release(KeyCode.Escape);
		Assert.True(GameHost.RunUntil(() => !EngineHost.FindByPath(Popup + "/ROULETTE").activeInHierarchy, 5f), GameHost.Screen());

		GameHost.Tap("Lobby_Initializer/root/TopPanel/Table/BP_Area");
		// Six spins must be refused, leaving the points from after the single spin.
		GameHost.Tap(Popup + "/ROULETTE/Main/Buttons/Six");
		GameHost.RunFor(0.5f);
		Assert.Equal(points - 50, Lobby.inst.user.PlayUser.bearPoint);
		Assert.Contains("Not enough points", SmallPopup());
	}

	// A player's typing into the input, then its submit.
	[Fact]
	public void MottoIsSwearCheckedThenSaved()
	{
		EnterLobby();
		string before = Lobby.inst.user.PlayUser.watchword;
		GameHost.Send(Home, "OnProfileClick");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Speech) != null, 5f));

		// Types text into the input and submits it. A forbidden word must leave the motto
		// unchanged.
		GameHost.Type(Speech + "/watchWord", "you bitch");
		GameHost.Send(Speech, "OnClickWatchWord");
		GameHost.RunFor(0.5f);
		Assert.Equal(before, Lobby.inst.user.PlayUser.watchword);
		Assert.Contains("forbidden word", SmallPopup());

		GameHost.RunFor(0.6f);
		TapPopupButton();
		GameHost.Type(Speech + "/watchWord", "stay calm");
		GameHost.Send(Speech, "OnClickWatchWord");
		Assert.True(GameHost.RunUntil(() => Lobby.inst.user.PlayUser.watchword == "stay calm", 5f), "watchword " + Lobby.inst.user.PlayUser.watchword);
		Assert.Equal("stay calm", EngineHost.FindByPath(Speech + "/watchWord/Bg/Label").GetComponent<UILabel>().text);
	}

	[Fact]
	public void SettingsToggleLive2DAndPush()
	{
		EnterLobby();
		bool live2D = GlobalData.GetLive2DOption();
		bool push = Lobby.inst.user.PlayUser.receivePushMsg;
		GameHost.Send(Home, "OnSettingClick");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Popup + "/SettingView").activeInHierarchy, 5f));
		GameHost.Tap(Popup + "/SettingView/gameTabButton");
		// The game tab must show and the basic tab must hide. Live2D is toggled from the basic
		// tab.
		Assert.True(EngineHost.FindByPath(Popup + "/SettingView/gameTab").activeSelf);
		Assert.False(EngineHost.FindByPath(Popup + "/SettingView/basicTab").activeSelf);
		GameHost.Tap(Popup + "/SettingView/spriteBasicButton");
		GameHost.Send(Popup + "/SettingView", "OnClickLive2D");
		// Live2D flips locally at once. Push changes only once the server answers, so it is
		// polled.
		Assert.Equal(!live2D, GlobalData.GetLive2DOption());
		TapPopupButton();
		GameHost.Send(Popup + "/SettingView", "OnClickPush");
		Assert.True(GameHost.RunUntil(() => Lobby.inst.user.PlayUser.receivePushMsg == !push, 5f));
		GameHost.Send(Popup, "OnClickClose");
		GameHost.Send(Home, "OnProfileClick");
		GameHost.RunFor(0.5f);
		// Reopening the profile must keep the changed push setting.
		Assert.Equal(!push, Lobby.inst.user.PlayUser.receivePushMsg);
	}

	// GameHost.Tap for an object whose path is not unique.
	internal static void TapObject(GameObject target)
	{
		// Fails with the object's name when it is hidden. Otherwise it touches the object and runs
		// two frames so the tap takes effect.
		Assert.True(target.activeInHierarchy, target.name + " is hidden");
		Start.Touch(target);
		EngineHost.RunFrames(2);
	}

	internal static ButtonProperty Property(string optionText)
	{
		// Returns a new GameObject that carries a ButtonProperty with the given optionText.
		ButtonProperty property = new GameObject("property").AddComponent<ButtonProperty>();
		property.optionText = optionText;
		return property;
	}

	/// <summary>
	/// Screen text from "SmallPopupPanel" up to the next "Character_Panel", or to the end. It is
	/// empty when no small popup shows, e.g. "x SmallPopupPanel OK Character_Panel" gives
	/// "SmallPopupPanel OK ".
	/// </summary>
	internal static string SmallPopup()
	{
		string screen = GameHost.Screen();
		int start = screen.IndexOf("SmallPopupPanel");
		int end = start < 0 ? -1 : screen.IndexOf("Character_Panel", start);
		return start < 0 ? "" : end < 0 ? screen.Substring(start) : screen.Substring(start, end - start);
	}

	internal static void TapPopupButton()
	{
		// Waits 0.6 s so that the popup is ready, then taps Button_0.
		GameHost.RunFor(0.6f);
		GameHost.Tap(PopupButton);
	}

	static UILabel Label(LobbyMailItem mail, string path)
	{
		// The UILabel at a path relative to the mail item.
		return EngineHost.FindByPath(PathOf(mail.transform) + "/" + path).GetComponent<UILabel>();
	}

	static LobbyMailItem[] MailItems()
	{
		// Only active mail items, so that removed mails stop counting.
		return Array.FindAll(All<LobbyMailItem>(), m => m.gameObject.activeInHierarchy);
	}

}
