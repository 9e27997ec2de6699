/*
 * Builds the localized text for one in-match announcement. gameInfoType chooses which of the other
 * fields is used: item ids, monster ids, the mastery grade or the level. The item and monster
 * names are looked up in the loaded GameDB tables and joined with commas.
 */
using System.Collections.Generic;
using System.Text;

namespace BlackSurvival.Model
{
    public class GameInfoResult
    {
        public GameInfoType gameInfoType;
        public List<int> itemIDList;
        public List<int> monsterList;
        public VeteranGrade veteranGrade;
        public int level;

        public GameInfoResult()
        {
        }

        /// <summary>
        /// Ids with no matching entry in GameDB.item are skipped; itemIDList must be non-null for
        /// RANDOM_ITEM_DROP.
        /// </summary>
        private string itemNameList()
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < itemIDList.Count; i++)
            {
                ItemData item = GameDB.item.Find(itemIDList[i]);
                if (item == null)
                {
                    continue;
                }

                if (builder.Length > 0)
                {
                    builder.Append(", ");
                }
                
                builder.Append(item.GetItemColorName());
            }
            return builder.ToString();
        }

        /// <summary>
        /// Same as itemNameList, with monster names from GameDB.monster; used by the appear, dead
        /// and regen cases.
        /// </summary>
        private string monsterNameList()
        {
            StringBuilder builder = new StringBuilder();
            for (int i = 0; i < monsterList.Count; i++)
            {
                MonsterData monster = GameDB.monster.Find(monsterList[i]);
                if (monster == null)
                {
                    continue;
                }

                if (builder.Length > 0)
                {
                    builder.Append(", ");
                }

                builder.Append(monster.GetName());
            }
            return builder.ToString();
        }

        /// <summary>
        /// A type with no case leaves the label empty, and that empty string still goes through
        /// Korean.ReplaceJosa.
        /// </summary>
        public string GetLabel()
        {
            string label = string.Empty;

            switch (gameInfoType)
            {
                case GameInfoType.RANDOM_ITEM_DROP: label = LocalizationDB.StringFormat("announce_item_drop", itemNameList()); break;
                case GameInfoType.MONSTER_APPEAR: label = LocalizationDB.StringFormat("announce_monster_appear", monsterNameList()); break;
                case GameInfoType.MONSTER_DEAD: label = LocalizationDB.StringFormat("announce_monster_dead", monsterNameList()); break;
                case GameInfoType.MASTERY_ARRIVE: label = LocalizationDB.StringFormat("announce_mastery_arrive", veteranGrade.GetColorName()); break;
                case GameInfoType.MONSTER_REGEN: label = LocalizationDB.StringFormat("announce_monster_regen", monsterNameList()); break;
                // The level is passed as an int and is not turned into a name.
                case GameInfoType.ARRIVE_LEVEL: label = LocalizationDB.StringFormat("announce_arrive_level", level); break;
            }

            return Korean.ReplaceJosa(label);
        }
    }
}
