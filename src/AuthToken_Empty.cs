/*
 * Reports the device's unique identifier as the player ID, reading it fresh on each call, and
 * supplies an empty attribute map.
 */
using System;
using UnityEngine;

using System.Collections.Generic;

public class AuthToken_Empty : AuthToken
{
    public string GetPlayerId()
    {
        // UUID 기반 계정 인증
        return SystemInfo.deviceUniqueIdentifier;
    }

    public Dictionary<String, object> GetAttributesMap()
    {
        return new Dictionary<String, object>();
    }
}
