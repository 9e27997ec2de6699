/*
 * Potential skill entry read from JSON; ProductDB finds it by an exact subType match.
 */
using BlackSurvival.Model;
using Newtonsoft.Json;

public class PotentialSkillData
{
    [JsonProperty("st")]
    public readonly string subType;

    [JsonProperty("csp")]
    public readonly int characterSpecialty;

    [JsonProperty("mlg")]
    public readonly League minimumLeague;
}
