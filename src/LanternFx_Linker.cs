/*
 * Picks a particle shader at Awake from a serialized choice, or by name for ETC, and puts it on
 * the renderer's material.
 */
using UnityEngine;

public class LanternFx_Linker : MonoBehaviour
{
    public enum ShaderType
    {
        MOBILE_PARTICLES_ADDITIVE,
        MOBILE_PARTICLES_ALPHA_BLENDED,
        ETC
    }

    [SerializeField] private ShaderType shader;
    [SerializeField] private string shaderName = string.Empty;

    private void Awake()
    {
        ParticleSystemRenderer renderer = this.GetComponent<ParticleSystemRenderer>();
        // This changes the shared material asset, so every renderer using that material gets the
        // new shader.
        renderer.sharedMaterial.shader = GetShader();
    }

    private Shader GetShader()
    {
        switch (this.shader)
        {
            case ShaderType.MOBILE_PARTICLES_ADDITIVE:
                return Shader.Find("Mobile/Particles/Additive");
            case ShaderType.MOBILE_PARTICLES_ALPHA_BLENDED:
                return Shader.Find("Mobile/Particles/Alpha Blended");
            case ShaderType.ETC:
                return Shader.Find(this.shaderName);
        }
        return null;
    }
}
