using UnityEngine;
using EvmeTo;

/// <summary>
/// The game screen as far as the menus need it: the mode, the pause button and the pause layer's
/// listener. The block puzzle itself is not here.
/// </summary>
public class BlockLayer : MonoBehaviour, PKButton.IPKButtonListener, PauseLayer.IPauseLayerListener
{
	/// <summary>
	/// 1 classic, 2 bomb, 3 time; MainMenu sets it before "GameScreen" loads.
	/// </summary>
	public static int mode;

	public PKButton pauseButton;
	public PauseLayer pauseLayer;
	public InputLayer inputLayer;
	public AudioSource BgMusic;
	public GameObject bgObject;
	public Sprite[] lightSprites;

	void Start()
	{
		this.pauseButton.addPKButtonListener(this);
		this.pauseLayer.addPauseLayerListener(this);
		this.PauseLayer_ChangeMusic();
		this.PauseLayer_ChangeLight(Data.GetData("1010BlockLegendLight"));
	}

	/// <summary>
	/// The pause button hides and opens the pause layer.
	/// </summary>
	public void PKButton_Clicked(int buttonIndex)
	{
		this.pauseButton.gameObject.SetActive(false);
		this.pauseLayer.Show();
	}

	public void PauseLayer_Hidden()
	{
		this.pauseButton.gameObject.SetActive(true);
	}

	public void PauseLayer_ShowInput()
	{
		this.inputLayer.Show();
	}

	public void PauseLayer_Home()
	{
		Application.LoadLevel("MainMenu");
	}

	public void PauseLayer_ShowLeaderBoard()
	{
		LeaderBoard.make().Show();
	}

	public void PauseLayer_ChangeMusic()
	{
		if (SoundManager.MusicEnabled)
			this.BgMusic.Play();
		else
			this.BgMusic.Pause();
	}

	public void PauseLayer_ChangeLight(int light)
	{
		this.bgObject.GetComponent<SpriteRenderer>().sprite = this.lightSprites[light];
	}
}
