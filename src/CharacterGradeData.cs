/*
 * Maps a grade code from server JSON, along with its maximum experience, to the CharacterGrade
 * enum.
 */
using BlackSurvival.Model;
using Newtonsoft.Json;
using System;

public class CharacterGradeData
{
    [JsonProperty(PropertyName = "cod")]
    private readonly int code;

    [JsonProperty(PropertyName = "mxp")]
    public readonly int maxExp;

    [JsonIgnore]
    public CharacterGrade characterGrade
    {
        get
        {
            // A code that CharacterGrade does not define yields NONE instead of an undefined enum
            // value.
            CharacterGrade result = CharacterGrade.NONE;

            if (Enum.IsDefined(typeof(CharacterGrade), code))
            {
                result = (CharacterGrade)code;
            }

            return result;
        }
    }
}
