using System.Collections.Generic;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the start program does, with saved values in memory and the log caught.
/// The game keeps its state in statics, so each test starts with Reset and sets what it reads.
/// </summary>
public static class TestGame {

	public static readonly List<string> Log = new List<string>();

	public static void Reset() {
		EngineHost.Reset(null);
		Log.Clear();
		EngineHost.Printer = Log.Add;
		Scenes.Register();
		UnityEngine.Random.InitState(1);
	}

	public static bool Logged(string text) {
		return Log.Exists(line => line.Contains(text));
	}

	/// <summary>Clicks a button as the start program's "click" does; the test fails when there is no one such button.</summary>
	public static void Click(string name) {
		Assert.True(Program.Click(name), "no single active button " + name);
	}
}
