/*
 * Shows two damage numbers: outgoing damage on the Attack child and incoming damage on the Hit
 * child, each wrapped in a DamageStruct built at Awake. Setting a value shows it and restarts a
 * named coroutine that pops it in, punches it, holds it, fades it over one second and hides it,
 * about three seconds in all. While isVisible is false, Set calls and Clear are ignored, but
 * displays already running finish normally.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DamageEffect : MonoBehaviourInstance<DamageEffect>
{	
    private DamageStruct Attack;
    private DamageStruct Hit;

    /// <summary>
    /// The offset the hit number moves to during its pop-in.
    /// </summary>
    private static Vector2 INGAME_POS = new Vector2(-452, -100);

    private bool isVisible = true;

    protected override void _Awake()
    {
        Attack = new DamageStruct(this.transform.Find("Attack"));
        Hit = new DamageStruct(this.transform.Find("Hit"));
    }

    public void SetVisible(bool isVisible)
    {
        this.isVisible = isVisible;
    }

    public void Clear()
    {
		if (!isVisible) return;

        StopCoroutine("StartAttackVibration");
        Attack.SetActive(false);
        StopCoroutine("StartHitVibration");
        Hit.SetActive(false);
    }

    public void SetAttackDamage(int nDam = 0, bool _Crit = false)
    {
		if (!isVisible) return;

        Attack.SetActiveCritical(_Crit);
        Attack.SetDamage(nDam);

        StopCoroutine("StartAttackVibration");
        StartCoroutine("StartAttackVibration", _Crit);
    }

    /// <summary>
    /// Timeline: 0.05s pop with scale 200→100 and fade-in, a punch, a hold until 2s, a one-second
    /// fade, then hide at 3s.
    /// </summary>
    IEnumerator StartAttackVibration(bool _Crit)
    {
        float showTime = 0.05f;

        Attack.SetActive(true);
        Attack.SetNumbPos(new Vector2(0, 0));
        Attack.SetFadeAlpha(_Crit, true, showTime);
        Attack.ShowChangeScale(200, 100, showTime);
        yield return new WaitForSeconds(showTime);

        Attack.ShowPunchPosition(_Crit, 0.5f);
        yield return new WaitForSeconds(2 - showTime);

        Attack.SetFadeAlpha(_Crit, false, 1);
        yield return new WaitForSeconds(1);

        Attack.SetActive(false);
    }

    public void OnStartRandomHit()
    {
        bool bCrit = false;
        // The integer Range excludes its upper bound. That gives a 1-in-5 critical chance and
        // damage from -10 to 119, so negative values occur.
        if (UnityEngine.Random.Range(0, 5) == 0)
        {
            bCrit = true;
        }
        SetHitDamage(UnityEngine.Random.Range(-10, 120), bCrit);
    }

    public void SetHitDamage(int nDam = 0, bool _Crit = false)
    {
		if (!isVisible) return;

        Hit.SetActiveCritical(_Crit);
        Hit.SetDamage(nDam);
        Hit.SetActvieOnMinusAndSetPos(nDam);

        StopCoroutine("StartHitVibration");
        StartCoroutine("StartHitVibration", _Crit);
    }

    IEnumerator StartHitVibration(bool _Crit)
    {
        float showTime = 0.05f;

        Hit.SetActive(true);
        Hit.SetNumbPos(new Vector2(0, 0));
        Hit.SetFadeAlpha(_Crit, true, showTime);
        // Unlike the attack number, the hit number starts small, at 10, and moves from the origin
        // to INGAME_POS during the pop.
        Hit.ShowChangeScale(10, 100, showTime);
        Hit.MoveLocalPos(new Vector2(0, 0), INGAME_POS, showTime);
        yield return new WaitForSeconds(showTime);

        Hit.ShowPunchPosition(_Crit, 0.5f);
        yield return new WaitForSeconds(2 - showTime);

        Hit.SetFadeAlpha(_Crit, false, 1);
        yield return new WaitForSeconds(1);

        Hit.SetActive(false);
    }
}
