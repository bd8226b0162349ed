/*
 * Wraps PlayerPrefs so that every value is saved as a string produced by the Security helpers
 * under a transformed key from secKey. Each getter looks for the transformed key first. If only a
 * plain PlayerPrefs entry exists, the getter rewrites it in the new form, deletes the plain entry
 * and returns its value. Callers therefore pass plain key names.
 */
using UnityEngine;
using System;

public class UserPrefs
{
	/// <summary>
	/// Character table that secKey and unsecKey add and subtract, cycling through it.
	/// </summary>
	const string encrypt = "kf8!5s4D/8f#1d5W1*Ad?gB9+5W4q3";
	
	public static void SetInt(string key, int val)
    {
        PlayerPrefs.SetString(secKey(key), Security.secInt(val));
    }
	
	public static void SetFloat(string key, float val)
    {
        PlayerPrefs.SetString(secKey(key), Security.secFloat(val));
    }
	
	public static void SetString(string key, string val)
    {
        PlayerPrefs.SetString(secKey(key), Security.secString(val));
    }
	
	/// <summary>
	/// For example, a plain "coins" entry read here is saved under the transformed key and removed,
	/// so later reads take the first branch.
	/// </summary>
	public static int GetInt(string key, int def)
    {
        if (PlayerPrefs.HasKey(secKey(key)))
        {
            return Security.unSecInt(PlayerPrefs.GetString(secKey(key)));
        }
		else
		{
			if(PlayerPrefs.HasKey(key))
			{
				int val = PlayerPrefs.GetInt(key);
				SetInt(key, val);
				PlayerPrefs.DeleteKey(key);
				return val;
			}
			else
			{
				return def;
			}
		}
    }

    /// <summary>
    /// Same lookup as the overload above, returning 0 when neither form exists.
    /// </summary>
    public static int GetInt(string key)
    {
        if (PlayerPrefs.HasKey(secKey(key)))
        {
            return Security.unSecInt(PlayerPrefs.GetString(secKey(key)));
        }
		else
		{
			if(PlayerPrefs.HasKey(key))
			{
				int val = PlayerPrefs.GetInt(key);
				SetInt(key, val);
				PlayerPrefs.DeleteKey(key);
				return val;
			}
			else
			{
				return 0;
			}
		}
    }
	
	public static float GetFloat(string key, float def)
    {
        if (PlayerPrefs.HasKey(secKey(key)))
        {
            return Security.unSecFloat(PlayerPrefs.GetString(secKey(key)));
        }
		else
		{
			if(PlayerPrefs.HasKey(key))
			{
				float val = PlayerPrefs.GetFloat(key);
				SetFloat(key, val);
				PlayerPrefs.DeleteKey(key);
				return val;
			}
			else
			{
				return def;
			}
		}
    }
	
	public static float GetFloat(string key)
    {
        if (PlayerPrefs.HasKey(secKey(key)))
        {
            return Security.unSecFloat(PlayerPrefs.GetString(secKey(key)));
        }
		else
		{
			if(PlayerPrefs.HasKey(key))
			{
				float val = PlayerPrefs.GetFloat(key);
				SetFloat(key, val);
				PlayerPrefs.DeleteKey(key);
				return val;
			}
			else
			{
				return 0f;
			}
		}
    }
	
	/// <summary>
	/// Strings follow the same lookup and move as the int and float getters.
	/// </summary>
	public static string GetString(string key, string def)
    {
        if (PlayerPrefs.HasKey(secKey(key)))
        {
            return Security.unSecString(PlayerPrefs.GetString(secKey(key)));
        }
		else
		{
			if(PlayerPrefs.HasKey(key))
			{
				string val = PlayerPrefs.GetString(key);
				SetString(key, val);
				PlayerPrefs.DeleteKey(key);
				return val;
			}
			else
			{
				return def;
			}
		}
    }
	
	public static string GetString(string key)
    {
        if (PlayerPrefs.HasKey(secKey(key)))
        {
            return Security.unSecString(PlayerPrefs.GetString(secKey(key)));
        }
		else
		{
			if(PlayerPrefs.HasKey(key))
			{
				string val = PlayerPrefs.GetString(key);
				SetString(key, val);
				PlayerPrefs.DeleteKey(key);
				return val;
			}
			else
			{
				return string.Empty;
			}
		}
    }
	
	/// <summary>
	/// Deletes the transformed entry if there is one, otherwise the plain entry.
	/// </summary>
	public static void DeleteKey(string key)
    {
		if (PlayerPrefs.HasKey(secKey(key)))
        {
			PlayerPrefs.DeleteKey(secKey(key));
		}
		else
		{
            PlayerPrefs.DeleteKey(key);
        }
    }
    
    /// <summary>
    /// Clears all of PlayerPrefs, including entries this class did not write.
    /// </summary>
    public static void DeleteAll()
    {
		PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Only the transformed key counts, so a value still stored under its plain name reports false
    /// until a getter moves it.
    /// </summary>
    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(secKey(key));
    }
	
	/// <summary>
	/// Adds each key character's code to the matching code in encrypt, modulo 255, and restarts at
	/// encrypt's first character after its last. The same key always gives the same stored name.
	/// </summary>
	static string secKey(string key)
    {
        string skey = string.Empty;

        int index = 0;
        for (int i = 0; i <= key.Length - 1; i++)
        {
            skey += Convert.ToChar(((Convert.ToInt32(key[i]) + Convert.ToInt32(encrypt[index])) % 255));
            index++;
            if (index == encrypt.Length) { index = 0; }
        }
        return skey;
    }
	
	/// <summary>
	/// Undoes secKey by subtracting the same cycling codes and adding 255 to any result that is not
	/// positive.
	/// </summary>
	static string unsecKey(string encKey)
    {
        string key = string.Empty;

        int index = 0;
        int temp = 0;
        for (int i = 0; i <= encKey.Length - 1; i++)
        {
            temp = Convert.ToInt32(encKey[i]) - Convert.ToInt32(encrypt[index]);
            if (temp <= 0) { temp += 255; } else { temp %= 255; }
            key += Convert.ToChar(temp);
            index++;
            if (index == encrypt.Length) { index = 0; }
        }
        return key;
    }
}
