// Stand-in for the Unity engine, which can't run here: not Unity. It holds only the members that the
// game's scripts call, with the behaviour they rely on, and the engine's fixed-step loop (Engine) that
// a host drives one step at a time. It renders and plays nothing, and loads no scene files.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>The scene and the fixed-step loop. The state is static, as there is one engine.</summary>
	public static class Engine
	{
		internal static List<GameObject> scene = new List<GameObject> ();
		internal static int steps;
		static HashSet<Component> started = new HashSet<Component> ();

		/// <summary>An empty scene at time 0, with nothing stored, loaded or played.</summary>
		public static void reset ()
		{
			scene.Clear ();
			started.Clear ();
			steps = 0;
			PlayerPrefs.ints.Clear ();
			Resources.assets.Clear ();
			AudioSource.played.Clear ();
			Application.loadedLevelName = null;
		}

		/// <summary>One fixed step of 0.02 s: Start for new behaviours, then FixedUpdate and Update.
		/// With tap set, the mouse button goes down in this step.</summary>
		public static void step (bool tap = false)
		{
			Input.down = tap;
			// A Start may add objects, which start in the same pass.
			for (int i = 0; i < scene.Count; i++) {
				foreach (Component c in scene [i].components.ToArray ()) {
					if ((c is MonoBehaviour) && started.Add (c)) {
						call (c, "Start");
					}
				}
			}
			each ("FixedUpdate");
			each ("Update");
			Input.down = false;
			steps++;
		}

		static void each (string method)
		{
			foreach (GameObject o in scene.ToArray ()) {
				foreach (Component c in o.components.ToArray ()) {
					// An object destroyed earlier in the pass has left the scene.
					if (scene.Contains (o) && started.Contains (c)) {
						call (c, method);
					}
				}
			}
		}

		static void call (Component c, string method)
		{
			MethodInfo m = c.GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) {
				m.Invoke (c, null);
			}
		}
	}

	public class Object
	{
		public string name;

		/// <summary>Clones a GameObject into the scene with its components and their field values.</summary>
		public static Object Instantiate (Object original)
		{
			GameObject source = (GameObject)original;
			GameObject copy = new GameObject (source.name + "(Clone)");
			copy.tag = source.tag;
			copy.components.Clear ();
			foreach (Component c in source.components) {
				copy.add (c.copy ());
			}
			copy.transform = (Transform)copy.GetComponent (typeof(Transform));
			return copy;
		}

		/// <summary>The live components of a type, as the editor's tools see them.</summary>
		public static Object[] FindObjectsOfType (Type type)
		{
			List<Object> found = new List<Object> ();
			foreach (GameObject o in Engine.scene) {
				found.AddRange (o.components.FindAll (type.IsInstanceOfType));
			}
			return found.ToArray ();
		}

		public static void Destroy (Object obj)
		{
			if (obj is GameObject o) {
				Engine.scene.Remove (o);
			}
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component> ();

		/// <summary>A new object in the scene; with prefab set, an asset that stays outside it.</summary>
		public GameObject (string name, bool prefab = false)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			if (!prefab) {
				Engine.scene.Add (this);
			}
		}

		public Renderer renderer {
			get { return (Renderer)GetComponent (typeof(Renderer)); }
		}

		public T AddComponent<T> () where T : Component, new()
		{
			T c = new T ();
			add (c);
			return c;
		}

		internal void add (Component c)
		{
			c.gameObject = this;
			components.Add (c);
		}

		public Component GetComponent (Type type)
		{
			return components.Find (type.IsInstanceOfType);
		}

		public Component GetComponent (string type)
		{
			return components.Find (c => c.GetType ().Name == type);
		}

		public static GameObject Find (string name)
		{
			return Engine.scene.Find (o => o.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			return Engine.scene.FindAll (o => o.tag == tag).ToArray ();
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform {
			get { return gameObject.transform; }
		}

		public Renderer renderer {
			get { return gameObject.renderer; }
		}

		internal Component copy ()
		{
			return (Component)MemberwiseClone ();
		}
	}

	public class Behaviour : Component
	{
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Vector3 localScale = new Vector3 (1, 1, 1);
		private Vector3 angles;

		/// <summary>Each angle is kept within 0 to 360.</summary>
		public Vector3 eulerAngles {
			get { return angles; }
			set { angles = new Vector3 (wrap (value.x), wrap (value.y), wrap (value.z)); }
		}

		public Quaternion localRotation {
			get { return new Quaternion { eulerAngles = angles }; }
		}

		public void Rotate (Vector3 degrees)
		{
			eulerAngles = new Vector3 (angles.x + degrees.x, angles.y + degrees.y, angles.z + degrees.z);
		}

		static float wrap (float degrees)
		{
			return ((degrees % 360) + 360) % 360;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class TextMesh : Component
	{
		public string text;
		public Color color = new Color { r = 1, g = 1, b = 1, a = 1 };
	}

	/// <summary>The first camera tagged "MainCamera" is the main one.</summary>
	public class Camera : Behaviour
	{
		public static Camera main {
			get { return (Camera)Engine.scene.Find (o => o.tag == "MainCamera")?.GetComponent (typeof(Camera)); }
		}
	}

	public struct Color
	{
		public float r, g, b, a;
	}

	public struct Quaternion
	{
		public Vector3 eulerAngles;
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 up {
			get { return new Vector3 (0, 1, 0); }
		}

		public static Vector3 operator * (Vector3 v, float f)
		{
			return new Vector3 (v.x * f, v.y * f, v.z * f);
		}
	}

	public static class Mathf
	{
		public static float Abs (float f)
		{
			return Math.Abs (f);
		}

		public static float Max (float a, float b)
		{
			return Math.Max (a, b);
		}

		public static float Min (float a, float b)
		{
			return Math.Min (a, b);
		}
	}

	public static class Random
	{
		static System.Random random = new System.Random ();

		/// <summary>Seeds the generator, so that a run repeats.</summary>
		public static void InitState (int seed)
		{
			random = new System.Random (seed);
		}

		/// <summary>From min up to max, which is left out.</summary>
		public static int Range (int min, int max)
		{
			return random.Next (min, max);
		}

		public static float Range (float min, float max)
		{
			return min + (float)random.NextDouble () * (max - min);
		}
	}

	public static class Time
	{
		public static float time {
			get { return Engine.steps * 0.02f; }
		}
	}

	public static class Input
	{
		internal static bool down;

		public static bool GetMouseButtonDown (int button)
		{
			return (button == 0) && down;
		}
	}

	public class AudioClip : Object
	{
	}

	/// <summary>Plays nothing: each clip is recorded, so the host sees what played.</summary>
	public static class AudioSource
	{
		public static List<AudioClip> played = new List<AudioClip> ();

		public static void PlayClipAtPoint (AudioClip clip, Vector3 position)
		{
			played.Add (clip);
		}
	}

	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> ints = new Dictionary<string, int> ();

		public static int GetInt (string key)
		{
			return ints.TryGetValue (key, out int value) ? value : 0;
		}

		public static void SetInt (string key, int value)
		{
			ints [key] = value;
		}
	}

	/// <summary>The assets a host puts here stand for the project's Resources folder.</summary>
	public static class Resources
	{
		public static Dictionary<string, Object> assets = new Dictionary<string, Object> ();

		public static Object Load (string path)
		{
			return assets.TryGetValue (path, out Object asset) ? asset : null;
		}
	}

	/// <summary>Scenes aren't written here: loading one records its name.</summary>
	public static class Application
	{
		public static string loadedLevelName;

		public static void LoadLevel (string name)
		{
			loadedLevelName = name;
		}
	}
}
