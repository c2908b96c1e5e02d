// Stand-in for the Unity engine's components and services that the project calls: Rigidbody, Collider,
// Camera, and, as state only, Animation, AudioSource, Renderer, Material, ParticleSystem, GUITexture;
// also Application, PlayerPrefs, Resources, Debug and the other statics. No rendering, sound or device.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	public enum QueueMode { CompleteOthers, PlayNow }

	[Flags]
	public enum RigidbodyConstraints { FreezePositionZ = 8, FreezeRotation = 112 }

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true;
		public bool isKinematic;
		public float drag;
		public float mass = 1;
		public float maxAngularVelocity = 7;
		public RigidbodyConstraints constraints;

		public void AddForce (Vector3 force) { AddForce (force, ForceMode.Force); }

		/// <summary>
		/// The velocity changes at once, as over one 0.02-second step, while Unity applies the
		/// force at its next physics step over Time.fixedDeltaTime.
		/// </summary>
		public void AddForce (Vector3 force, ForceMode mode)
		{
			if (isKinematic)
				return;
			if (mode == ForceMode.Force || mode == ForceMode.Impulse)
				force = force / mass;
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration)
				force = force * 0.02f;
			velocity += force;
		}

		public void AddTorque (Vector3 torque)
		{
			if (!isKinematic)
				angularVelocity += torque * (0.02f / mass);
			if (angularVelocity.magnitude > maxAngularVelocity)
				angularVelocity = angularVelocity.normalized * maxAngularVelocity;
		}
	}

	// An axis-aligned box: center and size in the object's local space, scaled with it.
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = Vector3.one;

		// The nearest Rigidbody on this object or a parent.
		public Rigidbody attachedRigidbody {
			get {
				for (Transform t = transform; t != null; t = t.parent)
					if (t.rigidbody)
						return t.rigidbody;
				return null;
			}
		}

		internal bool Live { get { return enabled && !destroyed && gameObject.activeInHierarchy; } }

		internal void Bounds (out Vector3 min, out Vector3 max)
		{
			min = new Vector3 (float.MaxValue, float.MaxValue, float.MaxValue);
			max = -min;
			for (int i = 0; i < 8; i++) {
				Vector3 corner = center + Vector3.Scale (size * 0.5f, new Vector3 ((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				Vector3 p = transform.TransformPoint (corner);
				for (int a = 0; a < 3; a++) {
					min [a] = Math.Min (min [a], p [a]);
					max [a] = Math.Max (max [a], p [a]);
				}
			}
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 960 by 640 here, while Unity reports the real screen or window size.
		/// </summary>
		public static int width = 960, height = 640;
	}

	// A perspective camera looking along its forward axis.
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float aspect { get { return (float)Screen.width / Screen.height; } }

		float HalfHeight { get { return Mathf.Tan (fieldOfView * 0.5f * Mathf.Deg2Rad); } }

		public Ray ScreenPointToRay (Vector3 position)
		{
			Vector3 local = new Vector3 ((position.x / Screen.width * 2 - 1) * HalfHeight * aspect, (position.y / Screen.height * 2 - 1) * HalfHeight, 1);
			// The ray starts at the camera's position, while Unity's ray starts on the near clip
			// plane.
			return new Ray (transform.position, transform.rotation * local);
		}

		public Vector3 WorldToViewportPoint (Vector3 position)
		{
			Vector3 p = Quaternion.Inverse (transform.rotation) * (position - transform.position);
			return new Vector3 (0.5f + p.x / (p.z * HalfHeight * aspect) * 0.5f, 0.5f + p.y / (p.z * HalfHeight) * 0.5f, p.z);
		}

		public Vector3 WorldToScreenPoint (Vector3 position)
		{
			Vector3 v = WorldToViewportPoint (position);
			return new Vector3 (v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}

	public class AnimationState
	{
		public float speed = 1, time, length = 1;
		public bool enabled;
	}

	// Clips by name, as state only: a clip asked for by name is there, one second long.
	public class Animation : Behaviour
	{
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState> ();

		internal override Component Copy ()
		{
			Animation a = (Animation)base.Copy ();
			a.states = new Dictionary<string, AnimationState> ();
			return a;
		}

		public AnimationState this [string name] {
			get {
				AnimationState s;
				if (!states.TryGetValue (name, out s))
					states [name] = s = new AnimationState ();
				return s;
			}
		}

		public void Play (string name)
		{
			foreach (AnimationState s in states.Values)
				s.enabled = false;
			this [name].enabled = true;
			this [name].time = 0;
		}

		/// <summary>
		/// Switches at once, while Unity blends over the fade time.
		/// </summary>
		public void CrossFade (string name) { Play (name); }
		/// <summary>
		/// Plays at once, while Unity queues the clip behind the running one as the mode says.
		/// </summary>
		public void CrossFadeQueued (string name, float fadeLength, QueueMode mode) { Play (name); }
		public bool IsPlaying (string name) { return this [name].enabled; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		/// <summary>
		/// Stays true until Stop, since no clip runs out here, while in Unity it turns false when a
		/// non-looping clip ends.
		/// </summary>
		public bool isPlaying { get; private set; }
		public void Play () { isPlaying = true; }
		public void PlayDelayed (float delay) { isPlaying = true; }
		public void Stop () { isPlaying = false; }
	}

	public static class AudioListener
	{
		public static bool pause;
		public static float volume = 1;
	}

	public class Texture : Object { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		// Shader values have nothing to draw here.
		public void SetFloat (string name, float value) { }
		internal Material Copy () { return (Material)MemberwiseClone (); }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material ();

		internal override Component Copy ()
		{
			Renderer r = (Renderer)base.Copy ();
			r.material = material.Copy ();
			return r;
		}
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public void Play () { }
	}

	public class GUITexture : Behaviour { }

	public static class RenderSettings
	{
		public static Color fogColor;
	}

	public static class StaticBatchingUtility
	{
		public static void Combine (GameObject staticBatchRoot) { }
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
		public static void DrawLine (Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay (Vector3 start, Vector3 dir, Color color) { }
	}

	public static class Gizmos
	{
		public static void DrawIcon (Vector3 center, string name, bool allowScaling) { }
	}

	public class AsyncOperation
	{
		internal int level;
		bool allow = true;
		public bool isDone { get; private set; }
		/// <summary>
		/// The level counts as loaded only when this is set to true, while Unity loads it on its
		/// own as long as this stays true.
		/// </summary>
		public bool allowSceneActivation {
			get { return allow; }
			set {
				allow = value;
				if (value && !isDone) {
					isDone = true;
					Application.loadedLevel = level;
					Debug.Log ("Loaded level " + level);
				}
			}
		}
	}

	public static class Application
	{
		public static int loadedLevel;
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string persistentDataPath { get { return Directory.GetCurrentDirectory (); } }
		public static AsyncOperation LoadLevelAsync (int index) { return new AsyncOperation { level = index }; }
	}

	// In memory, read from PlayerPrefs.txt (KEY=VALUE lines) in the working folder when there is one.
	public static class PlayerPrefs
	{
		const string file = "PlayerPrefs.txt";
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values {
			get {
				if (values == null) {
					values = new Dictionary<string, string> ();
					if (File.Exists (file))
						foreach (string line in File.ReadAllLines (file))
							if (line.Contains ("="))
								values [line.Substring (0, line.IndexOf ('='))] = line.Substring (line.IndexOf ('=') + 1);
				}
				return values;
			}
		}

		internal static void Clear () { values = new Dictionary<string, string> (); }
		public static int GetInt (string key, int defaultValue) { string v; return Values.TryGetValue (key, out v) ? int.Parse (v) : defaultValue; }
		public static void SetInt (string key, int value) { Values [key] = value.ToString (); }

		public static void Save ()
		{
			List<string> lines = new List<string> ();
			foreach (KeyValuePair<string, string> kv in Values)
				lines.Add (kv.Key + "=" + kv.Value);
			File.WriteAllLines (file, lines);
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	// Reads a TextAsset from the Resources folder beside the program.
	public static class Resources
	{
		public static Object Load (string path)
		{
			string file = Path.Combine (AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists (file) ? new TextAsset { name = path, text = File.ReadAllText (file) } : null;
		}
	}
}
