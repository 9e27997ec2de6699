/*
 * Resolves a Skill enum value to its SkillData row in GameDB by its integer value, returning null
 * for Skill.NONE without querying the table.
 */
using UnityEngine;

namespace BlackSurvival.Model
{
    public static class SkillExtension
    {
        public static SkillData data(this Skill skill)
        {
            if(skill == Skill.NONE)
            {
                return null;
            }

            return GameDB.skill.Find((int)skill);
        }
    }
}
