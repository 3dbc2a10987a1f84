using UnityEngine;

/// <summary>
/// The music setting, kept in PlayerPrefs; music is on until the player turns it off.
/// </summary>
public static class SoundManager
{
	public static bool MusicEnabled
	{
		get { return PlayerPrefs.GetInt("1010BlockLegendMusic", 1) == 1; }
		set
		{
			PlayerPrefs.SetInt("1010BlockLegendMusic", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}
