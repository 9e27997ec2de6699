/*
 * A skill's state as sent by the server, with remaining duration and cooldown shortened by half
 * the in-game socket latency before they are read.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace BlackSurvival.Model
{
	public class SkillStatus
	{
		[JsonProperty("ski")]
		public readonly int skillId;

		[JsonProperty("isa")]
		public readonly bool isActivated;

		[JsonProperty("stc")]
		public readonly int stackCount;

		[JsonProperty("stm")]
		public readonly int maxStack;

		[JsonProperty("lta")]
		public readonly string lastTarget;

		[JsonProperty("rdu")]
		public readonly float _duration;

		[JsonProperty("idr")]
		public readonly float initialDuration;

		[JsonProperty("rco")]
		public readonly float _cooltime;

		[JsonProperty("ict")]
		public readonly float initialCoolTime;

		/// <summary>
		/// 스킬 지속시간
		/// </summary>
		public float remainDuration
		{
			get
			{
				// Zero or negative values pass through unchanged, so the latency shift is never
				// applied to them.
				if (_duration <= 0)
				{
					return _duration;
				}
				return timeAdjust(_duration);
			}
			private set { }
		}
		/// <summary>
		/// 스킬 데이터
		/// </summary>
		public SkillData skillData
		{
			get
			{
				if (skillId == 0)
				{
					return null;
				}
				return GameDB.skill.Find(skillId);
			}
		}
		/// <summary>
		/// 스킬 사용 딜레이
		/// </summary>
		public float remainCooltime
		{
			get
			{
				if (_cooltime <= 0)
				{
					return _cooltime;
				}
				return timeAdjust(_cooltime);
			}
			private set { }
		}

		/// <summary>
		/// Subtracts half the latency and clamps at zero. For example, 5 with a latency of 0.4
		/// gives 4.8, while 0.1 gives 0. Without a socket instance the result is always 0.
		/// </summary>
		private float timeAdjust(float time)
		{
			if (Ingame_Socket.Instance == null)
			{
				return 0;
			}
			float temp = time - (Ingame_Socket.Instance.GetLatency() / 2f);
			return temp > 0 ? temp : 0;
		}
	}
}
