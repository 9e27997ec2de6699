using System;
using System.Linq;
using BlackSurvival;
using BlackSurvival.Model;
using UnityEngine;
using Xunit;

public class RoundSkillTests
{
	const string Basic = "UIRoot/Ingame_Basic";
	const string Emoji = "UIRoot/Ingame_Emoji";
	const string AliveList = "UIRoot/Ingame_AliveList";
	const string CharInfo = "UIRoot/Ingame_CharInfo";

	static int Count(string text, string part)
	{
		int n = 0;
		for (int i = text.IndexOf(part, StringComparison.Ordinal); i >= 0; i = text.IndexOf(part, i + part.Length, StringComparison.Ordinal))
		{
			n++;
		}
		return n;
	}

	// The emoji button sends the come-on emoji with the player's area; a third within five seconds is refused; a swear word comes back starred.
	[Fact]
	public void EmojiAndSwearFilteredChatReachTheChatLog()
	{
		Round.Enter(PlayMode.AI);
		string me = Ingame.inst.player.GetMyNickname();
		string area = GameDB.fieldType.Find(Ingame.inst.player.currentFieldType).Name;
		GameHost.Send(Basic, "OnClickChat");
		GameHost.Send("UIRoot/ChattingManager", "SendChatMessage", "you shit head");
		Assert.True(GameHost.RunUntil(() => GameHost.Screen().Contains(me + " : you **** head"), 5f), GameHost.Screen());
		Assert.DoesNotContain("shit", GameHost.Screen());

		GameHost.Send(Emoji, "OpenSelectEmoji");
		Assert.True(Ingame_Emoji.inst.IsOpen);
		GameHost.Tap(Emoji + "/selectEmojiPanel/Ingame_Chat_Icon_Comeon");
		GameHost.Tap(Emoji + "/selectEmojiPanel/Ingame_Chat_Icon_Comeon");
		Assert.True(GameHost.RunUntil(() => Count(GameHost.Screen(), me + " : " + area + " ") >= 2, 5f), GameHost.Screen());
		GameHost.Tap(Emoji + "/selectEmojiPanel/Ingame_Chat_Icon_Comeon");
		Assert.True(GameHost.RunUntil(() => GameHost.Screen().Contains(LocalizationDB.Dynamic("메시지 숫자를 초과했습니다. 잠시 후에 시도해주세요.")), 5f), GameHost.Screen());
	}

	// The rival list shows the AI entrants; the mute button mutes one and a second press lifts it; the character sheet shows the mastery of the weapon in hand.
	[Fact]
	public void RivalListMutesAndUnmutesAndTheCharacterSheetShowsMastery()
	{
		Round.Enter(PlayMode.AI);
		GameHost.Send(Basic, "OnClickAliveList");
		Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_AliveList>.inst.IsOpened(), 5f), GameHost.Screen());
		AliveListItem first = EngineHost.FindByPath(AliveList + "/ListScroll/Grid/UserListInfo_01").GetComponent<AliveListItem>();
		string rival = first.GetNickName();
		Assert.StartsWith("AI-", rival);
		string mute = AliveList + "/ListScroll/Grid/UserListInfo_01/Mute_Icon/Mute_Button";
		GameHost.Send(AliveList, "OnclickMute", mute);
		Assert.True(GameHost.RunUntil(() => Ingame.inst.game.IsEnemyMute(rival), 5f), GameHost.Screen());
		GameHost.Send(AliveList, "OnclickMute", mute);
		Assert.True(GameHost.RunUntil(() => !Ingame.inst.game.IsEnemyMute(rival), 5f), GameHost.Screen());
		Ingame_Panel<Ingame_AliveList>.inst.close();
		GameHost.RunFor(0.5f);

		GameHost.Send(Basic, "OnClickMyInfo");
		Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_CharInfo>.inst.IsOpened(), 5f), GameHost.Screen());
		WeaponType weapon = Ingame.inst.player.GetEquipFamiliarity();
		VeteranGrade grade = (VeteranGrade)Ingame.inst.player.fieldCharacter.GetVeteranGradeByWeaponType(weapon);
		Assert.Equal(weapon.GetName(), EngineHost.FindByPath(CharInfo + "/Info/SkillInfo/Obj_Familiarity/Label_Veteran").GetComponent<UILabel>().text);
		Assert.Equal(grade.GetMainRankSprName(), EngineHost.FindByPath(CharInfo + "/Info/SkillInfo/Obj_MasteryRank/Spr_CurrentRank/Obj_RankMark").GetComponent<MasteryUI>().mainRank.spriteName);
		Assert.Equal(((VeteranGrade)(grade + 1)).GetMainRankSprName(), EngineHost.FindByPath(CharInfo + "/Info/SkillInfo/Obj_MasteryRank/Spr_NextRank/Obj_RankMark").GetComponent<MasteryUI>().mainRank.spriteName);
	}

	// The field skill finds the monsters on the map and then cools down: a second use before the cooldown is refused.
	[Fact]
	public void FieldSkillShowsTheMonstersOnTheMapAndThenCoolsDown()
	{
		Round.GiveUp();
		Round.Enter(PlayMode.AI);
		CharacterSkillContext skill = Ingame.inst.player.characterSkillContextList.Find(c => c.GetActivateType() == SkillActivateType.Field);
		Assert.NotNull(skill);
		// An entrant may come upon the player first: the skill waits for the fight's end.
		for (int i = 0; i < 5 && skill.status != CharacterSkillContext.Status.Cooldown; i++)
		{
			Round.Settle();
			GameHost.RunUntil(() => skill.status == CharacterSkillContext.Status.Enable, 5f);
			GameHost.Send(Basic, "OnUseFieldSkill");
			GameHost.RunUntil(() => skill.status == CharacterSkillContext.Status.Cooldown, 5f);
		}
		Assert.Equal(CharacterSkillContext.Status.Cooldown, skill.status);
		GameHost.Send(Basic, "OnClickMoveBtn");
		Assert.True(GameHost.RunUntil(() => Ingame.inst.game.fieldInfo.fieldInfos.Values.Sum(f => f.mob) > 0, 5f), GameHost.Screen());
		Ingame_Panel<Ingame_MiniMap>.inst.close();
		GameHost.RunFor(0.5f);
		Round.Settle();
		GameHost.Send(Basic, "OnClickChat");
		GameHost.Send(Basic, "OnUseFieldSkill");
		Assert.True(GameHost.RunUntil(() => GameHost.Screen().Contains(LocalizationDB.Dynamic("아직 쓸수 없어.")), 5f), GameHost.Screen());
		Assert.Equal(CharacterSkillContext.Status.Cooldown, skill.status);
	}

	// In a fight with a rival the combat skill's cast targets the rival; the fight names the skill, which cools down and keeps that rival as its last target.
	[Fact]
	public void CombatSkillCastAtARivalNamesTheSkillAndCoolsDown()
	{
		Round.GiveUp();
		Round.Enter(PlayMode.AI, "OnClickDumpItem");
		CharacterSkillContext skill = Ingame.inst.player.characterSkillContextList.Find(c => c.GetActivateType() == SkillActivateType.Combat);
		MoveTo(1);
		Round.MeetHeldEntrant(ais => ais[0].Field = 1);
		Assert.Equal(CharacterSkillContext.Status.Enable, skill.status);
		GameHost.Send(Basic, "OnUseCombatSkill");
		GameHost.RunUntil(() => skill.status == CharacterSkillContext.Status.Cooldown, 10f);
		Assert.Equal(CharacterSkillContext.Status.Cooldown, skill.status);
		Assert.StartsWith("AI-", skill.lastTarget);
		Assert.Equal("[b]" + skill.skillData.GetName() + "[/b]", EngineHost.FindByPath(Basic + "/SkillEffect/SkillEffect/border/Label").GetComponent<UILabel>().text);
	}

	internal const int NetworkPc = 53009;

	static void UseNetworkPc()
	{
		// An entrant may come upon the player first: the inventory answers after the fight, and the rest after it gives back the stamina that the hack needs.
		for (int i = 0; i < 3 && !Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened(); i++)
		{
			Round.Settle("OnClickDumpItem");
			Round.RestIfTired(31f);
			int slot = Ingame_Panel<Ingame_Basic>.inst.GetSelectItemNumber(NetworkPc);
			GameHost.Send(Basic, "OnClickHaveItem", Basic + "/Inventory/InvenScroll/Inven_" + (slot + 1).ToString("00"));
			GameHost.RunUntil(() => Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened(), 5f);
		}
		Assert.True(Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened(), GameHost.Screen());
		GameHost.Send("UIRoot/Ingame_ItemPopup", "OnClickUseItem");
	}

	// The first restricted area brought forward, the entrant held still: the network PC found elsewhere hacks it open (the player then walks in); a second hack within the cool time is refused.
	[Fact]
	public void NetworkPcHackReopensTheRestrictedAreasAndASecondIsRefusedInItsCoolTime()
	{
		int restricted = 2;
		Round.GiveUp();
		Round.Enter(PlayMode.HIDDEN);
		Round.OnServer(room =>
		{
			Array.ForEach(Round.HoldEntrants(room), p => p.Field = 1);
			room.WillRestrict = new System.Collections.Generic.List<int> { restricted };
			room.NextRestrictMicros = 0;
		});
		Assert.True(GameHost.RunUntil(() => Ingame.inst.game.GetRestrictedFieldTypes().Contains(restricted), 10f), GameHost.Screen());
		// The next area, with no reopening left, is announced as permanent to the player who walks in.
		MoveTo(Ingame.inst.game.GetWarningFieldTypes()[0]);
		Assert.True(GameHost.RunUntil(() => GameHost.Screen().Contains(LocalizationDB.Dynamic("곧 영구 금지구역이 됩니다.")) && !Ingame_Socket.Instance.GetMovingMap(), 10f), GameHost.Screen());
		foreach (int field in new[] { 6, Laboratory })
		{
			if (!Ingame.inst.player.inventory.HaveItem(NetworkPc))
			{
				Round.RestIfTired();
				MoveTo(field);
				SearchUntil(() => Ingame.inst.player.inventory.HaveItem(NetworkPc));
			}
		}
		Assert.True(Ingame.inst.player.inventory.HaveItem(NetworkPc), GameHost.Screen());
		UseNetworkPc();
		Assert.True(GameHost.RunUntil(() => GameHost.Screen().Contains(LocalizationDB.Dynamic("useitem/hacking_success")), 30f), GameHost.Screen());
		Assert.Empty(Ingame.inst.game.GetRestrictedFieldTypes());
		MoveTo(restricted);
		UseNetworkPc();
		Assert.True(GameHost.RunUntil(() => GameHost.Screen().Contains(LocalizationDB.Dynamic("useitem/hacking_coolTime").Split('{')[0]), 10f), GameHost.Screen());
		Round.GiveUp();
	}

	internal const int Laboratory = 8;
	internal const int SystemKey = 53004;

	internal static void MoveTo(int field)
	{
		if (Ingame.inst.player.currentFieldType == field)
		{
			return;
		}
		Round.Settle();
		GameHost.Send(Basic, "OnClickMoveBtn");
		Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_MiniMap>.inst.IsOpened(), 5f), GameHost.Screen());
		GameHost.Send("UIRoot/Ingame_MiniMap", "OnClickPlace", "UIRoot/Ingame_MiniMap/Map/" + field);
		Assert.True(GameHost.RunUntil(() => Ingame.inst.player.currentFieldType == field, 15f), GameHost.Screen());
	}

	static bool SearchUntil(Func<bool> done)
	{
		for (int i = 0; i < 15 && !done() && GlobalData.ModeStatus == GameMode.PLAYING; i++)
		{
			Round.Settle();
			GameHost.RunUntil(() => Ingame.inst.player.ability.stamina >= 10, 10f);
			GameHost.Send(Basic, "OnClickSearch");
			GameHost.RunUntil(() => done() || Ingame.inst.game.gameStatus == GameContext.IngameStatus.Battle || Ingame_Panel<Ingame_ItemPopup>.inst.IsOpened() || MonoBehaviourInstance<SearchManager>.inst.GetSequence() == SearchManager.SequenceSearch.None, 15f);
		}
		return done();
	}

	// The system key lies in the archery range; a search in the laboratory with it turns up the control system, and the key's passcode wins the round.
	static void HackTheLaboratory()
	{
		MoveTo(1);
		Assert.True(SearchUntil(() => Ingame.inst.player.inventory.HaveItem(SystemKey)), GameHost.Screen());
		MoveTo(Laboratory);
		Assert.True(SearchUntil(() => Ingame_Panel<Ingame_Choices>.inst.IsOpened()), GameHost.Screen());
		Assert.Contains(LocalizationDB.Dynamic("시스템 해제 코드 사용"), GameHost.Screen());
		GameHost.Send("UIRoot/Ingame_Choices", "SelectQuestion", "UIRoot/Ingame_Choices/Select_01");
		Assert.Equal(GameMode.PASSCODE, GlobalData.ModeStatus);
		Assert.True(GameHost.RunUntil(() => Ingame.inst.game.allEnemyInfomation.enemyInfos.Values.All(e => e.Dead), 10f), GameHost.Screen());
		Assert.Equal(GameMode.PASSCODE, GlobalData.ModeStatus);
		Assert.True(GameHost.RunUntil(() => EngineHost.FindByPath("UIRoot/GameWinEffect") != null && EngineHost.FindByPath("UIRoot/GameWinEffect").activeInHierarchy, 10f), GameHost.Screen());
	}

	[Fact]
	public void LaboratoryPasscodeFromTheSystemKeyEndsTheRoundWithTheHackerWinning()
	{
		Round.Enter(PlayMode.HIDDEN);
		HackTheLaboratory();
		Assert.True(GameHost.RunUntil(() => Ingame_Panel<Ingame_Result>.inst.IsOpened() || EngineHost.FindByPath("UIRoot/GameWinEffect").activeInHierarchy, 10f), GameHost.Screen());
	}
}
