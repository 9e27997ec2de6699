/*
 * Keeps the client's per-area map state as MiniMapData entries keyed by an int area type, along
 * with a restriction countdown in seconds and a radar flag. SetFieldInfo creates or updates an
 * entry. Each Clear method resets one effect flag across every area. The query methods hand off to
 * the stored MiniMapData. The countdown starts at 180 and returns to 180 whenever ClearFieldInfo
 * empties the map.
 */
namespace BlackSurvival.Model
{
	using Newtonsoft.Json;
	using System.Collections.Generic;
	using System.Linq;
	
	public class FieldInfomation
	{
		/// <summary>
		/// Maps an area type to its map state. Entries are added only by SetFieldInfo and removed
		/// only all at once by ClearFieldInfo.
		/// </summary>
		private Dictionary<int, MiniMapData> fieldInfomations;
		/// <summary>
		/// Seconds left on the restriction timer. The constructor and ClearFieldInfo reset it to
		/// 180, and SetFieldRestrictRemainSec sets it.
		/// </summary>
		private int remainSecond;

		public FieldInfomation()
		{
			this.fieldInfomations = new Dictionary<int, MiniMapData>();
			this.remainSecond = 180;
		}
		
		private bool useRader = false;

		public Dictionary<int, MiniMapData> fieldInfos
		{
			get { return this.fieldInfomations; }
		}

		public int remainSec
		{
			get { return this.remainSecond; }
		}

		public bool isRader
		{
			get { return this.useRader; }
		}

		public void UseRader(bool isenabled)
		{
			this.useRader = isenabled;
		}

		/// <summary>
		/// An existing entry is updated in place, so references from GetFieldData stay valid and
		/// its robot, corpse and zone flags are kept. Only a missing area gets a new MiniMapData.
		/// The defaults set status to Normal and the count to 0. With Ban or PreBan, a count of 0
		/// makes the area read as permanent.
		/// </summary>
		public void SetFieldInfo(int type, FieldStatus status = FieldStatus.Normal, int restrictionRemainCount = 0)
		{
			if (this.fieldInfomations.ContainsKey(type))
			{
				this.fieldInfomations[type].status = status;
				this.fieldInfomations[type].SetRestrictionRemianCount(restrictionRemainCount);
			}
			else
			{
				MiniMapData fd = new MiniMapData(status, restrictionRemainCount);
				this.fieldInfomations.Add(type, fd);
			}
		}

		public void ClearFieldInfo()
		{
			this.fieldInfomations.Clear();
			this.remainSecond = 180;
		}

		/// <summary>
		/// Keys are re-read by index on each pass. Only the stored MiniMapData objects change,
		/// never the keys, so the index stays in range for the whole loop.
		/// </summary>
		public void ClearRobot()
		{
			for(int i = 0; i < this.fieldInfomations.Count; i++)
			{
				int field = this.fieldInfomations.Keys.ToList()[i];
				if(this.fieldInfomations[field].installedRobot == true)
				{
					this.fieldInfomations[field].installedRobot = false;
				}
			}
		}

		public void ClearTimeTail()
		{
			for(int i = 0; i < this.fieldInfomations.Count; i++)
			{
				int field = this.fieldInfomations.Keys.ToList()[i];
				if(this.fieldInfomations[field].trailStatus != TimeTrailStatus.NONE)
				{
					this.fieldInfomations[field].trailStatus = TimeTrailStatus.NONE;
				}
			}
		}
		
		public void ClearPeaceZone()
		{
			for (int i = 0; i < this.fieldInfomations.Count; i++)
			{
				int field = this.fieldInfomations.Keys.ToList()[i];
				if (this.fieldInfomations[field].peaceZone == true)
				{
					this.fieldInfomations[field].peaceZone = false;
				}
			}
		}

		public void ClearNoItemSearchZone()
		{
			for (int i = 0; i < this.fieldInfomations.Count; i++)
			{
				int field = this.fieldInfomations.Keys.ToList()[i];
				if (this.fieldInfomations[field].noItemSearchZone == true)
				{
					this.fieldInfomations[field].noItemSearchZone = false;
				}
			}
		}

		public void ClearBurnZone()
		{
			for (int i = 0; i < this.fieldInfomations.Count; i++)
			{
				int field = this.fieldInfomations.Keys.ToList()[i];
				if (this.fieldInfomations[field].burnZone == true)
				{
					this.fieldInfomations[field].burnZone = false;
				}
			}
		}

		/// <summary>
		/// Counts the areas whose installedRobot is set. An empty map gives 0.
		/// </summary>
		public int GetRobotCount()
		{
			int rc = 0;
			for(int i = 0; i < this.fieldInfomations.Count; i++)
			{
				int field = this.fieldInfomations.Keys.ToList()[i];
				if(this.fieldInfomations[field].installedRobot == true)
				{
					rc++;
				}
			}
			return rc;
		}

		/// <summary>
		/// Returns the live entry rather than a copy, so the caller's changes show in this map.
		/// Gives null for an area that was never set.
		/// </summary>
		public MiniMapData GetFieldData(int fieldType)
		{
			if (this.fieldInfomations.ContainsKey(fieldType) == true)
			{
				return this.fieldInfomations[fieldType];
			}
			return null;
		}
		public void SetFieldRestrictRemainSec(int sec = 180)
		{
			this.remainSecond = sec;
		}

		/// <summary>
		/// Indexes the map directly, so an area that was never set throws KeyNotFoundException
		/// instead of returning false, unlike IsForeverRestriction below.
		/// </summary>
		public bool UsePrivateSkill(int field)
		{
			if (this.fieldInfomations[field].UsePrivateSkill() == true)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// For an unknown area this logs an error and answers false, so a missing area reads the
		/// same as one without a permanent restriction.
		/// </summary>
		public bool IsForeverRestriction(int field)
		{
			if (this.fieldInfomations.ContainsKey(field))
			{
				return this.fieldInfomations[field].IsForeverRestriction();
			}
			ArchLogger.Error("[FieldInfomation.IsForeverRestricton] field does not exist.");
			return false;
		}

		public bool IsReservedForeverRestriction(int field)
		{
			if (this.fieldInfomations.ContainsKey(field))
			{
				return this.fieldInfomations[field].IsReservedForeverRestriction();
			}
			ArchLogger.Error("[FieldInfomation.IsReservedForeverRestriction] field does not exist.");
			return false;
		}
	}
}
