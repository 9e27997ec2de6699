/*
 * Describes minimap skill markers: the extension methods classify MinimapSkillType values, and
 * FieldMapSkillIcon sets its UISprite's name, depth and scale from one such type. Init picks a
 * sprite per type and turns any RotateControl off, turning it back on at speed 2 only for
 * RandomBox. Init_Wickline sets a fixed mob marker with a higher depth offset. Awake must cache
 * the sprite before either Init runs.
 */
using UnityEngine;

using BlackSurvival.Model;


public static class MinimapSkillTypeExtension
{
    /// <summary>
    /// Only SuperEye and HieAndSeek count as one-shot; every other type, including None, returns
    /// false.
    /// </summary>
    public static bool IsOneShot(this MinimapSkillType type)
    {
        switch (type)
        {
            case MinimapSkillType.SuperEye:     return true;
            case MinimapSkillType.HieAndSeek:   return true;
            default: return false;
        }
    }

    /// <summary>
    /// Only the three filming types map to a time-trail status; any other type gives NONE.
    /// </summary>
    public static TimeTrailStatus ConvertTimeTrailStatus(this MinimapSkillType type)
    {
        switch(type)
        {
            case MinimapSkillType.Filming:
                return TimeTrailStatus.FILMING;
            case MinimapSkillType.Ready_Filming:
                return TimeTrailStatus.FILMING_READY;
            case MinimapSkillType.Complete_Filming:
                return TimeTrailStatus.FILMING_COMPLETE;
            default:
                return TimeTrailStatus.NONE;
        }
    }
}

public class FieldMapSkillIcon : MonoBehaviour
{
    private UISprite SkillIcon;
    private MinimapSkillType skilltype;
    private BlackSurvival.Model.TimeTrailStatus timeTrailStatus;

    private void Awake()
    {
        SkillIcon = GetComponent<UISprite>();
    }

    public void Init_Wickline()
    {
        skilltype = MinimapSkillType.Observer_Wickline;
        timeTrailStatus = TimeTrailStatus.NONE;

        if (GetComponent<RotateControl>())
        {
            GetComponent<RotateControl>().enabled = false;
            GetComponent<RotateControl>().FlagRotate = false;
        }

        SkillIcon.spriteName = string.Format("Ingame_Mob_Abil_Icon_{0:000}", 8);

        // The +20 offset puts this marker five depth levels above where Init would put the same
        // type. The depth also becomes the object's name.
        SkillIcon.depth = (int)skilltype + 20;
        this.gameObject.name = SkillIcon.depth.ToString();
        SkillIcon.MakePixelPerfect();
        this.transform.localScale = Vector3.one * 0.8f;
    }

    /// <summary>
    /// The defaults make a call with no arguments produce a None marker with no time-trail status.
    /// </summary>
    public void Init(MinimapSkillType type = MinimapSkillType.None, int mob = 0, TimeTrailStatus timeTrailStatus = TimeTrailStatus.NONE)
    {
        skilltype = type;
        this.timeTrailStatus = timeTrailStatus;
        if (GetComponent<RotateControl>())
        {
            GetComponent<RotateControl>().enabled = false;
            GetComponent<RotateControl>().FlagRotate = false;
        }

        switch (skilltype)
        {
            case MinimapSkillType.Azael:            SkillIcon.spriteName = "Ingame_Char_Abil_Icon_001"; break;
            // SuperEye uses mob as a three-digit icon number; for example, mob 5 gives
            // "Ingame_Mob_Abil_Icon_005". Mob 0 keeps the current sprite name, as do types not
            // listed in this switch.
            case MinimapSkillType.SuperEye:         if (mob != 0) SkillIcon.spriteName = string.Format("Ingame_Mob_Abil_Icon_{0:000}", mob); break;
                // 로봇이 사용하는 스킬
            case MinimapSkillType.ManlessRobot:     SkillIcon.spriteName = "Ingame_Char_Abil_Icon_002"; break;
            case MinimapSkillType.HieAndSeek:       SkillIcon.spriteName = "Ingame_Char_Abil_Icon_003"; break;

            case MinimapSkillType.PeaceZone: SkillIcon.spriteName = "Ingame_Char_Abil_Icon_004"; break;
            case MinimapSkillType.NoItemSearchZone: SkillIcon.spriteName = "Ingame_Char_Abil_Icon_005"; break;
            case MinimapSkillType.BurnZone: SkillIcon.spriteName = "Ingame_Char_Abil_Icon_006"; break;

            case MinimapSkillType.Filming:          SkillIcon.spriteName = "Ingame_Char_Abil_Icon_007"; break;
            case MinimapSkillType.Ready_Filming:    SkillIcon.spriteName = "Ingame_Char_Abil_Icon_008"; break;
            case MinimapSkillType.Complete_Filming: SkillIcon.spriteName = "Ingame_Char_Abil_Icon_009"; break;
            // 물품상자 발광 효과
            case MinimapSkillType.RandomBox:
                SkillIcon.spriteName = "Ingame_Abil_Icon_skill_backlight";
                // Adds the rotator on first use, since the earlier reset only touches one that
                // already exists.
                if (!GetComponent<RotateControl>())
                {
                    this.gameObject.AddComponent<RotateControl>();
                }
                GetComponent<RotateControl>().FlagRotate = true;
                GetComponent<RotateControl>().m_pfRotate_Speed = 2f;
                GetComponent<RotateControl>().enabled = true;
                break;
        }

        // Depth rises with the type's enum value, so types with higher values draw above lower
        // ones; the object is renamed to that depth.
        SkillIcon.depth = (int)skilltype + 15;
        this.gameObject.name = SkillIcon.depth.ToString();
        SkillIcon.MakePixelPerfect();
        // Applied after MakePixelPerfect, so the icon ends at 0.8 of its native sprite size.
        this.transform.localScale = Vector3.one * 0.8f;
    }

    public MinimapSkillType GetSkillType()
    {
        return skilltype;
    }

    public BlackSurvival.Model.TimeTrailStatus GetTimeTrail()
    {
        return timeTrailStatus;
    }

    public void RemoveIcon()
    {
        // Destroys the object at once rather than at the end of the frame, so it is gone before
        // the caller continues.
        DestroyImmediate(this.gameObject);
    }

    public void SetGrayScale(bool isGray)
    {
        SkillIcon.GrayScale(isGray);
    }
}
