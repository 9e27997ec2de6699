/*
 * Switches two particle effects on and off, plays the door open and close sounds through
 * SoundManager, and on Exit asks DoorAnimationManager to delete.
 */
using UnityEngine;

public class DoorAnim : MonoBehaviour {

	public ParticleSystem[] fx;

    public void fxstart()
    {
        if (fx[0] == null)
            return;

        // The object is activated before Play so that the particle system can run.
        fx[0].gameObject.SetActive(true);
        fx[0].Play();
    }

	public void fxstart_02()
	{
		if (fx[1] == null)
			return;

        fx[1].gameObject.SetActive(true);
		fx[1].Play();
	}

    public void fxend()
    {
        if (fx[0] == null)
            return;
        fx[0].gameObject.SetActive(false);
    }

    public void fxend_02()
    {
        if (fx[1] == null)
            return;
        fx[1].gameObject.SetActive(false);
    }

    public void PlayOpenSound()
    { 
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.DOOR_OPEN);
    }

    public void PlayCloseSound()
    {
        SoundManager.Instance.GetFx().PlaySoundFX(SoundFXType.DOOR_CLOSE);
    }

    public void Exit()
    {
        // Exit does nothing when there is no DoorAnimationManager instance.
        if (DoorAnimationManager.inst != null)
        {
            DoorAnimationManager.inst.Delete();
        }
    }
}
