/*
 * Binds the child StatusIcons to skill ids and keeps them in step with the observer's status
 * events. InitSkillIcons assigns icons in order to skills found in GameDB. The activate, update
 * and deactivate handlers then change the icon for that skill id and ignore ids with no icon or id
 * 0. The handlers are subscribed in Awake and removed in OnDestroy.
 */
using BlackSurvival.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Observer_PlayerSkill : MonoBehaviour
{
	public StatusIconTooltip tooltip;

	private StatusIcon[] icons;
	private Dictionary<int, StatusIcon> skills;

	private void Awake()
	{
		icons = this.GetComponentsInChildren<StatusIcon>();
		skills = new Dictionary<int, StatusIcon>();
		Ingame.inst.observer.OnStatusActivated += SkillActivated;
		Ingame.inst.observer.OnStatusUpdated += SkillUpdated;
		Ingame.inst.observer.OnStatusDeactivated += SkillDeactivated;
	}

	private void OnDestroy()
	{
		if(Ingame.inst != null)
		{
			Ingame.inst.observer.OnStatusActivated -= SkillActivated;
			Ingame.inst.observer.OnStatusUpdated -= SkillUpdated;
			Ingame.inst.observer.OnStatusDeactivated -= SkillDeactivated;
		}
	}

	public void InitSkillIcons(List<SkillStatus> skillStatusList)
	{
		if(skillStatusList == null || skillStatusList.Count <= 0) return;

		// i advances only for skills found in GameDB; with three ids where the second is unknown,
		// icons 0 and 1 are used. The loop stops when icons run out, and skills.Add throws on a
		// duplicate skill id.
		for(int i = 0, j = 0 ; j < skillStatusList.Count && i < icons.Length; ++j)
		{
			SkillData data = GameDB.skill.Find(skillStatusList[j].skillId);
			if(data == null) continue;

			icons[i].InitAtlas(data.GetAtlas());
			icons[i].Init(data.GetIconSprite(),1, data.GetFrameColor(),  data.GetName(), data.coolTime, data.GetDesc(), String.Empty, tooltip, i);
			skills.Add(skillStatusList[j].skillId, icons[i]);
			i++;
		}
	}

	public void SkillActivated(TargetStatus status, bool target)
	{
		if (status.id == 0) return;

		StatusIcon statusIcon = null;
		if(!skills.ContainsKey(status.id)) return;
		statusIcon = skills[status.id];

		if (statusIcon == null) return;

		// Stacks are shown only on activation with a positive count; SkillUpdated sets the stack
		// every time.
		if (status.stack > 0)
		{
			statusIcon.ShowStack();
			statusIcon.SetStack(status.stack, status.maxStack);
		}

		if (status.duration > 0)
			statusIcon.StartDuration(status.duration, status.duration, () => statusIcon.SetStack(status.stack, status.maxStack));

		if (status.cooltime > 0)
			statusIcon.StartCooltime(status.cooltime, status.cooltime);
	}

	public void SkillUpdated(TargetStatus status, bool target)
	{
		if (status.id == 0) return;
		if (skills == null) return;
		if (!skills.ContainsKey(status.id)) return;

		StatusIcon statusIcon = skills[status.id];
		if (statusIcon == null) return;

		statusIcon.SetStack(status.stack, status.maxStack);

		if (status.duration > 0)
			statusIcon.StartDuration(status.duration, status.duration);

		if (status.cooltime > 0)
			statusIcon.StartCooltime(status.cooltime, status.cooltime);
	}

	public void SkillDeactivated(StatusType type, int id, bool target)
	{
		if (id == 0) return;
		bool _bool = skills.ContainsKey(id);
		if (_bool == false) return;
		// Deactivation ends any running duration by starting a zero-length one; the stack and
		// cooldown are left unchanged.
		skills[id].StartDuration(0, 0);
	}
}
