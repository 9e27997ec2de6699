/*
 * Plays feedback for a found item: a sound picked by grade, plus one of three particle systems
 * bound in Awake from the children "rare", "epic" and "legend".
 */
using BlackSurvival.Model;
using UnityEngine;

public class FindItemEffect : MonoBehaviour
{
    ParticleSystem rare;
    ParticleSystem epic;
    ParticleSystem legend;

    void Awake()
    {
        rare = GameUtil.Bind<ParticleSystem>(transform, "rare");
        epic = GameUtil.Bind<ParticleSystem>(transform, "epic");
        legend = GameUtil.Bind<ParticleSystem>(transform, "legend");
    }

    public void PlayFindItemEffect(ItemGrade grade)
    {
        // Compares the enum values, so every grade ordered after RARE gets the high sound. RARE
        // and anything below it get the low sound.
        if (grade > ItemGrade.RARE)
            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.SEARCH_ITEM_HIGH);
        else
        {
            SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.SEARCH_ITEM_LOW);
        }
        
        // All three effects are hidden first, which cuts off any effect still showing so only the
        // new grade's effect is visible.
        if (rare.gameObject.activeSelf)
            rare.gameObject.SetActive(false);
        if (epic.gameObject.activeSelf)
            epic.gameObject.SetActive(false);
        if (legend.gameObject.activeSelf)
            legend.gameObject.SetActive(false);

        switch (grade)
        {
            case ItemGrade.RARE:
                rare.gameObject.SetActive(true);
                rare.Play(); break;
            case ItemGrade.EPIC:
                epic.gameObject.SetActive(true);
                epic.Play(); break;
            case ItemGrade.LEGEND:
                legend.gameObject.SetActive(true);
                legend.Play(); break;
            // Any grade other than the three listed plays only the sound and leaves every particle
            // effect hidden.
            default: break;
        }
    }
}
