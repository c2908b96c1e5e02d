// The player: dotnet run --project player -- SCENE [--tutorial] [--unpooled] [--seed N], SCENE trip,
// platform or desert. It builds the scene, then runs the commands read from standard input, one a line:
// wait S, tap NAME, tap X Y, key NAME, send NAME METHOD, place NAME X Y Z, screen.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	static float F (string s) { return float.Parse (s, CultureInfo.InvariantCulture); }

	public static void Main (string[] args)
	{
		int seed = Array.IndexOf (args, "--seed");
		Scenes.Build (args [0], Array.IndexOf (args, "--tutorial") >= 0, Array.IndexOf (args, "--unpooled") >= 0, seed >= 0 ? int.Parse (args [seed + 1]) : Environment.TickCount);
		Host.Begin ();
		string line;
		while ((line = Console.ReadLine ()) != null)
			Run (line.Trim ().Split (' '), line.Trim ());
		PlayerPrefs.Save ();
	}

	public static void Run (string[] words, string line)
	{
		string name = words [0] == "tap" ? line.Substring (4) : words [0] == "send" ? string.Join (" ", words, 1, words.Length - 2) : words [0] == "place" ? string.Join (" ", words, 1, words.Length - 4) : null;
		GameObject go = name == null ? null : GameObject.Find (name);
		float x;
		if (name != null && go == null && !(words.Length == 3 && float.TryParse (words [1], NumberStyles.Float, CultureInfo.InvariantCulture, out x))) {
			Console.WriteLine ("no active object " + name);
			return;
		}
		switch (words [0]) {
		case "wait":
			Host.Wait (F (words [1]));
			break;
		case "tap":
			if (go == null)
				Host.Tap (new Vector2 (F (words [1]), F (words [2])));
			else {
				Vector3 p = GameObject.Find ("Camera").camera.WorldToScreenPoint (go.transform.position);
				Host.Tap (new Vector2 (p.x, p.y));
			}
			Host.Step ();
			Host.Step ();
			break;
		case "key":
			Host.Key (words [1]);
			Host.Step ();
			break;
		case "send":
			go.SendMessage (words [words.Length - 1]);
			break;
		case "place":
			int n = words.Length;
			go.transform.position = new Vector3 (F (words [n - 3]), F (words [n - 2]), F (words [n - 1]));
			break;
		case "screen":
			foreach (UILabel label in UnityEngine.Object.FindObjectsOfType (typeof (UILabel)))
				if (label.enabled)
					Console.WriteLine (label.name + ": " + label.text);
			Console.WriteLine ("level: " + Application.loadedLevel);
			break;
		}
	}
}
