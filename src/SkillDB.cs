/*
 * Wraps a list of SkillData that is either empty or taken from a deserialized Model, and answers
 * per-id queries by linear search. Every getter returns an empty string, or SkillHolder.NONE for
 * the holder, when no skill has that id.
 */
using System.Collections.Generic;

public class SkillDB : Singleton<SkillDB>
{
	public readonly List<SkillData> skillData;
	
	public SkillDB() {
		skillData = new List<SkillData>();
	}
	
	public SkillDB(Model model) {
		// Keeps the model's list object itself, so later changes to that list show through this
		// database.
		this.skillData = model.skillData;
	}
	
	// find
	
	public SkillData Find(int id) {
		// Returns the first entry with a matching id or null; any later duplicates are never
		// reached.
		return skillData.Find(data => data.id == id);
	}
	
	// get from data
	
	public string GetColorName(int id) {
		SkillData skillData = Find(id);
		if (skillData != null) {
			return skillData.GetColorName();
		}
		return string.Empty;
	}
	
	public string GetName(int id) {
		SkillData skillData = Find(id);
		if (skillData != null) {
			return skillData.GetName();
		}
		return string.Empty;
	}
	
	public string GetTooltipName(int id) {
		SkillData skillData = Find(id);
		if (skillData != null) {
			return skillData.GetCaseByCaseName();
		}
		return string.Empty;
	}
	
	public string GetDesc(int id) {
		SkillData skillData = Find(id);
		if (skillData != null) {
			return skillData.GetDesc();
		}
		return string.Empty;
	}
	
	public string GetIconSprite(int id) {
		SkillData skillData = Find(id);
		if (skillData == null) {
			return string.Empty;
		}
		return skillData.GetIconSprite();
	}
	
	public SkillHolder GetHolder(int id) {
		SkillData skillData = Find(id);
		if(skillData == null) {
			return SkillHolder.NONE;
		}
		return skillData.holder;
	}
	
	public class Model
	{
		public List<SkillData> skillData;
	}
}
