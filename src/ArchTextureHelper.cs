/*
 * Gives an NGUI texture a masked material and feeds it the UV rect that the mask shader reads.
 * CreateMaskingMaterial must run first, because UpdateMaskingShaderProperties does nothing on a
 * texture without a material.
 */
using UnityEngine;

public static class ArchTextureHelper
{
    private static Texture maskTex;
    private static bool initializeMask = false;

    private static Shader maskShader = null;

    public static void CreateMaskingMaterial(UITexture tex_obj, Texture tex2d)
    {
        if (tex_obj == null) return;
        if (tex2d == null) return;

        if (tex_obj.material != null) { if (tex_obj.material.shader == maskShader) Object.Destroy(tex_obj.material); tex_obj.material = null; }

        // The shader and mask texture load once on first use and are shared; each call still
        // builds a new Material.
        if (!initializeMask)
        {
            maskShader = Shader.Find("Unlit/Transparent Masked");
            maskTex = Resources.Load<Texture>("Character/256");
            
            initializeMask = true;
        }

        Material material = new Material(maskShader);
        material.SetTexture("_MainTex", tex2d);
        material.SetTexture("_Mask", maskTex);

        tex_obj.material = material;
    }


    public static void UpdateMaskingShaderProperties(UITexture tex_obj, Rect rect)
    {
        if (tex_obj == null) return;
        if (tex_obj.material == null) return;

        tex_obj.material.SetFloat("_UVRectX", rect.x);
        tex_obj.material.SetFloat("_UVRectY", rect.y);
        tex_obj.material.SetFloat("_UVRectWidth", rect.width);
        tex_obj.material.SetFloat("_UVRectHeight", rect.height);

        // MarkAsChanged makes NGUI redraw the widget with the new values.
        tex_obj.MarkAsChanged();
    }
}
