/*
 * Matching reply data, a room key and a host, mapped to JSON by field name.
 */
using Newtonsoft.Json;

public class MatchingResult
{
	public string roomKey;

	public string host;
}
