// The start program: does the Unity player's part. It registers each scene's setup, loads "splash",
// then reads one command a line from standard input (see README.md) in place of a touch screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public static class Program {

	public static int Main(string[] args) {
		string prefs = "playerprefs.txt";
		for (int i = 0; i + 1 < args.Length; i++) {
			if (args[i] == "--prefs") {
				prefs = args[++i];
			} else if (args[i] == "--seed") {
				UnityEngine.Random.InitState(int.Parse(args[++i], CultureInfo.InvariantCulture));
			}
		}
		EngineHost.Reset(prefs);
		Scenes.Register();
		EngineHost.LoadScene("splash");

		string line;
		while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null) {
			string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0 || words[0].StartsWith("#")) {
				continue;
			}
			if (words[0] == "quit") {
				break;
			}
			Console.WriteLine("> " + line.Trim());
			Run(words);
		}
		return 0;
	}

	private static void Run(string[] words) {
		try {
			switch (words[0]) {
			case "wait":
				Frames(Number(words[1]));
				break;
			case "click":
				Click(words[1]);
				break;
			case "press":
				EngineHost.Press(Number(words[1]), Number(words[2]));
				EngineHost.Frame();
				break;
			case "release":
				EngineHost.Release();
				EngineHost.Frame();
				break;
			case "tap":
				EngineHost.Press(Number(words[1]), Number(words[2]));
				EngineHost.Frame();
				EngineHost.Release();
				EngineHost.Frame();
				break;
			case "key":
				if (words[1] != "escape") {
					throw new ArgumentException("only the escape key is known");
				}
				EngineHost.KeyDown(KeyCode.Escape);
				EngineHost.Frame();
				break;
			case "show":
				Console.Write(Show());
				break;
			default:
				Console.WriteLine("unknown command: " + words[0]);
				break;
			}
		} catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException) {
			Console.WriteLine("bad command: " + string.Join(" ", words) + " (" + e.Message + ")");
		}
	}

	private static float Number(string word) {
		return float.Parse(word, CultureInfo.InvariantCulture);
	}

	/// <summary>Runs the frames of S seconds of real time, whatever the time scale.</summary>
	public static void Frames(float seconds) {
		int frames = (int)Math.Round(seconds / EngineHost.FRAME);
		for (int i = 0; i < frames && !EngineHost.QuitRequested; i++) {
			EngineHost.Frame();
		}
	}

	/// <summary>Clicks the one active button whose path ends with NAME, then runs a frame.</summary>
	public static bool Click(string name) {
		List<tk2dUIItem> found = new List<tk2dUIItem>();
		foreach (GameObject go in EngineHost.ActiveObjects()) {
			tk2dUIItem item = go.GetComponent<tk2dUIItem>();
			string path = Path(go);
			if (item != null && (path == name || path.EndsWith("/" + name))) {
				found.Add(item);
			}
		}
		if (found.Count != 1) {
			Console.WriteLine(found.Count == 0 ? "no active button " + name : "more than one button " + name + ": " + string.Join(", ", found.ConvertAll(i => Path(i.gameObject))));
			return false;
		}
		found[0].Click();
		EngineHost.Frame();
		return true;
	}

	/// <summary>The loaded scene's name, then every active text mesh as `path: text` and every active button.</summary>
	public static string Show() {
		StringBuilder screen = new StringBuilder("scene " + Application.loadedLevelName + "\n");
		foreach (GameObject go in EngineHost.ActiveObjects()) {
			tk2dTextMesh mesh = go.GetComponent<tk2dTextMesh>();
			if (mesh != null) {
				screen.Append(Path(go) + ": " + mesh.text + "\n");
			}
			if (go.GetComponent<tk2dUIItem>() != null) {
				screen.Append(Path(go) + " [button]\n");
			}
		}
		return screen.ToString();
	}

	public static string Path(GameObject go) {
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent) {
			path = t.gameObject.name + "/" + path;
		}
		return path;
	}
}
