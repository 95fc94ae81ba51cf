// A plain stand-in for the Unity engine (not Unity's code): the scene, the frame loop, time and touch
// input. Engine is the host's side of it: the example builds the scene, feeds touches, runs frames and
// reads back what was drawn, played and opened.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		// The objects in the scene, prefabs left out.
		public static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly HashSet<GameObject> destroyed = new HashSet<GameObject>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static readonly List<(MonoBehaviour owner, IEnumerator routine, float resume)> routines = new List<(MonoBehaviour, IEnumerator, float)>();

		// What the last frame drew, with rects on the screen (origin top left, y down); texts or texture names.
		public static readonly List<(string kind, Rect rect, string text)> screen = new List<(string, Rect, string)>();
		public static readonly List<string> sounds = new List<string>();
		public static readonly List<string> urls = new List<string>();

		// Empties the scene and the records, and sets the clock back to 0.
		public static void Clear() {
			scene.Clear(); destroyed.Clear(); started.Clear(); touching.Clear(); routines.Clear();
			screen.Clear(); sounds.Clear(); urls.Clear();
			Time.time = 0; Input.touch = null;
		}

		// Takes an object and its children out of the scene; they join it again as copies, by Instantiate.
		public static void MakePrefab(GameObject prefab) {
			foreach (var g in Tree(prefab)) scene.Remove(g);
		}

		// The one touch of the next frame; the mouse follows it, as on a phone.
		public static void Touch(TouchPhase phase, Vector2 position, Vector2 deltaPosition) {
			Input.touch = new Touch { phase = phase, position = position, deltaPosition = deltaPosition };
			Input.mousePosition = position;
		}

		public static void Frame() {
			var behaviours = scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (var b in behaviours) if (started.Add(b)) Call(b, "Start");
			Triggers();
			foreach (var b in behaviours) Call(b, "Update");
			foreach (var r in routines.ToList()) if (r.resume <= Time.time) {
				routines.Remove(r);
				StartCoroutine(r.owner, r.routine);
			}
			screen.Clear();
			foreach (var b in behaviours) Call(b, "OnGUI");
			foreach (var g in destroyed.SelectMany(Tree).ToList()) {
				scene.Remove(g);
				routines.RemoveAll(r => r.owner.gameObject == g);
				touching.RemoveWhere(p => p.Item1.gameObject == g || p.Item2.gameObject == g);
			}
			destroyed.Clear();
			Input.touch = null;
			Time.time += Time.deltaTime;
		}

		// OnTriggerEnter, once for each collider of another object that has just come to overlap one of
		// the object's own. All overlaps are found before any script is called, as in a physics step.
		static void Triggers() {
			var colliders = scene.SelectMany(g => g.components.OfType<Collider>()).ToList();
			var entered = new List<(GameObject, Collider)>();
			foreach (var own in colliders.Where(c => c.gameObject.components.Any(b => Method(b.GetType(), "OnTriggerEnter") != null)))
				foreach (var other in colliders.Where(c => c.gameObject != own.gameObject)) {
					if (!(own.isTrigger || other.isTrigger) || !own.Overlaps(other)) touching.Remove((own, other));
					else if (touching.Add((own, other))) entered.Add((own.gameObject, other));
				}
			foreach (var (g, other) in entered)
				foreach (var b in g.components.OfType<MonoBehaviour>().ToList()) Call(b, "OnTriggerEnter", other);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext())
				routines.Add((owner, routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		static MethodInfo Method(Type type, string name) {
			if (!methods.TryGetValue((type, name), out var m))
				methods[(type, name)] = m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			return m;
		}

		// Calls a method by name, of any access, as Unity calls a script's messages.
		internal static void Call(MonoBehaviour b, string name, object value = null) {
			var m = Method(b.GetType(), name);
			m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
		}

		static IEnumerable<GameObject> Tree(GameObject g) =>
			new[] { g }.Concat(g.transform.children.SelectMany(c => Tree(c.gameObject)));

		// Copies the original's whole hierarchy into the scene; references into it point at the copies.
		internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var root = original as GameObject ?? ((Component)original).gameObject;
			var copies = new Dictionary<Object, Object>();
			var copy = Copy(root, null, copies);
			foreach (var (from, to) in copies)
				if (from is Component && !(from is Transform))
					for (var t = from.GetType(); t != typeof(Component); t = t.BaseType)
						foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							f.SetValue(to, Remap(f.GetValue(from), copies));
			copy.name = root.name + "(Clone)";
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copies[original];
		}

		static GameObject Copy(GameObject g, Transform parent, Dictionary<Object, Object> copies) {
			var c = new GameObject(g.name) { tag = g.tag };
			copies[g] = c;
			copies[g.transform] = c.transform;
			c.transform.parent = parent;
			c.transform.localPosition = g.transform.localPosition;
			c.transform.localRotation = g.transform.localRotation;
			c.transform.localScale = g.transform.localScale;
			foreach (var k in g.components.Where(k => !(k is Transform))) copies[k] = c.Attach((Component)Activator.CreateInstance(k.GetType()));
			foreach (var child in g.transform.children) Copy(child.gameObject, c.transform, copies);
			return c;
		}

		static object Remap(object value, Dictionary<Object, Object> copies) {
			if (value is Object o) return copies.TryGetValue(o, out var c) ? c : o;
			if (value is Object[] array) {
				var a = (Object[])array.Clone();
				for (int i = 0; i < a.Length; i++) if (a[i] != null) a[i] = (Object)Remap(a[i], copies);
				return a;
			}
			return value;
		}
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float deltaTime => 1 / 60f;
	}

	public static class Screen {
		public static int width => 480;
		public static int height => 800;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position, deltaPosition;
	}

	public static class Input {
		internal static Touch? touch;
		public static int touchCount => touch == null ? 0 : 1;
		public static Touch GetTouch(int index) => touch.Value;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButton(int button) => touch != null && touch.Value.phase != TouchPhase.Ended;
		public static bool GetMouseButtonUp(int button) => touch?.phase == TouchPhase.Ended;
	}
}
