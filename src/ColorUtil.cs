/*
 * Converts a hex colour string without a leading '#', in "RRGGBB" or "RRGGBBAA" form, into a
 * Color32. The alpha is 255 when fewer than eight characters are given, so "FF8000" becomes (255,
 * 128, 0, 255). A string shorter than six characters makes Substring throw. Non-hex characters
 * make byte.Parse throw.
 */
using System.Globalization;
using UnityEngine;

public static class ColorUtil
{
	public static Color32 HexToRGBA32(string hex)
	{
		byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
		byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
		byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
		byte a = hex.Length >= 8 ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : (byte)255;
		return new Color32(r, g, b, a);
	}
}
