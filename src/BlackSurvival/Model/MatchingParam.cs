/*
 * Immutable matchmaking request sent to the server, holding the user, rank point, mode, difficulty
 * and seat key under short JSON names; the play mode is stored as its integer value.
 */
using UnityEngine;
using BlackSurvival.Model;
using Newtonsoft.Json;

namespace BlackSurvival.Model
{
	public class MatchingParam
	{
		[JsonProperty("un")]
		public readonly long userNum;

		[JsonProperty("rp")]
		public readonly int rankPoint;

		[JsonProperty("bm")]
		public readonly int battleMode;

		[JsonProperty("df")]
		public readonly int difficulty;

		[JsonProperty("bk")]
		public readonly string battleSeatKey;

		public MatchingParam(long userNum, int rankPoint, PlayMode battleMode, int difficulty, string battleSeatKey)
		{
			this.userNum = userNum;
			this.rankPoint = rankPoint;
			this.battleMode = (int)battleMode;

			ArchLogger.Debug("battleMode: {0}", this.battleMode);
			
			this.difficulty = difficulty;
			this.battleSeatKey = battleSeatKey;
		}
	}
}
