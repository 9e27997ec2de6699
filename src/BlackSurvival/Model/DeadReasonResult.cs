/*
 * Describes how a player died and turns it into a localized message. Fields come from JSON under
 * short keys or from the constructors, which never assign killerMonsterClass, so it stays 0 there.
 * GetDeadReasonString picks a template from the message kind and death type, optionally narrowed
 * by skill or monster class, then fills it with names drawn from the item, skill and monster
 * tables. IsDeadAlone splits the death types into a fixed true group and everything else.
 */
namespace BlackSurvival.Model
{
    using Newtonsoft.Json;

    public class DeadReasonResult
    {
        /// <summary>
        /// Each member's lowercased name is part of its localization key, e.g. HackingFailed
        /// becomes hackingfailed, so renaming a member changes the message that is looked up.
        /// </summary>
        public enum Type
        {
            Unknown,

            /// <summary>
            /// 연료 소진
            /// </summary>
            BurnOut,

            /// <summary>
            /// 함정
            /// </summary>
            Trap,

            /// <summary>
            /// 공격
            /// </summary>
            Damage,

            /// <summary>
            /// 서클줄임 피해
            /// </summary>
            RestrictedField,

            /// <summary>
            /// 부상
            /// </summary>
            Wound,

            /// <summary>
            /// 해킹실패
            /// </summary>
            HackingFailed,

            /// <summary>
            /// 무움직임
            /// </summary>
            NoAction,

            /// <summary>
            /// 포기
            /// </summary>
            GiveUp,

            /// <summary>
            /// 시스템 셧다운
            /// </summary>
            SystemShutdown,

            /// <summary>
            /// 인게임 스킬 데미지
            /// </summary>
            SkillDamage,

            /// <summary>
            /// 몬스터에게 죽음.
            /// </summary>
            Monster,

            /// <summary>
            /// 옵져버로 사망.
            /// </summary>
            Observer = 99
        }

        public enum MsgType
        {
            EnemyDied = 0,
            PlayerDied = 1,
            GameOverMessage = 2
        }

        [JsonProperty("drt")]
        public readonly Type type;

        [JsonProperty("kwi")]
        public readonly int item;

        [JsonProperty("knn")]
        public readonly string killerNickName;

        [JsonProperty("klm")]
        public readonly int killerMonsterClass;

        [JsonProperty("dsi")] //dead_skill_id
        public readonly int skillId;

        public DeadReasonResult()
        {
            this.type = Type.Unknown;
            this.item = 0;
            this.killerNickName = string.Empty;
            this.skillId = 0;
        }

        public DeadReasonResult(Type type)
        {
            this.type = type;
            this.killerNickName = string.Empty;
            this.item = 0;
            this.skillId = 0;
        }

        /// <summary>
        /// A null or empty nickname later falls back to the generic killer label.
        /// </summary>
        public DeadReasonResult(Type type, string killerNickName)
        {
            this.type = type;
            this.killerNickName = killerNickName;
            this.item = 0;
            this.skillId = 0;
        }

        /// <summary>
        /// Damage, SkillDamage, Monster, SystemShutdown, Observer and any unlisted value return
        /// false.
        /// </summary>
        public bool IsDeadAlone()
        {
            switch (this.type)
            {
                case Type.Unknown:
                case Type.BurnOut:
                case Type.Trap:
                case Type.RestrictedField:
                case Type.Wound:
                case Type.HackingFailed:
                case Type.NoAction:
                case Type.GiveUp:
                    return true;
                default:
                    return false;
            }
        }

        public string GetDeadReasonString(MsgType msgType, string deadPlayer = "")
        {
            // An unmatched msgType leaves this empty, so the lookup runs with an empty prefix.
            string msgParam = string.Empty;

            switch (msgType)
            {
                case MsgType.EnemyDied:
                    msgParam = "enemy_dead";
                    break;

                case MsgType.PlayerDied:
                    msgParam = "player_dead";
                    // The caller's deadPlayer argument is ignored here, and the local in-game
                    // player's nickname is used instead.
                    deadPlayer = Ingame.inst.player.GetMyNickname();
                    break;

                case MsgType.GameOverMessage:
                    msgParam = "gameover";
                    break;
            }

            string method = type.ToString().ToLower();
            string str = LocalizationDB.DeadReason(msgParam, method);

            // Skill and monster deaths first try a narrower key, e.g. skilldamage_1234 for skillId
            // 1234 or monster_7 for killerMonsterClass 7, and keep the generic template if that
            // lookup is null or empty.
            if (type == Type.SkillDamage)
            {
                string methodSkill = method + "_" + skillId.ToString();
                string strSkill = LocalizationDB.DeadReason(msgParam, methodSkill);

                if (!string.IsNullOrEmpty(strSkill))
                {
                    str = strSkill;
                }
            }
            else if (type == Type.Monster)
            {
                string methodMonster = method + "_" + killerMonsterClass.ToString();
                string strMonster = LocalizationDB.DeadReason(msgParam, methodMonster);

                if (!string.IsNullOrEmpty(strMonster))
                {
                    str = strMonster;
                }
            }

            string weaponString = string.Empty;
            string skillString = string.Empty;

            // Item 0 means bare hands and uses the fist label; a code missing from the item table
            // yields an empty weapon name.
            if (item != 0)
            {
                ItemData itemData = GameDB.item.Find(item);
                weaponString = itemData != null ? itemData.GetItemName() : string.Empty;
            }
            else
            {
                weaponString = LocalizationDB.Dynamic("주먹");
            }

            // With skillId 0 the skill name stays empty; an unknown id gets the unknown-skill
            // label.
            if (skillId != 0)
            {
                SkillData skillData = GameDB.skill.Find(this.skillId);
                skillString = skillData != null ? skillData.GetName() : LocalizationDB.Dynamic("알 수 없는 스킬");
            }

            string killerNickname = LocalizationDB.Dynamic("누군가");
            // A monster class wins over any nickname; with neither, the generic someone label
            // remains.
            if (killerMonsterClass != 0)
            {
                killerNickname = GameDB.monster.GetName(killerMonsterClass);

            }
            else
            {
                if (!string.IsNullOrEmpty(this.killerNickName))
                {
                    killerNickname = killerNickName;
                }
            }

            string result = str;
            try
            {
                // Template placeholders: {0} dead player, {1} killer, {2} weapon, {3} skill.
                result = string.Format(str, deadPlayer, killerNickname, weaponString, skillString);
                result = Korean.ReplaceJosa(result);
            }
            catch (System.Exception e)
            {
                // If string.Format throws on a malformed template, the raw template is returned;
                // if only ReplaceJosa throws, the formatted text is returned.
                ArchLogger.Exception(e);
            }

            return result;
        }
    }
}
