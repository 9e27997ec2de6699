/*
 * Carries a player's play totals and their most played character class, read from single-letter
 * JSON keys.
 */
using Newtonsoft.Json;

public class CharacterPlayCount
{
	[JsonProperty("t")]
	public int totalPlayCount;

	[JsonProperty("m")]
	public int mostPlayedCharacterCount;

	[JsonProperty("c")]
	public BlackSurvival.Model.CharacterClass mostPlayedCharacter;

	[JsonProperty("w")]
	public int winCount;
}
