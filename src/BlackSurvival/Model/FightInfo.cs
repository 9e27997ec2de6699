/*
 * Holds one exchange of a fight, read from short JSON keys: the attacker and defender unit
 * records, the attack kind, the outcome, and the damage and stamina damage totals. Getters pick a
 * combat or cast skill out of the attacker's hit skill codes by looking each code up in
 * GameDB.skill. Other getters report weapon, critical and wound state for whichever side is the
 * local player. GetActionLog builds the display line from GetAttackType, GetDamage and
 * GetTotalAddActionLog, and the last of these gathers per-side text from FightUnitInfo. Nothing is
 * cached: each read recomputes from the fields, so GameDB.skill and Ingame.inst must be set up
 * whenever these members are used.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace BlackSurvival.Model
{
	public class FightInfo
	{
		[JsonProperty("aif")]
		public FightUnitInfo attackerInfo;

		[JsonProperty("dif")]
		public FightUnitInfo defenderInfo;

		[JsonProperty("fat")]
		public FightAttackType fightAttackType;

		[JsonProperty("frt")]
		public FightResultType fightResultType;

		/// <summary>
		/// Kept as a float and truncated toward zero only when shown, so 12.9 displays as 12.
		/// </summary>
		[JsonProperty("tdm")]
		public float totalDamage;

		[JsonProperty("tsdm")]
		public float totalStaminaDamage;

		/// <summary>
		/// Gives both sides empty unit records, so a fresh instance never takes the null-side error
		/// paths in the getters below.
		/// </summary>
		public FightInfo()
		{
			attackerInfo = new FightUnitInfo();
			defenderInfo = new FightUnitInfo();
		}

		/// <summary>
		/// Stores the unit records as given. A null side is allowed; each getter guards against it,
		/// logs an error and returns a neutral value.
		/// </summary>
		public FightInfo(FightUnitInfo attacker, FightUnitInfo defender, FightAttackType fightAttackType, FightResultType fightResultType, float totalDamage, float totalStaminaDamage)
		{
			attackerInfo = attacker;
			defenderInfo = defender;
			this.fightAttackType = fightAttackType;
			this.fightResultType = fightResultType;
			this.totalDamage = totalDamage;
			this.totalStaminaDamage = totalStaminaDamage;
		}

		public bool IsDead()
		{
			return fightResultType == FightResultType.DEAD;
		}

		public bool useCombatSkill()
		{
			return fightAttackType == FightAttackType.Combat;
		}

		public bool useCastSkill()
		{
			return fightAttackType == FightAttackType.Skill;
		}

		/// <summary>
		/// When no combat skill applies, this passes code 0 to GetName; what that yields is decided
		/// by SkillDB.
		/// </summary>
		public string CombatSkillName
		{
			get
			{
				return GameDB.skill.GetName(CombatSkillCode);
			}
		}

		/// <summary>
		/// Returns 0 when there is no attacker, the attack is not Combat, or no hit skill
		/// qualifies. Codes that GameDB.skill cannot resolve are skipped. The loop does not stop at
		/// the first match, so the last qualifying code wins: for hit skills [a, b] where both are
		/// Combat or Field, the result is b.
		/// </summary>
		public int CombatSkillCode
		{
			get
			{
				if (attackerInfo == null)
				{
					ArchLogger.Error("FightInfo:: Error!! attackerInfo is null!");
					return 0;
				}
				if (!useCombatSkill())
				{
					return 0;
				}
				if (attackerInfo.hitSkillList == null || attackerInfo.hitSkillList.Count <= 0)
				{
					return 0;
				}
				int result = 0;
				for (int i = 0; i < attackerInfo.hitSkillList.Count; i++)
				{
					SkillData skillData = GameDB.skill.Find(attackerInfo.hitSkillList[i]);
					if (skillData == null)
					{
						continue;
					}
					if (skillData.skillActivateType == SkillActivateType.Combat || skillData.skillActivateType == SkillActivateType.Field)
					{
						result = attackerInfo.hitSkillList[i];
					}
				}
				return result;
			}
		}

		public string CastSkillName
		{
			get
			{
				return GameDB.skill.GetName(CastSkillCode);
			}
		}

		/// <summary>
		/// Each read of CombatSkillCode rescans the whole hit list, so this getter scans it twice
		/// before the final Find.
		/// </summary>
		public SkillData CombatSkillData
		{
			get
			{
				if (CombatSkillCode == 0)
				{
					return null;
				}
				return GameDB.skill.Find(CombatSkillCode);
			}
		}

		public SkillData CastSkillData
		{
			get
			{
				if (CastSkillCode == 0)
				{
					return null;
				}
				return GameDB.skill.Find(CastSkillCode);
			}
		}

		/// <summary>
		/// Reading CombatSkillData twice repeats the full lookup both times. Returns an empty
		/// string when no combat skill applies.
		/// </summary>
		public string GetColorCombatSkillName()
		{
			if (CombatSkillData == null)
			{
				return string.Empty;
			}
			return CombatSkillData.GetColorName();
		}

		public string GetColorCastSkillName()
		{
			if (CastSkillData == null)
			{
				return string.Empty;
			}
			return CastSkillData.GetColorName();
		}

		/// <summary>
		/// Works like CombatSkillCode, but requires a Skill attack and selects codes by their log
		/// notification type rather than their activation type. The last Cast-tagged code wins, and
		/// the result is 0 if there is none.
		/// </summary>
		public int CastSkillCode
		{
			get
			{
				if (attackerInfo == null)
				{
					ArchLogger.Error("FightInfo:: Error!! attackerInfo is null!");
					return 0;
				}
				if (!useCastSkill())
				{
					return 0;
				}
				// An empty list simply skips the loop and leaves the result at 0.
				if (attackerInfo.hitSkillList == null)
				{
					return 0;
				}
				int result = 0;
				for (int i = 0; i < attackerInfo.hitSkillList.Count; i++)
				{
					SkillData skillData = GameDB.skill.Find(attackerInfo.hitSkillList[i]);
					if (skillData == null)
					{
						continue;
					}
					if (skillData.skillLogNotiType == SkillLogNotiType.Cast)
					{
						result = attackerInfo.hitSkillList[i];
					}
				}
				return result;
			}
		}

		public string GetColorAttackName()
		{
			if (attackerInfo == null)
			{
				ArchLogger.Error("FightInfo:: Error!! attackerInfo is null!");
				return string.Empty;
			}
			return attackerInfo.ColorName;
		}

		public string GetColorDefenceName()
		{
			if (defenderInfo == null)
			{
				ArchLogger.Error("FightInfo:: Error!! defenderInfo is null!");
				return string.Empty;
			}
			return defenderInfo.ColorName;
		}

		/// <summary>
		/// The skin texture is resolved from the unit's skin type through GameDB.character.
		/// </summary>
		public Texture2D GetAttackerSkin()
		{
			if (attackerInfo == null)
			{
				ArchLogger.Error("FightInfo:: Error!! attackerInfo is null!");
				return null;
			}
			return attackerInfo.GetSkin();
		}

		public Texture2D GetDefenderSkin()
		{
			if (defenderInfo == null)
			{
				ArchLogger.Error("FightInfo:: Error!! defenderInfo is null!");
				return null;
			}
			return defenderInfo.GetSkin();
		}

		/// <summary>
		/// A NONE weapon, or a missing attacker, is reported as PUNCH, so callers always get a
		/// usable weapon type.
		/// </summary>
		public WeaponType getAttakerWeaponType()
		{
			if (attackerInfo == null)
			{
				ArchLogger.Error("FightInfo:: Error!! attackerInfo is null!");
				return WeaponType.PUNCH;
			}
			if (attackerInfo.weaponType == WeaponType.NONE)
			{
				return WeaponType.PUNCH;
			}
			return attackerInfo.weaponType;
		}

		/// <summary>
		/// Builds zero, one or two extra lines. The attacker's line holds non-defence skills, the
		/// defender's holds defence skills, and both add effect and stat text. Each non-empty side
		/// becomes "\n(Name: text)", and empty sides add nothing.
		/// </summary>
		private string GetTotalAddActionLog()
		{
			System.Text.StringBuilder stringBuilder;
			string attackerLog = string.Empty;
			string defenderLog = string.Empty;
			stringBuilder = CreateAddLogBuilder(attackerInfo, isAttacker: true);
			if (stringBuilder.Length > 0)
			{
				attackerLog = string.Format("\n({1}: {0})", stringBuilder.ToString(), attackerInfo.GetName());
			}
			stringBuilder = CreateAddLogBuilder(defenderInfo, isAttacker: false);
			if (stringBuilder.Length > 0)
			{
				defenderLog = string.Format("\n({1}: {0})", stringBuilder.ToString(), defenderInfo.GetName());
			}
			return string.Format("{0}{1}", attackerLog, defenderLog);
		}

		/// <summary>
		/// The builder starts with the skill text for the given role. The action text is then
		/// appended through the callback, which GetAddActionLog invokes before it returns, so the
		/// builder is complete here.
		/// </summary>
		private System.Text.StringBuilder CreateAddLogBuilder(FightUnitInfo info, bool isAttacker)
		{
			System.Text.StringBuilder builder = new System.Text.StringBuilder();
			if (info != null)
			{
				if (isAttacker)
				{
					builder.Append(info.GetAddSkillsLog());
				}
				else
				{
					builder.Append(info.GetAddDefenceSkillLog());
				}
				info.GetAddActionLog(delegate(string log)
				{
					// A separator is added only when both parts have text: skill text "A" and
					// action text "B" give "A, B". An empty action text adds nothing.
					if (builder.Length > 0 && !string.IsNullOrEmpty(log))
					{
						builder.Append(", ");
					}
					ArchLogger.DebugHighlight(log);
					builder.Append(log);
				});
			}
			return builder;
		}

		/// <summary>
		/// Produces "{attack text} ({damage text}){extra lines}". The extra lines come last because
		/// each one starts with its own line break.
		/// </summary>
		public string GetActionLog()
		{
			return string.Format("{0} ({1}){2}", GetAttackType(), GetDamage(), GetTotalAddActionLog());
		}

		/// <summary>
		/// The template depends on perspective. The local player's attacks name the defender, and
		/// other attacks name the attacker. Trap has a template only in the second branch, so a
		/// local Trap attack, or any unlisted type, yields an empty string.
		/// </summary>
		private string GetAttackType()
		{
			if (IsMyAttack())
			{
				switch (fightAttackType)
				{
				case FightAttackType.Normal:
					return LocalizationDB.StringFormat("{0}(을)를 [FCF967]공격![-]", GetColorDefenceName());
				case FightAttackType.Combat:
					return LocalizationDB.StringFormat("{0}(을)를 [EE82EE]{1}[-] [FCF967]공격![-]", GetColorDefenceName(), CombatSkillName);
				case FightAttackType.Skill:
					return LocalizationDB.StringFormat("{0}에게 [FF4500]발동![-]", GetColorDefenceName(), GetColorCastSkillName());
				default:
					return string.Empty;
				}
			}
			switch (fightAttackType)
			{
			case FightAttackType.Normal:
				return LocalizationDB.StringFormat("{0}의 [FF4500]공격![-]", GetColorAttackName());
			case FightAttackType.Trap:
				return LocalizationDB.StringFormat("{0}의 {1} [FF4500]발동![-]", GetColorAttackName(), attackWaeponName);
			case FightAttackType.Combat:
				return LocalizationDB.StringFormat("{0}의 [EE82EE]{1}[-] [FF4500]공격![-]", GetColorAttackName(), CombatSkillName);
			case FightAttackType.Skill:
				return LocalizationDB.StringFormat("{0}의 [FF4500]발동![-]", GetColorAttackName(), GetColorCastSkillName());
			default:
				return string.Empty;
			}
		}

		/// <summary>
		/// Evasion and miss are checked first and replace the damage text entirely. Any other
		/// non-zero result shows the damage figures.
		/// </summary>
		private string GetDamage()
		{
			if (fightResultType == FightResultType.NOT_DAMAGED)
			{
				return LocalizationDB.Dynamic("회피");
			}
			if (fightResultType == FightResultType.NOT_ATTACKED)
			{
				return LocalizationDB.Dynamic("빗나감");
			}
			// The enum member with value zero falls through to "???".
			if (fightResultType != 0)
			{
				System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
				// The colour tag for the numbers changes when the local player is the attacker.
				string arg = "FF4500";
				if (IsMyAttack())
				{
					arg = "FCF967";
				}
				// A critical hit is judged only from the attacker's effect list, which changes the
				// damage label.
				if (attackerInfo != null && attackerInfo.fightAddtionalEffectList != null && attackerInfo.fightAddtionalEffectList.Contains(FightAddtionalEffect.CRITICAL))
				{
					stringBuilder.Append(LocalizationDB.StringFormat("[FF4500]치명적 피해[-] [{1}]{0}[-]", (int)totalDamage, arg));
				}
				else
				{
					stringBuilder.Append(LocalizationDB.StringFormat("피해 [{1}]{0}[-]", (int)totalDamage, arg));
				}
				// Stamina damage is appended only when positive, so a total of 0.5 shows as 0 but
				// a total of 0 shows nothing.
				if (totalStaminaDamage > 0f)
				{
					stringBuilder.Append(LocalizationDB.StringFormat(", [FFFFFF]스태미너[-] [{1}]{0}[-]", (int)totalStaminaDamage, arg));
				}
				return stringBuilder.ToString();
			}
			return "???";
		}

		public string attackWaeponName
		{
			get
			{
				if (attackerInfo == null)
				{
					ArchLogger.Error("FightInfo:: Error!! attackerInfo is null!");
					return string.Empty;
				}
				return attackerInfo.WaeponName;
			}
		}

		/// <summary>
		/// Decides perspective from the live game context through FightUnitInfo.IsMyInfo. The
		/// overload below compares against a given nickname instead.
		/// </summary>
		public bool IsMyAttack()
		{
			if (attackerInfo == null)
			{
				ArchLogger.Error("FightInfo:: Error!! attackerInfo is null!");
				return false;
			}
			return attackerInfo.IsMyInfo();
		}

		public bool IsMyAttack(string nickName)
		{
			if (attackerInfo == null)
			{
				ArchLogger.Error("FightInfo:: Error!! attackerInfo is null!");
				return false;
			}
			return attackerInfo.IsMyInfo(nickName);
		}

		public bool IsMyDefence()
		{
			if (defenderInfo == null)
			{
				ArchLogger.Error("FightInfo:: Error!! defenderInfo is null!");
				return false;
			}
			return defenderInfo.IsMyInfo();
		}

		public bool IsMyDefence(string nickName)
		{
			if (defenderInfo == null)
			{
				ArchLogger.Error("FightInfo:: Error!! defenderInfo is null!");
				return false;
			}
			return defenderInfo.IsMyInfo(nickName);
		}

		/// <summary>
		/// Reports the local player's side only. The attacker is checked before the defender, and
		/// the result is false when neither side is local or a side is missing.
		/// </summary>
		public bool weaponDestroyed
		{
			get
			{
				if (attackerInfo == null || defenderInfo == null)
				{
					return false;
				}
				if (attackerInfo.IsMyInfo())
				{
					return attackerInfo.weaponDestroyed;
				}
				if (defenderInfo.IsMyInfo())
				{
					return defenderInfo.weaponDestroyed;
				}
				return false;
			}
		}

		/// <summary>
		/// Unlike the weapon and wound getters, this always reads the attacker regardless of who
		/// the local player is.
		/// </summary>
		public bool isCritical
		{
			get
			{
				if (attackerInfo == null)
				{
					return false;
				}
				return attackerInfo.isCritical;
			}
		}

		public bool weaponAlmostBroken
		{
			get
			{
				if (attackerInfo == null || defenderInfo == null)
				{
					return false;
				}
				if (attackerInfo.IsMyInfo())
				{
					return attackerInfo.weaponAlmostBroken;
				}
				if (defenderInfo.IsMyInfo())
				{
					return defenderInfo.weaponAlmostBroken;
				}
				return false;
			}
		}

		/// <summary>
		/// Same perspective rule as weaponDestroyed: the local side's wounds, with the attacker
		/// checked first.
		/// </summary>
		public bool HasWound()
		{
			if (attackerInfo == null || defenderInfo == null)
			{
				return false;
			}
			if (attackerInfo.IsMyInfo())
			{
				return attackerInfo.woundList != null && attackerInfo.woundList.Count > 0;
			}
			if (defenderInfo.IsMyInfo())
			{
				return defenderInfo.woundList != null && defenderInfo.woundList.Count > 0;
			}
			return false;
		}

		/// <summary>
		/// Never returns null: when the local side has no wounds, the result is a new empty list.
		/// The unit getter builds a fresh list on each read, so changing the result does not touch
		/// the unit.
		/// </summary>
		public List<WoundType> woundList
		{
			get
			{
				if (HasWound())
				{
					if (attackerInfo.IsMyInfo())
					{
						return attackerInfo.woundList;
					}
					if (defenderInfo.IsMyInfo())
					{
						return defenderInfo.woundList;
					}
				}
				return new List<WoundType>();
			}
		}
	}
}
