/*
 * Text colour roles, each one a kind of word shown in game text.
 */
namespace BlackSurvival.Model
{
    public enum ColorType
    {
        Normal = 0,
        UserNickname = 1,
        CharacterSkillName = 2,
        ItemSkillName = 3,
        MonsterName = 4,
        Noun = 5
    }
}
