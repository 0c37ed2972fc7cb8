// Test helpers: boots the game as the launcher does, with a fresh prefs file, and drives it with the launcher's commands.
using System;
using System.IO;
using System.Linq;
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
	}

	protected void Boot(RuntimePlatform platform = RuntimePlatform.Android) { GameHost.Boot(platform, PrefsFile); }

	/// <summary>Runs launcher commands, one per line.</summary>
	protected void Run(string commands)
	{
		foreach (string line in commands.Split('\n')) { GameHost.Execute(line.Trim()); }
	}

	protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
}
