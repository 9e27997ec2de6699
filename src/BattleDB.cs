/*
 * Lookup tables for battle data, mastery ranks and stances, built from a JSON model whose lists
 * may be absent. Both lists are non-null after either constructor, so the finders return null
 * rather than throw when nothing matches.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Newtonsoft.Json;

public class BattleDB
{
    public readonly List<CharacterMasteryRankData> masteryRankData;

    public readonly List<CharacterStanceData> stanceData;

    public BattleDB()
    {
        masteryRankData = new List<CharacterMasteryRankData>();
        stanceData = new List<CharacterStanceData>();
    }

    public BattleDB(Model model)
    {
        masteryRankData = model.masteryRankData ?? new List<CharacterMasteryRankData>();
        stanceData = model.stanceData ?? new List<CharacterStanceData>();
    }

    public CharacterMasteryRankData GetMasteryRankDataByWeaponType(WeaponType weaponType, VeteranGrade grade)
    {
        return masteryRankData.Find(data => data.weaponType == weaponType && data.grade == grade);
    }

    /// <summary>
    /// Picks the row with the highest familiarityExp threshold that familiarity has reached for
    /// this weapon: thresholds 0, 100 and 300 with familiarity 150 give the 100 row. Null when no
    /// row of the type exists or familiarity is below every threshold; on equal thresholds the
    /// first row found is kept.
    /// </summary>
    public CharacterMasteryRankData GetMasteryRankDataByWeaponType(WeaponType weaponType, float familiarity)
    {
        CharacterMasteryRankData result = null;
        foreach (CharacterMasteryRankData data in masteryRankData)
        {
            if (data.weaponType != weaponType || data.familiarityExp > familiarity)
            {
                continue;
            }

            if (result == null || data.familiarityExp > result.familiarityExp)
            {
                result = data;
            }
        }

        return result;
    }

    public CharacterStanceData GetStanceData(int stanceType)
    {
        // First stance whose type matches, or null.
        return stanceData.Find(data => data.stanceType == stanceType);
    }

    /// <summary>
    /// JSON shape of the battle data; missing keys leave these lists null, which the constructor
    /// replaces with empty lists.
    /// </summary>
    public class Model
    {
        [JsonProperty("masteryRank")]
        public List<CharacterMasteryRankData> masteryRankData;

        [JsonProperty("stance")]
        public List<CharacterStanceData> stanceData;
    }
}
