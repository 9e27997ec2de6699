/*
 * Maps a SkillColor to a fixed colour for green, red and blue, and white for any other value.
 */
using UnityEngine;

public static class SkillColorExtension
{
    public static Color GetColor(this SkillColor skillColor)
    {
        switch (skillColor)
        {
            case SkillColor.GREEN:
                return new Color32(84, 202, 88, 255);
            case SkillColor.RED:
                return new Color32(242, 38, 19, 255);
            case SkillColor.BLUE:
                return new Color32(61, 142, 255, 255);
        }

        return Color.white;
    }
}
