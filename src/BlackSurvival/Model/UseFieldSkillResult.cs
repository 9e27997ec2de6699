/*
 * The combined result of using a field skill, holding whichever outputs that skill returns
 * alongside its updated SkillStatus.
 */
using System.Collections.Generic;

namespace BlackSurvival.Model
{
	public class UseFieldSkillResult : ActionResult
	{
		public bool openMap;

		public bool trapExists;

		public bool fieldSkillResult;

		public SkillStatus skillStatus;

		/// <summary>
		/// The nullable fields stay null when no value is set, which keeps an absent value distinct
		/// from zero.
		/// </summary>
		public float? releaseDamage;

		public float releaseResultDamage;

		public List<EnemyInfomation> enemyInformations;

		public int? enemyCount;

		public List<int> hideAndSeekPlaces;

		public List<int> trapList;

		public Dictionary<int, int> superEyeResult;

		public Dictionary<long, int> eyeOfAzraelResult;

		public Dictionary<int, int> charLocation;

		public Dictionary<int, int> monsterLocation;

		public int? lastMoveLocation;
	}
}
