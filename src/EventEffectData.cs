/// <summary>
/// Holds one queued effect request: its type, a character number and, optionally, a nickname,
/// damage and skill code. The two-argument constructor sets damage and skill code to zero and
/// leaves the nickname null. The getters return an empty string for a zero skill code or for damage
/// of zero or less. Otherwise skill names come from GameDB.skill, with the item variant wrapped in
/// an [E0FFFF]...[-] colour tag. Damage is wrapped in bold tags, so 250 gives "[b]250[/b]".
/// </summary>
public class EventEffectData
{
    const int NONE = 0;

    private EventEffectType eventEffectType;
    private int eventCharSkinType;
    private string nickname;
    private int damage;
    private int skillCode;

    public EventEffectData(EventEffectType _Type, int _Char)
    {
        eventEffectType = _Type;
        eventCharSkinType = _Char;
        damage = NONE;
        skillCode = NONE;
    }

    // 데미지에 대한 연출 정보 데이터
    public EventEffectData(EventEffectType _Type, int _Char, string nickname, int damage, int skillCode)
    {
        eventEffectType = _Type;
        eventCharSkinType = _Char;
        this.nickname = nickname;
        this.damage = damage;
        this.skillCode = skillCode;
    }

    public EventEffectType GetEventType()
    {
        return eventEffectType;
    }

    public string GetNickName()
    {
        return nickname;
    }

    public int GetCharNum()
    {
        return eventCharSkinType;
    }

    public string GetSkillName()
    {
        if (skillCode == NONE)
        {
            return string.Empty;
        }
        return GameDB.skill.GetName(skillCode);
    }

    public string GetItemSkillName()
    {
        if (skillCode == NONE)
        {
            return string.Empty;
        }

        return string.Format("[E0FFFF]{0}[-]", GameDB.skill.Find(skillCode).GetName());
    }

    public string GetDamage()
    {
        if (damage <= 0)
        {
            return string.Empty;
        }

        return string.Format("[b]{0}[/b]", damage);
    }
}
