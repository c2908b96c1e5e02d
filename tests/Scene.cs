using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Builds a scene with the player's scene code, from a reset engine and empty PlayerPrefs.
static class Scene
{
	// prefs: "KEY=VALUE" pairs set before the scene starts.
	public static void Build (string scene, string prefs = "", bool tutorial = false, bool unpooled = false, int seed = 1, bool begin = true)
	{
		Host.Reset ();
		foreach (string pair in prefs.Split (new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
			PlayerPrefs.SetInt (pair.Split ('=') [0], int.Parse (pair.Split ('=') [1]));
		Scenes.Build (scene, tutorial, unpooled, seed);
		if (begin)
			Host.Begin ();
	}

	public static GameObject Find (string name) { return GameObject.Find (name); }
	public static T[] All<T> () where T : Object { return System.Array.ConvertAll (Object.FindObjectsOfType (typeof (T)), o => (T)o); }
	public static T Get<T> (string name) where T : class { return GameObject.Find (name).GetComponent<T> (); }
	public static string Label (string path) { return GameObject.Find (path).GetComponent<UILabel> ().text; }
	public static GameManager Gm { get { return Get<GameManager> ("GameManager"); } }

	// A tap on a UI object, as the player makes it: press, then release.
	public static void Tap (string name)
	{
		Vector3 p = Find ("Camera").camera.WorldToScreenPoint (Find (name).transform.position);
		Host.Tap (new Vector2 (p.x, p.y));
		Host.Step ();
		Host.Step ();
	}

	public static string Log (System.Action run)
	{
		StringWriter output = new StringWriter ();
		TextWriter old = System.Console.Out;
		System.Console.SetOut (output);
		try {
			run ();
		} finally {
			System.Console.SetOut (old);
		}
		return output.ToString ();
	}
}
