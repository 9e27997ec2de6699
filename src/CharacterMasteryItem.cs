/*
 * Fills a grid of mastery widgets with a character's weapon familiarity values, highest first.
 * Init collects one MasteryItem for each child of MasteryGrid and logs any child that
 * MasteryItem.Create rejects. SetMasteryInfomations reads the first ability entry and builds one
 * GradeInfo for each of seven weapon types. It adds the bonus familiarity to the random mastery
 * types, sorts by total in descending order and writes as many entries as there are widgets.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

public class CharacterMasteryItem : MonoBehaviour
{
    /// <summary>
    /// Filled in grid child order, so the i-th widget shows the weapon with the i-th highest total.
    /// </summary>
    private List<MasteryItem> masteryItems;

    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        masteryItems = new List<MasteryItem>();

        var masteryGrid = GameUtil.Bind<Transform>(transform, "MasteryGrid");

        for (var i = 0; i < masteryGrid.childCount; i++)
        {
            var masteryItem = MasteryItem.Create(masteryGrid.GetChild(i));

            if (masteryItem == null)
            {
                ArchLogger.Error("[" + GetType().Name +
                                 ".Init] '{0}' is not mastery item.", masteryGrid.GetChild(i).name);
            }
            else
            {
                masteryItems.Add(masteryItem);
            }
        }
    }

    public void SetMasteryInfomations(CharacterClass characterClass)
    {
        // The enum's integer value is the key passed to GameDB.character.Find.
        SetMasteryInfomations(GameDB.character.Find((int)characterClass));
    }

    public void SetMasteryInfomations(CharacterClassData characterClassData)
    {
        if (characterClassData == null)
        {
            ArchLogger.Error("[" + GetType().Name +
                             ".SetMasteryInfomations] characterClassData is null.");
            return;
        }

        if (characterClassData.ability == null || characterClassData.ability.Count <= 0)
        {
            ArchLogger.Error("[" + GetType().Name +
                             ".SetMasteryInfomations] characterClassData.ability is null or empty.");
            return;
        }

        // Only the first ability entry is read; later entries have no effect on this view.
        var mastery = characterClassData.ability[0];
        var gradeInfoList = new List<GradeInfo>();
        gradeInfoList.Add(new GradeInfo(WeaponType.PUNCH, mastery.punchFamiliarity));
        gradeInfoList.Add(new GradeInfo(WeaponType.BLADE, mastery.bladeFamiliarity));
        gradeInfoList.Add(new GradeInfo(WeaponType.BOW, mastery.bowFamiliarity));
        gradeInfoList.Add(new GradeInfo(WeaponType.BLUNT, mastery.bluntFamiliarity));
        gradeInfoList.Add(new GradeInfo(WeaponType.GUN, mastery.gunFamiliarity));
        gradeInfoList.Add(new GradeInfo(WeaponType.STAB, mastery.stabFamiliarity));
        gradeInfoList.Add(new GradeInfo(WeaponType.THROW, mastery.throwFamiliarity));
        // A listed random type that is not one of the seven weapon types above finds no GradeInfo
        // and is skipped.
        foreach (var randomType in characterClassData.randomMasteryType)
        {
            var gradeInfo = gradeInfoList.Find(x => x.weaponType == randomType);
            if (gradeInfo != null)
            {
                gradeInfo.additionalValue = mastery.additionalFamiliarity;
            }
        }

        // Sorts on base plus bonus, highest first: punch 3 and blade 2 with a bonus of 2 puts
        // blade (4) before punch (3). List.Sort is not stable, so equal totals can come out in any
        // order.
        gradeInfoList.Sort((x, y) => (y.baseValue + y.additionalValue).CompareTo(x.baseValue + x.additionalValue));

        for (var i = 0; i < gradeInfoList.Count; i++)
        {
            // Weapon types beyond the number of widgets are not shown.
            if (masteryItems.Count <= i)
            {
                break;
            }

            // A bonus whose absolute value is under 0.1 counts as no random mastery, so 0.05 shows
            // as plain.
            var isRandom = Mathf.Abs(gradeInfoList[i].additionalValue) < 0.1f ? false : true;

            masteryItems[i].SetMasteryTooltip(isRandom, characterClassData.characterNum);
            masteryItems[i].SetMasteryInfo(gradeInfoList[i].weaponType, gradeInfoList[i].baseValue,
                gradeInfoList[i].additionalValue);
        }
    }

    /// <summary>
    /// Pairs one weapon type with its base familiarity and a random bonus that starts at zero.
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
            additionalValue = 0;
        }
    }
}
