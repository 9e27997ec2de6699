/// <summary>
/// Wraps text in a bracketed color tag chosen by the skill holder and closes it with [-].
/// CHARACTER, ITEM and POTENTIAL each get their own color code, and any other holder value returns
/// the text without a tag.
/// </summary>
public static class SkillHolderExtionsion
{
    public static string GetColor(SkillHolder holder, string text)
    {
        switch (holder)
        {
            case SkillHolder.CHARACTER:
                return string.Format("[FFD800]{0}[-]", text);
            case SkillHolder.ITEM:
                return string.Format("[29F0E4]{0}[-]", text);
            case SkillHolder.POTENTIAL:
                return string.Format("[B062FF]{0}[-]", text);
        }

        return text;
    }
}
