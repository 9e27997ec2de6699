/*
 * Copies the currency balances that the server sends back in response headers into the lobby's
 * player record. Each known header that is present overwrites its field, and the old and new
 * values are logged. If any field was written, the lobby is asked once to refresh its assets with
 * the updated record.
 */
using System;
using System.Collections.Generic;
using BlackSurvival.Model;

public static class CurrencyApi
{
    public const string HEADER_KEY_BEARPOINT = "X-Bs-BEARPOINT";
    public const string HEADER_KEY_GOLD = "X-Bs-GOLD";
    public const string HEADER_KEY_GEM = "X-Bs-GEM";
    public const string HEADER_KEY_ACCESS_CODE = "X-Bs-ACCESS_CODE";
    public const string HEADER_KEY_CREDIT = "X-Bs-CREDIT";
    public const string HEADER_KEY_MILEAGE = "X-Bs-MILEAGE";

    /// <summary>
    /// Expects a non-null header dictionary. Keys are matched with the dictionary's own comparer,
    /// so the exact header case is needed unless that comparer ignores case.
    /// </summary>
    public static void CheckChangeCurrency(Dictionary<string, string> _responseHeaders)
    {
        // Outside the lobby, or before a player is loaded, the headers are ignored and nothing is
        // stored.
        if (Lobby.inst == null || Lobby.inst.user.PlayUser == null)
        {
            return;
        }

        // Set by any header found, even when its value equals the current one; e.g. a GOLD header
        // of 1500 while gold is already 1500 still triggers UpdateAsset.
        bool diff = false;
        if (_responseHeaders.ContainsKey(HEADER_KEY_BEARPOINT))
        {
            ArchLogger.Log("[Currency] BearPoint |" + Lobby.inst.user.PlayUser.bearPoint + "| => |" + Convert.ToInt32(_responseHeaders[HEADER_KEY_BEARPOINT]) + "|");
            // Convert.ToInt32 throws on a non-numeric or out-of-range value. That leaves the
            // earlier fields written and UpdateAsset not called.
            Lobby.inst.user.PlayUser.bearPoint = Convert.ToInt32(_responseHeaders[HEADER_KEY_BEARPOINT]);
            diff = true;
        }

        if (_responseHeaders.ContainsKey(HEADER_KEY_GOLD))
        {
            ArchLogger.Log("[Currency] Gold |" + Lobby.inst.user.PlayUser.gold + "| => |" + Convert.ToInt32(_responseHeaders[HEADER_KEY_GOLD]) + "|");
            Lobby.inst.user.PlayUser.gold = Convert.ToInt32(_responseHeaders[HEADER_KEY_GOLD]);
            diff = true;
        }

        if (_responseHeaders.ContainsKey(HEADER_KEY_GEM))
        {
            ArchLogger.Log("[Currency] Gem |" + Lobby.inst.user.PlayUser.gem + "| => |" + Convert.ToInt32(_responseHeaders[HEADER_KEY_GEM]) + "|");
            Lobby.inst.user.PlayUser.gem = Convert.ToInt32(_responseHeaders[HEADER_KEY_GEM]);
            diff = true;
        }
        if (_responseHeaders.ContainsKey(HEADER_KEY_ACCESS_CODE))
        {
            ArchLogger.Log("[Currency] ACCESS_CODE |" + Lobby.inst.user.PlayUser.accessCode + "| => |" + Convert.ToInt32(_responseHeaders[HEADER_KEY_ACCESS_CODE]) + "|");
            Lobby.inst.user.PlayUser.accessCode = Convert.ToInt32(_responseHeaders[HEADER_KEY_ACCESS_CODE]);
            diff = true;
        }
        if (_responseHeaders.ContainsKey(HEADER_KEY_CREDIT))
        {
            ArchLogger.Log("[Currency] CREDIT |" + Lobby.inst.user.PlayUser.credit + "| => |" + Convert.ToInt32(_responseHeaders[HEADER_KEY_CREDIT]) + "|");
            Lobby.inst.user.PlayUser.credit = Convert.ToInt32(_responseHeaders[HEADER_KEY_CREDIT]);
            diff = true;
        }
        if (_responseHeaders.ContainsKey(HEADER_KEY_MILEAGE))
        {
            ArchLogger.Log("[Currency] MILEAGE |" + Lobby.inst.user.PlayUser.mileage + "| => |" + Convert.ToInt32(_responseHeaders[HEADER_KEY_MILEAGE]) + "|");
            Lobby.inst.user.PlayUser.mileage = Convert.ToInt32(_responseHeaders[HEADER_KEY_MILEAGE]);
            diff = true;
        }

        // UpdateAsset runs once after all fields are set, not once per currency.
        if (diff)
        {
            Lobby.inst.user.UpdateAsset(Lobby.inst.user.PlayUser);
        }
    }
}
