/*
 * Runs the in-game pause panel: it slides in and out with Actor actions and forwards most button
 * presses to one registered IPauseLayerListener. It toggles the music flag and, with skin 0, the
 * saved light value itself, updating its own sprites before telling the listener. Replay loads
 * GameScreen directly after an interstitial. Hide reports PauseLayer_Hidden only after its slide
 * has finished.
 */
using UnityEngine;
using EvmeTo;

public class PauseLayer : MonoBehaviour, PKButton.IPKButtonListener
{
	public interface IPauseLayerListener {
		void PauseLayer_Hidden();
		void PauseLayer_ShowInput();
		void PauseLayer_Home();
		void PauseLayer_ShowLeaderBoard();
		void PauseLayer_ChangeMusic();
        void PauseLayer_ChangeLight(int light);

    };

	public delegate void PauseLayerDelegate ();

	public PKButton[] pkButtons;


	/// <summary>
	/// Only one listener is kept; a later addPauseLayerListener replaces the earlier one, and every
	/// call is skipped while it is null.
	/// </summary>
	private IPauseLayerListener pauseLayerListener;

	public GameObject bgObject;
	public GameObject tickAudio;
	public GameObject tickLight;

	/// <summary>
	/// Both arrays are indexed by the saved light value, 0 or 1.
	/// </summary>
	public Sprite[] bgSprites;
	public Sprite[] tickSprites;

	public bool isShowing { get; set; }

	public void addPauseLayerListener(IPauseLayerListener pauseLayerListener) {
		this.pauseLayerListener = pauseLayerListener;
	}

	// Use this for initialization
	void Start () {
		
        for (int i = 0; i < this.pkButtons.Length; i++) {
            this.pkButtons[i].addPKButtonListener(this);
            this.pkButtons[i].buttonIndex = i;
        }

		// The light value picks the background and tick sprites; the light tick shows only for
		// value 1, and the audio tick only while music is on.
		int cBGIndex = Data.GetData ("1010BlockLegendLight");
		this.bgObject.GetComponent<SpriteRenderer> ().sprite = this.bgSprites [cBGIndex];
		this.tickAudio.GetComponent<SpriteRenderer> ().sprite = this.tickSprites[cBGIndex];
		this.tickLight.GetComponent<SpriteRenderer> ().sprite = this.tickSprites[cBGIndex];
		this.tickLight.SetActive (cBGIndex == 1);
		this.tickAudio.SetActive (SoundManager.MusicEnabled);
    }

    public void Show() {
        this.isShowing = true;
        Actor actor = this.gameObject.GetComponent<Actor>();

        // Clearing first stops a running hide, so its PauseLayer_Hidden callback does not fire
        // after the panel is shown again.
        actor.ClearActions();
        actor.addAction(new ActionMoveTo(0, 0, 0.3f, Interpolation.sine));
    }

    public void PKButton_Clicked(int buttonIndex) {
        switch (buttonIndex) {
            case 0: // home button
				if (this.pauseLayerListener != null) {
					this.pauseLayerListener.PauseLayer_Home();
				}
				break;
            case 1: // replay button
				AdMobController.instansce.ShowInterstitial ();
				Application.LoadLevel("GameScreen");
				break;
		case 2://input
			if (this.pauseLayerListener != null) {
				this.pauseLayerListener.PauseLayer_ShowInput();
			}
			break;
		case 3://leaderboard
			if (this.pauseLayerListener != null) {
				this.pauseLayerListener.PauseLayer_ShowLeaderBoard();
			}
			break;
        case 4://music button
			// The flag is flipped before notifying, so the listener sees the new value.
			SoundManager.MusicEnabled = !SoundManager.MusicEnabled;
			if (this.pauseLayerListener != null) {
				this.pauseLayerListener.PauseLayer_ChangeMusic();
			}

				
			this.tickAudio.SetActive (SoundManager.MusicEnabled);
			break;
		case 5://change light button
			// Switching light is allowed only with skin 0; the new value is flipped between 0 and
			// 1, applied to the sprites, stored, then passed to the listener.
			if (Data.GetData ("1010BlockLegendSkin") == 0) {
				int cBGIndex = Data.GetData ("1010BlockLegendLight");
				if (cBGIndex == 0)
					cBGIndex = 1;
				else
					cBGIndex = 0;
				
				this.bgObject.GetComponent<SpriteRenderer> ().sprite = this.bgSprites [cBGIndex];
				this.tickAudio.GetComponent<SpriteRenderer> ().sprite = this.tickSprites [cBGIndex];
				this.tickLight.GetComponent<SpriteRenderer> ().sprite = this.tickSprites [cBGIndex];

				this.tickLight.SetActive (cBGIndex == 1);

				Data.SaveData ("1010BlockLegendLight", cBGIndex);

				if (this.pauseLayerListener != null) {
					this.pauseLayerListener.PauseLayer_ChangeLight (cBGIndex);
				}
			}
            break;
        case 6://back button
            Hide();
            break;
        }
    }

    /// <summary>
    /// isShowing stays true until the slide to x 8 has finished.
    /// </summary>
    public void Hide() {
        Actor actor = this.gameObject.GetComponent<Actor>();

        actor.ClearActions();
	        
		actor.addAction(new ActionSequence(new ActionMoveTo(8, 0, 0.3f, Interpolation.sine), new ActionRunnable(delegate() {
            this.isShowing = false;
			if (this.pauseLayerListener != null) {
				this.pauseLayerListener.PauseLayer_Hidden();
			}
        })));
    }
}
