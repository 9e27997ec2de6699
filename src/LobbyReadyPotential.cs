/*
 * Lets the player cycle through potential skills before a match, showing the current one's name
 * and icon. Init starts on the user's activated skill, each click moves to the next one, and
 * getSelectedSkillData gives the selection to callers.
 */
using UnityEngine;
using System.Collections.Generic;
using BlackSurvival.Model;

public class LobbyReadyPotential : MonoBehaviour {
    public UILabel labelName;
    public UISprite spriteIcon;

    List<UserPotentialSkill> potentialList;
    int selectedIndex = -1;

    public void Init(List<UserPotentialSkill> list)
    {
        // A null list becomes empty, so clicks do nothing. selectedIndex is -1 when the activated
        // skill isn't in the list.
        potentialList = list != null ? list : new List<UserPotentialSkill>();
        selectedIndex = potentialList.FindIndex(x => x.skillId == Lobby.inst.user.PlayUser.activatedPotentialSkillId);
        UpdateView();
    }

    public void Clear()
    {
        potentialList = null;
        selectedIndex = -1;
    }

    public void OnClickPotential()
    {
        if (potentialList == null || potentialList.Count == 0)
        {
            return;
        }
        // Wraps around: with 3 skills index 2 goes to 0, and -1 also goes to 0.
        selectedIndex = (selectedIndex + 1) % potentialList.Count;
        UpdateView();
    }

    public SkillData getSelectedSkillData()
    {
        if (potentialList == null || selectedIndex < 0)
        {
            return null;
        }
        // Also returns null when the skill id isn't in GameDB.skill, which blanks the label and
        // icon.
        return GameDB.skill.Find(potentialList[selectedIndex].skillId);
    }

    void UpdateView()
    {
        SkillData data = getSelectedSkillData();
        labelName.text = data != null ? data.GetName() : string.Empty;
        spriteIcon.spriteName = data != null ? data.GetIconSprite() : string.Empty;
    }
}
