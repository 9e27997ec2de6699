/*
 * Plays an effect by activating its object and driving its Animator and all child particle systems
 * at one shared speed factor; Stop hides the whole object, while stopfx halts the particles and
 * leaves it active.
 */
using UnityEngine;

public class LanternFX_PlayControl : MonoBehaviour
{
    private Animator animator;
    private ParticleSystem[] particles;

    private void Awake()
    {
        this.animator = GetComponent<Animator>();
        // Cached once, so particle systems added later are not reached by speed changes or stopfx.
        this.particles = GetComponentsInChildren<ParticleSystem>();

        ChangeSpeed(1.0f);
    }

    public void Play(float timeScale)
    {
        this.gameObject.SetActive(true);
        this.animator.speed = timeScale;
        ChangeSpeed(timeScale);
    }

    public void Stop()
    {
        this.gameObject.SetActive(false);
    }

    public void stopfx()
    {

        if (this.particles == null || this.particles.Length <= 0)
        {
            return;
        }
        for (int i = 0; i < this.particles.Length; i++)
        {
            particles[i].Stop();
        }

    }

    public void ChangeSpeed(float timeScale)
    {
        if (this.particles == null || this.particles.Length <= 0)
        {
            return;
        }
        for (int i = 0; i <= this.particles.Length - 1; i++)
        {
            var main = particles[i].main;
            // A timeScale of 0.5, for example, runs the particles at half speed, matching the
            // Animator speed set in Play.
            main.simulationSpeed = 1.0f * timeScale;
        }
    }
}
