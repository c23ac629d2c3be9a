// Plain stand-in for the Unity engine, written from this game's calls: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
// A destroyed Object compares equal to null; Destroy takes effect at the end of the frame (see UnityPlayer).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	public class Object
	{
		internal bool destroyed;
		string m_Name = "";
		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj) { UnityPlayer.Destroy(obj); }
		public static void DontDestroyOnLoad(Object obj)
		{
			GameObject go = obj as GameObject ?? (obj as Component).gameObject;
			go.transform.root.gameObject.keep = true;
		}
		/// <summary>
		/// The cast makes any non-GameObject original throw InvalidCastException in this stub,
		/// while Unity can instantiate components and other objects.
		/// </summary>
		public static Object Instantiate(Object original) { return UnityPlayer.Instantiate((GameObject)original, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return UnityPlayer.Instantiate((GameObject)original, new Pose { position = position, rotation = rotation });
		}
		public static Object FindObjectOfType(Type type)
		{
			foreach (Component c in UnityPlayer.FindAll(type)) return c;
			return null;
		}
		public static Object[] FindObjectsOfType(Type type) { return UnityPlayer.FindAll(type).ToArray(); }
	}

	internal class Pose { public Vector3 position; public Quaternion rotation; }

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true, keep, isAsset, pending;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			UnityPlayer.Register(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T AddComponent<T>() where T : Component { return (T)UnityPlayer.AddComponent(this, typeof(T)); }
		public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component { return transform.GetComponentInChildren<T>(); }
		public bool CompareTag(string t) { return tag == t; }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public void SetActiveRecursively(bool state) { UnityPlayer.SetActive(this, state); }
		public void SendMessage(string methodName, object value) { UnityPlayer.Send(this, methodName, value); }

		public static GameObject Find(string name)
		{
			// Names are compared whole, so a path such as "Parent/Child" matches nothing here,
			// while Unity's Find follows such paths through the hierarchy.
			foreach (GameObject go in UnityPlayer.Scene()) if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }
		public GUIText guiText { get { return gameObject.guiText; } }
		public bool CompareTag(string t) { return gameObject.tag == t; }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			List<T> list = new List<T>();
			Collect(transform, list);
			return list.ToArray();
		}
		static void Collect<T>(Transform t, List<T> list) where T : Component
		{
			if (!t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject.components) if (!c.destroyed && c is T) list.Add((T)c);
			foreach (Transform child in t.children.ToArray()) Collect(child, list);
		}
	}

	public class Transform : Component
	{
		internal List<Transform> children = new List<Transform>();
		Transform m_Parent;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				Vector3 p = position; Quaternion r = rotation;
				if (m_Parent != null) m_Parent.children.Remove(this);
				m_Parent = value;
				if (value != null) value.children.Add(this);
				position = p; rotation = r;
			}
		}
		public Transform root { get { Transform t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
		public Vector3 position
		{
			get { return m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition); }
			set { localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return m_Parent == null ? localRotation : m_Parent.rotation * localRotation; }
			set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		/// <summary>
		/// This Transform has no scale, so TransformPoint and InverseTransformPoint apply only
		/// rotation and position, unlike Unity's, which include scale.
		/// </summary>
		public Vector3 TransformPoint(Vector3 p) { return position + rotation * p; }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformPoint(Vector3 p) { return Quaternion.Inverse(rotation) * (p - position); }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (gameObject != null && gameObject.activeInHierarchy && this is MonoBehaviour)
					UnityPlayer.Call((MonoBehaviour)this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
	}
}
