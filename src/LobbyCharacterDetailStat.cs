/*
 * Shows a character's stats in the lobby detail view: a name label, four paired min/max bars and a
 * ranked list of weapon masteries. Awake collects the slider and mastery widgets from the child
 * objects, skipping any child that lacks the expected parts. SetStat then fills them for a class
 * and grade. Each bar is a stat divided by a fixed cap. Masteries are base values plus a bonus for
 * the class's random mastery types, sorted from highest to lowest.
 */
using System.Collections.Generic;
using UnityEngine;
using BlackSurvival.Model;

public class LobbyCharacterDetailStat : MonoBehaviour
{
    /// <summary>
    /// One weapon's mastery during ranking; additionalValue stays 0 unless the weapon is one of the
    /// class's random mastery types.
    /// </summary>
    private class GradeInfo
    {
        public WeaponType weaponType;
        public float baseValue;
        public float additionalValue;
        public GradeInfo(WeaponType weaponType, float baseValue)
        {
            this.weaponType = weaponType;
            this.baseValue = baseValue;
            this.additionalValue = 0;
        }
    }

    private UISlider sliderOffence;
    private UISlider sliderMaxOffence;
    private UISlider sliderDefence;
    private UISlider sliderMaxDefence;
    private UISlider sliderHealth;
    private UISlider sliderMaxHealth;
    private UISlider sliderStamina;
    private UISlider sliderMaxStamina;

    /// <summary>
    /// Fixed caps that each stat is divided by to get a slider fraction, shared by the min and max
    /// bars.
    /// </summary>
    private const float maxHealth = 270f;
    private const float maxStamina = 270f;
    private const float maxOffence = 70f;
    private const float maxDefence = 70f;

    private const int maxFamiliarityCount = 4;

    private List<MasteryItem> masteryItemList;

    private List<LobbyCharacterDetailStatSlider> statSliderList;

    private UILabel characterName;

    private void Awake()
    {
        statSliderList = new List<LobbyCharacterDetailStatSlider>();
        // Children of StatList must be in the order offence, defence, health, stamina, because
        // SetSlider pairs them with values by index.
        Transform statList = GameUtil.Bind<Transform>(transform, "StatList");
        for (int i = 0; i < statList.childCount; ++i)
        {
            LobbyCharacterDetailStatSlider statSlider = LobbyCharacterDetailStatSlider.Create(statList.GetChild(i));
            if (statSlider == null)
            {
                ArchLogger.Error("[LobbyCharacterDetailStat.Awake] '{0}' is not stat item.", statList.GetChild(i).name);
                continue;
            }
            statSliderList.Add(statSlider);
        }

        masteryItemList = new List<MasteryItem>();
        Transform masteryList = GameUtil.Bind<Transform>(this.transform, "MasteryList");
        for (int i = 0; i < masteryList.childCount; i++)
        {
            MasteryItem mastery = MasteryItem.Create(masteryList.GetChild(i));
            if (mastery == null)
            {
                ArchLogger.Error("[LobbyCharacterDetailStat.Awake] '{0}' is not mastery item.", masteryList.GetChild(i).name);
                continue;
            }

            masteryItemList.Add(mastery);
        }

        characterName = GameUtil.Bind<UILabel>(this.transform, "Name/Label");
    }

    /// <summary>
    /// A NONE grade is rejected before any widget changes, so the view keeps its previous values.
    /// </summary>
    public void SetStat(CharacterClassData characterClassData, CharacterGrade characterGrade)
    {
        if (characterGrade == CharacterGrade.NONE)
        {
            ArchLogger.Error("[LobbyCharacterDetailStat.SetStat] characterGrade is none");
            return;
        }

        SetCharacterName(characterClassData.Name);
        SetSlider(characterClassData, characterGrade);
        SetMastery(characterClassData, characterGrade);
    }

    public void SetCharacterName(string characterName)
    {
        this.characterName.text = characterName;
    }

    private void SetSlider(CharacterClassData characterClassData, CharacterGrade characterGrade)
    {
        // The grade's integer value selects the level whose ability data is shown.
        CharacterStat grade = characterClassData.GetSelectLevelAbilityData((int)characterGrade);

        List<LobbyCharacterDetailStatInfo> statValueSetList = new List<LobbyCharacterDetailStatInfo>();
        statValueSetList.Add(LobbyCharacterDetailStatInfo.Create(grade.offence, maxOffence, grade.MaxOffence, maxOffence));
        statValueSetList.Add(LobbyCharacterDetailStatInfo.Create(grade.defence, maxDefence, grade.MaxDefence, maxDefence));
        statValueSetList.Add(LobbyCharacterDetailStatInfo.Create(grade.health, maxHealth, grade.MaxHeath, maxHealth));
        statValueSetList.Add(LobbyCharacterDetailStatInfo.Create(grade.stamina, maxStamina, grade.MaxStamina, maxStamina));

        // Assumes no more than four sliders, since statValueSetList always has exactly four
        // entries.
        for (int i = 0; i < statSliderList.Count; ++i)
        {
            statSliderList[i].SetSlider(statValueSetList[i].minValue, statValueSetList[i].minStandardValue, statValueSetList[i].maxValue, statValueSetList[i].maxStandardValue);
        }
    }

    private void SetMastery(CharacterClassData characterClassData, CharacterGrade characterGrade)
    {
        // Mastery always comes from the first ability entry, whatever the grade.
        CharacterStat selectLevelMasteryData = characterClassData.ability[0];

        List<GradeInfo> masteryList = new List<GradeInfo>();
        masteryList.Add(new GradeInfo(WeaponType.PUNCH, selectLevelMasteryData.punchFamiliarity));
        masteryList.Add(new GradeInfo(WeaponType.BLADE, selectLevelMasteryData.bladeFamiliarity));
        masteryList.Add(new GradeInfo(WeaponType.BOW, selectLevelMasteryData.bowFamiliarity));
        masteryList.Add(new GradeInfo(WeaponType.BLUNT, selectLevelMasteryData.bluntFamiliarity));
        masteryList.Add(new GradeInfo(WeaponType.GUN, selectLevelMasteryData.gunFamiliarity));
        masteryList.Add(new GradeInfo(WeaponType.STAB, selectLevelMasteryData.stabFamiliarity));
        masteryList.Add(new GradeInfo(WeaponType.THROW, selectLevelMasteryData.throwFamiliarity));

        foreach (var randomType in characterClassData.randomMasteryType)
        {
            var find = masteryList.Find(x => x.weaponType == randomType);
            if (find != null)
            {
                // Every random type gets the same additionalFamiliarity value; weapon types not in
                // the seven above are ignored.
                find.additionalValue = selectLevelMasteryData.additionalFamiliarity;
            }
        }

        // Sorts by total in descending order. For example, blade 3 with bonus 1 (total 4) ranks
        // above punch 3.5. List.Sort is unstable, so tied weapons can come out in either order.
        masteryList.Sort((x, y) => (y.baseValue + y.additionalValue).CompareTo(x.baseValue + x.additionalValue));

        for (int i = 0; i < masteryList.Count; i++)
        {
            // Only as many masteries are shown as there are items; the lowest-ranked ones are
            // dropped.
            if (masteryItemList.Count <= i)
                break;

            // A bonus under 0.1 in magnitude counts as none, which tolerates float noise around
            // zero.
            bool existAdditionalFamiliarity = Mathf.Abs(masteryList[i].additionalValue) < 0.1f ? false : true;
            masteryItemList[i].SetMasteryTooltip(existAdditionalFamiliarity, characterClassData.characterNum);
            masteryItemList[i].SetMasteryInfo(masteryList[i].weaponType, masteryList[i].baseValue, masteryList[i].additionalValue);
        }
    }
}

/// <summary>
/// Plain holder for one stat's value and cap pair, for both the min and max bars.
/// </summary>
public class LobbyCharacterDetailStatInfo
{
    public LobbyCharacterDetailStatInfo(float minValue, float minStandardValue, float maxValue, float maxStandardValue)
    {
        this.minValue = minValue;
        this.minStandardValue = minStandardValue;
        this.maxValue = maxValue;
        this.maxStandardValue = maxStandardValue;
    }

    public float minValue { get; set; }
    public float minStandardValue { get; set; }
    public float maxValue { get; set; }
    public float maxStandardValue { get; set; }

    public static LobbyCharacterDetailStatInfo Create(float minValue, float minStandardValue, float maxValue, float maxStandardValue)
    {
        LobbyCharacterDetailStatInfo info = new LobbyCharacterDetailStatInfo(minValue, minStandardValue, maxValue, maxStandardValue);
        return info;
    }
}

public class LobbyCharacterDetailStatSlider
{
    private Transform sliderTransform;
    private UISlider minSlider;
    private UISlider maxSlider;

    public LobbyCharacterDetailStatSlider(Transform sliderTransform)
    {
        this.sliderTransform = sliderTransform;
        minSlider = GameUtil.Bind<UISlider>(this.sliderTransform, "MinAbilitySlider");
        maxSlider = GameUtil.Bind<UISlider>(this.sliderTransform, "MaxAbilitySlider");
    }

    /// <summary>
    /// Returns null when either child slider is missing; Awake logs and skips such children.
    /// </summary>
    public static LobbyCharacterDetailStatSlider Create(Transform sliderTransform)
    {
        LobbyCharacterDetailStatSlider lobbyCharacterDetailStatSlider = new LobbyCharacterDetailStatSlider(sliderTransform);
        if (lobbyCharacterDetailStatSlider.minSlider == null || lobbyCharacterDetailStatSlider.maxSlider == null)
        {
            return null;
        }

        return lobbyCharacterDetailStatSlider;
    }

    /// <summary>
    /// Each fill is value over cap. For example, offence 35 with cap 70 gives 0.5. A value above
    /// its cap would exceed 1.
    /// </summary>
    public void SetSlider(float minValue, float minStandardValue, float maxValue, float maxStandardValue)
    {
        minSlider.value = minValue / minStandardValue;
        maxSlider.value = maxValue / maxStandardValue;
    }
}
