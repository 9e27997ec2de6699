/*
 * Captures the device's unique identifier once, at construction, and returns it both as the player
 * ID and as the authorizationCode attribute.
 */
using UnityEngine;

using System.Collections.Generic;

public class AuthToken_Guest : AuthToken
{
    public readonly string deviceId;

    public AuthToken_Guest()
    {
        deviceId = SystemInfo.deviceUniqueIdentifier;
    }

    public string GetPlayerId()
    {
        // UUID 기반 계정 인증
        return deviceId;
    }

    public Dictionary<string, object> GetAttributesMap()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("authorizationCode", deviceId);
        return dict;
    }
}
