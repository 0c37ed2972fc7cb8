// The engine host's part: sets the engine stand-in up, builds the two scenes as the engine's scene files would, and runs the typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

/// <summary>
/// Drives the game from typed commands: Boot registers the two scene builders and loads the logo
/// scene, Execute turns each command into input changes and whole frames on EngineHost, and Show
/// prints a text snapshot of what is on screen and what is sounding.
/// </summary>
public static class GameHost
{
	/// <summary>
	/// The key the game scene's builder is registered under in Engine.scenes; a load of any name
	/// that was never registered fails at the dictionary lookup in ActivateScene.
	/// </summary>
	public const string GameSceneName = "submit_Launchar_tate";
	const string LogoSceneName = "Logo";
	/// <summary>
	/// Samples per second for every placeholder clip, also used to turn rewind points given in
	/// seconds into samples, e.g. 20 s gives 20 * 44100 = 882000.
	/// </summary>
	const int ClipFrequency = 44100;

	/// <summary>The Resources folder: the one above the program that holds the project's layer settings.</summary>
	public static string FindResources()
	{
		// Walks from the program folder up to the root, so the nearest ancestor holding
		// Resources/ProjectSettings.json wins.
		for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
		{
			string candidate = Path.Combine(dir.FullName, "Resources");
			if (File.Exists(Path.Combine(candidate, "ProjectSettings.json"))) { return candidate; }
		}
		// Reached only once the walk has passed the root and dir is null.
		throw new DirectoryNotFoundException("Resources/ProjectSettings.json not found above " + AppContext.BaseDirectory);
	}

	/// <summary>Sets the stand-in up, registers the scenes and loads the logo scene.</summary>
	public static void Boot(RuntimePlatform platform, string prefsFile)
	{
		// Setup resets the engine first, which clears the registered scenes, so the scenes must be
		// registered after this call and not before.
		EngineHost.Setup(640, 960, platform, FindResources(), prefsFile);
		// The plugin classes keep their state in static fields, which the engine reset does not
		// touch, so they are cleared here to let a second Boot start from the same phone state.
		MusicPlayerInterface.Reset();
		submit.PopupUtility.Answer(submit.PopupUtility.RESULT.NONE);
		EngineHost.RegisterScene(LogoSceneName, BuildLogoScene);
		EngineHost.RegisterScene(GameSceneName, BuildGameScene);
		// Runs the logo builder at once inside Engine.Batch, so no Awake in the scene runs until
		// every object in it exists.
		EngineHost.LoadScene(LogoSceneName);
	}

	static GameObject MakeCamera()
	{
		// The MainCamera tag is what lets Camera.main, and with it Show, find this camera.
		var go = new GameObject("Main Camera") { tag = "MainCamera" };
		go.transform.position = new Vector3(0, 0, -10);
		go.AddComponent<Camera>().orthographicSize = 10;
		return go;
	}

	static void BuildLogoScene()
	{
		MakeCamera();
		var logo = new GameObject("Logo");
		logo.AddComponent<SpriteRenderer>();
		var manager = logo.AddComponent<submit.LogoManager>();
		manager.fennefenSprite = new Sprite { name = "logo1" };
		manager.tukurenSprite = new Sprite { name = "logo2" };
	}

	/// <summary>
	/// Runs inside Engine.Batch, so the order of AddComponent calls here does not decide which
	/// Awake sees which object.
	/// </summary>
	static void BuildGameScene()
	{
		MakeCamera();
		new GameObject("Game").AddComponent<callevan.Game>();

		var sound = new GameObject("SoundManager");
		sound.AddComponent<callevan.SoundManager>();
		sound.AddComponent<callevan.SoundController>();
		AddSoundGroup(sound, "BGM", typeof(callevan.BGM), true);
		AddSoundGroup(sound, "SE", typeof(callevan.SE), false);

		new GameObject("InputManager").AddComponent<callevan.InputManager>();
		var save = new GameObject("SaveDataManager").AddComponent<callevan.SaveDataManager>();
		// Five initial easy-mode entries, with names and scores paired by index and scores falling
		// from 5000 to 1000.
		save.InitRankNameEasy = new[] { "AAA", "BBB", "CCC", "DDD", "EEE" };
		save.InitRankScoreEasy = new[] { 5000, 4000, 3000, 2000, 1000 };
		new GameObject("PopupWindow").AddComponent<submit.PopupWindow>();
		var frameSkip = new GameObject("FrameSkipManager");
		frameSkip.AddComponent<submit.FrameSkipManager>();
		frameSkip.AddComponent<callevan.sub_FrameSkip>();
		var env = new GameObject("SoundEnvInterface");
		env.AddComponent<SoundEnvInterface>();
		env.AddComponent<SoundEnvInterfaceIOS>();
		env.AddComponent<SoundEnvInterfaceAndroid>();
		env.AddComponent<AndroidInterface>();
		new GameObject("sub_OnAppPause").AddComponent<submit.sub_OnAppPause>();
		AddLayerManager();
		new GameObject("WhiteGrad_Anime").AddComponent<Animator>();
	}

	/// <summary>A group with one player per sound name, each with a silent clip; music loops.</summary>
	static void AddSoundGroup(GameObject manager, string groupName, Type names, bool music)
	{
		var group = new GameObject(groupName);
		group.transform.SetParent(manager.transform);
		group.AddComponent<callevan.SoundGroup>();
		// Takes only the public const fields of the given type, and the cast requires them all to
		// be strings; Distinct makes two constants with the same value share one player object.
		foreach (string clipName in names.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.IsLiteral).Select(f => (string)f.GetValue(null)).Distinct())
		{
			var go = new GameObject(clipName);
			go.transform.SetParent(group.transform);
			var source = go.AddComponent<AudioSource>();
			// For example, a name ending in "_lp" or containing "_loop" loops over a 60 s clip
			// (2646000 samples); any other name gets a 1 s clip that stops at its end.
			bool loop = clipName.Contains("_loop") || clipName.EndsWith("_lp");
			source.loop = loop;
			source.clip = new AudioClip { name = clipName, length = loop ? 60f : 1f, frequency = ClipFrequency };
			var player = go.AddComponent<callevan.SoundPlayer>();
			// Only the BATTLE music gets rewind points; every other player gets an empty array
			// rather than null.
			if (clipName != callevan.BGM.BATTLE) { player.RewindDataList = new callevan.SoundPlayer.RewindData[0]; continue; }
			// Two rewind points in samples: 882000 goes to 0, and 2205000 (50 s) goes to 882000
			// (20 s).
			player.RewindDataList = new[]
			{
				new callevan.SoundPlayer.RewindData { Sample_From = 20 * ClipFrequency, Sample_To = 0 },
				new callevan.SoundPlayer.RewindData { Sample_From = 50 * ClipFrequency, Sample_To = 20 * ClipFrequency },
			};
			// Setting 1 is the warning's stop: the stage music fades out.
			player.SettingList = new List<callevan.SoundPlayer.SoundSettings> { new callevan.SoundPlayer.SoundSettings(), new callevan.SoundPlayer.SoundSettings { FadeOutSec = 1.5f } };
		}
	}

	/// <summary>The project's layers and which of them collide in 2D (and 3D).</summary>
	static void AddLayerManager()
	{
		// Layers 0 to 14, so 15 names, and the index in this array is the layer number.
		string[] names = Enumerable.Range(0, 15).Select(LayerMask.LayerToName).ToArray();
		var collide = new HashSet<string> { "Bubble-Bubble", "Bubble-Wall", "Bubble-WallBottom", "Bubble-Enemy" };
		// A pair is ignored unless it is listed in either order: Wall against Bubble checks
		// "Wall-Bubble", then "Bubble-Wall", and so collides.
		Func<string, string, bool> ignored = (a, b) => !collide.Contains(a + "-" + b) && !collide.Contains(b + "-" + a);
		// A row's flags run from the last layer down to layer 0; true ignores the pair.
		var rows = names.Select(a => new c03t02.LayerManager.LayerCollision { targetLayer = names.Reverse().Select(b => ignored(a, b)).ToArray() }).ToArray();
		var layers = new GameObject("LayerManager").AddComponent<c03t02.LayerManager>();
		layers.LayerNames = names;
		layers.LayerLength = names.Length;
		layers.layerCollision = rows;
		// The same array instance serves both 3D and 2D, so a change made through one is seen
		// through the other.
		layers.layerCollision2D = rows;
	}

	/// <summary>Runs one typed command; false once the session should end.</summary>
	public static bool Execute(string line)
	{
		// Empty lines and lines starting with # do nothing and keep the session going.
		string[] w = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) { return true; }
		switch (w[0])
		{
			case "wait":
				// A command that lacks a required argument throws when w[1] or w[2] is read.
				int frames = int.Parse(w[1]);
				// The optional second argument sets each frame's length in seconds; "wait 60" with
				// the default of 1/60 moves game time on by about one second.
				float dt = w.Length > 2 ? Number(w[2]) : EngineHost.FrameTime;
				for (int i = 0; i < frames; i++) { EngineHost.Frame(dt); }
				break;
			// Each finger command runs one frame, so the change is seen by that frame's Update.
			case "down": EngineHost.FingerDown(Number(w[1]), Number(w[2])); EngineHost.Frame(); break;
			case "move": EngineHost.FingerMove(Number(w[1]), Number(w[2])); EngineHost.Frame(); break;
			case "up": EngineHost.FingerUp(); EngineHost.Frame(); break;
			// A tap takes two frames: one with the finger down, then one with it up.
			case "tap":
				EngineHost.FingerDown(Number(w[1]), Number(w[2])); EngineHost.Frame();
				EngineHost.FingerUp(); EngineHost.Frame();
				break;
			case "pause": EngineHost.Suspend(); break;
			case "resume": EngineHost.ResumeApp(); break;
			case "show": Console.Write(Show()); break;
			case "answer":
				// Parsing ignores case, so "answer ok" gives RESULT.OK.
				submit.PopupUtility.Answer((submit.PopupUtility.RESULT)Enum.Parse(typeof(submit.PopupUtility.RESULT), w[1], true));
				break;
			case "device":
				// Any word other than "on" counts as off.
				if (w[1] == "headphones") { MusicPlayerInterface.SetHeadPhonePlugged(w[2] == "on"); }
				else if (w[1] == "music") { MusicPlayerInterface.SetMusicPlaying(w[2] == "on"); }
				else if (w[1] == "volume") { MusicPlayerInterface.SetOSVolume(Number(w[2])); }
				else { Console.WriteLine("unknown device state: " + w[1]); }
				break;
			// Returning false ends Program's read loop, which then saves the prefs.
			case "quit": return false;
			default: Console.WriteLine("unknown command: " + w[0]); break;
		}
		return true;
	}

	/// <summary>
	/// The invariant culture makes "0.5" parse the same under every locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	/// <summary>
	/// Builds the path from the root down, e.g. "SoundManager/BGM/" followed by the clip name.
	/// </summary>
	public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

	/// <summary>What the screen would show: the texts and what a finger can touch, at their screen positions; then the sound.</summary>
	public static string Show()
	{
		var text = new StringBuilder();
		Camera cam = Camera.main;
		// Without a main camera every position is (0, 0), which still counts as on screen.
		Func<Component, Vector3> screen = c => cam == null ? Vector3.zero : cam.WorldToScreenPoint(c.transform.position);
		// The bounds are inclusive, so a point exactly on the edge at Screen.width counts.
		Func<Component, bool> onScreen = c => screen(c).x >= 0 && screen(c).x <= Screen.width && screen(c).y >= 0 && screen(c).y <= Screen.height;
		Func<Component, string> at = c => string.Format(CultureInfo.InvariantCulture, "({0:0}, {1:0})", screen(c).x, screen(c).y);
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>().Where(t => onScreen(t) && t.GetComponent<Renderer>().enabled))
		{
			text.AppendLine("text " + PathOf(t.transform) + " " + at(t) + " \"" + t.text.Replace("\n", " ") + "\"");
		}
		foreach (Collider2D c in UnityEngine.Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled && onScreen(c)))
		{
			var button = c.GetComponent<callevan.TitleButtons>();
			text.AppendLine("touch " + PathOf(c.transform) + " " + at(c) + (button != null ? " [" + button.ButtonType + "]" : ""));
		}
		foreach (callevan.SoundGroup g in UnityEngine.Object.FindObjectsOfType<callevan.SoundGroup>())
		{
			// The two mutes are reported apart: Mute is the option setting, and muted-by-device is
			// the group's admin mute.
			text.AppendLine("sound group " + g.name + (g.Mute ? " muted" : "") + (g._GetAdminMute() ? " muted-by-device" : ""));
		}
		// Lists only sources playing now, with their play position in seconds.
		foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.isPlaying))
		{
			text.AppendLine(string.Format(CultureInfo.InvariantCulture, "playing {0} at {1:0.0}s volume {2:0.00}", a.name, a.time, a.volume));
		}
		return text.ToString();
	}
}
