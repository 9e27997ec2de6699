/*
 * Holds the character tables (classes, skins, grades and diary entries) built from a deserialized
 * Model. Null lists become empty lists, so lookups return null instead of throwing. Every lookup
 * is a linear search. Skin codes follow a fixed rule: a code ending in 01 (code % 100 == 1) is a
 * default skin, and class * 100 + 1 is the fallback default code. Texture loads go through
 * AssetBundleManager using five-digit zero-padded names. GetSkinRect turns a skin's pivot into a
 * normalized crop rectangle for the various views.
 */
using System.Collections.Generic;
using BlackSurvival.Model;
using Newtonsoft.Json;
using UnityEngine;

public class CharacterDB
{
    private const float TEXTURE_SIZE = 1024f;

    public readonly List<CharacterClassData> characterClassData;

    public readonly List<CharacterSkinData> characterSkinData;

    public readonly List<CharacterGradeData> characterGradeData;

    public readonly List<CharacterDiaryData> characterDiaryData;

    public CharacterDB()
    {
        characterClassData = new List<CharacterClassData>();
        characterSkinData = new List<CharacterSkinData>();
        characterGradeData = new List<CharacterGradeData>();
        characterDiaryData = new List<CharacterDiaryData>();
    }

    /// <summary>
    /// Any table missing from the payload becomes an empty list, so the readonly lists are never
    /// null.
    /// </summary>
    public CharacterDB(Model model)
    {
        characterClassData = model.characterClassData ?? new List<CharacterClassData>();
        characterSkinData = model.characterSkinData ?? new List<CharacterSkinData>();
        characterGradeData = model.characterGradeData ?? new List<CharacterGradeData>();
        characterDiaryData = model.characterDiaryData ?? new List<CharacterDiaryData>();
    }

    /// <summary>
    /// Matches on characterNum and returns the first match, or null when none exists.
    /// </summary>
    public CharacterClassData Find(int characterClass)
    {
        return characterClassData.Find(data => data.characterNum == characterClass);
    }

    /// <summary>
    /// Prefers the class stored in the skin table. The class derived by ModelEncoder from the skin
    /// code is used only when the skin is not listed.
    /// </summary>
    public CharacterClassData FindClassDataBySkinType(int skinType)
    {
        CharacterSkinData skinData = FindSkinData(skinType);
        if (skinData != null)
        {
            return Find(skinData.characterClass);
        }

        return Find(ModelEncoder.GetCharacterClassBySkinType(skinType));
    }

    public CharacterSkinData FindSkinData(int skinType)
    {
        return characterSkinData.Find(data => data.skinCode == skinType);
    }

    public CharacterDiaryData FindDiaryData(int characterClass)
    {
        return characterDiaryData.Find(data => data.code == characterClass);
    }

    public List<SkillData> FindSkillData(int characterClass)
    {
        CharacterClassData data = Find(characterClass);
        // Returns a fresh empty list for an unknown class, so callers can iterate without a null
        // check.
        return data == null ? new List<SkillData>() : data.FindSkillData();
    }

    public CharacterGradeData GetCharacterGradeData(CharacterGrade characterGrade)
    {
        return characterGradeData.Find(data => data.characterGrade == characterGrade);
    }

    public string GetCharacterName(int characterClass)
    {
        CharacterClassData data = Find(characterClass);
        return data == null ? string.Empty : data.Name;
    }

    public string GetSkinName(int skinType)
    {
        return LocalizationDB.Dynamic(string.Format("character_skin_name/{0}", skinType));
    }

    public string GetMatchingSkinName(int skinType)
    {
        if (IsDefaultSkin(skinType))
        {
            return GetCharacterName(ModelEncoder.GetCharacterClassBySkinType(skinType));
        }

        return GetSkinName(skinType);
    }

    /// <summary>
    /// Falls back to class * 100 + 1 when the class is missing, so class 12 gives 1201.
    /// IsDefaultSkin then accepts that code, because 1201 % 100 == 1.
    /// </summary>
    public int GetDefaultSkinType(int characterClass)
    {
        CharacterClassData data = Find(characterClass);
        return data == null ? characterClass * 100 + 1 : data.defaultSkinCode;
    }

    /// <summary>
    /// Only the last two digits matter: 1201 and 301 are default skins, while 1202 is not.
    /// </summary>
    public bool IsDefaultSkin(int skinType)
    {
        return skinType % 100 == 1;
    }

    public bool ExistLive2D(int skinType)
    {
        CharacterSkinData skinData = FindSkinData(skinType);
        return skinData != null && skinData.existLive2D;
    }

    public Texture2D GetSkinTexture(int skinType)
    {
        // The {0:00000} format pads to five digits, so skin 1201 loads "CharFull_01201" from the
        // Character bundle.
        return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<Texture2D>("Character", string.Format("CharFull_{0:00000}", skinType));
    }

    public Texture GetProfileSprite(int skinType)
    {
        return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<Texture2D>("Character", string.Format("CharProfile_{0:00000}", skinType));
    }

    public Texture2D GetDefaultProfileSprite(int characterClass)
    {
        return GetProfileSprite(GetDefaultSkinType(characterClass)) as Texture2D;
    }

    public Texture2D GetEventStatTexture(int skinType)
    {
        return SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<Texture2D>("Character", string.Format("CharEvent_{0:00000}", skinType));
    }

    /// <summary>
    /// Without skin data, the pivot defaults to the centre of a 1024-pixel texture, which is 512 on
    /// each axis.
    /// </summary>
    private Rect GetSkinRect(int skinType, float width, float height)
    {
        CharacterSkinData skinData = FindSkinData(skinType);
        float pivotX = skinData == null ? TEXTURE_SIZE / 2f : skinData.ingamePivotX;
        float pivotY = skinData == null ? TEXTURE_SIZE / 2f : skinData.ingamePivotY;
        // The pivot is converted to 0-1 texture space and shifted back by half the crop size, so
        // the rectangle is centred on the pivot. Clamp01 keeps it from starting below 0.
        float x = Mathf.Clamp01(pivotX / TEXTURE_SIZE - width / 2f);
        float y = Mathf.Clamp01(pivotY / TEXTURE_SIZE - height / 2f);
        // Pulling the start back to 1 - size keeps the rectangle inside the texture. For example,
        // pivot 1000 with width 0.5 gives 1000 / 1024 - 0.25 ≈ 0.727, which is lowered to 0.5. A
        // size of 1 always starts at 0.
        return new Rect(Mathf.Min(x, 1f - width), Mathf.Min(y, 1f - height), width, height);
    }

    public Rect GetLobbyCharacterItmeRect(int skinType)
    {
        return GetSkinRect(skinType, 0.5f, 0.7f);
    }

    public Rect GetMatchingCharacterRect(int skinType)
    {
        return GetSkinRect(skinType, 0.4f, 0.3f);
    }

    public Rect GetCharacterObserverDetailListRect(int skinType)
    {
        return GetSkinRect(skinType, 0.6f, 0.3f);
    }

    public Rect GetStoryCharacterRect(int skinType)
    {
        return GetSkinRect(skinType, 1f, 1f);
    }

    public Rect GetSkillEffectPosition(int skinType)
    {
        return GetSkinRect(skinType, 0.5f, 0.25f);
    }

    /// <summary>
    /// The JSON shape of the character tables. Each list can be missing, and the CharacterDB
    /// constructor replaces a missing list with an empty one.
    /// </summary>
    public class Model
    {
        [JsonProperty("characterClass")]
        public List<CharacterClassData> characterClassData;

        [JsonProperty("characterSkin")]
        public List<CharacterSkinData> characterSkinData;

        [JsonProperty("characterGrade")]
        public List<CharacterGradeData> characterGradeData;

        [JsonProperty("characterDiary")]
        public List<CharacterDiaryData> characterDiaryData;
    }
}
