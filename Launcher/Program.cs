// The start: boots the game on the engine stand-in and runs the commands typed on standard input (see README).
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		var platform = args.Length > 0 ? (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[0], true) : RuntimePlatform.Android;
		GameHost.Boot(platform, args.Length > 1 ? args[1] : "prefs.json");
		string line;
		while ((line = Console.ReadLine()) != null && GameHost.Execute(line)) { }
		EngineHost.Quit();
	}
}
