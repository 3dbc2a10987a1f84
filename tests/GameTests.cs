/*
 * Taps through the scenes that Program builds, using its Build, Input and Run as the console host
 * does, and checks active objects, sprite names, stored numbers and printed lines. The constructor
 * captures console output in a fresh writer, empties PlayerPrefs in memory and registers the
 * builders with a URL at which no test starts a server; one test starts its own LeaderboardServer
 * and rebuilds. Engine, PlayerPrefs and the console are static, so tests do not run in parallel.
 * Tap gives every input a second of frames, so that Start methods, actions and answers land before
 * the asserts.
 */
using System.IO;
using System.Linq;
using EvmeTo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs, tapped through the scenes that the example builds, each from empty PlayerPrefs.</summary>
public class GameTests
{
	private readonly StringWriter output = new StringWriter();

	/// <summary>
	/// Made once for the class; Awake marks it kept, so the scene loads of every test leave it in
	/// place.
	/// </summary>
	static GameTests()
	{
		new GameObject("AdMob").AddComponent<AdMobController>();
	}

	public GameTests()
	{
		System.Console.SetOut(this.output);
		// Clears what earlier tests stored in memory, so every test starts with no saved scores,
		// skin, light or name.
		PlayerPrefs.DeleteAll();
		Program.Build("http://127.0.0.1:9/");
	}

	private static void Open(string scene)
	{
		Application.LoadLevel(scene);
		Program.Run();
	}

	private static void Tap(params string[] names)
	{
		foreach (string name in names)
		{
			Program.Input(name);
			Program.Run();
		}
	}

	private static GameObject Find(string name) => Engine.objects.LastOrDefault(o => o.name == name && o.activeInHierarchy);

	private static string SpriteOf(string name) => Find(name).GetComponent<SpriteRenderer>().sprite.name;

	private static string Row(int i)
	{
		HiScorePlayer row = Find("LeaderBoard").GetComponent<LeaderBoard>().hiScorePlayers[i];
		// Rank, name and score, plus " red" when the rank text is red.
		return row.sttText.text + " " + row.nameText.text + " " + row.scoreText.text + (row.sttText.color == Color.red ? " red" : "");
	}

	/// <summary>What was printed since the last call.</summary>
	private string Printed()
	{
		string printed = this.output.ToString();
		this.output.GetStringBuilder().Clear();
		return printed;
	}

	[Fact]
	public void LockedModesShowTheirNoticeAndUnlockAtTheirScores()
	{
		// One short of 8000, the classic number the second half stores before Bomb starts a game.
		Data.SaveData("1010BlockLegendClassic", 7999);
		Open("MainMenu");
		Tap("Bomb");
		Assert.Equal("bomb", SpriteOf("Message"));
		Tap("Ok", "Time");
		Assert.Equal("time", SpriteOf("Message"));
		Tap("Cancel");
		Assert.True(Find("Notice") == null && Application.loadedLevelName == "MainMenu");
		Tap("Classic");
		Assert.Equal(("GameScreen", 1), (Application.loadedLevelName, BlockLayer.mode));

		Data.SaveData("1010BlockLegendClassic", 8000);
		Data.SaveData("1010BlockLegendBomb", 5000);
		Open("MainMenu");
		Tap("Bomb");
		Assert.Equal(("GameScreen", 2), (Application.loadedLevelName, BlockLayer.mode));
		Open("MainMenu");
		Tap("Time");
		Assert.Equal(3, BlockLayer.mode);
	}

	[Fact]
	public void LightTogglesUnderSkinZeroOnlyAndOtherSkinsForceNight()
	{
		Open("MainMenu");
		Tap("Light");
		Assert.Equal(("day", "lightOn", 1), (SpriteOf("Background"), SpriteOf("Light"), Data.GetData("1010BlockLegendLight")));
		Tap("Setting", "Skin2");
		Assert.Equal(new[] { "Mark2" }, Engine.objects.Where(o => o.name.StartsWith("Mark") && o.activeInHierarchy).Select(o => o.name));
		Assert.Equal(("night", "lightOff", 0, 2), (SpriteOf("Background"), SpriteOf("Light"), Data.GetData("1010BlockLegendLight"), Data.GetData("1010BlockLegendSkin")));
		Tap("Close", "Light");
		// The banner is hidden and then shown again somewhere between these taps.
		Assert.Contains("Banner Hide\nBanner Show", this.Printed());
		Assert.Equal("night", SpriteOf("Background"));
	}

	[Fact]
	public void PauseLayerSlidesAndAShowCancelsAnUnfinishedHide()
	{
		Open("GameScreen");
		Transform layer = Find("PauseLayer").transform;
		Program.Input("Pause");
		// Frames are stepped by hand with 0.15 s so the slide can be checked halfway: x 4 after
		// one step and 0 after two.
		Engine.Frame(0.15f);
		Assert.Equal(4, layer.position.x, 3);
		Engine.Frame(0.15f);
		Assert.Equal(0, layer.position.x);
		Program.Input("Back");
		// The hide is only halfway done when Show is called straight on the layer.
		Engine.Frame(0.15f);
		layer.gameObject.GetComponent<PauseLayer>().Show();
		Program.Run();
		Assert.Equal(0, layer.position.x);
		Assert.Null(Find("Pause"));
		Tap("Back");
		Assert.Equal(8, layer.position.x);
		Assert.NotNull(Find("Pause"));
	}

	[Fact]
	public void RateShareAndQuitCallTheDevice()
	{
		Open("MainMenu");
		Tap("Rate", "Share", "Quit");
		string printed = this.Printed();
		// Rate and Share print through OpenURL and the recorded Java call chain, and Quit sets
		// Engine.quit.
		Assert.Contains("OpenURL market://details?id=com.blocklegend.obmerel", printed);
		Assert.Contains("currentActivity.startActivity(android.content.Intent.createChooser(android.content.Intent[setAction(android.content.Intent.ACTION_SEND), "
			+ "setType(text/plain), putExtra(android.content.Intent.EXTRA_SUBJECT, Go on!), putExtra(android.content.Intent.EXTRA_TEXT, "
			+ "https://play.google.com/store/apps/details?id=com.blocklegend.obmerel)], Share Tetris))", printed);
		Assert.True(Engine.quit);
	}

	[Fact]
	public void PauseLayerButtonsReachTheGameScreen()
	{
		SoundManager.MusicEnabled = false;
		Open("MainMenu");
		Tap("Classic", "Pause", "Music");
		// Music is off, so the menu and then the game pause it, and the Music button turns it on.
		Assert.Contains("Pause BgMusic\nLoadLevel GameScreen\nPause BgMusic\nPlay BgMusic", this.Printed());
		Assert.True(SoundManager.MusicEnabled && Find("MusicTick") != null);
		Tap("Light");
		Assert.Equal(("day", "pauseDay", "tickDay", 1), (SpriteOf("Background"), SpriteOf("PauseBackground"), SpriteOf("LightTick"), Data.GetData("1010BlockLegendLight")));
		Tap("Input", "NameCancel");
		Assert.Null(Find("InputLayer"));
		Tap("Leaderboard");
		Assert.NotNull(Find("LeaderBoard"));
		// The first Back is the leaderboard's, being newest, and the second is the pause layer's.
		Tap("Back", "Back");
		Assert.True(Find("LeaderBoard") == null && Find("Pause") != null);
		Tap("Pause", "Replay");
		Assert.Contains("Interstitial Show\nLoadLevel GameScreen", this.Printed());
		Tap("Pause", "Home");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void NameEntryKeepsTheStoredNameWhenEmpty()
	{
		PlayerPrefs.SetString("1010BlockLegendName", "Ann");
		Open("GameScreen");
		Tap("Pause", "Input");
		Assert.Equal("Ann", Find("NameField").GetComponent<InputField>().text);
		// An empty name is refused: the layer stays open and the stored name is kept.
		Tap("NameField=", "NameOk");
		Assert.True(Find("InputLayer") != null && PlayerPrefs.GetString("1010BlockLegendName") == "Ann");
		Tap("NameField=Bob", "NameOk");
		Assert.True(Find("InputLayer") == null && PlayerPrefs.GetString("1010BlockLegendName") == "Bob");
	}

	[Fact]
	public void LeaderboardRanksTwoInstallsAndKeepsTheServersBest()
	{
		// Uses its own server and port, with the LeaderBoard builder rebound to it.
		new LeaderboardServer("http://127.0.0.1:8091/");
		Program.Build("http://127.0.0.1:8091/");
		Open("MainMenu");
		this.View("install-a", "Ann", 300);
		Assert.Equal("1 Ann 300", Row(0));
		Tap("Back");
		Assert.Null(Find("LeaderBoard"));
		this.View("install-b", "Bob", 500);
		// Row 0 shows this install's position and best; the top list follows from row 1, with this
		// install's entry in red.
		Assert.Equal(new[] { "1 Bob 500", "1 Bob 500 red", "2 Ann 300" }, new[] { Row(0), Row(1), Row(2) });
		Tap("Back");
		// The server keeps the best of 300 and 100, so the answer is 300 at position 2, with one
		// install higher, and the stored classic number follows it.
		this.View("install-a", "Ann", 100);
		Assert.Equal(0, Find("LeaderBoard").transform.position.x);
		Assert.Equal(new[] { "2 Ann 300", "1 Bob 500", "2 Ann 300 red" }, new[] { Row(0), Row(1), Row(2) });
		Assert.Equal(300, Data.GetData("1010BlockLegendClassic"));
		Tap("BombTab");
		Program.Run();
		Assert.Equal(("classicOff", "bombOn"), (SpriteOf("ClassicTitle"), SpriteOf("BombTitle")));
		Assert.Equal(new[] { "1 Ann 0", "1 Ann 0 red" }, new[] { Row(0), Row(1) });
		// ClassicTab gets no frames before BombTab, and the rows and the stored bomb number must
		// still show the bomb board's answer.
		Program.Input("ClassicTab");
		Tap("BombTab");
		Assert.Equal((0, "1 Ann 0"), (Data.GetData("1010BlockLegendBomb"), Row(0)));
	}

	private void View(string install, string name, int classic)
	{
		// Sets the install id, name and classic score before opening the leaderboard, so
		// successive calls act as different or returning installs.
		PlayerPrefs.SetString("1010BlockPuzzleLegend2017IMEI", install);
		PlayerPrefs.SetString("1010BlockLegendName", name);
		Data.SaveData("1010BlockLegendClassic", classic);
		Tap("Leaderboard");
		// One more second, so that the answer arrives and the rows are filled.
		Program.Run();
	}

	[Fact]
	public void UnreachableLeaderboardShowsTheNetNotice()
	{
		Open("MainMenu");
		Tap("Leaderboard");
		// One more second for the request to end; no LeaderboardServer is started at the
		// constructor's URL, and the test expects the net notice.
		Program.Run();
		Assert.Null(Find("Loading"));
		Assert.Equal("net", SpriteOf("Message"));
	}
}
