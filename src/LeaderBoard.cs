/*
 * Shows an online high-score board for three game modes, sliding it in and fetching rankings
 * through the BRequest component on the same object. Show slides the panel to the origin and then
 * requests Classic scores. The mode buttons swap title sprites, hide the chosen mode's button and
 * request that mode. RequestDatas stores the player name, local score and mode in fields before
 * sending, and the success handler reads them back to fill the rows and to save a higher server
 * score locally. Hide slides the panel away and destroys it.
 */
using UnityEngine;
using UnityEngine.UI;
using EvmeTo;
using System.Linq;
using SimpleJSON;

public class LeaderBoard : MonoBehaviour, PKButton.IPKButtonListener 
{
	public const string GAME_NAME = "BlockPuzzle";
	public const string MODE_CLASSIC = "Classic";
	public const string MODE_BOMB = "Bomb";
	public const string MODE_TIME = "Time";

	/// <summary>
	/// PlayerPrefs key holding a generated per-install identifier that is sent with every request.
	/// </summary>
	private const string IME_KEY_NAME = "1010BlockPuzzleLegend2017IMEI";

	/// <summary>
	/// Listeners and buttonIndex are set in Start by array position: 0 Classic, 1 Bomb, 2 Time, 3
	/// close, while index 4 is handled but does nothing.
	/// </summary>
	public PKButton[] pkButtons;
	public GameObject[] titleObjects;

	/// <summary>
	/// Indexed together with titleObjects: slot i shows sprite i when its mode is selected and
	/// sprite i+3 otherwise, e.g. Bomb selected gives 3, 1, 5.
	/// </summary>
	public Sprite[] titleSprites;

	/// <summary>
	/// Row 0 shows the local player, and rows 1 upward show the reply's pre_player entries in
	/// order.
	/// </summary>
	public HiScorePlayer[] hiScorePlayers;

	public bool isShowing { get; set; }

    private BRequest bRequest;

    /// <summary>
    /// These three hold the values of the latest request so the success handler compares and saves
    /// against the mode that was asked for.
    /// </summary>
    private string yourname;
    private int m_score;
    private string m_mode;

    public GameObject loading;

	/// <summary>
	/// Instantiates the LeaderBoard prefab from a Resources folder and returns its component; the
	/// caller still has to call Show.
	/// </summary>
	public static LeaderBoard make() {
		GameObject prefab = Instantiate (Resources.Load<GameObject> ("LeaderBoard"));
		return prefab.GetComponent<LeaderBoard> ();
	}

	/// <summary>
	/// Shows an interstitial, then slides the board to the origin over half a second; the Classic
	/// request runs only after the move, as the second step of the sequence.
	/// </summary>
	public void Show() {
		AdMobController.instansce.ShowInterstitial ();
		this.isShowing = true;
		Actor actor = this.gameObject.GetComponent<Actor>();

		actor.addAction(new ActionSequence(new ActionMoveTo(0, 0, 0.5f, Interpolation.exp10Out), new ActionRunnable(delegate() {
            this.RequestDatas(Data.GetData("1010BlockLegendClassic"), GAME_NAME, MODE_CLASSIC);
        })));
	}

	// Use this for initialization
	void Start () 
	{
        for (int i = 0; i < this.pkButtons.Length; i++)
        {
            this.pkButtons[i].addPKButtonListener(this);
            this.pkButtons[i].buttonIndex = i;
        }

		// Starts in the same Classic state that PKButton_Clicked case 0 sets, but without a
		// request, because Show makes that one.
		this.titleObjects [0].GetComponent<SpriteRenderer> ().sprite = titleSprites [0];
		this.titleObjects [1].GetComponent<SpriteRenderer> ().sprite = titleSprites [4];
		this.titleObjects [2].GetComponent<SpriteRenderer> ().sprite = titleSprites [5];


		this.pkButtons [0].gameObject.SetActive (false);
		this.pkButtons [1].gameObject.SetActive (true);
		this.pkButtons [2].gameObject.SetActive (true);

        // Show sends its request only after a half-second move, so these handlers are subscribed
        // before the reply comes.
        bRequest = gameObject.GetComponent<BRequest>();

        bRequest.RequestSuccess += BRequest_RequestSuccess;
        bRequest.RequestError += BRequest_RequestError;
		
    }

    /// <summary>
    /// On a network error the spinner is hidden and a notice of kind "net" appears; the rows keep
    /// what they showed before.
    /// </summary>
    private void BRequest_RequestError(string text)
    {
        this.loading.SetActive(false);
        Notice.make().Show("net", null, null);
    }

    /// <summary>
    /// Parses the reply as JSON: current_position is the player's rank, score is the server's score
    /// for them, and pre_player is the list shown below row 0.
    /// </summary>
    private void BRequest_RequestSuccess(string text)
    {
        // is done
        this.loading.SetActive(false);
        var jsonR = SimpleJSON.JSONNode.Parse(text);

        int stt = jsonR["current_position"].AsInt;
        int score = jsonR["score"].AsInt;
        // Keeps the higher of server and local score: local 1200 and server 1500 saves 1500 under
        // m_mode and shows it, while local 1500 and server 1200 shows 1500 and saves nothing.
        if (score > m_score)
        {
            SaveNewScore(score, m_mode);
        }else
        {
            score = m_score;
        }

        this.hiScorePlayers[0].SetColor(Color.white);
        this.hiScorePlayers[0].gameObject.SetActive(true);
        // Row 0 always shows the player's own rank, even when the player also appears in the list.
        this.hiScorePlayers[0].setStt(stt);
        this.hiScorePlayers[0].setPlayer(this.yourname, score);


        SimpleJSON.JSONNode players = jsonR["pre_player"];
        for(int i = 0; i < players.Count; i++)
        {
            SimpleJSON.JSONNode player = players[i];
            int playerScore = player["score"].AsInt;
            string playerName = player["player_name"].Value;
            // The entry at rank stt (counted from 1) is the player's, so it is tinted red; e.g.
            // stt 3 colours row 3, which holds pre_player[2].
            if (i + 1 == stt)
            {
                this.hiScorePlayers[i + 1].SetColor(Color.red);
            }
            else
            {
                this.hiScorePlayers[i + 1].SetColor(Color.white);
            }

            this.hiScorePlayers[i + 1].gameObject.SetActive(true);
            // Ranks in the list come from position in the array, not from the reply.
            this.hiScorePlayers[i + 1].setStt(i + 1);
            this.hiScorePlayers[i + 1].setPlayer(playerName, playerScore);
        }
    }

    /// <summary>
    /// Writes the score under the key for the mode and flushes; an unknown mode writes nothing but
    /// still calls Data.Save.
    /// </summary>
    private void SaveNewScore(int score, string mode)
    {
        switch (mode)
        {
            case MODE_CLASSIC:
                Data.SaveData("1010BlockLegendClassic", score);
                break;
            case MODE_BOMB:
                Data.SaveData("1010BlockLegendBomb", score);
                break;
            case MODE_TIME:
                Data.SaveData("1010BlockLegendTime", score);
                break;
            default:
                break;
        }

        Data.Save();
    }

    /// <summary>
    /// Shows the spinner, reads the stored identifier or creates one on first use, records name,
    /// score and mode for the reply handler, then sends.
    /// </summary>
    private void RequestDatas(int score, string gamename, string mode)
    {
        this.loading.SetActive(true);

        string imei = string.Empty;

        if (PlayerPrefs.GetString(IME_KEY_NAME) == string.Empty) {
            // A new identifier is the current tick count followed by seven random letters or
            // digits, saved at once so later runs reuse it.
            imei = System.DateTime.Now.Ticks.ToString();
            imei += RandomString(7);

            PlayerPrefs.SetString(IME_KEY_NAME, imei);
            PlayerPrefs.Save();
        }
        else {
            imei = PlayerPrefs.GetString(IME_KEY_NAME);
        }

        // MainMenu.Start fills this key with a default name when it is empty.
        this.yourname = PlayerPrefs.GetString("1010BlockLegendName");
        this.m_score = score;
        this.m_mode = mode;

        this.bRequest.SendRequest(imei, this.yourname, score, gamename, mode);
    }

    public void PKButton_Clicked(int buttonIndex)
    {
        // Each mode case selects its titles, hides its own button so the current mode is not
        // requested again, and sends the locally saved score for that mode.
        switch (buttonIndex)
        {
            case 0:
				this.titleObjects [0].GetComponent<SpriteRenderer> ().sprite = titleSprites [0];
				this.titleObjects [1].GetComponent<SpriteRenderer> ().sprite = titleSprites [4];
				this.titleObjects [2].GetComponent<SpriteRenderer> ().sprite = titleSprites [5];

				this.pkButtons [0].gameObject.SetActive (false);
				this.pkButtons [1].gameObject.SetActive (true);
				this.pkButtons [2].gameObject.SetActive (true);
                
                RequestDatas(Data.GetData("1010BlockLegendClassic"), GAME_NAME, MODE_CLASSIC);
                break;
            case 1:
				this.titleObjects [0].GetComponent<SpriteRenderer> ().sprite = titleSprites [3];
				this.titleObjects [1].GetComponent<SpriteRenderer> ().sprite = titleSprites [1];
				this.titleObjects [2].GetComponent<SpriteRenderer> ().sprite = titleSprites [5];

				this.pkButtons [0].gameObject.SetActive (true);
				this.pkButtons [1].gameObject.SetActive (false);
				this.pkButtons [2].gameObject.SetActive (true);

				RequestDatas(Data.GetData("1010BlockLegendBomb"), GAME_NAME, MODE_BOMB);
                break;
            case 2:
				this.titleObjects [0].GetComponent<SpriteRenderer> ().sprite = titleSprites [3];
				this.titleObjects [1].GetComponent<SpriteRenderer> ().sprite = titleSprites [4];
				this.titleObjects [2].GetComponent<SpriteRenderer> ().sprite = titleSprites [2];


				this.pkButtons [0].gameObject.SetActive (true);
				this.pkButtons [1].gameObject.SetActive (true);
				this.pkButtons [2].gameObject.SetActive (false);

				RequestDatas(Data.GetData("1010BlockLegendTime"), GAME_NAME, MODE_TIME);
                break;
            // Index 3 closes the board; index 4 has no action.
            case 3:
                Hide();
                break;
            case 4:
                break;
        }
    }


    /// <summary>
    /// isShowing turns false at once, before the 0.3 s slide to x -7.2, after which the whole
    /// GameObject is destroyed, so each board is shown only once.
    /// </summary>
    public void Hide() {
		this.isShowing = false;
		Actor actor = this.gameObject.GetComponent<Actor>();

		actor.addAction(new ActionSequence(new ActionMoveTo(-7.2f, 0, 0.3f, Interpolation.exp10In), new ActionRunnable(delegate() {
			Destroy(gameObject);
		})));
	}

    /// <summary>
    /// Builds length characters, each picked at random from uppercase letters and digits; the
    /// integer Random.Range excludes its upper bound, so every index is valid.
    /// </summary>
    private string RandomString(int length)
    {
        return new string (Enumerable.Repeat("ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789",length).Select(s => s[Random.Range(0, s.Length)]).ToArray ());
    }
}
