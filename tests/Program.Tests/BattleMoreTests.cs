/*
 * Plays further in-round and waiting-room scenarios through the scene UI, sending button methods
 * and taps by object path and waiting with GameHost.RunUntil, with the screen dump as the failure
 * message. Each round test ends in a finally that calls Round.GiveUp, so a failed test does not
 * leave a round running for the next one; the start-weapon tests also give up before entering. The
 * two waiting-room tests share EnterWaitingRoom, which reuses a room that is still waiting from an
 * earlier test.
 */
using System;
using System.Linq;
using BlackSurvival;
using BlackSurvival.Model;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BattleMoreTests
{
	/// <summary>
	/// Scene paths: lobby objects sit under the lobby initializer's root, and in-round panels sit
	/// under UIRoot.
	/// </summary>
	const string Root = "Lobby_Initializer/root/";
	const string Ready = Root + "BigPopupPanel/MatchingReadyView";
	const string WaitingRoom = Root + "Panel_WaitingRoom";
	const string Basic = "UIRoot/Ingame_Basic";

	[Fact]
	public void StanceChangeIsTakenByTheServer()
	{
		try
		{
			Round.Enter(PlayMode.AI);
			// A fresh AI round is expected to begin in NORMAL, so next is HIDE; ATTACK would be
			// chosen only if the stance were already HIDE.
			Assert.Equal(CharacterStance.NORMAL, Ingame.inst.player.fieldCharacter.characterStance);
			CharacterStance next = Ingame.inst.player.fieldCharacter.characterStance == CharacterStance.HIDE ? CharacterStance.ATTACK : CharacterStance.HIDE;
			GameHost.Send(Basic, "OnClickChangeStanceBtn");
			Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_Stance>.inst.IsOpened(), 5f), GameHost.Screen());
			// The stance button is named after the enum value, e.g. Stance_HIDE.
			GameHost.Tap("UIRoot/Ingame_Stance/Stance_" + next);
			// The stance is checked only after the server has taken the change, hence the longer
			// wait.
			Assert.True(GameHost.RunUntil(() => Ingame.inst.player.fieldCharacter.characterStance == next, 10f), GameHost.Screen());
		}
		finally
		{
			Round.GiveUp();
		}
	}

	[Fact]
	public void InRoundChatReachesTheChatLog()
	{
		try
		{
			Round.Enter(PlayMode.AI);
			GameHost.Send(Basic, "OnClickChat");
			Assert.True(GameHost.RunUntil(() => Ingame_Panel<ChattingManager>.inst.IsOpened(), 5f), GameHost.Screen());
			GameHost.Type("UIRoot/ChattingManager/Label_Input", "hello there");
			GameHost.RunFor(3f);
			// Chat lines show as the name, a spaced colon, then the text, so the sent text with
			// that prefix is looked for in the dumped screen.
			Assert.Contains(" : hello there", GameHost.Screen());
		}
		finally
		{
			Round.GiveUp();
		}
	}

	const int Knife = 13000;

	// On the start field the tooltip opens the start weapons.
	static void OpenStartWeapons()
	{
		// The result is ignored: this only lets a panel that is still open or fading from an
		// earlier pick close before the tooltip is tapped again.
		GameHost.RunUntil(() => !Ingame_Panel<PanelStartWeapon>.inst.IsOpened() && !Ingame_Panel<PanelStartWeapon>.inst.IsFading(), 5f);
		GameHost.Tap("UIRoot/PanelTooltip/button");
		Assert.True(GameHost.RunUntil(() => Ingame_Panel<PanelStartWeapon>.inst.IsOpened(), 5f), GameHost.Screen());
	}

	static void TapStartWeapon(int itemCode)
	{
		// Finds the panel's weapon view with the given item code and taps it by its object name;
		// if the panel lists no such code, Find returns null and reading .name throws.
		GameHost.Tap("UIRoot/PanelStartWeapon/" + Ingame_Panel<PanelStartWeapon>.inst.weaponItemViews.Find(v => v.GetItemCode() == itemCode).name);
	}

	[Fact]
	public void StartWeaponsAreNamedAndOneIsGivenIntoTheInventory()
	{
		try
		{
			Round.GiveUp();
			Round.Enter(PlayMode.HIDDEN);
			OpenStartWeapons();
			// Every weapon view must show a nonempty name.
			Assert.DoesNotContain(Ingame_Panel<PanelStartWeapon>.inst.weaponItemViews, v => string.IsNullOrEmpty(v.transform.Find("Label_Name").GetComponent<UILabel>().text));
			TapStartWeapon(Knife);
			Assert.True(GameHost.RunUntil(() => Ingame.inst.player.inventory.HaveItem(Knife), 10f), GameHost.Screen());
			// A second pick after one has been given is refused with the localized message for
			// that key, and item 12000 never enters the inventory.
			OpenStartWeapons();
			TapStartWeapon(12000);
			Assert.True(GameHost.RunUntil(() => GameHost.Screen().Contains(LocalizationDB.Dynamic("이미 시작 아이템을 지급 받았어")), 10f), GameHost.Screen());
			Assert.False(Ingame.inst.player.inventory.HaveItem(12000));
		}
		finally
		{
			Round.GiveUp();
		}
	}

	// Of two AI entrants held still, the one weakened on the player's field is met by a search and killed with the start knife, and its death names the knife; the other then dies in a new restricted area, and the win that closes the corpse shows no error.
	[Fact]
	public void AKnifeKillIsNamedAndTheWinAfterItShowsNoError()
	{
		try
		{
			Round.GiveUp();
			LobbyTests.EnterLobby();
			Round.StartFromLobby(PlayMode.HIDDEN, 2);
			OpenStartWeapons();
			TapStartWeapon(Knife);
			Assert.True(GameHost.RunUntil(() => Ingame.inst.player.inventory.HaveItem(Knife), 10f), GameHost.Screen());
			// Opens the carried knife's popup and uses it, which equips it.
			RoundItemTests.OpenCarried(Knife);
			GameHost.Send("UIRoot/Ingame_ItemPopup", "OnClickUseItem");
			Assert.True(GameHost.RunUntil(() => Ingame.inst.player.equipments.IsEquip(Knife), 10f), GameHost.Screen());
			// The player moves to field 1, where the first held entrant is then placed.
			RoundSkillTests.MoveTo(1);
			Round.MeetHeldEntrant(ais =>
			{
				// The first entrant is put on the player's field with 1 HP, so one attack kills
				// it; the second is kept on field 2.
				ais[0].Field = 1;
				ais[0].Hp = 1;
				ais[1].Field = 2;
			});
			GameHost.Send(Basic, "OnClickAttack1");
			Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_Corpse>.inst.IsOpened(), 10f), GameHost.Screen());
			// The kill line in the action log names the knife by its item name, in the form " with
			// <name>.".
			Assert.Contains(" with " + GameDB.item.GetItemName(Knife) + ".", string.Join("\n", EngineHost.FindByPath(Basic + "/ActionLog/ActionLog").GetComponentsInChildren<UILabel>(true).Select(l => l.text)));
			Round.OnServer(room =>
			{
				// Field 2 holds the second entrant; restricting it with the next restriction time
				// set to zero ends that entrant and brings the win effect.
				room.WillRestrict = new System.Collections.Generic.List<int> { 2 };
				room.NextRestrictMicros = 0;
			});
			Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath("UIRoot/GameWinEffect") != null && EngineHost.FindByPath("UIRoot/GameWinEffect").activeInHierarchy, 10f), GameHost.Screen());
			GameHost.RunFor(3f);
			// After the win effect, no popup may be open three seconds later.
			Assert.False(PopUpControl.inst.IsOpen(), GameHost.Screen());
		}
		finally
		{
			Round.GiveUp();
		}
	}

	// From the Title into a single room of one's own, waiting for the start.
	static void EnterWaitingRoom()
	{
		// Reuses a room that is still waiting in the lobby with a live round socket; otherwise it
		// rebuilds one from the Title through Practice and Single.
		if (GameHost.ActiveScene == "Lobby" && Lobby_Panel<LobbyWaitingRoom>.inst != null && Lobby_Panel<LobbyWaitingRoom>.inst.Status == Wait_Room_Status.WAIT && Ingame_Socket.Instance != null)
		{
			return;
		}
		Round.GiveUp();
		LobbyTests.EnterLobby();
		GameHost.Tap(LobbyTests.Home + "/Contents/Main_Content/Modes/Practice");
		Assert.True(GameHost.RunUntil(() => !EngineHost.FindByPath(LobbyTests.Home).activeInHierarchy && EngineHost.FindByPath(Root + "Training_Panel").activeInHierarchy, 10f), GameHost.Screen());
		GameHost.Send(Root + "Training_Panel", "OnClick", "Mode_Single");
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath(Ready) != null && EngineHost.FindByPath(Ready).activeInHierarchy && Lobby.inst.lobby.SupplyIdList != null, 10f), GameHost.Screen());
		GameHost.Send(Ready, "OnclickCreateRoom");
		Assert.True(GameHost.RunUntil(() => Lobby_Panel<LobbyWaitingRoom>.inst.Status == Wait_Room_Status.WAIT && !string.IsNullOrEmpty(GlobalData.secretRoomKey), 10f), GameHost.Screen());
	}

	[Fact]
	public void WaitingRoomChatComesBackUnderTheSendersName()
	{
		// The line must come back prefixed with the sender's own nickname, and the input box must
		// be emptied after the submit.
		EnterWaitingRoom();
		GameHost.Send(WaitingRoom, "OnClickChatButton");
		GameHost.Type(Root + "Panel_Chat/Widget/Spr_InputBox/Label_Input", "hello room");
		GameHost.RunFor(2f);
		Assert.Contains(Lobby.inst.user.PlayUser.nickname + " : hello room", GameHost.Screen());
		Assert.Equal("", EngineHost.FindByPath(Root + "Panel_Chat/Widget/Spr_InputBox/Label_Input").GetComponent<UIInput>().value);
	}

	[Fact]
	public void LeavingTheWaitingRoomEndsTheWait()
	{
		EnterWaitingRoom();
		GameHost.Send(WaitingRoom, "OnClickLeftRoom");
		// Status leaves WAIT, so the next EnterWaitingRoom builds a new room.
		Assert.True(GameHost.RunUntil(() => Lobby_Panel<LobbyWaitingRoom>.inst.Status != Wait_Room_Status.WAIT, 10f), GameHost.Screen());
	}
}
