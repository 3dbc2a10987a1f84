using UnityEngine;

namespace EvmeTo
{
	/// <summary>
	/// Stored numbers, kept in PlayerPrefs; a key never saved reads 0.
	/// </summary>
	public static class Data
	{
		public static int GetData(string key)
		{
			return PlayerPrefs.GetInt(key, 0);
		}

		public static void SaveData(string key, int value)
		{
			PlayerPrefs.SetInt(key, value);
		}

		public static void Save()
		{
			PlayerPrefs.Save();
		}
	}
}
