/*
 * Runs the main menu: wires its buttons, unlocks game modes from saved scores, applies the saved
 * light or dark background and the music setting, and routes each button to a scene load, a popup
 * or a platform action. BlockLayer.mode is set before GameScreen loads so the game scene knows
 * which mode to run. The light value is shared with PauseLayer and SkinSelectScrenController
 * through the same saved key, and SetNightBG is called by the skin screen to force background 0.
 */
using UnityEngine;
using System.Collections;
using EvmeTo;

public class MainMenu : MonoBehaviour, PKButton.IPKButtonListener
{

    /// <summary>
    /// Indices: 0 classic, 1 bomb, 2 time, 3 light toggle, 4 rate, 5 leaderboard, 6 share, 7 quit,
    /// 8 settings; button 3's sprite also shows the light state.
    /// </summary>
    public PKButton[] pkButtons;
	public GameObject lockBomb, lockTime;
	public AudioSource BgMusic;
	public GameObject bgObject;
	public GameObject skinSelectScren;
	public Sprite[] lightSprites;
	public Sprite[] stateSprites;

    /// <summary>
    /// Subject and text of the share intent built by ShareAndroidText.
    /// </summary>
    private string subject = "Go on!";
    private string body = "https://play.google.com/store/apps/details?id=com.blocklegend.obmerel";

    void Awake()
    {
        
    }


    void OnHideUnity(bool isGameShow)
    { 
    
    }

    // Use this for initialization
    void Start()
    {
		
        for (int i = 0; i < this.pkButtons.Length; i++)
        {
            this.pkButtons[i].addPKButtonListener(this);
            this.pkButtons[i].buttonIndex = i;
        }

        // Gives a new player a default name such as Player512, later sent by LeaderBoard; the
        // integer Random.Range excludes 2000.
        string playerName = PlayerPrefs.GetString("1010BlockLegendName");
        if (playerName == string.Empty)
            PlayerPrefs.SetString("1010BlockLegendName", "Player" + Random.Range(100, 2000));

		// Bomb mode unlocks at a saved Classic score of 8000 and time mode at a Bomb score of
		// 5000; PKButton_Clicked checks the lock objects' active state, not the scores.
		if (Data.GetData ("1010BlockLegendClassic") < 8000)
			lockBomb.SetActive (true);
		else
			lockBomb.SetActive (false);

		if (Data.GetData ("1010BlockLegendBomb") < 5000)
			lockTime.SetActive (true);
		else
			lockTime.SetActive (false);

		if (SoundManager.MusicEnabled)
			BgMusic.Play();
		else
		{
			BgMusic.Pause();
		}

		// The saved light value, 0 or 1, indexes both sprite arrays directly.
		int cLight = Data.GetData("1010BlockLegendLight");

		bgObject.GetComponent<SpriteRenderer> ().sprite = lightSprites [cLight];

		this.pkButtons [3].gameObject.GetComponent<SpriteRenderer> ().sprite = stateSprites [cLight];
    }


    public void PKButton_Clicked(int buttonIndex)
    {
            
        switch (buttonIndex)
        {
            case 0: // 1010 mode
				// BlockLayer.mode is static, so it survives the scene load: 1 classic, 2 bomb, 3
				// time.
				BlockLayer.mode = 1;
                Application.LoadLevel("GameScreen");
                break;
            case 1: // bomb mode
				if (lockBomb.activeSelf == true) {
					Notice.make ().Show ("bomb", null, null);
				} else
				{
					BlockLayer.mode = 2;
					Application.LoadLevel("GameScreen");
				}

				break;
			case 2: // time mode
				if (lockTime.activeSelf == true) {
					Notice.make ().Show ("time", null, null);
				} else
				{
					BlockLayer.mode = 3;
					Application.LoadLevel("GameScreen");
				}
				break;
			case 3: // light button
				// The light toggle works only with skin 0; it flips 0 and 1, saves, then updates
				// the background and the button sprite.
				if (Data.GetData ("1010BlockLegendSkin") == 0) {
					int ccolor = Data.GetData("1010BlockLegendLight");
					if (ccolor == 0)
						ccolor = 1;
					else
						ccolor = 0;


					Data.SaveData("1010BlockLegendLight", ccolor);
					Data.Save();

					bgObject.GetComponent<SpriteRenderer> ().sprite = lightSprites [ccolor];

					this.pkButtons [3].gameObject.GetComponent<SpriteRenderer> ().sprite = stateSprites [ccolor];
				}
				break;
			case 4://rate
				Application.OpenURL("market://details?id=com.blocklegend.obmerel");
				break;
            case 5://leaderboard
				LeaderBoard.make().Show();
                break;
            case 6://share
                StartCoroutine(ShareAndroidText());
                break;
            case 7://quit
                Application.Quit();
                break;
			case 8://setting button
				// The banner is hidden while the skin screen is open; the skin screen shows it
				// again when it closes.
				AdMobController.instansce.bannerView.Hide ();
				skinSelectScren.SetActive (true);
				break;
        }
    }

    /// <summary>
    /// This will be called from pausing layer when that changed music setting
    /// </summary>
    public void SettingLayer_ChangeMusic()
    {
        // Reads the flag as it is now, so the caller must already have toggled
        // SoundManager.MusicEnabled.
        if (SoundManager.MusicEnabled)
            BgMusic.Play();
        else
        {
            BgMusic.Pause();
        }
    }
    /// <summary>
    /// Resets the saved light value to 0 and applies its background and button sprite.
    /// </summary>
    public void SetNightBG()
    {
        Data.SaveData("1010BlockLegendLight", 0);
        Data.Save();
        bgObject.GetComponent<SpriteRenderer>().sprite = lightSprites[0];
        this.pkButtons[3].gameObject.GetComponent<SpriteRenderer>().sprite = stateSprites[0];
    }

    /// <summary>
    /// Waits for end of frame, then sends the share text through an Android ACTION_SEND intent
    /// wrapped in a chooser started from the current activity.
    /// </summary>
    private IEnumerator ShareAndroidText()
    {
        yield return new WaitForEndOfFrame();

        //Create intent for action send
        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
        intentObject.Call<AndroidJavaObject>("setType", "text/plain");

        //put text and subject extra
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), body);

        //call createChooser method of activity class
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Tetris");
        currentActivity.Call("startActivity", jChooser);
    }

}
