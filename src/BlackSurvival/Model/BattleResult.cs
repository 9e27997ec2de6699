/*
 * Holds one battle's outcome as Json.NET reads it from short JSON keys. It covers placement,
 * kills, and the gains in rank points, gold, bearpoints and experience, with each bonus source in
 * its own field. It also holds the leagues before and after, plus diary and mini-league data.
 * Nothing here adds base and bonus values together.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace BlackSurvival.Model
{
	public class BattleResult
	{
		/// <summary>
		/// Placement under key rnk; showRank is read separately under srk, and nothing here links
		/// the two.
		/// </summary>
		[JsonProperty("rnk")]
		public int rank;

		[JsonProperty("srk")]
		public int showRank;

		/// <summary>
		/// 전장에 참여한 인원
		/// </summary>
		[JsonProperty("pct")]
		public int playerCount;


		/// <summary>
		/// 잡은 플레이어 사람 수
		/// </summary>
		[JsonProperty("pkc")]
		public int playerKillCount;

		/// <summary>
		/// 잡은 몬스터 수
		/// </summary>
		[JsonProperty("mkc")]
		public int monsterKillCount;

		/// <summary>
		/// 획득한 랭크 포인트
		/// </summary>
		[JsonProperty("grp")]
		public int gainedRankPoint;

		/// <summary>
		/// 이벤트로 인하여 추가된 랭크포인트	BonusEventRankPoint
		/// </summary>
		[JsonProperty("bbrp")]
		public int boostBonusRankPoint;

		/// <summary>
		/// 획득한 떡밥
		/// </summary>
		[JsonProperty("ggd")]
		public int gainedGold;

		/// <summary>
		/// 전술 훈련 지역 보너스 떡밥	TacticalTrainingAreaBonusGold
		/// </summary>
		[JsonProperty("bbg")]
		public int boostBonusGold;

		/// <summary>
		/// 리그에 따른 보너스 떡밥	LeagueBonusGold
		/// </summary>
		[JsonProperty("lbg")]
		public int leagueBonusGold;

		/// <summary>
		/// 일기장 보너스 떡밥	DiaryBonusGold
		/// </summary>
		[JsonProperty("nbbg")]
		public int normalBattleBonusGold;


		/// <summary>
		/// 이벤트로 인해 추가된 골드	BonusEventGold
		/// </summary>
		[JsonProperty("beg")]
		public int bonusEventGold;

		/// <summary>
		/// Base bearpoint under bp; the diary, booster and event bonuses arrive in their own
		/// fields.
		/// </summary>
		[JsonProperty("bp")]
		public int bearpoint;
		
		[JsonProperty("dbb")]
		public int diaryBonusBearpoint;
		
		/// <summary>
		/// 베어포인트 전술 훈련부스터
		/// </summary>
		[JsonProperty("bbbp")]
		public int boostBonusBearpoint;

		/// <summary>
		/// 이벤트로 인해 추가된 베어포인트	BonusEventBearpoint
		/// </summary>
		[JsonProperty("bebp")]
		public int bonusEventBearpoint;

		/// <summary>
		/// 배틀 이전 리그
		/// </summary>
		[JsonProperty("blg")]
		public League beforeLeague;

		/// <summary>
		/// 배틀 이후 리그
		/// </summary>
		[JsonProperty("alg")]
		public League afterLeague;

		/// <summary>
		/// 리그 대전기간 확인값.
		/// </summary>
		[JsonProperty("sct")]
		public bool? serverCheckTime;
		
		/// <summary>
		/// 육식 전장 
		/// </summary>
		[JsonProperty("cnt")]
		public int carnivBattleTenCount;
		
		/// <summary>
		/// Cleared diary numbers under cdr, left null when the key is missing.
		/// </summary>
		[JsonProperty("cdr")]
		public List<int> cleardDiaries;

		/// <summary>
		/// 획득한 셀카 양
		/// </summary>
		public int gainedGem;
		
		/// <summary>
		/// 획득하기 전 경험치
		/// </summary>
		[JsonProperty("bfe")]
		public int beforeExp;

		/// <summary>
		/// 획득한 경험치
		/// </summary>
		[JsonProperty("gxp")]
		public int gainedExp;
		
		/// <summary>
		/// 경험치 상한치
		/// </summary>
		[JsonProperty("mxp")]
		public int maxExp;

		/// <summary>
		/// 훈련 부스터로 인해서 획득한 보너스 경험치
		/// </summary>
		[JsonProperty("bxp")]
		public int boostExp;

		/// <summary>
		/// 이벤트로 인해 획득한 보너스 경험치
		/// </summary>
		[JsonProperty("becp")]
		public int bonusEventCharacterExp;
		
		/// <summary>
		/// Researcher experience before the battle; researcherExp below comes under its own key,
		/// re.
		/// </summary>
		[JsonProperty("bre")]
		public int beforeResearcherExp;
		
		[JsonProperty("re")]
		public int researcherExp;

		[JsonProperty("mlp")]
		public int miniLeaguePoint;

		[JsonProperty("mli")]
		public bool isInMiniLeague;

		/// <summary>
		/// Amount under ers; the separate flag enableExpertResearchSupport under eers is not
		/// checked by this class.
		/// </summary>
		[JsonProperty("ers")]
		public int expertResearchSupport;

		[JsonProperty("eers")]
		public bool enableExpertResearchSupport;
		
		/// <summary>
		/// Returns gainedGem as it is. That field has no JsonProperty, so Json.NET maps it from a
		/// key named gainedGem.
		/// </summary>
		public int GetScenarioGem()
		{
			return this.gainedGem;
		}
	}

}
