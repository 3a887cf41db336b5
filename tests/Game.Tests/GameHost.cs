using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game as the host does, in a fresh data folder, as a new process would.</summary>
public static class GameHost
{
	public static string DataDir;

	public static void Start(Action<string> prepare = null)
	{
		DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		prepare?.Invoke(DataDir);
		Restart();
	}

	/// <summary>Starts again on the same data folder (the statics a new process would not keep are cleared).</summary>
	public static void Restart()
	{
		Engine.Reset();
		UnityEngine.Random.InitState(1);
		PlayerPrefs.Reload();
		typeof(GameManager).GetField("count", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 0);
		foreach (var f in typeof(SceneLoader).GetFields(BindingFlags.Static | BindingFlags.Public)) f.SetValue(null, null);
		Tables.Register();
		Engine.BuildScene("Title");
		Program.Run(30);
	}

	public static string Do(params string[] commands)
	{
		string output = "";
		foreach (var c in commands) output += Program.Command(c) + "\n";
		return output;
	}

	/// <summary>Runs frames until the condition holds (a reply from the server takes a few), at most max.</summary>
	public static void Until(Func<bool> condition, int max = 300)
	{
		for (int i = 0; i < max && !condition(); i++) Engine.Frame();
	}

	public static Global gl { get { return SceneLoader.gl; } }
	public static GameObject Find(string name) { return Engine.Find(name, false); }
}
