// Stand-in for UnityEngine.ColorUtility: HTML colour strings "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA".
using System.Globalization;

namespace UnityEngine
{
	public class ColorUtility
	{
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0f, 0f, 0f, 1f);
			// This stub returns false for any string that does not start with '#', whereas Unity
			// also accepts named colours such as "red" or "cyan".
			if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#') return false;
			string hex = htmlString.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
			{
				string wide = "";
				foreach (char c in hex) wide += new string(c, 2);
				hex = wide;
			}
			if (hex.Length != 6 && hex.Length != 8) return false;
			uint value;
			if (!uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out value)) return false;
			if (hex.Length == 6) value = (value << 8) | 0xFF;
			color = new Color32((byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value);
			return true;
		}
	}
}
