// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform, Behaviour,
// MonoBehaviour): a plain in-memory hierarchy with the engine's lifecycle, Instantiate, Destroy and
// its null rule. World.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool (Object o) { return !ReferenceEquals (o, null) && !o.destroyed; }
		public static bool operator == (Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull)
				return aNull && bNull;
			return ReferenceEquals (a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public override bool Equals (object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode () { return base.GetHashCode (); }

		public static void Destroy (Object o) { World.destroyQueue.Add (o); }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			GameObject go = original is Component ? ((Component)original).gameObject : (GameObject)original;
			GameObject clone = go.Clone (null);
			clone.name = go.name + "(Clone)";
			clone.transform.localPosition = position;
			clone.transform.localRotation = rotation;
			clone.ActivateTree ();
			// Cloning a component returns the new GameObject here, while Unity returns the
			// matching component on the clone.
			return clone;
		}

		public static Object[] FindObjectsOfType (Type type)
		{
			List<Object> found = new List<Object> ();
			foreach (GameObject go in World.objects.ToArray ())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (type.IsInstanceOfType (c))
							found.Add (c);
			return found.ToArray ();
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component> ();
		internal bool active = true;
		public Transform transform;
		public string tag = "Untagged";
		public int layer;

		public GameObject (string name)
		{
			this.name = name;
			transform = new Transform ();
			transform.gameObject = this;
			components.Add (transform);
			World.objects.Add (this);
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive (bool value)
		{
			if (active == value)
				return;
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy)
				ActivateTree ();
			else if (was && !activeInHierarchy)
				DeactivateTree ();
		}

		// Awake once, then OnEnable, for each behaviour of each object that is now active, parents first.
		internal void ActivateTree ()
		{
			if (World.building || !activeInHierarchy)
				return;
			foreach (Component c in components.ToArray ()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null)
					continue;
				if (!b.awoken) {
					b.awoken = true;
					World.Send (b, "Awake", null);
				}
				if (b.enabled && activeInHierarchy)
					World.Send (b, "OnEnable", null);
			}
			foreach (Transform child in transform.children.ToArray ())
				if (child.gameObject.active)
					child.gameObject.ActivateTree ();
		}

		internal void DeactivateTree ()
		{
			foreach (Component c in components.ToArray ()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null)
					continue;
				World.Stop (b);
				if (b.enabled && b.awoken)
					World.Send (b, "OnDisable", null);
			}
			foreach (Transform child in transform.children.ToArray ())
				if (child.gameObject.active)
					child.gameObject.DeactivateTree ();
		}

		// Copies the object, its components (fields as they are) and its children.
		internal GameObject Clone (Transform parent)
		{
			GameObject clone = new GameObject (name);
			clone.tag = tag;
			clone.layer = layer;
			clone.active = active;
			clone.transform.parent = parent;
			clone.transform.localPosition = transform.localPosition;
			clone.transform.localRotation = transform.localRotation;
			clone.transform.localScale = transform.localScale;
			foreach (Component c in components) {
				if (c is Transform)
					continue;
				// Fields are copied shallowly, so references to lists or to objects in the copied
				// hierarchy still point at the original's, while Unity copies serialized fields
				// and remaps such references to the clone.
				Component copy = c.Copy ();
				copy.gameObject = clone;
				clone.components.Add (copy);
				World.Register (copy);
			}
			foreach (Transform child in transform.children)
				child.gameObject.Clone (clone.transform);
			return clone;
		}

		public T GetComponent<T> () where T : class
		{
			foreach (Component c in components)
				if (c is T && !c.destroyed)
					return c as T;
			return null;
		}

		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }

		public Component AddComponent (Type type)
		{
			Component c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			World.Register (c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && !World.building && activeInHierarchy) {
				b.awoken = true;
				World.Send (b, "Awake", null);
				World.Send (b, "OnEnable", null);
			}
			return c;
		}

		public static GameObject Find (string name)
		{
			// Trimming drops a leading slash, so "/name" also matches objects that are not at the
			// root, while Unity then looks only at roots.
			string[] path = name.Trim ('/').Split ('/');
			foreach (GameObject go in World.objects)
				if (go.name == path [path.Length - 1] && go.activeInHierarchy && go.HasAncestors (path))
					return go;
			return null;
		}

		bool HasAncestors (string[] path)
		{
			Transform t = transform;
			for (int i = path.Length - 2; i >= 0; i--) {
				t = t.parent;
				if (t == null || t.name != path [i])
					return false;
			}
			return true;
		}

		public void SendMessage (string methodName)
		{
			foreach (Component c in components.ToArray ())
				if (c is MonoBehaviour)
					World.Send ((MonoBehaviour)c, methodName, null);
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody> (); } }
		public Animation animation { get { return GetComponent<Animation> (); } }
		public AudioSource audio { get { return GetComponent<AudioSource> (); } }
		public Camera camera { get { return GetComponent<Camera> (); } }
		public Collider collider { get { return GetComponent<Collider> (); } }
		public Renderer renderer { get { return GetComponent<Renderer> (); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture> (); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem> (); } }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } }

		// A copy for Instantiate; components that own mutable state copy it too.
		internal virtual Component Copy () { return (Component)MemberwiseClone (); }

		public T GetComponent<T> () where T : class { return gameObject.GetComponent<T> (); }

		public T[] GetComponentsInChildren<T> () where T : class
		{
			List<T> found = new List<T> ();
			Collect (transform, found, true);
			return found.ToArray ();
		}

		static void Collect<T> (Transform t, List<T> found, bool self) where T : class
		{
			if (!self && !t.gameObject.activeSelf)
				return;
			foreach (Component c in t.gameObject.components)
				if (c is T && !c.destroyed)
					found.Add (c as T);
			foreach (Transform child in t.children)
				Collect (child, found, false);
		}

		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Animation animation { get { return gameObject.animation; } }
		public AudioSource audio { get { return gameObject.audio; } }
		public Camera camera { get { return gameObject.camera; } }
		public Collider collider { get { return gameObject.collider; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }
		public ParticleSystem particleSystem { get { return gameObject.particleSystem; } }
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		internal override Component Copy ()
		{
			MonoBehaviour b = (MonoBehaviour)base.Copy ();
			b.awoken = false;
			b.started = false;
			return b;
		}

		public Coroutine StartCoroutine (IEnumerator routine) { return World.StartRoutine (this, routine); }

		// Only a routine started by name can be stopped by name, as in the engine.
		public void StartCoroutine (string methodName)
		{
			StartCoroutine ((IEnumerator)GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke (this, null)).routine.name = methodName;
		}

		public void StopCoroutine (string methodName) { World.Stop (this, methodName); }

		public void InvokeRepeating (string methodName, float time, float repeatRate)
		{
			World.invokes.Add (new World.Invoke { owner = this, method = methodName, next = Time.time + time, rate = repeatRate });
		}

		public void CancelInvoke (string methodName)
		{
			World.invokes.RemoveAll (i => i.owner == (object)this && i.method == methodName);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal List<Transform> children = new List<Transform> ();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentTransform; }
			// World position and rotation are kept, but localScale is not adjusted, while Unity
			// also keeps the world scale.
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null)
					parentTransform.children.Remove (this);
				parentTransform = value;
				if (value != null)
					value.children.Add (this);
				position = p;
				rotation = r;
			}
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint (localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value; }
		}

		public Vector3 TransformPoint (Vector3 p)
		{
			Vector3 q = localPosition + localRotation * Vector3.Scale (localScale, p);
			return parentTransform == null ? q : parentTransform.TransformPoint (q);
		}

		public Vector3 InverseTransformPoint (Vector3 p)
		{
			Vector3 q = parentTransform == null ? p : parentTransform.InverseTransformPoint (p);
			q = Quaternion.Inverse (localRotation) * (q - localPosition);
			return new Vector3 (q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
		}

		public void Translate (Vector3 translation) { position += rotation * translation; }

		public Transform Find (string name)
		{
			Transform t = this;
			foreach (string part in name.Split ('/')) {
				t = t.children.Find (c => c.name == part && !c.destroyed);
				if (t == null)
					return null;
			}
			return t;
		}

		public Transform FindChild (string name) { return Find (name); }

		public IEnumerator GetEnumerator () { return children.ToArray ().GetEnumerator (); }
	}

	public class Coroutine
	{
		internal World.Routine routine;
	}

	public class YieldInstruction { }

	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame : YieldInstruction { }

	public class WaitForFixedUpdate : YieldInstruction { }
}
