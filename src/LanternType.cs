using Newtonsoft.Json;

/// <summary>
/// Read-only pair of type and texture name, read from JSON keys t and tex.
/// </summary>
public class LanternType
{
	[JsonProperty("t")]
	public readonly string type;

	[JsonProperty("tex")]
	public readonly string texture;
}
