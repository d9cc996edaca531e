using UnityEngine;

/// <summary>
/// Saved values, read and written straight through PlayerPrefs. An INT key never written
/// reads "0" and a STRING key never written reads "".
/// </summary>
public static class AppPlayerPrefs
{
	public enum PARAM_TYPE { INT, STRING };

	public static string getValue(string key, PARAM_TYPE type)
	{
		if (type == PARAM_TYPE.INT)
			return PlayerPrefs.GetInt(key).ToString();

		return PlayerPrefs.GetString(key);
	}

	public static void recordValue(string key, string value, PARAM_TYPE type)
	{
		if (type == PARAM_TYPE.INT)
			PlayerPrefs.SetInt(key, int.Parse(value));
		else
			PlayerPrefs.SetString(key, value);
	}
}
