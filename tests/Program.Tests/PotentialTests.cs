/*
 * Drives one lobby-to-round flow through GameHost. It buys product PTSK001, cycles the ready
 * view's potential button until skill 100012 is selected, creates a single room with one AI
 * entrant and starts the round. It then checks that the same skill id reaches both the play user
 * and the in-round potential context. In the round it casts the potential, presses chat and move,
 * and checks that no refusal text is shown. A socket cancel must then bring that localized text
 * up.
 */
using BlackSurvival;
using BlackSurvival.Model;
using UnityEngine;
using Valvador.Http;
using Xunit;

public class PotentialTests
{
	/// <summary>
	/// Object paths that GameHost.Send and EngineHost.FindByPath address; Ready and WaitingRoom
	/// hang under Root.
	/// </summary>
	const string Root = "Lobby_Initializer/root/";
	const string Ready = Root + "BigPopupPanel/MatchingReadyView";
	const string WaitingRoom = Root + "Panel_WaitingRoom";

	/// <summary>
	/// Returns the player's first skill context whose activate type is Potential, or null when the
	/// list holds none, in which case the GetSkillId and status reads below would throw.
	/// </summary>
	static CharacterSkillContext Potential()
	{
		return Ingame.inst.player.characterSkillContextList.Find(c => c.GetActivateType() == SkillActivateType.Potential);
	}

	[Fact]
	public void ThePotentialChosenOnTheReadyScreenRunsInTheRoundUntilCancelledAndACancelWithNoneRunningIsRefused()
	{
		// Leaves any round still in play, so EnterLobby starts from the Title side.
		Round.GiveUp();
		LobbyTests.EnterLobby();
		MatchingTests.Edit(0);
		MatchingTests.Call<object>(ProductApi.purchase("PTSK001"));
		GameHost.Send(Root + "Training_Panel", "OnClick", "Mode_Single");
		LobbyReadyView view = EngineHost.FindByPath(Ready).GetComponent<LobbyReadyView>();
		// Waits up to 10 seconds for the ready view to show with the supply list loaded and its
		// potential label set; on timeout the screen dump becomes the failure message.
		Assert.True(GameHost.RunUntil(() => view.gameObject.activeInHierarchy && Lobby.inst.lobby.SupplyIdList != null && view.potential.labelName != null, 10f), GameHost.Screen());
		GameHost.RunFor(0.5f);
		// Each click moves the selection on. The loop stops once 100012 is selected or after five
		// clicks, and a selection that never reached it is caught by the Assert.Equal after the
		// room is created.
		for (int i = 0; i < 5 && (view.potential.getSelectedSkillData() == null || view.potential.getSelectedSkillData().skillId != 100012); i++)
		{
			GameHost.Send(Ready + "/potential", "OnClickPotential");
		}
		GameHost.Send(Ready, "OnclickCreateRoom");
		Assert.True(GameHost.RunUntil(() => Lobby_Panel<LobbyWaitingRoom>.inst.Status == Wait_Room_Status.WAIT && !string.IsNullOrEmpty(GlobalData.secretRoomKey), 10f), GameHost.Screen());
		// By the time the room waits, the selection must already be stored on the play user.
		Assert.Equal(100012, Lobby.inst.user.PlayUser.activatedPotentialSkillId);
		GameHost.Send(WaitingRoom, "OnClickWaitRoom", BattleTests.RoomButton("AI"));
		GameHost.RunFor(1f);
		GameHost.Send(WaitingRoom, "OnClickWaitRoom", BattleTests.RoomButton("Start"));
		Assert.True(GameHost.RunUntil(() => GameHost.ActiveScene == "Ingame" && Ingame.inst != null && Ingame.inst.game.gameStatus == GameContext.IngameStatus.Idle && MonoBehaviourInstance<IntroEffect>.inst.IsEnd, 30f), GameHost.Screen());
		Round.Settle();

		Assert.Equal(100012, Potential().GetSkillId());
		GameHost.Send(Round.Basic, "OnUsePotential");
		// Both the casting UI's potential flag and the context's Activate status must hold.
		Assert.True(GameHost.RunUntil(() => MonoBehaviourInstance<CastingUI>.inst.IsPotentialCast() && Potential().status == CharacterSkillContext.Status.Activate, 5f), GameHost.Screen());

		GameHost.Send(Round.Basic, "OnClickChat");
		GameHost.Send(Round.Basic, "OnClickMoveBtn");
		Assert.True(GameHost.RunUntil(() => !MonoBehaviourInstance<CastingUI>.inst.GetRestStatus(), 5f), GameHost.Screen());
		Ingame_Panel<Ingame_MiniMap>.inst.close();
		GameHost.RunFor(0.5f);
		Assert.DoesNotContain(LocalizationDB.Dynamic("스킬이 없는것 같은데.."), GameHost.Screen());

		Ingame_Socket.Instance.PotentialCancel();
		// The socket cancel must bring up the same localized text within 5 seconds.
		Assert.True(GameHost.RunUntil(() => GameHost.Screen().Contains(LocalizationDB.Dynamic("스킬이 없는것 같은데..")), 5f), GameHost.Screen());
		Round.GiveUp();
	}
}
