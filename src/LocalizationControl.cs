/*
 * Builds localization keys of the form "first/second/last" from two enums and a string, and looks
 * them up in LocalizationDB through a single StringBuilder shared by every call. ModelEncoder
 * wraps AssetBundleManager loads for cut-scene images, atlases and particle prefabs. It also maps
 * skin numbers to classes and strings to enum values.
 */
using UnityEngine;
#if LOCALIZATION_CONTROL_TEXT_PATHS
public enum eTextPath_01
{
    Common,
    SceneMain,
    SceneTitle,
    None,
}

public enum eTextPath_02
{
    Alert,
    AppError,
    SCR_MAIN_Game,
    SCR_MAIN_Lobby,
    AppLabels,
}
#endif

public static class LocalizationControl
{
    public static System.Text.StringBuilder sb;
    
    static LocalizationControl()
    {
        if (sb == null)
            sb = new System.Text.StringBuilder();
    }

    public static string GetTextData(eTextPath_01 _ePath01, eTextPath_02 _ePath02, string _szLastPath)
    {
        // The builder is static and shared, so it is emptied before each key is built.
        if (sb.Length > 0)
        {
            sb.Remove(0, sb.Length);
        }

        // For example, Common, Alert and "Title" give the key "Common/Alert/Title".
        sb.Append(_ePath01.ToString()).Append("/").Append(_ePath02.ToString()).Append("/").Append(_szLastPath);
        
        return LocalizationDB.Dynamic(sb.ToString());
    }
	
}

public static class ModelEncoder
{
    public static Texture2D GetCutSceneTexture(int _Num)
    {
        // The number is zero-padded to four digits, so 7 loads Scenario_Cut_0007 from the CutScene
        // bundle.
        return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<Texture2D>("CutScene", string.Format("Scenario_Cut_{0:0000}", _Num));
    }

    public static Texture2D LoadAssetBundleAtlasTextureObject(string _AtlasName)
    {
        return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<Texture2D>("Atlas", _AtlasName);
    }

    public static Material LoadAssetBundleAtlasMaterial(string _AtlasName)
    {
        return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<Material>("Atlas", _AtlasName);
    }

    public static GameObject LoadParticleSystem(string particleName)
    {
        GameObject prefabs = SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<GameObject>("ParticleEffect", particleName);

        ParticleSystemRenderer[] particleRenderers = prefabs.GetComponentsInChildren<ParticleSystemRenderer>();
        if (particleRenderers != null)
        {
            foreach (ParticleSystemRenderer child in particleRenderers)
            {
                if (child.sharedMaterial == null)
                {
                    continue;
                } 

                // Replaces each material's shader with the one Shader.Find returns for the same
                // name, so the material uses a shader from the running player. Renderers without a
                // material are skipped.
                child.sharedMaterial.shader = Shader.Find(child.sharedMaterial.shader.name);
            }
        }

        return prefabs;
    }

    public static Texture2D LoadAssetBundleAtlasTexture(string _AtlasName)
    {
        // Only the atlas named exactly "Text" comes from the TextAtlas bundle. Its asset name gets
        // an underscore and the current language value appended.
        if (_AtlasName.Equals("Text"))
            return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<Texture2D>("TextAtlas", string.Format("{0}_{1}", _AtlasName, LocalizationDB.language.GetSupportedException()));
        else
            return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<Texture2D>("Atlas", _AtlasName);
    }

    public static int GetCharacterClassBySkinType(int _skinType)
    {
        // Integer division by 100, so skin 305 gives class 3.
        return _skinType / 100;
    }

    /// <summary>
    /// Matching uses case-sensitive Equals on the enum names. If no name matches, the caller's
    /// fallback value is returned. A type that is not an enum throws.
    /// </summary>
    public static T ConvertToModel<T>(this T _converToModelType, string enumString)
    {
        if (!typeof(T).IsEnum)
        {
            throw new System.Exception();
        }

        foreach (T enumValue in System.Enum.GetValues(typeof(T)))
        {
            if (enumValue.ToString().Equals(enumString))
                return enumValue;
        }

        return _converToModelType;
    }

    public static T ConvertToModel<T>(string enumString)
    {
        foreach (T enumValue in System.Enum.GetValues(typeof(T)))
        {
            if (enumValue.ToString().Equals(enumString))
                return enumValue;
        }

        // For an enum, default(T) is the member whose value is zero.
        return default(T);
    }
}
