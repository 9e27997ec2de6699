/*
 * Drives the lobby and rounds the way a player would, by tapping or sending messages to scene
 * objects through GameHost, then waiting with RunUntil until the state settles. Call turns a
 * callback request into a blocking one, and Edit uses it with the admin edit endpoint to set a
 * user's currencies, rank points and league before a test. Every check of gems, points or league
 * reads Me, which comes from the lobby's user that Edit and the server replies update. Tests that
 * enter a round end it through GiveUpTheRound. OtherHost acts as a second client over HTTP and the
 * in-game websocket for room and rejoin cases.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using BlackSurvival;
using BlackSurvival.Model;
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Valvador.Http;
using Xunit;

public class MatchingTests
{
	/// <summary>
	/// Scene paths of the lobby objects the tests tap or message, all under the lobby root.
	/// </summary>
	const string Root = "Lobby_Initializer/root/";
	const string Home = Root + "TabPanel/Containers/Default";
	const string Ready = Root + "BigPopupPanel/MatchingReadyView";
	const string WaitingRoom = Root + "Panel_WaitingRoom";
	const string Bonus = Root + "Panel_Waiting_Bonus";

	/// <summary>
	/// The getter reads the lobby's play user on every access, so values read after an Edit or a
	/// purchase are current.
	/// </summary>
	static User Me
	{
		get { return Lobby.inst.user.PlayUser; }
	}

	/// <summary>
	/// Shape of the edit endpoint's reply; only its user is read.
	/// </summary>
	internal class EditResult
	{
		public User user;
	}

	// A request another screen of the user's would have sent before, waited for.
	internal static T Call<T>(HttpRequest request) where T : class
	{
		// The callback sets done, result and error; the locals are read only after RunUntil sees
		// done.
		bool done = false;
		T result = null;
		RequestDelegateError error = null;
		RequestDelegate.request<T>(request, false, (err, res) =>
		{
			error = err;
			result = res;
			done = true;
		});
		// Keeps the engine running until the callback has fired, failing the test after 10
		// seconds.
		Assert.True(GameHost.RunUntil(() => done, 10f));
		// A request error fails the test, with the server's message as the failure text. Without
		// an error the result is returned, and it may still be null.
		Assert.True(error == null, error == null ? null : error.message);
		return result;
	}

	// The admin panel's edits: 0 grants the admin's currencies, other values set the rank points and the league.
	internal static void Edit(int rankPoint)
	{
		// The variable is set only around this one request and cleared in finally, so it is gone
		// again even when the call fails.
		Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", "1");
		try
		{
			// The reply's user replaces the lobby's user, so Me shows the new values. For example,
			// Edit(2500) leaves the user in League.FOX5, as the rank test checks.
			Lobby.inst.user.Update(Call<EditResult>(HttpRequestFactory.Get(ApiConstants.Url(string.Format("/users/{0}/edit/{1}", Me.userNum, rankPoint)))).user);
		}
		finally
		{
			Environment.SetEnvironmentVariable("SERVER_ADMIN_COMMANDS", null);
		}
	}

	static LobbyReadyView OpenReadyView(string mode)
	{
		// The view is looked up before the tap, and its activation is the signal that the tap
		// opened it.
		LobbyReadyView view = EngineHost.FindByPath(Ready).GetComponent<LobbyReadyView>();
		GameHost.Tap(Home + "/Contents/Main_Content/Modes/" + mode);
		// Waits for the view to show and for the supply id list to be loaded, then gives the
		// screen half a second more before returning.
		Assert.True(GameHost.RunUntil(() => view.gameObject.activeInHierarchy && Lobby.inst.lobby.SupplyIdList != null, 10f), GameHost.Screen());
		GameHost.RunFor(0.5f);
		return view;
	}

	static LobbyReadyCard Card(LobbyReadyView view, string productId)
	{
		// Null when no supply card has that product id.
		return view.supply.supplyList.Find(c => c.productId == productId);
	}

	static string PopUpText()
	{
		Transform label = PopUpControl.inst.transform.Find("ContentPivot/Substance_0");
		// Null when the popup has no first content label.
		return label == null ? null : label.GetComponent<UILabel>().text;
	}

	static void StartRankMatching(LobbyReadyView view)
	{
		GameHost.Tap(Ready + "/buttons/btnStart");
		// Matching has started once the waiting panel reports waiting and the matching socket
		// exists.
		Assert.True(GameHost.RunUntil(() => Lobby_Panel<Lobby_WaitingMatch>.inst.IsWaiting() && MatchingSocket.inst != null, 10f), GameHost.Screen());
	}

	static void GiveUpTheRound()
	{
		// Waits until the in-game status has left None and the basic panel exists, gives up, then
		// waits for the PLAYEND mode.
		Assert.True(GameHost.RunUntil(() => Ingame.inst != null && Ingame.inst.game.gameStatus != GameContext.IngameStatus.None && Ingame_Panel<Ingame_Basic>.inst != null, 20f), GameHost.Screen());
		GameHost.Send("UIRoot/Ingame_Basic", "OnClickGiveUp");
		Assert.True(GameHost.RunUntil(() => GlobalData.ModeStatus == GameMode.PLAYEND, 10f), GameHost.Screen());
	}

	[Fact]
	public void ReadyScreenActivatesTheChosenPotentialSkillAndSendsTheSupplyWithTheMatching()
	{
		LobbyTests.EnterLobby();
		// The first edit grants currencies to pay for the potentials and supplies; the second sets
		// 2600 rank points.
		Edit(0);
		Edit(2600);
		Call<object>(ProductApi.purchase("PTSK001"));
		Call<object>(ProductApi.purchase("PTSK006"));
		LobbyReadyView view = OpenReadyView("Rank");
		// No potential is shown until the first click. Each click moves on: first skill 100012,
		// then 100013.
		Assert.Equal(string.Empty, view.potential.labelName.text);
		GameHost.Send(Ready + "/potential", "OnClickPotential");
		Assert.Equal(GameDB.skill.Find(100012).GetName(), view.potential.labelName.text);
		GameHost.Send(Ready + "/potential", "OnClickPotential");
		Assert.Equal(GameDB.skill.Find(100013).GetName(), view.potential.labelName.text);

		int gem = Me.gem;
		// Checking SBGM001 charges 300 gems at once. The GBGM001 booster then takes 100 more,
		// giving gem - 400.
		LobbyTests.TapObject(Card(view, "SBGM001").gameObject);
		Assert.True(Card(view, "SBGM001").GetCheck());
		Assert.Equal(gem - 300, Me.gem);
		Assert.Contains(LocalizationDB.Dynamic("MatchingReadyView/SBGM001"), view.summary.desc.text);
		LobbyTests.TapObject(view.item.boosterList.Find(c => c.productId == "GBGM001").gameObject);
		Assert.Equal(gem - 400, Me.gem);

		// Starting the matching charges nothing further: gems stay at gem - 400, the last shown
		// potential is activated, and the checked supply and booster lists are sent.
		StartRankMatching(view);
		Assert.Equal(100013, Me.activatedPotentialSkillId);
		Assert.Equal(new List<string> { "SBGM001" }, Lobby.inst.lobby.SupplyIdList);
		Assert.Equal(new List<string> { "GBGM001" }, Lobby.inst.lobby.BoosterIdList);
		Assert.Equal(gem - 400, Me.gem);
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Ingame" && Ingame.inst != null && Ingame.inst.player != null && Ingame.inst.player.inventory != null, 20f), GameHost.Screen());
		// Within 5 seconds of entering the round, the player's inventory must hold a field item of
		// WEAPON type.
		Assert.True(GameHost.RunUntil(() => Ingame.inst.player.inventory.FieldItems.Exists(i => GameDB.item.Find(i.item).itemType == ItemType.WEAPON), 5f), GameHost.Screen());
		GiveUpTheRound();
	}

	[Fact]
	public void SupplyTheGemsCannotPayIsRefusedAndAnUncheckedOrClosedSupplyIsGivenBack()
	{
		LobbyTests.EnterLobby();
		// Only rank points are set, with no currency grant, so the 300-gem SBGM001 can't be paid.
		Edit(2600);
		int gem = Me.gem;
		LobbyReadyView view = OpenReadyView("Rank");
		GameHost.Send(Ready + "/supply", "OnClickSupplyItem", Card(view, "SBGM001"));
		// The refusal shows a popup, the card stays unchecked and no gems are taken.
		Assert.True(GameHost.RunUntil(() => PopUpText() == LocalizationDB.Dynamic("보석부족"), 5f), GameHost.Screen());
		Assert.False(Card(view, "SBGM001").GetCheck());
		Assert.Equal(gem, Me.gem);
		// The cancel button is tapped only after the popup has stopped fading.
		Assert.True(GameHost.RunUntil(() => !PopUpControl.inst.IsFading(), 5f), GameHost.Screen());
		BattleTests.TapPopUpButton("취소");
		Assert.True(GameHost.RunUntil(() => !PopUpControl.inst.IsOpen(), 5f), GameHost.Screen());

		Edit(0);
		gem = Me.gem;
		// Checking SBGM003 and SBGM002 costs 500 in all. Unchecking SBGM003 gives back 200,
		// leaving gem - 300, and removes its line from the summary.
		GameHost.Send(Ready + "/supply", "OnClickSupplyItem", Card(view, "SBGM003"));
		GameHost.Send(Ready + "/supply", "OnClickSupplyItem", Card(view, "SBGM002"));
		Assert.Equal(gem - 500, Me.gem);
		GameHost.Send(Ready + "/supply", "OnClickSupplyItem", Card(view, "SBGM003"));
		Assert.Equal(gem - 300, Me.gem);
		Assert.DoesNotContain(LocalizationDB.Dynamic("MatchingReadyView/SBGM003"), view.summary.desc.text);
		// Closing the ready view gives back every checked supply, so the balance returns to gem.
		GameHost.Send(Root + "BigPopupPanel", "OnClickClose");
		GameHost.RunFor(0.5f);
		Assert.Equal(gem, Me.gem);

		view = OpenReadyView("Rank");
		GameHost.Send(Ready + "/supply", "OnClickSupplyItem", Card(view, "SBGM002"));
		StartRankMatching(view);
		// A supply checked when the matching starts stays paid while waiting, at gem - 300.
		Assert.Equal(gem - 300, Me.gem);
		GameHost.Send(Root + "Panel_Waiting_Match", "OnClickStopWaitingMatching");
		Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen() && !PopUpControl.inst.IsFading(), 5f), GameHost.Screen());
		BattleTests.TapPopUpButton("확인");
		Assert.True(GameHost.RunUntil(() => !Lobby_Panel<Lobby_WaitingMatch>.inst.IsWaiting(), 10f), GameHost.Screen());
		// After the matching is cancelled and the ready view reopens, the 300 gems are back.
		OpenReadyView("Rank");
		Assert.Equal(gem, Me.gem);
	}

	// Rank is locked in a herbivore league: its tap opens nothing; a fox's tap starts the rank matching.
	[Fact]
	public void RankMatchingIsLockedForHerbivoresAndStartsARankRoundInTheIngameScene()
	{
		LobbyTests.EnterLobby();
		// Before any Edit the user is in a herbivore league, so the tap leaves the ready view
		// closed and the mode button shows the lock sprite.
		GameHost.Tap(Home + "/Contents/Main_Content/Modes/Rank");
		GameHost.RunFor(1f);
		Assert.False(EngineHost.FindByPath(Ready).activeInHierarchy);
		Assert.Equal("Main_Lock", EngineHost.FindByPath(Home + "/Contents/Main_Content/Modes/Rank").GetComponent<UISprite>().spriteName);
		Edit(2500);
		Assert.Equal(League.FOX5, Me.league);
		StartRankMatching(OpenReadyView("Rank"));
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Ingame" && Ingame.inst != null, 20f), GameHost.Screen());
		Assert.Equal(PlayMode.RANK, Ingame.inst.game.PlayMode);
		GiveUpTheRound();
	}

	// Ten rank games end a carnivore's placement; he then joins a mini-league group, which the view and the home button show as current.
	[Fact]
	public void TenRankGamesOpenTheMiniLeagueAndTheJoinedGroupIsShown()
	{
		const string View = Root + "BigPopupPanel/MiniLeagueView";
		LobbyTests.EnterLobby();
		Edit(0);
		// 3900 rank points put the user in a carnivore league, whose ten placement games the loop
		// plays.
		Edit(3900);
		for (int game = 1; game <= 10; game++)
		{
			// A dead entry character has to be revived before the next matching, and the revive
			// leaves the home tab, so the default tab is shown again.
			if (Lobby.inst.lobby.EnterCharacter.characterStatus == CharacterStatus.DEAD)
			{
				LobbyCharacterTests.ReviveEntry();
				LobbyTests.ShowTab(ContainerTab.Default);
			}
			StartRankMatching(OpenReadyView("Rank"));
			GiveUpTheRound();
			GameHost.RunFor(2f);
			// Ends the game-over effect and waits for the result screen.
			GameHost.Send("UIRoot/GameOverEffect", "OnClickEnd");
			Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath("UIRoot/Ingame_Result") != null && EngineHost.FindByPath("UIRoot/Ingame_Result").activeInHierarchy, 10f), GameHost.Screen());
			if (game == 10)
			{
				// On the tenth game the result title gets filled, and the rank-up effect shows the
				// icon of the league the user now holds.
				Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath("UIRoot/Ingame_Result/Panel/bg_top/labelTitle").GetComponent<UILabel>().text.Length > 0, 10f), GameHost.Screen());
				Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath("UIRoot/RankUpEffect/Spr_RankUp_League_Icon").GetComponent<UISprite>().spriteName == Me.league.GetIconName(), 15f), GameHost.Screen());
			}
			GameHost.Send("UIRoot/Ingame_Result", "OnClickLeft");
			// Back in the lobby, the carnivore play counter must equal the number of games
			// finished so far.
			Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Lobby" && Lobby_Initializer.inst != null && EngineHost.FindByPath(Home) != null && Lobby.inst.lobby.CarnivorousTenPlay == game, 20f), GameHost.Screen());
			GameHost.RunFor(1f);
		}
		Assert.False(Lobby.inst.user.IsHerbivoreLeague);
		Assert.False(Lobby.inst.lobby.IsAssigningLeague);

		GameHost.Send(Home, "OnMiniLeagueClick");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(View).activeInHierarchy, 5f), GameHost.Screen());
		MiniLeagueMyRank myRank = EngineHost.FindByPath(View).GetComponent<MiniLeagueView>().myRank;
		// Before joining, the reward button offers to join; the click shows the joined popup, the
		// READY tier and the user's own entry in the list.
		Assert.True(GameHost.RunUntil(() => myRank.rewardDesc.text == LocalizationDB.Dynamic("참가하기"), 5f), GameHost.Screen());
		myRank.OnClickReward();
		Assert.True(GameHost.RunUntil(() => PopUpText() == LocalizationDB.Dynamic("모의실험에 참가하였습니다."), 5f), GameHost.Screen());
		Assert.Equal(MiniLeagueTier.READY.GetStepDesc(), myRank.tierDesc.text);
		Assert.Contains(LobbyTests.All<MiniLeaguePlayerEntry>(), e => e.gameObject.activeInHierarchy && e.nickname.text == Me.nickname);
		MiniLeagueButton button = LobbyTests.All<MiniLeagueButton>()[0];
		// The home mini-league button shows first place followed by " (0)".
		Assert.Equal(LocalizationDB.StringFormat("{0}위", new object[] { 1 }) + " (0)", button.rankDesc.text);
		LobbyTests.TapPopupButton();
		GameHost.Send(Root + "BigPopupPanel", "OnClickClose");
		GameHost.RunFor(0.5f);

		GameHost.Send(Home, "OnMiniLeagueClick");
		// Reopening the view shows the reward label instead of the join label, and the tier is
		// still READY.
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(View).activeInHierarchy && myRank.rewardDesc.text == LocalizationDB.Dynamic("보상받기"), 5f), GameHost.Screen());
		Assert.Equal(MiniLeagueTier.READY.GetStepDesc(), myRank.tierDesc.text);
	}

	[Fact]
	public void RankWaitingBonusPaysEachStepOnceAndNoMore()
	{
		LobbyTests.EnterLobby();
		Edit(2500);
		int points = Me.bearPoint;
		int gold = Me.gold;
		StartRankMatching(OpenReadyView("Rank"));
		// The first bonus press adds 5 bear points and puts the bonus line in the waiting text;
		// the second adds 10 more.
		GameHost.Send(Bonus, "OnClickBonusButton");
		Assert.True(GameHost.RunUntil(() => Me.bearPoint == points + 5, 5f), "bear points " + Me.bearPoint);
		Assert.Contains(LocalizationDB.Dynamic("대기 시간 보너스 도착"), EngineHost.FindByPath(Root + "Panel_Waiting_Match/desc").GetComponent<UILabel>().text);
		GameHost.Send(Bonus, "OnClickBonusButton");
		Assert.True(GameHost.RunUntil(() => Me.bearPoint == points + 15, 5f), "bear points " + Me.bearPoint);
		GameHost.Send(Bonus, "OnClickBonusButton");
		// The third press pays 50 gold. A fourth press changes neither points nor gold, and the
		// matching still goes on into a round.
		Assert.True(GameHost.RunUntil(() => Me.gold == gold + 50, 5f), "gold " + Me.gold);
		GameHost.Send(Bonus, "OnClickBonusButton");
		GameHost.RunFor(0.5f);
		Assert.Equal(points + 15, Me.bearPoint);
		Assert.Equal(gold + 50, Me.gold);
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Ingame" && Ingame.inst != null, 20f), GameHost.Screen());
		GiveUpTheRound();
	}

	[Fact]
	public void PrivateRoomHostBansAnAiEntrantAndStartsWithTheOtherButNotAlone()
	{
		LobbyTests.EnterLobby();
		GameHost.Send(Root + "Training_Panel", "OnClick", "Mode_Private");
		// The private mode opens the same ready view, which creates the room. The room is ready
		// once it is waiting and holds a secret room key.
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Ready).activeInHierarchy && Lobby.inst.lobby.SupplyIdList != null, 10f), GameHost.Screen());
		GameHost.Send(Ready, "OnclickCreateRoom");
		LobbyWaitingRoom room = Lobby_Panel<LobbyWaitingRoom>.inst;
		Assert.True(GameHost.RunUntil(() => room.Status == Wait_Room_Status.WAIT && !string.IsNullOrEmpty(GlobalData.secretRoomKey), 10f), GameHost.Screen());
		Assert.Single(room.joinUserList);
		// With the host alone in the room, Start is refused with a popup; the popup is closed and
		// left to fade out before going on.
		GameHost.Send(WaitingRoom, "OnClickWaitRoom", BattleTests.RoomButton("Start"));
		Assert.True(GameHost.RunUntil(() => PopUpText() == LocalizationDB.Dynamic("혼자서는 시작할 수 없습니다.") && !PopUpControl.inst.IsFading(), 5f), GameHost.Screen());
		PopUpControl.inst.ClosePopUp();
		Assert.True(GameHost.RunUntil(() => !PopUpControl.inst.IsOpen() && !PopUpControl.inst.IsFading(), 5f), GameHost.Screen());

		// Two AI taps, a second apart, bring the room to three entrants; the third entrant is the
		// one banned.
		GameHost.Send(WaitingRoom, "OnClickWaitRoom", BattleTests.RoomButton("AI"));
		GameHost.RunFor(1f);
		GameHost.Send(WaitingRoom, "OnClickWaitRoom", BattleTests.RoomButton("AI"));
		Assert.True(GameHost.RunUntil(() => room.joinUserList.Count == 3, 5f), GameHost.Screen());
		string banned = room.joinUserList[2].userNickname;
		GameHost.Send(WaitingRoom, "OnclickBan", banned);
		Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen() && !PopUpControl.inst.IsFading(), 5f), GameHost.Screen());
		// The ban needs its confirmation popup to be confirmed before the entrant leaves the list.
		BattleTests.TapPopUpButton("확인");
		Assert.True(GameHost.RunUntil(() => room.joinUserList.Count == 2, 5f), GameHost.Screen());
		Assert.DoesNotContain(room.joinUserList, c => c.userNickname == banned);

		GameHost.Send(WaitingRoom, "OnClickWaitRoom", BattleTests.RoomButton("Start"));
		// With the host and one AI left, Start works, and the round runs in HIDDEN mode.
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Ingame" && Ingame.inst != null, 20f), GameHost.Screen());
		Assert.Equal(PlayMode.HIDDEN, Ingame.inst.game.PlayMode);
		GiveUpTheRound();
	}

	// Another player, outside the program: a guest who holds a private room over the in-game socket.
	sealed class OtherHost : IDisposable
	{
		readonly HttpClient http = new HttpClient();
		readonly ClientWebSocket ws = new ClientWebSocket();
		/// <summary>
		/// Counts the requests sent on the socket; each Send takes the next id and waits for the
		/// reply with that id.
		/// </summary>
		int rid;
		public readonly string RoomKey;

		public OtherHost()
		{
			// Each instance authenticates with a new random player id, so it is a separate user.
			// The session object, compact JSON in base64, becomes the header of every later Post.
			JObject session = (JObject)Post("/users/authenticate", new JObject { ["authProvider"] = 0, ["playerId"] = "host" + Guid.NewGuid().ToString("N") })["session"];
			http.DefaultRequestHeaders.Add("X-Bs-Session", Convert.ToBase64String(Encoding.UTF8.GetBytes(session.ToString(Formatting.None))));
			// Asks for a private-room seat and reads the address "a" and seat key "t" from it.
			// Create then connects there and opens the room with play mode 2.
			JObject seat = (JObject)Post("/battle/privateRoom/2", new JObject())["ingameServerInfo"];
			RoomKey = Create((string)seat["a"], (string)seat["t"], 2);
		}

		// The user's own seat, taken by another device of his.
		public OtherHost(IngameServerInfo seat, PlayMode mode)
		{
			RoomKey = Create(seat.address, seat.battleSeatKey, (int)mode);
		}

		string Create(string address, string seatKey, int mode)
		{
			// The socket has to be connected before createPrivateRoom is sent, and the room key
			// comes from the reply.
			ws.ConnectAsync(new Uri(address), CancellationToken.None).Wait();
			return (string)Send("createPrivateRoom", new JObject { ["battleSeatKey"] = seatKey, ["playMode"] = mode })["roomKey"];
		}

		JObject Post(string path, JObject body)
		{
			// Blocks on the HTTP call, requires the envelope code 200 and returns only the "rst"
			// part.
			HttpResponseMessage response = http.PostAsync(GameHost.ServerUrl + path, new StringContent(body.ToString(), Encoding.UTF8, "application/json")).Result;
			JObject reply = JObject.Parse(response.Content.ReadAsStringAsync().Result);
			Assert.Equal(200, (int)reply["cod"]);
			return (JObject)reply["rst"];
		}

		public JObject Send(string method, JObject prm)
		{
			int id = ++rid;
			// Every frame carries the method, the request id, tme 0 and the parameters as one
			// compact JSON text message.
			byte[] frame = Encoding.UTF8.GetBytes(new JObject { ["mtd"] = method, ["rid"] = id, ["tme"] = 0, ["prm"] = prm }.ToString(Formatting.None));
			ws.SendAsync(new ArraySegment<byte>(frame), WebSocketMessageType.Text, true, CancellationToken.None).Wait();
			while (true)
			{
				var text = new StringBuilder();
				byte[] buffer = new byte[8192];
				WebSocketReceiveResult part;
				// One message can span several frames, so the parts are joined until EndOfMessage.
				// Each receive has its own 10-second token, and a timeout makes .Result throw.
				do
				{
					part = ws.ReceiveAsync(new ArraySegment<byte>(buffer), new CancellationTokenSource(10000).Token).Result;
					text.Append(Encoding.UTF8.GetString(buffer, 0, part.Count));
				}
				while (!part.EndOfMessage);
				JObject reply = JObject.Parse(text.ToString());
				// Messages that carry a method, or a reply to another id, are skipped. Only the
				// reply to this request is checked for code 200 and returned; its "rst" is null
				// when it isn't a JSON object.
				if (reply["mtd"] == null && (int?)reply["rid"] == id)
				{
					Assert.Equal(200, (int)reply["cod"]);
					return reply["rst"] as JObject;
				}
			}
		}

		public void Dispose()
		{
			ws.Dispose();
			http.Dispose();
		}
	}

	// A battle of the user's, started from another device while he waits for a match, is found by the check after the cancel and rejoined.
	[Fact]
	public void ARunningBattleFoundWhenTheMatchingIsCancelledIsRejoined()
	{
		LobbyTests.EnterLobby();
		Edit(2500);
		// Gets a seat for an AI-mode private room through the program's own API. Another device
		// then takes that seat, so the user ends up with a battle outside this client.
		IngameApi.IngameRequestResult seat = Call<IngameApi.IngameRequestResult>(IngameApi.RequestCreatePrivateRoom(new BattleOptionParam(), PlayMode.AI));
		using (OtherHost device = new OtherHost(seat.ingameServerInfo, PlayMode.AI))
		{
			StartRankMatching(OpenReadyView("Rank"));
			// The device starts the room while the user waits for the rank match.
			device.Send("startRoom", new JObject());
			GameHost.Send(Root + "Panel_Waiting_Match", "OnClickStopWaitingMatching");
			Assert.True(GameHost.RunUntil(() => PopUpControl.inst.IsOpen() && !PopUpControl.inst.IsFading(), 5f), GameHost.Screen());
			// After the cancel is confirmed, the check finds the running battle and offers to
			// reconnect. Confirming puts the user into the AI round.
			BattleTests.TapPopUpButton("확인");
			Assert.True(GameHost.RunUntil(() => PopUpText() == LocalizationDB.Dynamic("진행중인 게임으로 재접속합니다.") && !PopUpControl.inst.IsFading(), 10f), GameHost.Screen());
			BattleTests.TapPopUpButton("확인");
			GiveUpTheRound();
			Assert.Equal(PlayMode.AI, Ingame.inst.game.PlayMode);
		}
	}

	[Fact]
	public void EntrantWhoJoinedByTheRoomKeyIsSentBackWhenTheHostBansHim()
	{
		LobbyTests.EnterLobby();
		using (OtherHost host = new OtherHost())
		{
			GameHost.Send(Root + "Training_Panel", "OnClick", "Mode_Private");
			Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Ready).activeInHierarchy && Lobby.inst.lobby.SupplyIdList != null, 10f), GameHost.Screen());
			// Joins the other user's room by its key, then waits until the room holds both users.
			GameHost.Send(Ready + "/buttons", "ValidationRoomKey", host.RoomKey);
			LobbyWaitingRoom room = Lobby_Panel<LobbyWaitingRoom>.inst;
			Assert.True(GameHost.RunUntil(() => room.Status == Wait_Room_Status.WAIT && room.joinUserList.Count == 2, 10f), GameHost.Screen());
			host.Send("userBan", new JObject { ["nick"] = Me.nickname });
			Assert.True(GameHost.RunUntil(() => PopUpText() == LocalizationDB.Dynamic("방장이 강퇴했거나 방장이 방에서 나갔습니다."), 10f), GameHost.Screen());
			// After the ban the popup shows, and the in-game socket is dropped.
			Assert.True(GameHost.RunUntil(() => Ingame_Socket.Instance == null, 10f), GameHost.Screen());
		}
	}
}
