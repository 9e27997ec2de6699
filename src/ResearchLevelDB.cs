/*
 * Holds researcher level rows sorted by level and maps an experience total to a level, a level row
 * or an icon name.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class ResearchLevelDB
{
    public readonly List<ResearcherLevelData> levelData;

    public ResearchLevelDB()
    {
        levelData = new List<ResearcherLevelData>();
    }

    public ResearchLevelDB(Model model)
    {
        levelData = model.levelData ?? new List<ResearcherLevelData>();
        // Sorts the model's own list in place; GetLevel depends on ascending level order.
        levelData.Sort((x, y) => x.level.CompareTo(y.level));
    }

    public int maxLevel
    {
        // One past the highest level, or 0 when there are no rows.
        get { return levelData.Count == 0 ? 0 : levelData[levelData.Count - 1].level + 1; }
    }

    /// <summary>
    /// Picks the last row in level order whose minExp is at most exp: rows 1:0, 2:100, 3:250 and
    /// exp 180 give level 2. Experience below every threshold gives the lowest level.
    /// </summary>
    public int GetLevel(int exp)
    {
        int level = levelData.Count == 0 ? 0 : levelData[0].level;
        foreach (ResearcherLevelData data in levelData)
        {
            if (data.minExp <= exp)
            {
                level = data.level;
            }
        }

        return level;
    }

    public ResearcherLevelData GetLevelData(int level)
    {
        return levelData.Find(data => data.level == level);
    }

    public ResearcherLevelData GetNextLevelData(int level)
    {
        ResearcherLevelData next = GetLevelData(level + 1);
        // At the top level there is no next row, so the current row comes back, or null if neither
        // exists.
        return next ?? GetLevelData(level);
    }

    public string GetLevelIconName(int level)
    {
        return string.Format("Lobby_Profile_Level_{0}", level);
    }

    public class Model
    {
        [JsonProperty("researcherLevel")]
        public List<ResearcherLevelData> levelData;
    }
}
