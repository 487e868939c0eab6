using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

// Keeps each value in PlayerPrefs beside an MD5 of key and value; a value changed behind its back reads as unset.
public static class PlayerPrefsMD5
{
	public static int GetInt(string key)
	{
		int value;
		return int.TryParse(GetString(key), out value) ? value : 0;
	}

	public static void SetInt(string key, int value)
	{
		SetString(key, value.ToString());
	}

	public static string GetString(string key)
	{
		string value = PlayerPrefs.GetString(key);
		return PlayerPrefs.HasKey(key) && PlayerPrefs.GetString(key + "_md5") == Hash(key, value) ? value : "";
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
		PlayerPrefs.SetString(key + "_md5", Hash(key, value));
	}

	static string Hash(string key, string value)
	{
		return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(key + value)));
	}
}
