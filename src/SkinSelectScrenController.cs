/*
 * Runs the skin selection screen opened from MainMenu: it marks the saved skin and lets the player
 * pick another or close. Picking any skin other than 0 calls MainMenu.SetNightBG, and closing
 * hides the screen and shows the banner again.
 */
using UnityEngine;
using EvmeTo;

public class SkinSelectScrenController : MonoBehaviour, PKButton.IPKButtonListener 
{

	/// <summary>
	/// Buttons other than 5 select the skin with their own index, which also indexes choseButtons;
	/// button 5 closes.
	/// </summary>
	public PKButton[] pkButtons;
	public GameObject[] choseButtons;
	public MainMenu mainMenu;

	// Use this for initialization
	void Start () 
	{
		choseButtons [Data.GetData ("1010BlockLegendSkin")].SetActive(true);

		for (int i = 0; i < this.pkButtons.Length; i++)
		{
			this.pkButtons[i].addPKButtonListener(this);
			this.pkButtons[i].buttonIndex = i;
		}
	}

	public void PKButton_Clicked(int buttonIndex)
	{
		// Clears every marker before marking the new choice, so exactly one shows.
		if (buttonIndex != 5) {
			resetChose ();
			PlayerPrefs.SetInt ("1010BlockLegendSkin", buttonIndex);
			choseButtons [buttonIndex].SetActive (true);

			if (buttonIndex != 0)
				mainMenu.SetNightBG ();
			
			Data.Save ();
		} else {
			this.gameObject.SetActive (false);
			AdMobController.instansce.ShowBanner ();
		}
	}

	void resetChose()
	{
		foreach (GameObject choseBT in choseButtons) {
			choseBT.SetActive (false);
		}
	}
}
