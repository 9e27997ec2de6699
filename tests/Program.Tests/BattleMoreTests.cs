using System;
using BlackSurvival;
using BlackSurvival.Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BattleMoreTests
{
	const string Root = "Lobby_Initializer/root/";
	const string Ready = Root + "BigPopupPanel/MatchingReadyView";
	const string WaitingRoom = Root + "Panel_WaitingRoom";
	const string Basic = "UIRoot/Ingame_Basic";

	// From the Title through a single room with one AI into the round, idle on the map.
	static void EnterRound()
	{
		if (GameHost.ActiveScene == "Ingame" && Ingame.inst != null && Ingame_Socket.Instance != null && GlobalData.ModeStatus == GameMode.PLAYING && Ingame.inst.player.GetHealth() > 0)
		{
			Settle();
			return;
		}
		GiveUpRound();
		BattleTests.EnterLobby();
		GameHost.Send(Root + "Training_Panel", "OnClick", "Mode_Single");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Ready) != null && EngineHost.FindByPath(Ready).activeInHierarchy && Lobby.inst.lobby.SupplyIdList != null, 10f), GameHost.Screen());
		GameHost.Send(Ready, "OnclickCreateRoom");
		Assert.True(GameHost.RunUntil(() => Lobby_Panel<LobbyWaitingRoom>.inst.Status == Wait_Room_Status.WAIT && !string.IsNullOrEmpty(GlobalData.secretRoomKey), 10f), GameHost.Screen());
		GameHost.Send(WaitingRoom, "OnClickWaitRoom", BattleTests.RoomButton("AI"));
		GameHost.RunFor(2f);
		GameHost.Send(WaitingRoom, "OnClickWaitRoom", BattleTests.RoomButton("Start"));
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Ingame" && Ingame_Panel<EffectManager>.inst != null, 20f), GameHost.Screen());
		IngameScene.Wire();
		Assert.True(GameHost.RunUntil(() => Ingame.inst != null && Ingame.inst.game.gameStatus == GameContext.IngameStatus.Idle, 20f), GameHost.Screen());
		GameHost.RunFor(3f);
		Settle();
	}

	// Fights back an AI that came upon the player and takes what a search found, until the player stands idle.
	static void Settle()
	{
		for (int i = 0; i < 10; i++)
		{
			GameHost.RunUntil(() => (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Idle || Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle) && MonoBehaviourInstance<SearchManager>.inst.GetSequence() == SearchManager.SequenceSearch.None && MonoBehaviourInstance<BackGroundMapEffect>.inst.GetSequence() == Const.INTRO_NONE, 10f);
			if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle)
			{
				GameHost.Send(Basic, "OnClickAttack1");
				GameHost.RunUntil(() => Ingame.inst.game.gameStatus != GameContext.IngameStatus.Battle, 10f);
				continue;
			}
			if (Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened())
			{
				GameHost.Send("UIRoot/Ingame_ItemPopup", "OnClickGetNewItem");
				GameHost.RunUntil(() => !Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened(), 5f);
				continue;
			}
			return;
		}
	}

	[Fact]
	public void StanceChangeIsTakenByTheServer()
	{
		try
		{
			EnterRound();
			CharacterStance next = Ingame.inst.player.fieldCharacter.characterStance == CharacterStance.HIDE ? CharacterStance.ATTACK : CharacterStance.HIDE;
			GameHost.Send(Basic, "OnClickChangeStanceBtn");
			Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_Stance>.inst.IsOpened(), 5f), GameHost.Screen());
			GameHost.Send("UIRoot/Ingame_Stance", "OnClickChangeStance", next);
			Assert.True(GameHost.RunUntil(() => Ingame.inst.player.fieldCharacter.characterStance == next, 10f), GameHost.Screen());
		}
		finally
		{
			GiveUpRound();
		}
	}

	[Fact]
	public void InRoundChatReachesTheChatLog()
	{
		try
		{
			EnterRound();
			GameHost.Send(Basic, "OnClickChat");
			Assert.True(GameHost.RunUntil(() => Ingame_Panel<ChattingManager>.inst.IsOpened(), 5f), GameHost.Screen());
			GameHost.Send("UIRoot/ChattingManager", "SendChatMessage", "hello there");
			GameHost.RunFor(3f);
			Assert.Contains(" : hello there", GameHost.Screen());
		}
		finally
		{
			GiveUpRound();
		}
	}

	// From the Title into a single room of one's own, waiting for the start.
	static void EnterWaitingRoom()
	{
		if (GameHost.ActiveScene == "Lobby" && Lobby_Panel<LobbyWaitingRoom>.inst != null && Lobby_Panel<LobbyWaitingRoom>.inst.Status == Wait_Room_Status.WAIT && Ingame_Socket.Instance != null)
		{
			return;
		}
		GiveUpRound();
		BattleTests.EnterLobby();
		GameHost.Send(Root + "Training_Panel", "OnClick", "Mode_Single");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Ready) != null && EngineHost.FindByPath(Ready).activeInHierarchy && Lobby.inst.lobby.SupplyIdList != null, 10f), GameHost.Screen());
		GameHost.Send(Ready, "OnclickCreateRoom");
		Assert.True(GameHost.RunUntil(() => Lobby_Panel<LobbyWaitingRoom>.inst.Status == Wait_Room_Status.WAIT && !string.IsNullOrEmpty(GlobalData.secretRoomKey), 10f), GameHost.Screen());
	}

	// A round an earlier test left running is given up, as the player would before going back.
	static void GiveUpRound()
	{
		if (GameHost.ActiveScene == "Ingame" && Ingame.inst != null && Ingame_Socket.Instance != null && GlobalData.ModeStatus == GameMode.PLAYING)
		{
			GameHost.Send(Basic, "OnClickGiveUp");
			GameHost.RunUntil(() => GlobalData.ModeStatus == GameMode.PLAYEND, 10f);
		}
	}

	[Fact]
	public void WaitingRoomChatComesBackUnderTheSendersName()
	{
		EnterWaitingRoom();
		GameHost.Send(Root + "Panel_Chat", "SendChatMessage", "hello room");
		GameHost.RunFor(2f);
		Assert.Contains(Lobby.inst.user.PlayUser.nickname + " : hello room", GameHost.Screen());
	}

	[Fact]
	public void LeavingTheWaitingRoomEndsTheWait()
	{
		EnterWaitingRoom();
		GameHost.Send(WaitingRoom, "OnClickLeftRoom");
		Assert.True(GameHost.RunUntil(() => Lobby_Panel<LobbyWaitingRoom>.inst.Status != Wait_Room_Status.WAIT, 10f), GameHost.Screen());
	}
}
