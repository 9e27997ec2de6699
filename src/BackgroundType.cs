using Newtonsoft.Json;

/// <summary>
/// Read-only background entry from JSON: type, texture name and a furniture flag.
/// </summary>
public class BackgroundType
{
	[JsonProperty("t")]
	public readonly string type;

	[JsonProperty("tex")]
	public readonly string texture;

	[JsonProperty("hf")]
	public readonly bool hasFurniture;
}
