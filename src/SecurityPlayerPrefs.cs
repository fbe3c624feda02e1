using UnityEngine;

/// <summary>
/// Typed preferences over PlayerPrefs: each getter returns its default when the key is absent. Values are
/// stored as they are; bools as 0/1 ints and longs as decimal strings.
/// </summary>
public static class SecurityPlayerPrefs
{
	public static string GetString(string key, string defaultValue)
	{
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}

	public static int GetInt(string key, int defaultValue)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	public static float GetFloat(string key, float defaultValue)
	{
		return PlayerPrefs.GetFloat(key, defaultValue);
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(key, value);
	}

	public static bool GetBool(string key, bool defaultValue)
	{
		return 0 != PlayerPrefs.GetInt(key, defaultValue ? 1 : 0);
	}

	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? 1 : 0);
	}

	public static long GetLong(string key, long defaultValue)
	{
		long value;
		return long.TryParse(PlayerPrefs.GetString(key, string.Empty), out value) ? value : defaultValue;
	}

	public static void SetLong(string key, long value)
	{
		PlayerPrefs.SetString(key, value.ToString());
	}

	public static void DeleteAll()
	{
		PlayerPrefs.DeleteAll();
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
