/*
 * Drives the Lobby's goods flows end to end: shop purchases, the Mystery PC gacha, the credit and
 * mileage shops, the collection inventory, the laboratory room and the background stories. Each
 * test starts a fresh Lobby through LobbyTests.EnterLobby, and most top up currencies with
 * LobbyMoreTests.AdminGrant. Each then taps objects, or sends messages to them, by hierarchy path.
 * GameHost.RunUntil then polls the user model, the inventory, the server or the screen text until
 * the expected change shows. Buy, OpenGacha, BuyIn and Card share the path constants below and
 * repeat the same open-tab, tap-card, confirm-popup order. The 0.6 s waits before popup taps match
 * the delay TapPopupButton uses.
 */
using System;
using System.Collections.Generic;
using BlackSurvival;
using BlackSurvival.Model;
using UnityEngine;
using Xunit;

public class LobbyGoodsTests
{
	/// <summary>
	/// Hierarchy paths of the lobby panels. Gacha is the draw screen's content root. PopupOk is the
	/// small popup's Button_-1, used to agree to a cost, while LobbyTests.PopupButton is Button_0.
	/// </summary>
	const string Shop = "Lobby_Initializer/root/TabPanel/Containers/Shop";
	const string Collection = "Lobby_Initializer/root/TabPanel/Containers/Collection";
	const string Room = "Lobby_Initializer/root/Room_Panel";
	const string MysteryPC = "Lobby_Initializer/root/TabPanel/Containers/MysteryPC";
	const string Gacha = "Lobby_Initializer/root/PanelGachaAni/GachaRoot/MainContent";
	const string PopupOk = "Lobby_Initializer/root/SmallPopupPanel/ButtonPivot/Button_-1";

	/// <summary>
	/// Opens the Shop item list and taps the active card whose ButtonProperty.optionText equals
	/// productId, then answers the cost popup. It does not wait for the purchase, so callers poll
	/// the user model afterwards. If no card matches, item is null and the tap that follows throws.
	/// </summary>
	static void Buy(string productId)
	{
		LobbyTests.ShowTab(ContainerTab.Shop);
		GameHost.Tap(Shop + "/Tab/Item");
		LobbyItem item = Array.Find(LobbyTests.All<LobbyItem>(), i => i.gameObject.activeInHierarchy && i.GetComponent<ButtonProperty>() != null && i.GetComponent<ButtonProperty>().optionText == productId);
		LobbyTests.TapObject(item.uiButton.gameObject);
		LobbyTests.TapPopupButton();
	}

	/// <summary>
	/// False both when nothing sits at the path and when the object or a parent is inactive, so it
	/// can be polled before the object exists.
	/// </summary>
	static bool Active(string path)
	{
		GameObject go = EngineHost.FindByPath(path);
		return go != null && go.activeInHierarchy;
	}

	// Holds the lock until it opens, then flips every card until the result shows.
	static void DrawUntilResult()
	{
		// Pressing (true) the lock box starts the opening. The prize name label gaining text marks
		// the draw as open.
		GameHost.Send(Gacha + "/Open_Lock/Box", "OnPress", true);
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Gacha + "/Product/NameBox/Label").GetComponent<UILabel>().text.Length > 0, 10f));
		// Clicks the product at most 30 times and stops as soon as Result is active. Callers then
		// assert on Result, so a draw that never reaches it fails there.
		for (int i = 0; i < 30 && !Active(Gacha + "/Result"); i++)
		{
			GameHost.Send(Gacha + "/Product", "OnClick");
		}
	}

	[Fact]
	public void GachaOnceGivesAPrizeAndElevenAsksForMoreCodes()
	{
		LobbyTests.EnterLobby();
		User user = Lobby.inst.user.PlayUser;
		// Ten access codes pay for a single draw but not for eleven.
		Buy("AC10");
		Assert.True(GameHost.RunUntil(() => user.accessCode == 10, 10f));
		GameHost.RunFor(0.6f);
		LobbyTests.ShowTab(ContainerTab.MysteryPC);
		Assert.True(GameHost.RunUntil(() => Active(MysteryPC + "/SubViews/Gacha"), 5f));

		// The eleven-draw must be refused with a popup whose OK leads to the Shop, and the gacha
		// must stay closed.
		GameHost.Tap(MysteryPC + "/SubViews/Gacha/ElevenButton");
		Assert.Contains("Not enough access codes", LobbyTests.SmallPopup());
		GameHost.RunFor(0.6f);
		GameHost.Tap(PopupOk);
		Assert.True(GameHost.RunUntil(() => Active(Shop), 5f));
		Assert.False(LobbyGachaManager.inst.IsOpened());

		// Returns to the home tab, because OpenGacha selects Mystery PC itself.
		LobbyTests.ShowTab(ContainerTab.Default);
		OpenGacha("OneButton");
		// Gold is read before the draw so that a gold prize can be checked as exactly +500.
		int gold = user.gold;
		DrawUntilResult();
		Assert.Equal(0, user.accessCode);
		Assert.True(Active(Gacha + "/Result/One"));
		Assert.False(Active(Gacha + "/Result/Eleven"));
		string prize = EngineHost.FindByPath(Gacha + "/Product/NameBox/Label").GetComponent<UILabel>().text;
		GameHost.Send(Gacha + "/Result", "CloseGacha");
		Assert.True(GameHost.RunUntil(() => !LobbyGachaManager.inst.IsOpened(), 5f));
		// A prize named Gold must add 500 to the gold read before the draw. Any other prize must
		// appear in the inventory by name or be the skin name of character 302. The prize name is
		// the failure message.
		Assert.True(GameHost.RunUntil(() => prize == "Gold" ? user.gold == gold + 500 : Lobby.inst.inven.GetInvenGoodsList().Exists(g => g.GetName() == prize) || prize == GameDB.character.GetSkinName(302), 5f), prize);
	}

	[Fact]
	public void GachaElevenDrawsElevenCards()
	{
		LobbyTests.EnterLobby();
		LobbyMoreTests.AdminGrant();
		User user = Lobby.inst.user.PlayUser;
		// Starts empty so that the loop runs at least once.
		GachaResultItem[] duplicates = new GachaResultItem[0];
		// Prizes owned before are paid in credit; a second draw holds some where the first held none.
		for (int draw = 0; draw < 2 && duplicates.Length == 0; draw++)
		{
			// From the second round on, the previous result is closed before buying again.
			if (draw > 0)
			{
				GameHost.Send(Gacha + "/Result", "CloseGacha");
				Assert.True(GameHost.RunUntil(() => !LobbyGachaManager.inst.IsOpened(), 5f));
			}
			// Each round buys 100 codes, and the eleven-draw must spend all of them.
			Buy("AC100");
			Assert.True(GameHost.RunUntil(() => user.accessCode == 100, 10f));
			GameHost.RunFor(0.6f);
			OpenGacha("ElevenButton");
			DrawUntilResult();
			Assert.Equal(0, user.accessCode);
			Assert.True(Active(Gacha + "/Result/Eleven"));
			// Only cards whose path holds /Eleven/ count, which keeps out the single-draw result
			// slot.
			GachaResultItem[] cards = Array.FindAll(LobbyTests.All<GachaResultItem>(), i => i.gameObject.activeInHierarchy && LobbyTests.PathOf(i.transform).Contains("/Eleven/"));
			Assert.Equal(11, cards.Length);
			// A card counts as a duplicate when its CreditEffect child is itself active.
			duplicates = Array.FindAll(cards, i => i.transform.Find("CreditEffect").gameObject.activeSelf);
		}
		Assert.NotEmpty(duplicates);
		// Each duplicate's reward label must read a plus sign and a digit from 1 to 9, e.g. "+5".
		Assert.All(duplicates, i => Assert.Matches("^\\+[1-9]", i.transform.Find("CreditEffect/Shutter/Reward/Label").GetComponent<UILabel>().text));
	}

	// The Mystery PC tab's gacha button tapped and its cost agreed to, up to the open draw.
	static void OpenGacha(string button)
	{
		LobbyTests.ShowTab(ContainerTab.MysteryPC);
		Assert.True(GameHost.RunUntil(() => Active(MysteryPC + "/SubViews/Gacha"), 5f));
		GameHost.Tap(MysteryPC + "/SubViews/Gacha/" + button);
		// Gives the cost popup time before its Button_-1 is tapped. The draw counts as open once
		// LobbyGachaManager reports it.
		GameHost.RunFor(0.6f);
		GameHost.Tap(PopupOk);
		Assert.True(GameHost.RunUntil(() => LobbyGachaManager.inst.IsOpened(), 5f));
	}

	/// <summary>
	/// First active goods card under the named Mystery PC sub view whose Name label matches
	/// exactly. It is null until that view has built its cards, which is why callers poll it.
	/// </summary>
	static LobbyGoodsCard Card(string view, string name)
	{
		return Array.Find(LobbyTests.All<LobbyGoodsCard>(), c => c.gameObject.activeInHierarchy && LobbyTests.PathOf(c.transform).StartsWith(MysteryPC + "/SubViews/" + view + "/") && c.transform.Find("Name").GetComponent<UILabel>().text == name);
	}

	[Fact]
	public void CreditAndMileageShopsSellForTheirPointsAndRefuseWhenShort()
	{
		LobbyTests.EnterLobby();
		LobbyMoreTests.AdminGrant();
		User user = Lobby.inst.user.PlayUser;
		LobbyTests.ShowTab(ContainerTab.MysteryPC);
		Assert.True(GameHost.RunUntil(() => Active(MysteryPC + "/SubViews/Gacha"), 5f));
		GameHost.Tap(MysteryPC + "/SubViews/Credit/tab");
		Assert.True(GameHost.RunUntil(() => Card("Credit", "Star announcer") != null, 5f), GameHost.Screen());
		LobbyTests.TapObject(Card("Credit", "Star announcer").gameObject);
		Assert.True(GameHost.RunUntil(() => Active(LobbyTests.Popup + "/PurchaseView"), 5f));
		GameHost.Tap(LobbyTests.Popup + "/PurchaseView/Right/PurchaseButton");
		// After AdminGrant, buying Star announcer must leave exactly 50 credit. The message
		// carries the actual amount.
		Assert.True(GameHost.RunUntil(() => user.credit == 50, 5f), "credit " + user.credit);
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains("Purchase complete"), 5f), LobbyTests.SmallPopup());
		LobbyTests.TapPopupButton();
		Assert.True(Lobby.inst.inven.GetInvenGoods(GoodsType.ANNOUNCE, "STAR") != null);

		GameHost.Tap(MysteryPC + "/SubViews/Mileage/tab");
		Assert.True(GameHost.RunUntil(() => Card("Mileage", "Blue room") != null, 5f), GameHost.Screen());
		LobbyTests.TapObject(Card("Mileage", "Blue room").gameObject);
		Assert.True(GameHost.RunUntil(() => Active(LobbyTests.Popup + "/PurchaseView"), 5f));
		GameHost.Tap(LobbyTests.Popup + "/PurchaseView/Right/PurchaseButton");
		// Blue room must take every mileage point, leaving 0.
		Assert.True(GameHost.RunUntil(() => user.mileage == 0, 5f), "mileage " + user.mileage);
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains("Purchase complete"), 5f), LobbyTests.SmallPopup());
		LobbyTests.TapPopupButton();

		// With no mileage left, Red lantern must be refused and must not reach the inventory.
		LobbyTests.TapObject(Card("Mileage", "Red lantern").gameObject);
		Assert.True(GameHost.RunUntil(() => Active(LobbyTests.Popup + "/PurchaseView"), 5f));
		GameHost.Tap(LobbyTests.Popup + "/PurchaseView/Right/PurchaseButton");
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains("Not enough mileage"), 5f), LobbyTests.SmallPopup());
		Assert.Null(Lobby.inst.inven.GetInvenGoods(GoodsType.LANTERN, "RED"));
	}

	/// <summary>
	/// Matches collection items by their goods' name and skips items that hold no goods yet.
	/// </summary>
	static CollectionInvenItem InvenItem(string name)
	{
		return Array.Find(LobbyTests.All<CollectionInvenItem>(), i => i.gameObject.activeInHierarchy && i.InvenGoods != null && i.InvenGoods.GetName() == name);
	}

	[Fact]
	public void InventoryActivatesTheBoughtAnnouncerAndShowsTheMembershipGems()
	{
		LobbyTests.EnterLobby();
		LobbyMoreTests.AdminGrant();
		// The AR002 purchase is judged by the expert research support membership. That membership
		// is waited for before the Mystery PC purchase.
		Buy("AR002");
		Assert.True(GameHost.RunUntil(() => Lobby.inst.inven.HasMembership(MembershipType.EXPERT_RESEARCH_SUPPORT), 10f), LobbyTests.SmallPopup());
		GameHost.RunFor(0.6f);
		LobbyTests.ShowTab(ContainerTab.MysteryPC);
		Assert.True(GameHost.RunUntil(() => Active(MysteryPC + "/SubViews/Gacha"), 5f));
		BuyIn("Credit", "Star announcer");

		LobbyTests.ShowTab(ContainerTab.Collection);
		// OnSelctTab takes the Inven tab's path as its argument.
		GameHost.Send(Collection, "OnSelctTab", Collection + "/Tabs/Inven");
		Assert.True(GameHost.RunUntil(() => InvenItem("Star announcer") != null && InvenItem("Tomas") != null, 5f), GameHost.Screen());
		// Tomas starts as the applied announcer. Applying Star must deactivate it.
		Assert.Equal("Applied", InvenItem("Tomas").transform.Find("ExpiredLabel").GetComponent<UILabel>().text);
		LobbyTests.TapObject(InvenItem("Star announcer").gameObject);
		Assert.Equal("Star announcer", EngineHost.FindByPath(Collection + "/Inven/ItemDesc/name").GetComponent<UILabel>().text);
		Assert.Equal("Apply", EngineHost.FindByPath(Collection + "/Inven/ItemDesc/button/Label").GetComponent<UILabel>().text);
		GameHost.Tap(Collection + "/Inven/ItemDesc/button");
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains("Star announcer"), 5f), LobbyTests.SmallPopup());
		Assert.True(Lobby.inst.inven.GetInvenGoods(GoodsType.ANNOUNCE, "STAR").isActivated);
		Assert.False(Lobby.inst.inven.GetInvenGoods(GoodsType.ANNOUNCE, "TOMAS").isActivated);
		LobbyTests.TapPopupButton();

		LobbyTests.TapObject(InvenItem("Expert research support").gameObject);
		// The membership's description must report 300 gems left. The failure message shows the
		// description as it stands.
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Collection + "/Inven/ItemDesc/desc").GetComponent<UILabel>().text.Contains("Gems left: 300"), 5f), EngineHost.FindByPath(Collection + "/Inven/ItemDesc/desc").GetComponent<UILabel>().text);
	}

	/// <summary>
	/// Switches to the view's tab, buys the named card through the purchase view and closes the
	/// completion popup. The Mystery PC tab must already be shown.
	/// </summary>
	static void BuyIn(string view, string name)
	{
		GameHost.Tap(MysteryPC + "/SubViews/" + view + "/tab");
		Assert.True(GameHost.RunUntil(() => Card(view, name) != null, 5f), GameHost.Screen());
		LobbyTests.TapObject(Card(view, name).gameObject);
		Assert.True(GameHost.RunUntil(() => Active(LobbyTests.Popup + "/PurchaseView"), 5f));
		GameHost.Tap(LobbyTests.Popup + "/PurchaseView/Right/PurchaseButton");
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains("Purchase complete"), 5f), LobbyTests.SmallPopup());
		LobbyTests.TapPopupButton();
	}

	/// <summary>
	/// First active component of type T whose Name child's label matches. Every active T searched
	/// is expected to have a Name child with a UILabel.
	/// </summary>
	static T Named<T>(string name) where T : Component
	{
		return Array.Find(LobbyTests.All<T>(), i => i.gameObject.activeInHierarchy && i.transform.Find("Name").GetComponent<UILabel>().text == name);
	}

	/// <summary>
	/// Requests the inventory from the server and pumps the engine until the callback fills list.
	/// This lets tests confirm that an activation was stored server-side, not only in the client
	/// copy.
	/// </summary>
	static List<InvenGoods> ServerInven()
	{
		List<InvenGoods> list = null;
		RequestDelegate.request<InvenApi.InvenResult>(InvenApi.Inven(), (err, res) => list = res.invenGoodsList);
		Assert.True(GameHost.RunUntil(() => list != null, 5f));
		return list;
	}

	[Fact]
	public void LaboratoryTakesTheBoughtBackgroundAndPlacesItsFurniture()
	{
		LobbyTests.EnterLobby();
		LobbyMoreTests.AdminGrant();
		LobbyTests.ShowTab(ContainerTab.MysteryPC);
		Assert.True(GameHost.RunUntil(() => Active(MysteryPC + "/SubViews/Gacha"), 5f));
		BuyIn("Mileage", "Blue room");
		BuyIn("Credit", "Sofa");
		LobbyTests.ShowTab(ContainerTab.Default);
		GameHost.Send(LobbyTests.Home, "OnClickLaboratory");
		Assert.True(GameHost.RunUntil(() => LobbyRoomView.inst.IsOpened(), 5f));
		// The room starts on the BASIC background, where the furniture popup must refuse to open.
		Assert.Equal("BASIC", LobbyBackground.inst.GetRoomBackgroundType().type);

		GameHost.Send(Room, "OpenFuniturePopup");
		Assert.True(GameHost.RunUntil(() => LobbyTests.SmallPopup().Contains("Furniture can't be placed in this background."), 5f), LobbyTests.SmallPopup());
		Assert.False(Active(Room + "/furniturePopup"));
		LobbyTests.TapPopupButton();

		GameHost.Send(Room, "OpenBackgroundPopup");
		Assert.True(GameHost.RunUntil(() => Named<BackgroundItem>("Blue room") != null, 5f), GameHost.Screen());
		LobbyTests.TapObject(Named<BackgroundItem>("Blue room").gameObject);
		GameHost.RunFor(0.6f);
		GameHost.Tap(PopupOk);
		// Choosing Blue room and agreeing must switch the client background first. Later polls of
		// the server inventory must then show it activated.
		Assert.True(GameHost.RunUntil(() => LobbyBackground.inst.GetRoomBackgroundType().type == "BLUE_ROOM", 5f));
		Assert.True(GameHost.RunUntil(() => ServerInven().Exists(g => g.subType == "BLUE_ROOM" && g.isActivated), 5f));
		GameHost.Send(Room + "/backgroundPopup", "Close");

		GameHost.Send(Room, "OpenFuniturePopup");
		Assert.True(GameHost.RunUntil(() => Named<FurnitureItem>("Sofa") != null, 5f), GameHost.Screen());
		LobbyTests.TapObject(Named<FurnitureItem>("Sofa").gameObject);
		// Tapping Sofa places it at once in FurnitureManager. The server record is checked after
		// the popup closes.
		Assert.True(SingletonMonoBehaviour<FurnitureManager>.Instance.Exist(GameDB.product.FindFurniture("SOFA")));
		GameHost.Send(Room + "/furniturePopup", "Close");
		Assert.True(GameHost.RunUntil(() => ServerInven().Exists(g => g.subType == "SOFA" && g.isActivated), 5f));
	}

	[Fact]
	public void BackgroundStoriesListTheirTitlesAndOpenTheChosenStory()
	{
		LobbyTests.EnterLobby();
		LobbyTests.ShowTab(ContainerTab.Collection);
		GameHost.Send(Collection, "OnSelctTab", Collection + "/Tabs/Story");
		LobbyGiudeButton[] buttons = null;
		// Polls until exactly two active guide buttons exist. The assignment inside the lambda
		// keeps the set from the last poll.
		Assert.True(GameHost.RunUntil(() => (buttons = Array.FindAll(LobbyTests.All<LobbyGiudeButton>(), b => b.gameObject.activeInHierarchy)).Length == 2, 5f), GameHost.Screen());
		LobbyGiudeButton island = Array.Find(buttons, b => b.label.text == "The island");
		LobbyGiudeButton institute = Array.Find(buttons, b => b.label.text == "The institute");

		LobbyTests.TapObject(institute.button.gameObject);
		// Opening a story hides the list, and its detail must hold exactly one active texture.
		Assert.False(Active(Collection + "/Story/ListView"));
		string detail = Detail();
		Assert.Contains("northern tip", detail);
		Assert.Contains("opened their eyes", detail);
		Assert.Single(Array.FindAll(LobbyTests.All<UITexture>(), t => t.gameObject.activeInHierarchy && LobbyTests.PathOf(t.transform).StartsWith(Collection + "/Story/Detail/")));

		GameHost.Send(Collection + "/Story", "OnClickBack");
		Assert.True(Active(Collection + "/Story/ListView"));
		LobbyTests.TapObject(island.button.gameObject);
		detail = Detail();
		Assert.Contains("once a month", detail);
		// The island's detail must not still hold text from the institute story.
		Assert.DoesNotContain("northern tip", detail);
	}

	/// <summary>
	/// Screen text from the first " Detail" onward, or empty when absent. For example, "List Detail
	/// body" gives " Detail body".
	/// </summary>
	static string Detail()
	{
		string screen = GameHost.Screen();
		int start = screen.IndexOf(" Detail");
		return start < 0 ? "" : screen.Substring(start);
	}

}
