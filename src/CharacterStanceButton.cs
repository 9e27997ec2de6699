/*
 * Shows one combat stance as a selectable button. SetDesc fills the stance icon and name, writes
 * each nonzero stat change as a coloured signed percentage and stacks those labels vertically.
 * Select and Cancel switch the selected look on and off.
 */
using BlackSurvival.Model;
using UnityEngine;

public class CharacterStanceButton : MonoBehaviour
{
    public CharacterStance stance;

    public UISprite iconStance;
    public UISprite buttonStance;
    public UILabel labelName;
    public UILabel labelOffenceRate;
    public UILabel labelDeffenceRete;
    public UILabel labelFindEnemyRate;
    public UILabel labelBeFindRate;
    public UILabel labelBasicRate;

    public UISprite selectedBackground;

    /// <summary>
    /// Layout for SetDesc, where label i of n sits at y = baseHeight + n * plusHeight - hightGap *
    /// i. With three labels they land at 90, 50 and 10; a single label lands at 50.
    /// </summary>
    const float baseHeight = 30;
    const float plusHeight = 20;
    const float hightGap = 40;

    void Awake()
    {
    }

    public void SetDesc(float offenceRate, float deffenceRate, float findEnemyRate, float beFindRate, float itemFindRate)
    {
        iconStance.spriteName = stance.GetSpriteName();
        labelName.text = stance.GetName();

        // Only nonzero rates get text and a slot in this list, in the order they are checked here.
        // Labels for zero rates keep whatever text and position they already had.
        var textBalloon = new System.Collections.Generic.List<UILabel>();
        if (offenceRate != 0)
        {
            labelOffenceRate.text = string.Format("{0}{1} [b]{2}[/b][-]", GetColor(offenceRate, false), LocalizationDB.Dynamic("공격력"), GetPercentText(offenceRate));
            textBalloon.Add(labelOffenceRate);
        }
        if (deffenceRate != 0)
        {
            labelDeffenceRete.text = string.Format("{0}{1} [b]{2}[/b][-]", GetColor(deffenceRate, false), LocalizationDB.Dynamic("방어력"), GetPercentText(deffenceRate));
            textBalloon.Add(labelDeffenceRete);
        }
        if (findEnemyRate != 0)
        {
            labelFindEnemyRate.text = string.Format("{0}{1} [b]{2}[/b][-]", GetColor(findEnemyRate, false), LocalizationDB.Dynamic("적 발견"), GetPercentText(findEnemyRate));
            textBalloon.Add(labelFindEnemyRate);
        }
        if (beFindRate != 0)
        {
            // This is the only stat passed with isReverse true, so its two colour tags are swapped
            // compared with the other four.
            labelBeFindRate.text = string.Format("{0}{1} [b]{2}[/b][-]", GetColor(beFindRate, true), LocalizationDB.Dynamic("발견될 확률"), GetPercentText(beFindRate));
            textBalloon.Add(labelBeFindRate);
        }
        if (itemFindRate != 0)
        {
            labelBasicRate.text = string.Format("{0}{1} [b]{2}[/b][-]", GetColor(itemFindRate, false), LocalizationDB.Dynamic("아이템 발견률"), GetPercentText(itemFindRate));
            textBalloon.Add(labelBasicRate);
        }

        // The first label in the list goes highest, and each later one is hightGap lower.
        for (int i = 0; i < textBalloon.Count; i++)
        {
            textBalloon[i].transform.localPosition = new Vector2(textBalloon[i].transform.localPosition.x, baseHeight + textBalloon.Count * plusHeight - hightGap * i);
        }

    }

    /// <summary>
    /// Turns a fraction into a percentage: 0.15 gives "+15%" and -0.1 gives "-10%". Zero would
    /// print "0%", but SetDesc never passes zero.
    /// </summary>
    string GetPercentText(float rate)
    {
		if(rate > 0)
        {
			return string.Format("+{0}%", rate * 100);
        }
		else
        {
			return string.Format("{0}%", rate * 100);
		}
	}

    /// <summary>
    /// Returns an NGUI colour tag, which SetDesc closes with "[-]". Zero gets its own neutral tag,
    /// and isReverse swaps the tags used for positive and negative values.
    /// </summary>
    string GetColor(float rate, bool isReverse)
    {
		if(rate > 0)
        {
            if(isReverse)
            {
				return "[DE6B5B]";
            }
            else
            {
				return "[69E291]";
			}
		}
        else if(rate == 0)
        {
			return "[C3BEACFF]";
		}
		else
        {
            if (isReverse)
            {
                return "[69E291]";
            }
            else
            {
				return "[DE6B5B]";
            }
		}
    }

    public void Select()
    {
        SetSelectedBackground(true);
    }

    public void Cancel()
    {
        SetSelectedBackground(false);
    }

    /// <summary>
    /// Both the GrayScale flag on the button sprite and the background's visibility follow the same
    /// selected state.
    /// </summary>
    void SetSelectedBackground(bool isSelected)
    {
        buttonStance.GrayScale(isSelected);
        selectedBackground.gameObject.SetActive(isSelected);
    }
}
