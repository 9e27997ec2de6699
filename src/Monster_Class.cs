/*
 * Maps three monster names onto MonsterClass values; STRONG_WIKLINE is one past MAGE.
 */
using BlackSurvival.Model;

public enum Monster_Class
{
	HUNTING_DOG = MonsterClass.HUNTING_DOG,
	WIKLINE = MonsterClass.WICKELINE,
	STRONG_WIKLINE = MonsterClass.MAGE + 1,
}
