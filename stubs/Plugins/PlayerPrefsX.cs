// Stand-in for PlayerPrefsX (the bool preferences helper), written from its callers: a bool is kept in PlayerPrefs
// as the int 1 (true) or 0 (false).
using UnityEngine;

public static class PlayerPrefsX
{
	public static bool SetBool(string name, bool value)
	{
		PlayerPrefs.SetInt(name, value ? 1 : 0);
		return true;
	}

	public static bool GetBool(string name)
	{
		return PlayerPrefs.GetInt(name, 0) != 0;
	}

	public static bool GetBool(string name, bool defaultValue)
	{
		return PlayerPrefs.GetInt(name, defaultValue ? 1 : 0) != 0;
	}
}
