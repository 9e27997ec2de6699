/*
 * Holds a character's diary entries from server JSON. It turns a record type into its localized
 * display name through the RecordName extension below.
 */
using BlackSurvival.Model;
using Newtonsoft.Json;
using System.Collections.Generic;

public class CharacterDiaryData
{
    [JsonProperty(PropertyName = "cod")]
    public readonly int code;

    [JsonProperty(PropertyName = "spc")]
    public readonly List<CharacterDairy> characterDiaries;

    [JsonProperty(PropertyName = "siz")]
    public readonly int size;

    /// <summary>
    /// Returns the localized name only if some entry in characterDiaries has this record type.
    /// Otherwise it returns an empty string.
    /// </summary>
    public string GetDiaryName(int recodeType)
    {
        CharacterDairy item = characterDiaries.Find(x => x.diary == recodeType);

        if (item != null)
        {
            return ((RecordName)item.diary).GetName();
        }

        return string.Empty;
    }
}

public static class RecordeNameExtension
{
    public static string GetName(this RecordName record)
    {
        switch (record)
        {
            case RecordName.PATTERN: return LocalizationDB.Dynamic("행동 패턴");
            case RecordName.WEAKNESS: return LocalizationDB.Dynamic("약점과 트라우마");
            case RecordName.LIKE: return LocalizationDB.Dynamic("좋아하는 것과 싫어하는 것");
            case RecordName.INTERVIEW: return LocalizationDB.Dynamic("주변 인터뷰");
        }

        // Any record type outside the four cases above gets an empty name.
        return string.Empty;
    }
}
