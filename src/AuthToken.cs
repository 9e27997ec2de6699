/*
 * Contract for a token that gives a player id and an attribute map.
 */
using System.Collections.Generic;

using Newtonsoft.Json;



public interface AuthToken
{
    string GetPlayerId();
    Dictionary<string, object> GetAttributesMap();
}
