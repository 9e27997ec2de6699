/*
 * Map-wide snapshot that groups per-area state: public locations, character counts, installed
 * robots, corpses, monsters, enemy information and time-trail status, mostly as dictionaries keyed
 * by integer ids.
 */
using System.Collections.Generic;

namespace BlackSurvival.Model
{
	public class EverythingLocationResult
	{
		public List<FieldTypeStatus> publicLocation;

		public Dictionary<int, int> fieldTypeAndCharacterCount;

		public Dictionary<int, InstalledRobot> installedRobots;

		public Dictionary<long, int> corpseLocation;

		public Dictionary<int, int> monsterLocation;

		public List<EnemyInfomation> enemyInformations;

		public Dictionary<int, TimeTrailStatus> fieldTypeAndTimeTrailStatus;
	}
}
