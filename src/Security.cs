/*
 * Encodes ints, floats and strings as Base64 of their invariant-culture UTF-8 text and decodes
 * them back, hashes text to lowercase hex MD5, and reads loosely typed values as text, numbers or
 * lists. A value decodes correctly only through the partner of the method that encoded it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Reversible encoding of the values UserPrefs stores (Base64 of the invariant text), the MD5 used
/// by the server calls, readers of decoded JSON values and the player's score in the current match.
/// </summary>
public static class Security
{
	static CultureInfo inv = CultureInfo.InvariantCulture;
	static int score;

	public static string secInt(int val)
	{
		// Example: 42 becomes the text "42", whose UTF-8 bytes encode to "NDI="; the invariant
		// culture gives the same text on every device locale.
		return secString(val.ToString(inv));
	}

	public static int unSecInt(string val)
	{
		return int.Parse(unSecString(val), inv);
	}

	public static string secFloat(float val)
	{
		return secString(val.ToString("R", inv));
	}

	public static float unSecFloat(string val)
	{
		return float.Parse(unSecString(val), inv);
	}

	public static string secString(string val)
	{
		return Convert.ToBase64String(Encoding.UTF8.GetBytes(val ?? string.Empty));
	}

	public static string unSecString(string val)
	{
		// Throws FormatException for text that is not Base64, and an exception for null, unlike
		// secString, which encodes null as an empty string.
		return Encoding.UTF8.GetString(Convert.FromBase64String(val));
	}

	public static string Md5Sum(string text)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(text));
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
			sb.Append(b.ToString("x2"));
		return sb.ToString();
	}

	public static string getString(object val)
	{
		return val == null ? string.Empty : Convert.ToString(val, inv);
	}

	public static int getInt(object val)
	{
		return (int)getDouble(val);
	}

	public static float getFloat(object val)
	{
		return (float)getDouble(val);
	}

	static double getDouble(object val)
	{
		if (val == null)
			return 0;
		if (val is string)
		{
			double d;
			return double.TryParse((string)val, NumberStyles.Float, inv, out d) ? d : 0;
		}
		return Convert.ToDouble(val, inv);
	}

	public static ArrayList getArray(object val)
	{
		return val as ArrayList ?? new ArrayList();
	}

	public static int getScore()
	{
		return score;
	}

	public static void setScore(int val)
	{
		score = val;
	}
}
