using UnityEngine;
using UnityEngine.UI;
using EvmeTo;

/// <summary>
/// The player's name entry: ok (button 0) stores a name that is not empty and closes, cancel
/// (button 1) closes.
/// </summary>
public class InputLayer : MonoBehaviour, PKButton.IPKButtonListener
{
	public PKButton[] pkButtons;
	public InputField inputField;

	void Start()
	{
		for (int i = 0; i < this.pkButtons.Length; i++)
		{
			this.pkButtons[i].addPKButtonListener(this);
			this.pkButtons[i].buttonIndex = i;
		}
	}

	public void Show()
	{
		this.inputField.text = PlayerPrefs.GetString("1010BlockLegendName");
		this.gameObject.SetActive(true);
	}

	public void PKButton_Clicked(int buttonIndex)
	{
		if (buttonIndex == 0)
		{
			if (this.inputField.text == string.Empty)
				return;
			PlayerPrefs.SetString("1010BlockLegendName", this.inputField.text);
			PlayerPrefs.Save();
		}
		this.gameObject.SetActive(false);
	}
}
