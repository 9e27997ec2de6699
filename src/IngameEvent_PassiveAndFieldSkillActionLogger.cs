/*
 * Builds in-game action-log text for passive and field skills. MakeFieldSkillLog and
 * MakeDetectionLog fill the eight format slots of ActionLog_Param with a skill name, target names,
 * places or an enemy count, and pick a localization key of the form "<skillId>_<result>". A field
 * log with its own per-skill template is posted at once. Any other log is held in actionLogs
 * through addUseSkillLog, one entry per FlushActionLogSequence value. FlushAll later joins the
 * held entries into one newline-separated log line and empties the buffer, so held entries appear
 * only after a flush.
 */
using System.Collections.Generic;
using System.Linq;
using BlackSurvival.Model;
using System.Text;

/// <summary>
/// Eight positional arguments for string.Format: a template's {0} to {7} map to param0 to param7 in
/// order.
/// </summary>
public class ActionLog_Param
{
    public object param0;
    public object param1;
    public object param2;
    public object param3;
    public object param4;
    public object param5;
    public object param6;
    public object param7;

    List<object> temp = new List<object>();

    public ActionLog_Param()
    {
        // Every slot starts as an empty string, so a template placeholder that no branch fills
        // prints nothing.
        param0 = string.Empty;
        param1 = string.Empty;
        param2 = string.Empty;
        param3 = string.Empty;
        param4 = string.Empty;
        param5 = string.Empty;
        param6 = string.Empty;
        param7 = string.Empty;
    }

    /// <summary>
    /// Reuses the temp list but returns a new array on each call, so an array handed out earlier is
    /// not changed by later calls.
    /// </summary>
    public object[] GetParams()
    {
        temp.Clear();
        temp.Add(param0);
        temp.Add(param1);
        temp.Add(param2);
        temp.Add(param3);
        temp.Add(param4);
        temp.Add(param5);
        temp.Add(param6);
        temp.Add(param7);
        return temp.ToArray();
    }
}

public class PassiveAndFieldSkillActionLogger
{
    /// <summary>
    /// Holds at most one formatted log per sequence value until FlushAll clears it.
    /// </summary>
    Dictionary<FlushActionLogSequence, string> actionLogs;

    public PassiveAndFieldSkillActionLogger()
    {
        actionLogs = new Dictionary<FlushActionLogSequence, string>();
    }

    /// <summary>
    /// Keeps only the first log for a sequence: while a non-null entry exists for seq, later calls
    /// are ignored until FlushAll runs.
    /// </summary>
    public void addUseSkillLog(FlushActionLogSequence seq, string key, params object[] param)
    {
        string resultStr = string.Empty;
        if (!actionLogs.ContainsKey(seq) || actionLogs[seq] == null)
        {
            // Only UsePassive selects the passive key family; every other sequence is treated as a
            // field skill.
            string typeStr = seq == FlushActionLogSequence.UsePassive
                ? "skill_passive"
                : "skill_field";

            resultStr = LocalizationDB.IgnoreDynamic(string.Format("actionlog/{0}/{1}", typeStr, key));
            // When the specific key yields no text, the generic field-skill text is used instead,
            // formatted with the same parameters.
            if (string.IsNullOrEmpty(resultStr))
            {
                resultStr = LocalizationDB.Dynamic("actionlog/skill_field");
            }

            string logTxt = ActionLog.MakeLogColor(ColorType.Normal, string.Format(resultStr, param));
            actionLogs[seq] = logTxt;
        }
    }

    public void MakeFieldSkillLog(UseFieldSkillResult result, int activeSkillId, bool isRobotInstalled = true)
    {
        string actionLogKey = string.Empty;

        ActionLog_Param actLogPram = new ActionLog_Param();

        actLogPram.param0 = result.skillStatus.skillData.GetName();

        FlushActionLogSequence flushActLogSeq = FlushActionLogSequence.UseField;

        bool isBasicLog = isRobotInstalled;

        // Success needs at least one of the three flags and an enemyInformations that is null or
        // non-empty. For example, skill 1001 with openMap set and no enemy list gives
        // "1001_Success", while the same skill with an empty enemy list gives "1001_Failed".
        if (result.openMap || result.trapExists || result.fieldSkillResult)
        {
            if (result.enemyInformations != null && result.enemyInformations.Count == 0)
            {
                actionLogKey = string.Format(
                    "{0}_{1}",
                    activeSkillId,
                    SkillResultType.Failed
                );
            }
            else
            {
                actionLogKey = string.Format(
                    "{0}_{1}",
                    activeSkillId,
                    SkillResultType.Success
                );
            }
        }
        else
        {
            actionLogKey = string.Format(
                    "{0}_{1}",
                    activeSkillId,
                    SkillResultType.Failed
            );
        }

        // 함정
        if (result.trapList != null && result.trapList.Count > 0)
        {
            // Trap item names go to param2, separated by ", ". These branches exclude each other:
            // only the first non-empty source among traps, hide-and-seek places, super-eye areas
            // and enemy information fills its slot.
            StringBuilder trapNames = new StringBuilder();
            for (int i = 0; i < result.trapList.Count; i++)
            {
                ItemData trap = GameDB.item.Find(result.trapList[i]);
                if (i == 0)
                {
                    trapNames.Append(trap.GetItemColorName());
                }
                else
                {
                    trapNames.Append(", " + trap.GetItemColorName());
                }
            }
            actLogPram.param2 = trapNames.ToString();
        }
        // 무희 숨바꼭질
        else if (result.hideAndSeekPlaces != null && result.hideAndSeekPlaces.Count > 0)
        {
            StringBuilder locations = new StringBuilder();
            int length;
            // length counts down so that a comma follows every name except the last; three places
            // give "A,B,C" with no spaces.
            length = result.hideAndSeekPlaces.Count;
            foreach (int index in result.hideAndSeekPlaces)
            {
                length--;
                // Each entry is an int area id; the cast to FieldType and back passes it to
                // GetFieldName unchanged.
                FieldType fieldType = (FieldType)index;
                locations.Append(GameDB.fieldType.GetFieldName((int)fieldType));
                if (length != 0)
                    locations.Append(",");
            }
            actLogPram.param3 = locations.ToString();
        }
        // 스텔서 초감각
        else if (result.superEyeResult != null && result.superEyeResult.Count > 0)
        {
            StringBuilder recommendedArea = new StringBuilder();
            int length = result.superEyeResult.Count;
            // Only the keys of superEyeResult, the area ids, are used; the values are not read
            // here.
            foreach (int index in result.superEyeResult.Keys)
            {
                length--;
                // 목록만 구하기
                recommendedArea.Append(GameDB.fieldType.GetFieldName(index));
                if (length != 0)
                    recommendedArea.Append(",");
            }
            actLogPram.param3 = recommendedArea.ToString();
        }
        else if (result.enemyInformations != null)
        {
            // enemyCount goes to param6 even when enemyInformations is an empty list.
            actLogPram.param6 = result.enemyCount;
        }
        else
        {
            // When no other result data is present, the player's current area name is used.
            actLogPram.param3 = Ingame.inst.player.CurrentfieldData.Name;
        }

        // param3 is null here only when the branch that filled it returned null; a warning is
        // logged and the slot is blanked.
        if (actLogPram.param3 == null)
        {
            ArchLogger.Warning("BattleActionLogger.UseSkillLog :: fieldData is null");
            actLogPram.param3 = string.Empty;
        }

        // A per-skill template under actionlog/skill_field/<id> takes priority. It is posted
        // immediately, bypassing both the buffer and the success or failure key.
        string key = LocalizationDB.IgnoreDynamic(string.Format("actionlog/skill_field/{0}", 
                                                                 activeSkillId));
        if (!string.IsNullOrEmpty(key))
        {
            Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(
                AllLogType.LOG,
                string.Format(key, actLogPram.GetParams()),
                string.Empty
            );
        }
        else
        {
            // Without a per-skill template, the text is buffered under UseField and waits for
            // FlushAll.
            addUseSkillLog(flushActLogSeq++, actionLogKey, actLogPram.GetParams());
        }
    }

    public void MakeDetectionLog(EnemyInformationNoti enemyInformationNoti, SkillData data)
    {
        ActionLog_Param commandBuilder = new ActionLog_Param();
        SkillData skillData = data;
        string actionLogKey = string.Empty;
        FlushActionLogSequence flushActLogSeq = FlushActionLogSequence.UseField;

        commandBuilder.param0 = data.GetName();

        // A single enemyInformation means one identified target: its nickname goes to param1 and
        // the result is Ended. A non-empty list instead puts the count in param6 with Success, and
        // neither case gives Failed.
        if (enemyInformationNoti.enemyInformation != null)
        {
            commandBuilder.param1 = enemyInformationNoti.enemyInformation.userNickname;
            actionLogKey = string.Format(
                "{0}_{1}",
                skillData.id,
                SkillResultType.Ended
            );

            commandBuilder.param3 = Ingame.inst.player.CurrentfieldData.Name;
            // Detection logs share the UseField slot with field-skill logs, so whichever of the
            // two is buffered first keeps the slot until the next flush.
            addUseSkillLog(flushActLogSeq, actionLogKey, commandBuilder.GetParams());
            return;
        }
        else if (enemyInformationNoti.enemyInformations != null
            && enemyInformationNoti.enemyInformations.Count > 0)
        {
            commandBuilder.param6 = enemyInformationNoti.enemyInformations.Count;
            actionLogKey = string.Format(
                "{0}_{1}",
                skillData.id,
                SkillResultType.Success
            );
        }
        else
        {
            actionLogKey = string.Format(
                "{0}_{1}",
                skillData.id,
                SkillResultType.Failed
            );
        }
        commandBuilder.param3 = Ingame.inst.player.CurrentfieldData.Name;
        addUseSkillLog(flushActLogSeq, actionLogKey, commandBuilder.GetParams());
    }

    public void FlushAll()
    {
        // Nothing is posted when the buffer is empty.
        if (actionLogs == null || actionLogs.Count == 0)
            return;

        List<string> flushList = new List<string>();

        StringBuilder totalStr = new StringBuilder();

        List<string> flushs = actionLogs.Values.ToList();
        string str = null;
        // Null or empty entries are skipped; the rest are joined with "\n" in the order the
        // dictionary returns its values.
        for (int i = 0, count = flushs == null ? 0 : flushs.Count; i < count; i++)
        {
            str = flushs[i];
            if (string.IsNullOrEmpty(str))
                continue;

            if (i == 0)
            {
                totalStr.Append(str);
            }
            else
            {
                totalStr.Append("\n" + str);
            }
        }

        // All buffered entries become one combined action log rather than one log each.
        flushList.Add(totalStr.ToString());

        for (int i = 0, count = flushList == null ? 0 : flushList.Count; i < count; i++)
        {
            if (flushList[i] == null)
                continue;
            Ingame_Panel<Ingame_Basic>.inst.MakeActionLog(
                AllLogType.LOG,
                flushList[i],
                string.Empty
            );
        }

        // Clearing reopens every sequence slot for addUseSkillLog.
        actionLogs.Clear();
    }
}
