/*
 * Stores quest definitions, finds one by id, and builds a progress label from a localized
 * description and a clamped progress counter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class QuestDB
{
    public readonly List<QuestData> questData;

    public QuestDB()
    {
        questData = new List<QuestData>();
    }

    public QuestDB(Model model)
    {
        questData = model.questData ?? new List<QuestData>();
    }

    public QuestData Find(int questId)
    {
        return questData.Find(data => data.questId == questId);
    }

    /// <summary>
    /// Returns an empty string when the progress refers to an unknown quest id.
    /// </summary>
    public string getQuestProgressLabel(QuestProgress progress)
    {
        QuestData data = Find(progress.questId);
        if (data == null)
        {
            return string.Empty;
        }

        string desc = LocalizationDB.StringFormat(string.Format("quest_desc/{0}", data.questType), data.goal, data.weaponType.GetName());
        // Progress is capped at the goal for display, so progress 7 against goal 5 shows "(5/5)".
        return string.Format("{0} ({1}/{2})", desc, System.Math.Min(progress.progress, data.goal), data.goal);
    }

    public class Model
    {
        [JsonProperty("quest")]
        public List<QuestData> questData;
    }
}
