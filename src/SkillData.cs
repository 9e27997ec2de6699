/*
 * One skill definition deserialized from short JSON keys, with helpers that build localization
 * keys, pick the icon sprite and atlas, and classify the skill. Name, description and log text
 * come from LocalizationDB with keys of the form category/id, so skill 5 reads its name from
 * "skill_name/5".
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Newtonsoft.Json;
using UnityEngine;

public class SkillData
{
    [JsonProperty("id")]
    public readonly int id;

    [JsonProperty("hld")]
    public readonly SkillHolder holder;

    [JsonProperty("sty")]
    public readonly SkillType skillType;

    [JsonProperty("sat")]
    public readonly SkillActivateType skillActivateType;

    [JsonProperty("san")]
    public readonly SkillActiveNotiType skillActiveNotiType;

    [JsonProperty("sln")]
    public readonly SkillLogNotiType skillLogNotiType;

    [JsonProperty("stt")]
    public readonly StackType stackType;

    [JsonProperty("scl")]
    public readonly SkillColor skillColor;

    [JsonProperty("cst")]
    public readonly int castingTime;

    [JsonProperty("clt")]
    public readonly int coolTime;

    [JsonProperty("ahi")]
    public readonly bool alwaysHit;

    [JsonProperty("crh")]
    public readonly bool criticalHappen;

    [JsonProperty("ptg")]
    public readonly bool PlayerTarget;

    [JsonProperty("ste")]
    public readonly List<int> statusEffects = new List<int>();

    /// <summary>
    /// Alias for id.
    /// </summary>
    [JsonIgnore]
    public int skillId
    {
        get { return id; }
    }

    public string GetName()
    {
        return LocalizationDB.Dynamic(string.Format("skill_name/{0}", id));
    }

    public string GetCaseByCaseName()
    {
        return LocalizationDB.Dynamic(string.Format("skill_case_name/{0}", id));
    }

    public string GetColorName()
    {
        return SkillHolderExtionsion.GetColor(holder, GetName());
    }

    public string GetDesc()
    {
        return LocalizationDB.Dynamic(string.Format("skill_desc/{0}", id));
    }

    public string GetDescAdd()
    {
        return LocalizationDB.Dynamic(string.Format("skill_desc_add/{0}", id));
    }

    public string GetActionLog()
    {
        // Skills with no log notification give an empty string without a localization lookup.
        if (skillLogNotiType == SkillLogNotiType.None)
        {
            return string.Empty;
        }

        return LocalizationDB.Dynamic(string.Format("skill_log/{0}", id));
    }

    public string GetSkillTypeDesc()
    {
        return LocalizationDB.Dynamic(string.Format("SkillType/Name/{0}", skillType));
    }

    public string getCooltimeDesc()
    {
        // Skills whose coolTime is zero or negative get no cooldown text; otherwise coolTime is
        // formatted into the localized string.
        if (coolTime <= 0)
        {
            return string.Empty;
        }

        return LocalizationDB.StringFormat("재사용 대기시간 {0}초", coolTime);
    }

    public string GetIconSprite()
    {
        // Sprite names are "S" followed by the id, so skill 5 uses "S5".
        return string.Format("S{0}", id);
    }

    public string GetAtlas()
    {
        // Potential skills take icons from the PotentialIcons atlas, every other holder from
        // StatusIcons.
        return holder == SkillHolder.POTENTIAL ? "PotentialIcons" : "StatusIcons";
    }

    public Color GetFrameColor()
    {
        return skillColor.GetColor();
    }

    public bool IsBuffEffect()
    {
        // Every colour other than RED counts as a buff, including values that SkillColorExtension
        // shows as white.
        return skillColor != SkillColor.RED;
    }

    public bool IsRecoveryDeduff()
    {
        // True only for the three listed skill ids.
        return id == (int)Skill.OVERHYDRATION_E || id == (int)Skill.STUFFED_E || id == (int)Skill.HANGOVER_E;
    }

    /// <summary>
    /// Defence and DefenceOnlyMe always count, Both counts only when includeBoth is true, and any
    /// other type is false.
    /// </summary>
    public bool IsDefenceSkill(bool includeBoth)
    {
        switch (skillLogNotiType)
        {
            case SkillLogNotiType.Defence:
            case SkillLogNotiType.DefenceOnlyMe:
                return true;
            case SkillLogNotiType.Both:
                return includeBoth;
        }

        return false;
    }
}
