using System;
using System.Reflection;
using System.Threading;
using BlackSurvival;
using BlackSurvival.Model;
using UnityEngine;
using Xunit;

// A round from the Lobby's training panel: a single room (AI entrants fill it) or a private room with one AI entrant.
public static class Round
{
	const string Root = "Lobby_Initializer/root/";
	const string Ready = Root + "BigPopupPanel/MatchingReadyView";
	const string WaitingRoom = Root + "Panel_WaitingRoom";
	public const string Basic = "UIRoot/Ingame_Basic";

	// From the Title into the round, idle on the map; a round of that mode still running is kept.
	public static void Enter(PlayMode mode, string foundItemButton = "OnClickGetNewItem")
	{
		if (GameHost.ActiveScene == "Ingame" && Ingame.inst != null && Ingame_Socket.Instance != null && GlobalData.ModeStatus == GameMode.PLAYING && Ingame.inst.player.GetHealth() > 0 && Ingame.inst.game.PlayMode == mode)
		{
			Settle(foundItemButton);
			return;
		}
		GiveUp();
		LobbyTests.EnterLobby();
		StartFromLobby(mode);
		GameHost.RunFor(2f);
		Settle(foundItemButton);
	}

	// From the Lobby: the ready view, a room with one AI entrant (or the given number), started, until the player stands idle on the map.
	public static void StartFromLobby(PlayMode mode, int ais = 1)
	{
		GameHost.Send(Root + "Training_Panel", "OnClick", mode == PlayMode.AI ? "Mode_Single" : "Mode_Private");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Ready) != null && EngineHost.FindByPath(Ready).activeInHierarchy && Lobby.inst.lobby.SupplyIdList != null, 10f), GameHost.Screen());
		GameHost.Send(Ready, "OnclickCreateRoom");
		Assert.True(GameHost.RunUntil(() => Lobby_Panel<LobbyWaitingRoom>.inst.Status == Wait_Room_Status.WAIT && !string.IsNullOrEmpty(GlobalData.secretRoomKey), 10f), GameHost.Screen());
		for (int i = 0; i < ais; i++)
		{
			GameHost.Send(WaitingRoom, "OnClickWaitRoom", BattleTests.RoomButton("AI"));
			GameHost.RunFor(1f);
		}
		GameHost.Send(WaitingRoom, "OnClickWaitRoom", BattleTests.RoomButton("Start"));
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Ingame" && Ingame_Panel<EffectManager>.inst != null, 20f), GameHost.Screen());
		Assert.True(GameHost.RunUntil(() => Ingame.inst != null && Ingame.inst.game.gameStatus == GameContext.IngameStatus.Idle && MonoBehaviourInstance<IntroEffect>.inst.IsEnd, 20f), GameHost.Screen());
		GameHost.RunFor(1f);
	}

	public static bool Quiet()
	{
		return (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Idle || Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle) && MonoBehaviourInstance<SearchManager>.inst.GetSequence() == SearchManager.SequenceSearch.None && MonoBehaviourInstance<BackGroundMapEffect>.inst.GetSequence() == Const.INTRO_NONE;
	}

	// Fights back an entrant that came upon the player, closes what a search or a corpse opened, until the player stands idle.
	public static void Settle(string foundItemButton = "OnClickGetNewItem")
	{
		for (int i = 0; i < 10; i++)
		{
			GameHost.RunUntil(Quiet, 10f);
			if (Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle)
			{
				GameHost.Send(Basic, "OnClickAttack1");
				GameHost.RunUntil(() => Ingame.inst.game.gameStatus != GameContext.IngameStatus.Battle, 10f);
				continue;
			}
			if (Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened())
			{
				GameHost.Send("UIRoot/Ingame_ItemPopup", foundItemButton);
				GameHost.RunUntil(() => !Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened(), 5f);
				continue;
			}
			if (Ingame_Panel<Ingame_Corpse>.inst.IsOpened())
			{
				Ingame_Panel<Ingame_Corpse>.inst.close();
				GameHost.RunFor(1f);
				continue;
			}
			return;
		}
	}

	// Rests a while, as the player would, when a move or a search would be refused for the lack of stamina.
	public static void RestIfTired(float need = 10f)
	{
		// The client counts the rest by its frames, which run faster here than the server's real time: the rest lasts the real seconds
		// that the stamina needs at its rate, and one that the client's count ended first is taken again.
		for (int rest = 0; rest < 5 && Ingame.inst.player.GetStamina() < need; rest++)
		{
			// An entrant that comes upon the player holds the rest button until the fight ends.
			for (int i = 0; i < 3 && !(Ingame_Panel<Ingame_Rest>.inst.IsOpened() && Ingame_Panel<Ingame_Rest>.inst.getAlpha() == 1f); i++)
			{
				Settle("OnClickDumpItem");
				GameHost.Send(Basic, "OnClickRestBtn");
				GameHost.RunUntil(() => Ingame_Panel<Ingame_Rest>.inst.IsOpened() && Ingame_Panel<Ingame_Rest>.inst.getAlpha() == 1f, 5f);
			}
			Assert.True(Ingame_Panel<Ingame_Rest>.inst.IsOpened(), GameHost.Screen());
			GameHost.Send("UIRoot/Ingame_Rest", "OnClickStartRest", "UIRoot/Ingame_Rest/Box_01");
			DateTime end = DateTime.UtcNow.AddSeconds((need + 20f - Ingame.inst.player.GetStamina()) / Ingame_Panel<Ingame_Rest>.inst.GetStaminaTick());
			GameHost.RunUntil(() => DateTime.UtcNow >= end || !MonoBehaviourInstance<CastingUI>.inst.GetRestStatus(), 40f);
			GameHost.Send(Basic, "OnClickRestBtn");
			GameHost.RunUntil(() => !MonoBehaviourInstance<CastingUI>.inst.GetRestStatus(), 5f);
			Settle("OnClickDumpItem");
		}
	}

	static object Field(object o, string name)
	{
		for (Type t = o == null ? null : o.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (f != null)
			{
				return f.GetValue(o);
			}
		}
		return null;
	}

	// Changes the server stand-in's state of the player's round under the lock its tick takes.
	public static void OnServer(Action<Server.Room> change)
	{
		Server.Ingame ingame = Server.Program.Ingame;
		lock (Field(ingame, "store"))
		{
			change(((System.Collections.Generic.Dictionary<string, Server.Room>)Field(ingame, "rooms"))[GlobalData.secretRoomKey]);
		}
	}

	// Holds the round's AI entrants still, as they stand, and gives them for a change.
	public static Server.Player[] HoldEntrants(Server.Room room)
	{
		Server.Player[] ais = Array.FindAll(room.Players.ToArray(), p => p.IsAi);
		Array.ForEach(ais, p => p.NextAiMicros = long.MaxValue);
		return ais;
	}

	// Holds the AI entrants still where the given change puts them, then searches until the player meets one.
	public static void MeetHeldEntrant(Action<Server.Player[]> place)
	{
		OnServer(room => place(HoldEntrants(room)));
		for (int i = 0; i < 20 && Ingame.inst.game.gameStatus != GameContext.IngameStatus.Battle; i++)
		{
			Settle("OnClickDumpItem");
			RestIfTired();
			GameHost.Send(Basic, "OnClickSearch");
			GameHost.RunUntil(() => Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle || Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened() || MonoBehaviourInstance<SearchManager>.inst.GetSequence() == SearchManager.SequenceSearch.None, 15f);
		}
	}

	public static void GiveUp()
	{
		if (GameHost.ActiveScene == "Ingame" && Ingame.inst != null && Ingame_Socket.Instance != null && GlobalData.ModeStatus == GameMode.PLAYING && EngineHost.FindByPath(Basic) != null && EngineHost.FindByPath(Basic).activeInHierarchy)
		{
			GameHost.Send(Basic, "OnClickGiveUp");
			GameHost.RunUntil(() => GlobalData.ModeStatus == GameMode.PLAYEND, 10f);
		}
	}
}
