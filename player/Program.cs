// The player: dotnet run --project player -- SCENE [--tutorial] [--unpooled] [--seed N], SCENE trip or
// platform. It builds the scene, then runs the commands read from standard input, one a line:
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
		string line;
		while ((line = Console.ReadLine ()) != null)
			Run (line.Trim ().Split (' '), line.Trim ());
		PlayerPrefs.Save ();
	}

	public static void Run (string[] words, string line)
	{
		switch (words [0]) {
		case "wait":
			Host.Wait (F (words [1]));
			break;
		case "tap":
			float x;
			if (words.Length == 3 && float.TryParse (words [1], NumberStyles.Float, CultureInfo.InvariantCulture, out x))
				Host.Tap (new Vector2 (x, F (words [2])));
			else {
				Vector3 p = GameObject.Find ("Camera").camera.WorldToScreenPoint (GameObject.Find (line.Substring (4)).transform.position);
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
			GameObject.Find (string.Join (" ", words, 1, words.Length - 2)).SendMessage (words [words.Length - 1]);
			break;
		case "place":
			int n = words.Length;
			GameObject.Find (string.Join (" ", words, 1, n - 4)).transform.position = new Vector3 (F (words [n - 3]), F (words [n - 2]), F (words [n - 1]));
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
