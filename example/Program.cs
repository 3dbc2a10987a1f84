// The host's part, done in Unity by the engine: builds in code what the scenes and prefabs hold,
// starts the leaderboard stand-in, loads "MainMenu", then taps what standard input names and
// prints the screen.
using System;
using System.Linq;
using System.Threading;
using EvmeTo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the game from the console: each input line is one tap or one typed text, followed by a
/// second of frames and a printout of every active object.
/// </summary>
public static class Program
{
	public static void Main()
	{
		// LEADERBOARD_URL overrides the default; the constructor below throws ArgumentException
		// for any URL that is not loopback.
		string url = Environment.GetEnvironmentVariable("LEADERBOARD_URL") ?? "http://127.0.0.1:8089/";
		// The server starts listening and serving on a task inside its constructor, so the
		// instance need not be kept.
		new LeaderboardServer(url);
		Build(url);
		// Awake runs inside AddComponent and marks this object kept, so the LoadLevel calls that
		// follow leave it in place.
		new GameObject("AdMob").AddComponent<AdMobController>();
		Application.LoadLevel("MainMenu");
		// The first pass has an empty line, which Input ignores, so the first screen is run and
		// printed before anything is read. The loop ends at end of input or once Application.Quit
		// has set Engine.quit.
		for (string line = string.Empty; line != null && !Engine.quit; line = Console.ReadLine())
		{
			Input(line);
			if (!Engine.quit)
			{
				Run();
				Print();
			}
		}
	}

	/// <summary>Registers the scenes and prefabs; the LeaderBoard's BRequest asks url.</summary>
	public static void Build(string url)
	{
		// Keyed assignment replaces earlier entries, so calling Build again, as the tests do,
		// rebinds the LeaderBoard builder to a new URL. Each builder runs again on every LoadLevel
		// or Resources.Load and makes fresh objects.
		Engine.builders["MainMenu"] = MainMenuScene;
		Engine.builders["GameScreen"] = GameScreen;
		Engine.builders["LeaderBoard"] = () => LeaderBoardPrefab(url);
		Engine.builders["Notice"] = NoticePrefab;
	}

	/// <summary>"Name" taps the newest active object of that name; "Name=text" types into its InputField.</summary>
	public static void Input(string line)
	{
		if (line == string.Empty)
			return;
		// Splits at most once: "NameField=a=b" gives NameField and "a=b", and "NameField=" types
		// an empty text.
		string[] parts = line.Split('=', 2);
		// Objects are listed in creation order, so the newest wins: with the leaderboard open over
		// the pause layer, "Back" reaches the leaderboard's button. Inactive objects cannot be
		// tapped.
		GameObject target = Engine.objects.LastOrDefault(o => o.name == parts[0] && o.activeInHierarchy);
		if (target == null)
			Console.WriteLine("No active " + parts[0]);
		else if (parts.Length == 2)
			target.GetComponent<InputField>().text = parts[1];
		else
			target.SendMessage("OnMouseUpAsButton");
	}

	/// <summary>About one second of frames, in real time so that answers arrive.</summary>
	public static void Run()
	{
		// 20 frames of 0.05 s give one second of game time, and the matching 50 ms sleeps let
		// answers posted on other threads finish before coroutines step on.
		for (int i = 0; i < 20; i++)
		{
			Engine.Frame(0.05f);
			Thread.Sleep(50);
		}
	}

	private static void Print()
	{
		Console.WriteLine("--- " + Application.loadedLevelName);
		foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
		{
			string line = o.name;
			for (Transform t = o.transform.parent; t != null; t = t.parent)
				line = "  " + line;
			if (o.transform.position != default)
				line += " at " + o.transform.position;
			if (o.GetComponent<SpriteRenderer>()?.sprite != null)
				line += " [" + o.GetComponent<SpriteRenderer>().sprite.name + "]";
			if (o.GetComponent<Text>() is Text text)
				line += " \"" + text.text + "\" " + text.color;
			if (o.GetComponent<InputField>() is InputField field)
				line += " \"" + field.text + "\"";
			Console.WriteLine(line);
		}
	}

	/// <summary>
	/// A null parent makes a root; an inactive object also hides all its children from
	/// activeInHierarchy.
	/// </summary>
	private static GameObject Make(string name, GameObject parent, bool active = true)
	{
		GameObject o = new GameObject(name);
		o.transform.parent = parent?.transform;
		o.SetActive(active);
		return o;
	}

	private static GameObject Picture(string name, GameObject parent)
	{
		GameObject o = Make(name, parent);
		o.AddComponent<SpriteRenderer>();
		return o;
	}

	/// <summary>
	/// Buttons come back in name order. InputLayer and Notice set each buttonIndex to its place in
	/// the array, so the order of names decides which index a tap reports.
	/// </summary>
	private static PKButton[] Buttons(GameObject parent, params string[] names) =>
		names.Select(name => Picture(name, parent).AddComponent<PKButton>()).ToArray();

	/// <summary>Blank placeholders that have names.</summary>
	private static Sprite[] Sprites(params string[] names) => names.Select(name => new Sprite { name = name }).ToArray();

	private static GameObject MainMenuScene()
	{
		GameObject root = Make("MainMenu", null), skins = Make("SkinScreen", root, false);
		MainMenu menu = root.AddComponent<MainMenu>();
		menu.bgObject = Picture("Background", root);
		menu.pkButtons = Buttons(root, "Classic", "Bomb", "Time", "Light", "Rate", "Leaderboard", "Share", "Quit", "Setting");
		menu.lockBomb = Make("LockBomb", root);
		menu.lockTime = Make("LockTime", root);
		menu.BgMusic = Make("BgMusic", root).AddComponent<AudioSource>();
		menu.lightSprites = Sprites("night", "day");
		menu.stateSprites = Sprites("lightOff", "lightOn");
		menu.skinSelectScren = skins;
		SkinSelectScrenController skin = skins.AddComponent<SkinSelectScrenController>();
		skin.pkButtons = Buttons(skins, "Skin0", "Skin1", "Skin2", "Skin3", "Skin4", "Close");
		// Five marks, Mark0 to Mark4, start inactive; the tests expect only the chosen skin's mark
		// to be active.
		skin.choseButtons = Enumerable.Range(0, 5).Select(i => Make("Mark" + i, skins, false)).ToArray();
		skin.mainMenu = menu;
		return root;
	}

	private static GameObject GameScreen()
	{
		// The pause layer starts active at x 8, while the name entry layer stays hidden until
		// InputLayer.Show.
		GameObject root = Make("GameScreen", null), layer = Make("PauseLayer", root), input = Make("InputLayer", root, false);
		BlockLayer game = root.AddComponent<BlockLayer>();
		game.bgObject = Picture("Background", root);
		// BlockLayer indexes these by the stored light number, so 0 gives night and 1 gives day.
		game.lightSprites = Sprites("night", "day");
		game.BgMusic = Make("BgMusic", root).AddComponent<AudioSource>();
		game.pauseButton = Buttons(root, "Pause")[0];
		layer.transform.position = new Vector3(8, 0, 0);
		layer.AddComponent<Actor>();
		PauseLayer pause = game.pauseLayer = layer.AddComponent<PauseLayer>();
		pause.bgObject = Picture("PauseBackground", layer);
		pause.pkButtons = Buttons(layer, "Home", "Replay", "Input", "Leaderboard", "Music", "Light", "Back");
		pause.tickAudio = Picture("MusicTick", layer);
		pause.tickLight = Picture("LightTick", layer);
		pause.bgSprites = Sprites("pauseNight", "pauseDay");
		pause.tickSprites = Sprites("tickNight", "tickDay");
		game.inputLayer = input.AddComponent<InputLayer>();
		game.inputLayer.inputField = Make("NameField", input).AddComponent<InputField>();
		// InputLayer treats index 0, NameOk, as store and index 1, NameCancel, as close.
		game.inputLayer.pkButtons = Buttons(input, "NameOk", "NameCancel");
		return root;
	}

	/// <summary>
	/// Starts at x -7.2 and carries its own BRequest bound to url; the tests expect it at x 0 once
	/// shown.
	/// </summary>
	private static GameObject LeaderBoardPrefab(string url)
	{
		GameObject root = Make("LeaderBoard", null);
		root.transform.position = new Vector3(-7.2f, 0, 0);
		root.AddComponent<Actor>();
		root.AddComponent<BRequest>().url = url;
		LeaderBoard board = root.AddComponent<LeaderBoard>();
		board.titleObjects = new[] { Picture("ClassicTitle", root), Picture("BombTitle", root), Picture("TimeTitle", root) };
		// Three "On" sprites, then three "Off" ones; the tests expect the chosen tab's title on
		// and the others off.
		board.titleSprites = Sprites("classicOn", "bombOn", "timeOn", "classicOff", "bombOff", "timeOff");
		board.pkButtons = Buttons(root, "ClassicTab", "BombTab", "TimeTab", "Back");
		board.hiScorePlayers = new HiScorePlayer[6];
		for (int i = 0; i < 6; i++)
		{
			GameObject row = Make("Row" + i, root, false);
			board.hiScorePlayers[i] = row.AddComponent<HiScorePlayer>();
			board.hiScorePlayers[i].sttText = Make("Rank", row).AddComponent<Text>();
			board.hiScorePlayers[i].nameText = Make("Player", row).AddComponent<Text>();
			board.hiScorePlayers[i].scoreText = Make("Score", row).AddComponent<Text>();
		}
		board.loading = Make("Loading", root, false);
		return root;
	}

	private static GameObject NoticePrefab()
	{
		GameObject root = Make("Notice", null);
		Notice notice = root.AddComponent<Notice>();
		notice.message = Picture("Message", root);
		// Notice.Show picks the message sprite by name, so these names are the message types.
		notice.messageSprites = Sprites("bomb", "time", "net");
		notice.pkButtons = Buttons(root, "Ok", "Cancel");
		return root;
	}
}
