/*
 * Shows a per-second countdown popup in the last five seconds before restriction while the player
 * stands in the warning field. Update polls the timer every frame and starts _RestrictionAlter;
 * the coroutine clears its handle when it ends, so the popup can start again.
 */
using UnityEngine;
using System.Collections;

public class RestrictionPopupControl : MonoBehaviour
{
    UIWidget restrictionAlter;
    UILabel label;
    IEnumerator coRestrictionAlter;
    void Start()
    {
        restrictionAlter = GetComponent<UIWidget>();
        label = GameUtil.Bind<UILabel>(transform, "Label");
        restrictionAlter.alpha = 0f;
        coRestrictionAlter = null;
    }

    void Update()
    {
        if(Ingame_Panel<Ingame_Basic>.inst != null)
        {
            int time = Ingame_Panel<Ingame_Basic>.inst.GetTimer();
            if (time <= 5 && time > 0 && Ingame.inst != null && Ingame.inst.player.IsInWarningField() && coRestrictionAlter == null)
            {
                coRestrictionAlter = _RestrictionAlter();
                StartCoroutine(coRestrictionAlter);
            }
        }
    }

    IEnumerator _RestrictionAlter()
    {
        // Counts down from its own copy of the timer, e.g. 5 shows 5 down to 0, one per second,
        // and stops early if the timer goes back above 5 or the player leaves the field.
        int time = Ingame_Panel<Ingame_Basic>.inst.GetTimer();

        restrictionAlter.alpha = 1f;
        while(time >= 0)
        {
            if (Ingame_Panel<Ingame_Basic>.inst.GetTimer() > 5)
                break;
            label.text = LocalizationDB.StringFormat("금지구역 {0}초", time--);
            if(!Ingame.inst.player.IsInWarningField())
                break;
            yield return new WaitForSeconds(1f);
        }

        restrictionAlter.alpha = 0f;
        coRestrictionAlter = null;
    }
}
