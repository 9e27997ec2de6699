/*
 * Describes one side of a fight: a player nickname or monster class, skin, weapon, health state,
 * the skill codes that fired, extra effect flags and stat changes. Names come from GameDB.monster
 * when monsterClass is nonzero, and from the nickname otherwise. IsMyInfo compares that name with
 * the local or observed player. The log builders turn skill codes, effect flags and stat changes
 * into comma-joined text, dropping entries that are unknown, unnamed or shown only to the local
 * player. FightInfo joins these into its action log.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace BlackSurvival.Model
{
	public class FightUnitInfo
	{
		[JsonProperty("nn")]
		public string nickname;

		[JsonProperty("cst")]
		public int charSkinType;

		[JsonProperty("mon")]
		public int monsterClass;

		[JsonProperty("csl")]
		public List<ChangedStat> changedStatList;

		[JsonProperty("hsl")]
		public List<int> hitSkillList;

		[JsonProperty("fae")]
		public List<FightAddtionalEffect> fightAddtionalEffectList;

		[JsonProperty("itm")]
		public int attackWeapon;

		[JsonProperty("wpt")]
		public WeaponType weaponType;

		[JsonProperty("cht")]
		public HealthStatus healthStatus;

		[JsonProperty("drr")]
		public DeadReasonResult deadReasonResult;

		/// <summary>
		/// Both constructors start with empty lists, so instances built in code never have null
		/// lists.
		/// </summary>
		public FightUnitInfo()
		{
			hitSkillList = new List<int>();
			fightAddtionalEffectList = new List<FightAddtionalEffect>();
			changedStatList = new List<ChangedStat>();
		}

		public FightUnitInfo(string nickname, int monsterClass, int attackWeapon, WeaponType weaponType, HealthStatus healthStatus)
		{
			hitSkillList = new List<int>();
			fightAddtionalEffectList = new List<FightAddtionalEffect>();
			changedStatList = new List<ChangedStat>();
			this.deadReasonResult = null;
			this.nickname = nickname;
			this.monsterClass = monsterClass;
			this.attackWeapon = attackWeapon;
			this.weaponType = weaponType;
			this.healthStatus = healthStatus;
		}

		/// <summary>
		/// Any nonzero monsterClass marks a monster and takes its name from GameDB.monster. Class 0
		/// falls back to the nickname.
		/// </summary>
		public string GetName()
		{
			if (monsterClass != 0)
			{
				return GameDB.monster.GetName(monsterClass);
			}
			return nickname;
		}

		/// <summary>
		/// Wraps the name in a colour tag, using one tag for monsters and another for players.
		/// </summary>
		public string ColorName
		{
			get
			{
				if (monsterClass != 0)
				{
					return string.Format("[FFFFFF]{0}[-]", GameDB.monster.GetName(monsterClass));
				}
				return string.Format("[FEE3AC]{0}[-]", nickname);
			}
		}

		public Texture2D GetSkin()
		{
			return GameDB.character.GetSkinTexture(charSkinType);
		}

		/// <summary>
		/// Looks up attackWeapon in GameDB.item and returns the item's coloured name.
		/// </summary>
		public string WaeponName
		{
			get
			{
				ItemData itemData = GameDB.item.Find(attackWeapon);
				return itemData.GetItemColorName();
			}
		}

		/// <summary>
		/// True only when hitSkillList contains code 2024. A null or empty list gives false.
		/// </summary>
		public bool isMANLESS_ROBOT
		{
			get
			{
				if (hitSkillList == null || hitSkillList.Count <= 0)
				{
					return false;
				}
				return hitSkillList.Contains(2024);
			}
		}

		/// <summary>
		/// Each of the three flag getters tests for one effect and returns false on a null or empty
		/// effect list.
		/// </summary>
		public bool weaponDestroyed
		{
			get
			{
				if (fightAddtionalEffectList == null || fightAddtionalEffectList.Count <= 0)
				{
					return false;
				}
				return fightAddtionalEffectList.Contains(FightAddtionalEffect.COMPLETE_BROKEN);
			}
		}

		public bool isCritical
		{
			get
			{
				if (fightAddtionalEffectList == null || fightAddtionalEffectList.Count <= 0)
				{
					return false;
				}
				return fightAddtionalEffectList.Contains(FightAddtionalEffect.CRITICAL);
			}
		}

		public bool weaponAlmostBroken
		{
			get
			{
				if (fightAddtionalEffectList == null || fightAddtionalEffectList.Count <= 0)
				{
					return false;
				}
				return fightAddtionalEffectList.Contains(FightAddtionalEffect.HALF_BROKEN);
			}
		}

		/// <summary>
		/// Returns at the first hit skill whose log notification type matches. Codes unknown to
		/// GameDB.skill are skipped.
		/// </summary>
		public bool IsContainExceptionSkill(SkillLogNotiType type)
		{
			if (hitSkillList == null)
			{
				return false;
			}
			for (int i = 0; i < hitSkillList.Count; i++)
			{
				SkillData sd = GameDB.skill.Find(hitSkillList[i]);
				if (sd != null && sd.skillLogNotiType == type)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Relies on woundList returning null rather than an empty list when there are no wounds.
		/// </summary>
		public bool HasWound()
		{
			return woundList != null && woundList.Count > 0;
		}

		/// <summary>
		/// Maps each effect to a wound type and drops those that map to NONE. Duplicates are kept.
		/// Returns null, not an empty list, when nothing maps, and builds a new list on every read.
		/// </summary>
		public List<WoundType> woundList
		{
			get
			{
				if (fightAddtionalEffectList == null || fightAddtionalEffectList.Count <= 0)
				{
					return null;
				}
				List<WoundType> list = new List<WoundType>();
				for (int i = 0; i < fightAddtionalEffectList.Count; i++)
				{
					if (FightAddtionalEffectExtension.GetWoundType(fightAddtionalEffectList[i]) != WoundType.NONE)
					{
						list.Add(FightAddtionalEffectExtension.GetWoundType(fightAddtionalEffectList[i]));
					}
				}
				if (list.Count <= 0)
				{
					return null;
				}
				return list;
			}
		}

		/// <summary>
		/// Joins the names of non-defence hit skills with ", ", skipping unknown codes and empty
		/// names. The isFirst flag keeps a leading separator off, so codes for A, an unknown code,
		/// and B give "A, B".
		/// </summary>
		public string GetAddSkillsLog()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			bool isFirst = true;
			if (hitSkillList == null || hitSkillList.Count <= 0)
			{
				return string.Empty;
			}
			for (int i = 0; i < hitSkillList.Count; i++)
			{
				SkillData skillData = GameDB.skill.Find(hitSkillList[i]);
				if (skillData == null)
				{
					continue;
				}
				if (skillData.IsDefenceSkill(false))
				{
					continue;
				}
				if (string.IsNullOrEmpty(skillData.GetName()))
				{
					continue;
				}
				if (!isFirst)
				{
					stringBuilder.Append(", ");
				}
				else
				{
					isFirst = false;
				}
				stringBuilder.Append(SkillHolderExtionsion.GetColor(skillData.holder, skillData.GetName()));
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The mirror of GetAddSkillsLog: it keeps only defence skills and also hides DefenceOnlyMe
		/// skills unless this unit is the local player.
		/// </summary>
		public string GetAddDefenceSkillLog()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			bool isFirst = true;
			if (hitSkillList == null || hitSkillList.Count <= 0)
			{
				return string.Empty;
			}
			for (int i = 0; i < hitSkillList.Count; i++)
			{
				SkillData skillData = GameDB.skill.Find(hitSkillList[i]);
				if (skillData == null)
				{
					continue;
				}
				if (!skillData.IsDefenceSkill(true))
				{
					continue;
				}
				if (skillData.skillLogNotiType == SkillLogNotiType.DefenceOnlyMe && !IsMyInfo())
				{
					continue;
				}
				if (string.IsNullOrEmpty(skillData.GetName()))
				{
					continue;
				}
				if (!isFirst)
				{
					stringBuilder.Append(", ");
				}
				else
				{
					isFirst = false;
				}
				stringBuilder.Append(SkillHolderExtionsion.GetColor(skillData.holder, skillData.GetName()));
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Collects effect text first and stat-change text second into one string. The string is
		/// passed to callback rather than returned, and the call happens synchronously before the
		/// method returns.
		/// </summary>
		public void GetAddActionLog(Action<string> callback)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
			bool isFirst = true;
			if (fightAddtionalEffectList != null)
			{
				for (int i = 0; i < fightAddtionalEffectList.Count; i++)
				{
					if (string.IsNullOrEmpty(FightAddtionalEffectExtension.GetAddActionLog(fightAddtionalEffectList[i])))
					{
						continue;
					}
					// Effects marked as visible only to the local player are dropped from other
					// units' logs.
					if (!IsMyInfo() && FightAddtionalEffectExtension.OnlyMyLogView(fightAddtionalEffectList[i]))
					{
						continue;
					}
					if (!isFirst)
					{
						stringBuilder.Append(", ");
					}
					else
					{
						isFirst = false;
					}
					stringBuilder.Append(FightAddtionalEffectExtension.GetAddActionLog(fightAddtionalEffectList[i]));
				}
			}
			if (changedStatList != null)
			{
				for (int j = 0; j < changedStatList.Count; j++)
				{
					if (string.IsNullOrEmpty(StatTypeExtension.GetStatName((StatType)changedStatList[j].statType)))
					{
						continue;
					}
					// Stat type 5 is listed only when one of the hit skills has the BloodSucking
					// log notification type.
					if (changedStatList[j].statType == 5 && !IsContainExceptionSkill(SkillLogNotiType.BloodSucking))
					{
						continue;
					}
					if (string.IsNullOrEmpty(changedStatList[j].log()))
					{
						continue;
					}
					// The separator depends on the builder's length rather than isFirst, so the
					// first stat entry still gets ", " after any effect text.
					if (stringBuilder.Length > 0)
					{
						stringBuilder.Append(", ");
					}
					stringBuilder.Append(changedStatList[j].log());
				}
			}
			// The callback receives the text even when it is empty. A null callback means the text
			// is discarded.
			if (callback != null)
			{
				callback(stringBuilder.ToString());
			}
		}

		/// <summary>
		/// While observing, the name is compared with the observed target's user name. Otherwise it
		/// is compared with the local player's own nickname. Both comparisons are exact and
		/// case-sensitive.
		/// </summary>
		public bool IsMyInfo()
		{
			if (Ingame.inst.observer != null)
			{
				return GetName().Equals(Ingame.inst.observer.targetPlayerInfo.userName);
			}
			return GetName().Equals(Ingame.inst.player.GetMyNickname());
		}

		public bool IsMyInfo(string nickname)
		{
			return GetName().Equals(nickname);
		}
	}
}
