// Test helpers: boot the game as the launcher does, with a fresh prefs file, and play it through the launcher's commands.
using System;
using System.IO;
using System.Linq;
using callevan;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameRun : IDisposable
{
	protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N") + ".prefs.json");
	protected readonly StringWriter Log = new StringWriter();
	readonly TextWriter mConsole = Console.Out;

	protected GameRun()
	{
		Console.SetOut(Log);
		UnityEngine.Random.InitState(1);
	}

	public void Dispose()
	{
		Console.SetOut(mConsole);
		EngineHost.Reset();
		File.Delete(PrefsFile);
		Assert.DoesNotContain("Exception in", Log.ToString());
	}

	/// <summary>Saved data the next boot starts with.</summary>
	protected void Saved(string json) { File.WriteAllText(PrefsFile, json); }

	protected void Boot(RuntimePlatform platform = RuntimePlatform.Android) { GameHost.Boot(platform, PrefsFile); }

	protected void ToTitle(RuntimePlatform platform = RuntimePlatform.Android)
	{
		Boot(platform);
		Run("wait 230");
	}

	/// <summary>Quits (the data is saved) and launches again.</summary>
	protected void Relaunch()
	{
		EngineHost.Quit();
		ToTitle();
	}

	/// <summary>Runs launcher commands, one per line.</summary>
	protected void Run(string commands)
	{
		foreach (string line in commands.Split('\n')) { GameHost.Execute(line.Trim()); }
	}

	/// <summary>Runs frames until the condition holds (at most the given number).</summary>
	protected void WaitFor(Func<bool> condition, int frames = 3000)
	{
		for (int i = 0; i < frames && !condition(); i++) { EngineHost.Frame(); }
		Assert.True(condition(), "still waiting after " + frames + " frames");
	}

	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	/// <summary>The audio sources of the sound with the given name that are playing.</summary>
	protected static AudioSource[] Playing(string name)
	{
		return UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(a => a.name == name && a.isPlaying).ToArray();
	}

	protected static Vector3 ScreenOf(Component c) { return Camera.main.WorldToScreenPoint(c.transform.position); }

	protected void Tap(Component c, int frames = 5)
	{
		Vector3 s = ScreenOf(c);
		Run(string.Format("tap {0:0} {1:0}\nwait {2}", s.x, s.y, frames));
	}

	protected void Press(TitleButtons.TitleButtonType type, int frames = 5)
	{
		TitleButtons button = UnityEngine.Object.FindObjectsOfType<TitleButtons>().FirstOrDefault(b => b.ButtonType == type);
		Assert.True(button != null, type + " is not on screen");
		Tap(button, frames);
	}

	protected static StateBase.StateType State { get { return Find<GameScene>().stateType; } }
	protected static Soap Soap { get { return Find<GameScene>().soap; } }

	/// <summary>The text of the object whose path ends with the given names.</summary>
	protected static string Text(string path)
	{
		return UnityEngine.Object.FindObjectsOfType<TextMesh>().First(t => GameHost.PathOf(t.transform).EndsWith("/" + path)).text;
	}

	/// <summary>From the title through stage select into the battle of the given stage (opened in the saved data).</summary>
	protected void ToBattle(int stage = 1)
	{
		if (stage > 1) { Saved("{\"callevan::opened_stage\": " + stage + ", \"callevan::last_stage\": " + stage + "}"); }
		ToTitle();
		Press(TitleButtons.TitleButtonType.TITLE_START);
		Press(TitleButtons.TitleButtonType.STAGE_SELECT_START, 150);
	}

	/// <summary>Rubs the soap so that a bubble is blown at screen x (inside the soap).</summary>
	protected void Rub(int x) { Run(string.Format("down {0} 96\nmove {1} 96\nup", x < 360 ? x + 60 : x - 60, x)); }

	/// <summary>Takes hold of the bubble at a screen point (above the soap for one just blown) and flicks it toward another.</summary>
	protected void Flick(float x, float y, float toX, float toY)
	{
		Vector2 d = new Vector2(toX - x, toY - y).normalized * 60;
		Run(string.Format("down {0:0} {1:0}\nmove {2:0} {3:0}\nmove {4:0} {5:0}\nmove {6:0} {7:0}\nup", x, y, x + d.x, y + d.y, x + 2 * d.x, y + 2 * d.y, x + 3 * d.x, y + 3 * d.y));
	}

	protected void Flick(int x, float toX, float toY) { Flick(x, 140, toX, Mathf.Max(toY, 200)); }

	/// <summary>Blows a bubble and flicks it at whatever is lowest on the field, until the state leaves the battle.</summary>
	protected void Fight(int rounds = 300)
	{
		for (int i = 0; i < rounds && (State == StateBase.StateType.BATTLE || State == StateBase.StateType.WARNING || State == StateBase.StateType.BOSS_BATTLE); i++)
		{
			Component target = UnityEngine.Object.FindObjectsOfType<EnemyBase>().Where(e => !e.isObstacle() && e.GetComponent<Collider2D>().enabled).Cast<Component>()
				.Concat(UnityEngine.Object.FindObjectsOfType<Boss>().Where(b => b.isUsual())).OrderBy(c => c.transform.position.y).FirstOrDefault();
			Bubble idle = BubbleManager.Instance.bubbleLists.Cast<Bubble>()
				.Where(b => b.GetComponent<Rigidbody2D>().velocity.magnitude < 0.5f && ScreenOf(b).y > 140).FirstOrDefault();
			if (target != null && idle != null) { Flick(ScreenOf(idle).x, ScreenOf(idle).y, ScreenOf(target).x, ScreenOf(target).y); }
			else if (target != null)
			{
				Vector3 s = ScreenOf(target);
				int x = Mathf.Clamp((int)s.x, 230, 410);
				Rub(x);
				Flick(x, s.x, s.y);
			}
			Run("wait 20");
		}
	}
}
