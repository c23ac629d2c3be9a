// Plain stand-in for the Unity engine, written from this game's calls: the player loop that the host drives.
// Messages found by name, Awake/OnEnable/Start order, Instantiate's serializer-like cloning, end-of-frame Destroy and LoadLevel.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class UnityPlayer
	{
		public static TextWriter Out = Console.Out;
		public static string PrefsPath = "ScreamingCubes.prefs";
		public static bool WebPlayer;
		public static bool QuitRequested;
		/// <summary>Builds level n in code, as its scene holds it; the host sets it.</summary>
		public static Action<int> LevelBuilder;
		/// <summary>While true, new GameObjects are prefabs: assets that are never awoken, updated or found.</summary>
		public static bool AssetMode;
		internal static int LoadedLevel, pendingLevel = -1;

		static List<GameObject> scene = new List<GameObject>();
		static List<GameObject> pendingAwake = new List<GameObject>();
		static List<Object> toDestroy = new List<Object>();
		static bool deferAwake;

		/// <summary>Forgets every object and setting of a former run (a new player).</summary>
		public static void Reset()
		{
			foreach (GameObject go in scene)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			scene.Clear(); pendingAwake.Clear(); toDestroy.Clear();
			pendingLevel = -1; QuitRequested = false; AssetMode = false; deferAwake = false;
			Time.Reset(); Input.Reset(); GUI.Reset(); Screen.Reset(); PlayerPrefs.Reset(); Physics.Reset();
		}

		internal static List<GameObject> Scene() { return new List<GameObject>(scene); }

		internal static void Register(GameObject go)
		{
			if (AssetMode) { go.isAsset = true; return; }
			scene.Add(go);
			if (deferAwake) { go.pending = true; pendingAwake.Add(go); }
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			go.components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !go.isAsset && !go.pending && go.activeInHierarchy) Awaken(mb);
			return c;
		}

		static void Awaken(MonoBehaviour mb)
		{
			if (mb.awoken || mb.destroyed) return;
			mb.awoken = true;
			Call(mb, "Awake");
			if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
		}

		static void AwakenAll(GameObject go)
		{
			go.pending = false;
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour) Awaken((MonoBehaviour)c);
		}

		/// <summary>The host builds a level between BeginLevel and EndLevel; then every object gets Awake in the order it was made.</summary>
		public static void BeginLevel(int level) { LoadedLevel = level; deferAwake = true; }
		public static void EndLevel()
		{
			deferAwake = false;
			List<GameObject> list = new List<GameObject>(pendingAwake);
			pendingAwake.Clear();
			foreach (GameObject go in list) if (!go.destroyed) AwakenAll(go);
		}

		public static void LoadLevel(int level)
		{
			foreach (GameObject go in scene.ToArray())
				if (!go.destroyed && !go.transform.root.gameObject.keep) DestroyNow(go);
			BeginLevel(level);
			LevelBuilder(level);
			EndLevel();
		}

		internal static void SetActive(GameObject go, bool state)
		{
			List<GameObject> all = new List<GameObject>();
			Subtree(go.transform, all);
			List<bool> was = all.ConvertAll(g => g.activeInHierarchy);
			foreach (GameObject g in all) g.activeSelf = state;
			for (int i = 0; i < all.Count; i++)
			{
				GameObject g = all[i];
				if (was[i] == g.activeInHierarchy || g.isAsset || g.pending) continue;
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed) continue;
					if (state && !mb.awoken) Awaken(mb);
					else if (mb.enabled) Call(mb, state ? "OnEnable" : "OnDisable");
				}
			}
		}

		static void Subtree(Transform t, List<GameObject> list)
		{
			list.Add(t.gameObject);
			foreach (Transform c in t.children.ToArray()) Subtree(c, list);
		}

		internal static List<Component> FindAll(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in scene)
				if (!go.destroyed && go.activeInHierarchy)
					foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) list.Add(c);
			return list;
		}

		// ---- messages ----
		static Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		static MethodInfo Find(Type type, string name)
		{
			Dictionary<string, MethodInfo> cache;
			if (!methods.TryGetValue(type, out cache)) methods[type] = cache = new Dictionary<string, MethodInfo>();
			MethodInfo m;
			if (cache.TryGetValue(name, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
			return cache[name] = m;
		}

		internal static bool Call(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return false;
			try { m.Invoke(mb, m.GetParameters().Length == 1 ? new object[] { arg } : null); }
			catch (TargetInvocationException e)
			{
				Exception inner = e.InnerException;
				string at = inner.StackTrace == null ? "" : inner.StackTrace.Split('\n')[0].Trim();
				Debug.LogError(inner.GetType().Name + ": " + inner.Message + " " + at);
			}
			return true;
		}

		internal static void Send(GameObject go, string name, object arg)
		{
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) Call((MonoBehaviour)c, name, arg);
		}

		static void Broadcast(string name)
		{
			foreach (GameObject go in scene.ToArray())
			{
				if (go.destroyed || go.pending || !go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.destroyed || !mb.enabled || !mb.awoken || !go.activeInHierarchy) continue;
					if (!mb.started) { mb.started = true; Call(mb, "Start"); }
					if (name != null && !mb.destroyed && mb.enabled && go.activeInHierarchy) Call(mb, name);
				}
			}
		}

		/// <summary>One frame: Start, FixedUpdate and one physics step (unless paused), Update, LateUpdate, OnGUI, then Destroy and LoadLevel.</summary>
		public static void Frame()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			Broadcast(null);
			if (Time.timeScale > 0)
			{
				Broadcast("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
			}
			Broadcast("Update");
			Broadcast("LateUpdate");
			GUI.BeginFrame();
			Broadcast("OnGUI");
			GUI.EndFrame();
			Input.EndFrame();
			EndOfFrame();
		}

		static void EndOfFrame()
		{
			while (toDestroy.Count > 0)
			{
				Object[] list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				LoadLevel(level);
			}
		}

		internal static void Destroy(Object o)
		{
			if ((object)o != null && !o.destroyed && !toDestroy.Contains(o)) toDestroy.Add(o);
		}

		static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			GameObject go = o as GameObject;
			if (go == null)
			{
				Component c = (Component)o;
				// No OnDestroy is sent in this stub, neither here nor for a destroyed GameObject
				// below, while Unity calls OnDestroy on each destroyed MonoBehaviour that was
				// awoken.
				if (c is MonoBehaviour && ((MonoBehaviour)c).enabled && c.gameObject.activeInHierarchy) Call((MonoBehaviour)c, "OnDisable");
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			List<GameObject> all = new List<GameObject>();
			Subtree(go.transform, all);
			foreach (GameObject g in all)
			{
				if (g.activeInHierarchy && !g.pending)
					foreach (Component c in g.components.ToArray())
						if (c is MonoBehaviour && ((MonoBehaviour)c).awoken && ((MonoBehaviour)c).enabled) Call((MonoBehaviour)c, "OnDisable");
			}
			if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
			foreach (GameObject g in all)
			{
				g.destroyed = true;
				foreach (Component c in g.components) c.destroyed = true;
				scene.Remove(g);
			}
		}

		internal static void Quit()
		{
			foreach (GameObject go in scene.ToArray())
				if (go.activeInHierarchy) Send(go, "OnApplicationQuit", null);
			PlayerPrefs.Save();
			QuitRequested = true;
		}

		// ---- Instantiate: a copy of the hierarchy as Unity's serializer makes it ----
		internal static GameObject Instantiate(GameObject original, Pose pose)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			bool defer = deferAwake;
			deferAwake = false;
			List<GameObject> made = new List<GameObject>();
			GameObject clone = CloneTree(original, map, pairs, made);
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			clone.name = original.name + "(Clone)";
			if (pose != null) { clone.transform.position = pose.position; clone.transform.rotation = pose.rotation; }
			else { clone.transform.position = original.transform.position; clone.transform.rotation = original.transform.rotation; }
			deferAwake = defer;
			if (!clone.isAsset) foreach (GameObject go in made) AwakenAll(go);
			return clone;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs, List<GameObject> made)
		{
			GameObject go = new GameObject(src.name);
			go.pending = true;
			made.Add(go);
			go.tag = src.tag; go.layer = src.layer; go.activeSelf = src.activeSelf;
			map[src] = go; map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				go.components.Add(n);
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cc = CloneTree(child.gameObject, map, pairs, made);
				cc.transform.parent = go.transform;
				cc.transform.localPosition = child.localPosition;
				cc.transform.localRotation = child.localRotation;
			}
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Public fields marked NonSerialized are still copied here, unlike Unity,
					// whose serializer skips them.
					if (!f.IsPublic && f.GetCustomAttribute(typeof(SerializeField)) == null) continue;
					object v;
					if (Serialized(f.GetValue(src), f.FieldType, map, out v)) f.SetValue(dst, v);
				}
		}

		static bool Serialized(object value, Type type, Dictionary<Object, Object> map, out object result)
		{
			result = value;
			if (typeof(Delegate).IsAssignableFrom(type)) return false;
			if (type.IsValueType || type == typeof(string)) return true;
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object o = value as Object, mapped;
				// A Material field gets a fresh copy in each clone in this stub, while Unity's
				// Instantiate keeps a reference to a material asset shared with the original.
				if (o is Material) result = ((Material)o).Copy();
				else if (o != null && map.TryGetValue(o, out mapped)) result = mapped;
				return true;
			}
			if (type.IsArray)
			{
				Type et = type.GetElementType();
				if (value == null) return true;
				Array a = (Array)value, copy = Array.CreateInstance(et, a.Length);
				for (int i = 0; i < a.Length; i++) { object e; if (!Serialized(a.GetValue(i), et, map, out e)) return false; copy.SetValue(e, i); }
				result = copy;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = type.GetGenericArguments()[0];
				if (value == null) return true;
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) { object e; if (!Serialized(item, et, map, out e)) return false; list.Add(e); }
				result = list;
				return true;
			}
			// Any other reference type, such as a Serializable class, is not copied and keeps what
			// the new instance's constructor set, whereas Unity's serializer copies Serializable
			// class fields by value.
			return false;
		}
	}
}
