// Stand-in for Unity's UnityEngine, which can't be had here: a plain engine that lets the game's
// scripts run, with only the members that they and the example call. Engine.cs is the host side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine {
	public class SerializeField : Attribute { }

	public class Object {
		internal bool destroyed;

		public virtual string name { get; set; }

		/// <summary>
		/// False for null and for a destroyed object, as in Unity.
		/// </summary>
		public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

		public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

		/// <summary>
		/// Clones the whole object with its children; returns the clone of what was given.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object {
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			Engine.Clone((original as GameObject) ?? ((Component)(Object)original).gameObject, parent, map);
			return (T)map[original];
		}

		public static void Destroy(Object obj) => (obj as GameObject)?.DestroyNow();

		public static void DontDestroyOnLoad(Object target) => ((target as GameObject) ?? ((Component)target).gameObject).keep = true;

		public static T FindObjectOfType<T>() where T : Object {
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// Active objects only.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object {
			var found = new List<T>();
			foreach (GameObject gameObject in Engine.Objects) {
				if (gameObject.activeInHierarchy) {
					foreach (Component component in gameObject.components) {
						if (component is T match) {
							found.Add(match);
						}
					}
				}
			}
			return found.ToArray();
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();
		internal bool keep;
		internal bool _activeSelf = true;

		/// <summary>
		/// Joins the loaded scene.
		/// </summary>
		public GameObject(string name = "New Game Object") {
			this.name = name;
			transform = Attach(new Transform());
			Engine.Objects.Add(this);
		}

		public bool activeSelf => _activeSelf;

		public bool activeInHierarchy => _activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public static GameObject Find(string name) => Engine.Objects.Find(g => g.name == name && g.activeInHierarchy);

		public T AddComponent<T>() where T : Component, new() {
			T component = Attach(new T());
			if (activeInHierarchy) {
				Engine.Enable(component);
			}
			return component;
		}

		internal T Attach<T>(T component) where T : Component {
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() {
			foreach (Component component in components) {
				if (component is T match) {
					return match;
				}
			}
			return default;
		}

		/// <summary>
		/// Sends OnEnable or OnDisable to each object below whose activeInHierarchy changes.
		/// </summary>
		public void SetActive(bool value) {
			List<GameObject> tree = Tree();
			List<bool> before = tree.ConvertAll(g => g.activeInHierarchy);
			_activeSelf = value;
			for (int i = 0; i < tree.Count; i++) {
				if (tree[i].activeInHierarchy != before[i]) {
					foreach (Component component in tree[i].components.ToArray()) {
						if (before[i]) {
							Engine.Send(component, "OnDisable");
						} else {
							Engine.Enable(component);
						}
					}
				}
			}
		}

		internal List<GameObject> Tree() {
			var tree = new List<GameObject> { this };
			foreach (Transform child in transform.children) {
				tree.AddRange(child.gameObject.Tree());
			}
			return tree;
		}

		internal void DestroyNow() {
			if (destroyed) {
				return;
			}
			SetActive(false);
			foreach (GameObject gameObject in Tree()) {
				gameObject.destroyed = true;
				gameObject.components.ForEach(c => c.destroyed = true);
				Engine.Objects.Remove(gameObject);
			}
			transform.parent = null;
		}
	}

	public class Component : Object {
		internal bool awoken, started;

		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public string tag => gameObject.tag;

		public override string name { get => gameObject.name; set => gameObject.name = value; }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class MonoBehaviour : Component {
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

		public void StopCoroutine(Coroutine routine) => routine.done = true;
	}

	/// <summary>
	/// Position is kept in world space; moving a parent does not move its children.
	/// </summary>
	public class Transform : Component {
		public Vector3 position;
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;

		public Transform parent {
			get => _parent;
			set {
				_parent?.children.Remove(this);
				_parent = value;
				value?.children.Add(this);
			}
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2(0, 0);

		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red => new Color(1, 0, 0);
		public static Color black => new Color(0, 0, 0);
	}

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public static class Mathf {
		public static float Max(float a, float b) => Math.Max(a, b);
	}

	public static class Random {
		static System.Random _random = new System.Random();

		public static void InitState(int seed) => _random = new System.Random(seed);

		/// <summary>
		/// Both bounds included.
		/// </summary>
		public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);

		/// <summary>
		/// The upper bound is excluded.
		/// </summary>
		public static int Range(int minInclusive, int maxExclusive) => _random.Next(minInclusive, maxExclusive);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
	}

	public static class Input {
		public static bool GetMouseButtonDown(int button) => button == 0 && Engine.MouseDown;
	}

	/// <summary>
	/// Kept in memory for the run.
	/// </summary>
	public static class PlayerPrefs {
		static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue) => _values.TryGetValue(key, out object value) ? (int)value : defaultValue;
		public static void SetInt(string key, int value) => _values[key] = value;
		public static string GetString(string key, string defaultValue) => _values.TryGetValue(key, out object value) ? (string)value : defaultValue;
		public static void SetString(string key, string value) => _values[key] = value;
		public static void DeleteAll() => _values.Clear();
	}

	public static class Resources {
		/// <summary>
		/// What the host registered under the path, or the asked component of a registered object.
		/// </summary>
		public static T Load<T>(string path) where T : Object {
			Engine.Resources.TryGetValue(path, out Object asset);
			return (asset as T) ?? (asset as GameObject)?.GetComponent<T>();
		}
	}

	public static class JsonUtility {
		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), new JsonSerializerOptions { IncludeFields = true });
	}

	public class Sprite : Object { }

	public class AudioClip : Object { }

	public class AudioSource : Component {
		/// <summary>
		/// The audio device's stand-in: prints what it plays.
		/// </summary>
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Console.WriteLine("play " + clip.name);
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
		public bool flipY;
	}

	public class Rigidbody2D : Component {
		public bool isKinematic;
		public Vector2 velocity;
	}

	public class Collider2D : Component { }

	/// <summary>
	/// A box of the given size, centred on its object.
	/// </summary>
	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1);
	}

	public class Collision2D {
		public Collider2D collider;
	}

	public class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double resumeAt;
		internal bool done;
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}
}
