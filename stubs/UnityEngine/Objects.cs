// A plain stand-in for the Unity engine (not Unity's code): game objects, their components and the
// transform hierarchy. The scene and the frame loop that drive them are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		string objectName;
		public virtual string name { get => objectName; set => objectName = value; }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position, rotation);
		/// <summary>
		/// Takes only game objects: a component fails the cast here, while Unity's Destroy removes
		/// just that component.
		/// </summary>
		public static void Destroy(Object obj) => Engine.destroyed.Add((GameObject)obj);
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		// Joins the scene, as a new object does in Unity.
		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());
		internal Component Attach(Component c) { c.gameObject = this; components.Add(c); return c; }
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) => Engine.scene.FirstOrDefault(g => g.tag == tag);

		/// <summary>
		/// A message that no script has is ignored silently; Unity by default logs an error.
		/// </summary>
		public void SendMessage(string methodName, object value = null) {
			foreach (var b in components.OfType<MonoBehaviour>().ToList()) Engine.Call(b, methodName, value);
		}

		public void SendMessageUpwards(string methodName) {
			for (Transform t = transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public Renderer renderer => GetComponent<Renderer>();
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
		public void SendMessageUpwards(string methodName) => gameObject.SendMessageUpwards(methodName);
	}

	public class Transform : Component {
		public Vector3 localPosition, localScale = new Vector3(1, 1, 1);
		public Quaternion localRotation = Quaternion.identity;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Transform parent {
			get => parentTransform;
			set { parentTransform?.children.Remove(this); parentTransform = value; value?.children.Add(this); }
		}

		// A root object gives back exactly what was set.
		public Vector3 position {
			get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
			set {
				if (parent == null) { localPosition = value; return; }
				Vector3 local = parent.rotation.Inverse * (value - parent.position), s = parent.lossyScale;
				localPosition = new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
			}
		}

		public Quaternion rotation {
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : parent.rotation.Inverse * value;
		}

		internal Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers.x, eulers.y, eulers.z);
		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
	}

	public class MonoBehaviour : Component {
		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	public sealed class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	// A box on the screen's plane: size in the object's units, times its scale.
	public class Collider : Component {
		public Vector3 size = new Vector3(1, 1, 1);
		public bool isTrigger;

		/// <summary>
		/// Boxes stay aligned with the axes and z is ignored, whereas Unity's box colliders turn
		/// with their object.
		/// </summary>
		internal bool Overlaps(Collider other) {
			Vector3 a = transform.position, b = other.transform.position;
			Vector3 sa = Vector3.Scale(size, transform.lossyScale), sb = Vector3.Scale(other.size, other.transform.lossyScale);
			return Math.Abs(a.x - b.x) * 2 < Math.Abs(sa.x) + Math.Abs(sb.x) && Math.Abs(a.y - b.y) * 2 < Math.Abs(sa.y) + Math.Abs(sb.y);
		}
	}

	public class CharacterController : Collider {
		/// <summary>
		/// Moves by the whole motion with no collision, unlike Unity's CharacterController, which
		/// stops at colliders in the way.
		/// </summary>
		public void Move(Vector3 motion) => transform.position += motion;
	}

	// Orthographic, looking along z.
	public class Camera : Component {
		public float orthographicSize = 5;
		public static Camera mainCamera => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			float pixels = Screen.height / 2f / orthographicSize;
			return new Vector3(Screen.width / 2f + (p.x - c.x) * pixels, Screen.height / 2f + (p.y - c.y) * pixels, p.z - c.z);
		}
	}

	public class Renderer : Component {
		// A value, so that each copy made by Instantiate has its own, as renderer.material does in Unity.
		public Material material;
	}

	public struct Material {
		public Texture mainTexture;
	}
}
