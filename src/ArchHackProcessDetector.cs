/// <summary>
/// Looks up running processes by each listed name and reports the first match, with a localized
/// warning text that callers can show the player.
/// </summary>
public class ArchHackProcessDetector
{
	static string[] hackProcessList = { "com.xmodlite","gamehacker","com.cih.game_cih","GGuardian",
	};

	public static string popupMessage = LocalizationDB.Dynamic("\ube44\uc778\uac00 \ud504\ub85c\uadf8\ub7a8\uc758 \ub3d9\uc791\uc774 \uac10\uc9c0\ub418\uc5c8\uc2b5\ub2c8\ub2e4. \uc545\uc758\uc801\uc778 \uac8c\uc784 \uc124\uc815 \ubc0f \ub370\uc774\ud130 \uc870\uc791\uc5d0 \ub300\ud574\uc11c\ub294 \uc0ac\uc6a9\uc0c1\uc758 \uc81c\uc7ac\ub098 \ubc95\uc801 \uc870\uce58\uac00 \ub530\ub97c \uc218 \uc788\uc2b5\ub2c8\ub2e4.");

	public static bool check(out string name) {
		foreach (string hackProcessName in hackProcessList) {
			// One lookup per listed name; the loop returns on the first hit, so list order decides
			// which name is reported when several match.
			System.Diagnostics.Process[] procs = System.Diagnostics.Process.GetProcessesByName(hackProcessName);
			if (procs.Length > 0) {
				name = hackProcessName;
				return true;
			}
		}

		// With no match, name is an empty string rather than null.
		name = string.Empty;
		return false;
	}
}
