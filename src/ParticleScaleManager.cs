/*
 * Maps each weapon type to a particle effect and plays it together with the weapon's sound effect.
 * Awake builds the map from the seven assigned ParticleSystem fields, so Play and Stop do nothing
 * until Awake has run. OnDestroy clears every mapped effect.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using UnityEngine;

public class ParticleScaleManager : MonoBehaviour
{
    public ParticleSystem eff_gun;
    public ParticleSystem eff_bow;
    public ParticleSystem eff_hand;
    public ParticleSystem eff_blunt;
    public ParticleSystem eff_cut;
    public ParticleSystem eff_throw;
    public ParticleSystem eff_stab;

    /// <summary>
    /// Keys are the seven weapon types added in Awake; any other type, such as BLADE_STAB, has no
    /// entry.
    /// </summary>
    Dictionary<WeaponType, ParticleSystem> particleList;

    void OnDestroy()
    {
        if (particleList != null && particleList.Count > 0)
        {
            foreach (var item in particleList.Values)
            {
                item.Clear();
            }
        }
    }

    void Awake()
    {
        particleList = new Dictionary<WeaponType, ParticleSystem>();
        particleList.Add(WeaponType.GUN, eff_gun);
        particleList.Add(WeaponType.BOW, eff_bow);
        particleList.Add(WeaponType.PUNCH, eff_hand);
        particleList.Add(WeaponType.BLUNT, eff_blunt);
        particleList.Add(WeaponType.BLADE, eff_cut);
        particleList.Add(WeaponType.THROW, eff_throw);
        particleList.Add(WeaponType.STAB, eff_stab);
    }

    public void Play(WeaponType type)
    {
        if (particleList == null)
            return;

        // The sound plays for any type, even one without a mapped particle effect.
        SoundManager.Instance.GetFx().PlaySoundFX(type.GetSoundFXType());

        if (particleList != null && particleList.ContainsKey(type))
            particleList[type].Play();
    }

    public void Stop()
    {
        if (particleList == null)
            return;

        // Stops every mapped effect, whichever one was playing.
        foreach (var item in particleList.Values)
            item.Stop();
    }
}
