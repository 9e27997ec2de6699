/*
 * Holds the familiarity threshold for each weapon type and veteran grade. It measures progress
 * from one grade's threshold to the next grade's threshold.
 */
using BlackSurvival.Model;
using Newtonsoft.Json;

public class CharacterMasteryRankData
{
    [JsonProperty(PropertyName = "mid")]
    public readonly int masteryId;

    [JsonProperty(PropertyName = "wpt")]
    public readonly WeaponType weaponType;

    [JsonProperty(PropertyName = "grd")]
    public readonly VeteranGrade grade;

    [JsonProperty(PropertyName = "fex")]
    public readonly float familiarityExp;
}

public static class MasteryRankExtension
{
    public static float GetLevelUpPercent(this CharacterMasteryRankData currentMasteryRank, float familiarityExp)
    {
        if (currentMasteryRank.grade == VeteranGrade.SS)
        {
            return 0.0f;
        }

        int gradeNumber = (int)currentMasteryRank.grade;
        VeteranGrade nextGrade = (VeteranGrade)(gradeNumber + 1);
        // The next rank has the same weapon type and a grade value one higher, so grade numbers
        // must be consecutive.
        CharacterMasteryRankData nextMasteryRank = GameDB.battle.GetMasteryRankDataByWeaponType(currentMasteryRank.weaponType, nextGrade);

        // Yields a fraction, not a percentage. For example, thresholds of 100 and 300 with
        // familiarityExp 200 give (200 - 100) / (300 - 100) = 0.5.
        float percent = (familiarityExp - currentMasteryRank.familiarityExp) / (nextMasteryRank.familiarityExp - currentMasteryRank.familiarityExp);

        return percent;
    }
}
