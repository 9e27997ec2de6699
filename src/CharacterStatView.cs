/*
 * Big popup that shows one character's description, mastery and stats for each grade, through the
 * three child views that Init binds. SetCharacterData stores the class data, fills the description
 * and mastery views, then presses the tab whose ButtonProperty.optionNumber equals the requested
 * grade. OnGradeChange reads the stored data to load stats for a grade tab's option number.
 * OnClose drops the stored data, so a later grade change logs an error and shows nothing.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

/// <summary>
///     Character의 Charactor_StatItem, Charactor_DescItem, Charactor_MasteryItem의 스크립트를 통합관리
/// </summary>
public class CharacterStatView : BigPopUpView
{
    private readonly List<ArchTabButton> tabButtonList = new List<ArchTabButton>();

    private CharacterStatItem stat;
    private CharacterDescItem desc;
    private CharacterMasteryItem mastery;

    private CharacterClassData currentCharacterData;

    protected void Awake()
    {
        Init();
    }

    protected override void OnOpen()
    {
    }

    protected override void OnClose()
    {
        currentCharacterData = null;
    }

    public void Init()
    {
        stat = GameUtil.Bind<CharacterStatItem>(transform, "Stat");
        desc = GameUtil.Bind<CharacterDescItem>(transform, "Desc");
        mastery = GameUtil.Bind<CharacterMasteryItem>(transform, "Mastery");

        // Inactive children are included, so tabs that are hidden during Init are still found.
        tabButtonList.AddRange(gameObject.GetComponentsInChildren<ArchTabButton>(true));
    }

    public override void RequestData(Action<bool> responsedCallback)
    {
        // There is nothing to load, so success is reported at once.
        responsedCallback.Invoke(true);
    }

    public void SetCharacterData(CharacterClassData characterClassData, CharacterGrade characterGrade)
    {
        // Assigned before the null check, so a null argument also clears the data that
        // OnGradeChange reads.
        currentCharacterData = characterClassData;
        if (characterClassData == null)
        {
            ArchLogger.Error("[CharacterMasteryItem.SetCharacter] characterClassData is null");
            return;
        }

        desc.SetDesc(characterClassData);
        mastery.SetMasteryInfomations(characterClassData);

        // The tab is matched by comparing the grade's integer value with optionNumber.
        var archTabButton = tabButtonList.Find(x =>
        {
            var buttonProperty = x.GetComponent<ButtonProperty>();
            return buttonProperty.optionNumber == (int)characterGrade;
        });

        archTabButton.PushButton();
    }

    public void OnGradeChange(ButtonProperty buttonProperty)
    {
        if (currentCharacterData == null)
        {
            ArchLogger.Error("[CharacterMasteryItem.SetChangeGrade] currentCharacterData is null");
            return;
        }

        // An optionNumber outside CharacterGrade passes null, which blanks both stat columns.
        if (Enum.IsDefined(typeof(CharacterGrade), buttonProperty.optionNumber))
        {
            SetCharacterStat(currentCharacterData.GetSelectLevelAbilityData(buttonProperty.optionNumber));
        }
        else
        {
            SetCharacterStat(null);
        }
    }

    private void SetCharacterStat(CharacterStat characterStat)
    {
        float[] lowValueStat = null;
        float[] highValueState = null;
        if (characterStat != null)
        {
            // The order must match the headings in CharacterStatItem: attack, defence, health,
            // then stamina.
            lowValueStat = new[]
            {
                characterStat.offence,
                characterStat.defence,
                characterStat.maxHealth,
                characterStat.maxStamina
            };

            //max stat불러오기
            highValueState = new[]
            {
                characterStat.MaxOffence,
                characterStat.MaxDefence,
                characterStat.MaxHeath,
                characterStat.MaxStamina
            };
        }

        stat.SetStatLables(lowValueStat, highValueState);
    }
}
