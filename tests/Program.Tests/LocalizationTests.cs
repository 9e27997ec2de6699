/*
 * Checks the localization table the way the program reads it: Init loads it, SetLanguage picks the
 * column, Dynamic looks a key up and StringFormat fills a looked-up format with arguments. Each
 * test calls Init and SetLanguage first because the table and the chosen language are shared
 * static state. A test therefore can't rely on what an earlier test left behind.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using BlackSurvival.Model;
using UnityEngine;
using Xunit;

public class LocalizationTests
{
	[Fact]
	public void LookupFollowsTheLanguageAndFallsBackToTheKey()
	{
		LocalizationDB.Init();
		LocalizationDB.SetLanguage(SupportLanguage.English);
		// A key with an English entry comes back translated, while a key missing from the table
		// comes back unchanged as its own text.
		Assert.Equal("DMM session expired", LocalizationDB.Dynamic("DMM 세션 만료"));
		Assert.Equal("no such key", LocalizationDB.Dynamic("no such key"));

		// Merge reads CSV text with a KEY, Korean, English, Japanese header. The row replaces the
		// English cell of an existing key and leaves the other two cells empty.
		LocalizationDB.Merge("KEY,Korean,English,Japanese\nDMM 세션 만료,,Session over,\n");
		Assert.Equal("Session over", LocalizationDB.Dynamic("DMM 세션 만료"));
		LocalizationDB.SetLanguage(SupportLanguage.Korean);
		// In Korean the lookup gives the key itself, even though the merged row's Korean cell is
		// empty.
		Assert.Equal("DMM 세션 만료", LocalizationDB.Dynamic("DMM 세션 만료"));
		// Puts the shared language back to English so the merged state doesn't leave a later test
		// in Korean.
		LocalizationDB.SetLanguage(SupportLanguage.English);
	}

	[Fact]
	public void TheCodesValidityKeepsItsMinutesAndSeconds()
	{
		LocalizationDB.Init();
		LocalizationDB.SetLanguage(SupportLanguage.English);
		// Each StringFormat looks its key up and fills {0}. With 4 and 5 the two parts joined by a
		// space become the argument of the outer format, which must read exactly "Code valid for:
		// 4m 5s".
		string remain = LocalizationDB.StringFormat("몇분남음", 4) + " " + LocalizationDB.StringFormat("몇초남음", 5);
		Assert.Equal("Code valid for: 4m 5s", LocalizationDB.StringFormat("코드 유효시간: {0}", remain));
	}

	// What the round's result, the round, its rooms and observer, and the league records look up shows in English, with each number the code fills in.
	[Fact]
	public void ResultRoundObserverAndRecordTextsAreEnglish()
	{
		LocalizationDB.Init();
		LocalizationDB.SetLanguage(SupportLanguage.English);
		string[] keys =
		{
			"금화수당", "기본", "달성 목표", "시나리오", "클리어",
			"게임을 종료하시겠습니까?", "아이템을 발견했다", "곧 금지구역이 됩니다.", "곧 영구 금지구역이 됩니다.", "통로가 개방되었습니다.", "actionlog/skill_field", "{0}(을)를 [FCF967]공격![-]", "{0}의 [FF4500]공격![-]", "주먹", "{0}회차 금지구역이 지정되었다.", "새로운 금지구역", "[C9C9C9]남아 있는 생존자는 [FFFFFF]{0}명[-]입니다.[-]", "[C9C9C9]남아 있는 실험체는 [FFFFFF]{0}명[-]입니다.[-]", "금지구역이 이제 재개방 되지 않습니다.", "금지구역 사이렌이 울린다", "플레이 가능한 방이 없어", "Concept/Item_Name/121001",
			"방장이 강퇴했거나 방장이 방에서 나갔습니다.", "관전자인사말", "이 실험은 실패야...",
			"싱글", "{0}분 {1}초 생존", "최종 {0}위", "{0}인 참여", "플레이어 킬: {0}", "야생동물 킬: {0}", "플레이어에게 가한 데미지: {0}", "야생동물에게 가한 데미지: {0}", "레벨", "공격", "방어", "초식 리그", "우승 {0}회({1:F0}%)", "Lobby_RUI/Record_Total/Deny",
		};
		// Besides the listed keys, checks one "ItemType/Name/" key for every ItemType enum name,
		// plus "monster_watchword/1" to "/3".
		foreach (string key in keys.Concat(Enum.GetNames(typeof(ItemType)).Select(t => "ItemType/Name/" + t)).Concat(new[] { 1, 2, 3 }.Select(n => "monster_watchword/" + n)))
		{
			string text = LocalizationDB.Dynamic(key);
			// The text must differ from the key, so a real entry exists, and must hold no Hangul
			// syllable (U+AC00 to U+D7A3). The key and its text go into the failure message.
			Assert.True(text != key && !Regex.IsMatch(text, "[\uAC00-\uD7A3]"), key + " -> " + text);
			// Each placeholder in the key, such as {0} or {1:F0}, must appear verbatim in the
			// translation, so the numbers the code fills in still show.
			Assert.All(Regex.Matches(key, @"\{\d[^}]*\}").Select(m => m.Value), p => Assert.Contains(p, text));
		}
	}
}
