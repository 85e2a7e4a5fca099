// Stand-in for the Unity engine: the scene, messages, coroutines, cloning and the frame loop behind Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static bool loading, inStep, quitPending, levelPending;
		internal static Action builder;
		internal static int frame;
		internal static double time;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly Assembly stubs = typeof(Engine).Assembly;
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static void Send(Component c, string message)
		{
			Type t = c.GetType();
			if (!methods.TryGetValue((t, message), out MethodInfo m))
			{
				for (Type b = t; m == null && b != null && b != typeof(MonoBehaviour); b = b.BaseType)
					m = b.GetMethod(message, Fields, null, Type.EmptyTypes, null);
				methods[(t, message)] = m;
			}
			if (m == null) return;
			try { m.Invoke(c, null); }
			catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
		}

		static IEnumerable<MonoBehaviour> Behaviours(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) if (c is MonoBehaviour m && !m.destroyed) yield return m;
		}

		static List<GameObject> Tree(GameObject root)
		{
			List<GameObject> list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform t in list[i].transform.children) list.Add(t.gameObject);
			return list;
		}

		internal static Component NewComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			return c;
		}

		internal static void Refresh(GameObject root)
		{
			if (loading || root == null || !root.inScene) return;
			Refresh(Tree(root));
		}

		internal static void Refresh(List<GameObject> tree)
		{
			foreach (GameObject go in tree)
				foreach (MonoBehaviour m in Behaviours(go))
					if (!m.awoken && go.activeInHierarchy) { m.awoken = true; Send(m, "Awake"); }
			foreach (GameObject go in tree)
			{
				bool act = go.activeInHierarchy;
				foreach (MonoBehaviour m in Behaviours(go))
				{
					bool want = act && m.awoken && m.enabled;
					if (!act) StopCoroutines(m);
					if (want == m.live) continue;
					m.live = want;
					Send(m, want ? "OnEnable" : "OnDisable");
				}
			}
			foreach (GameObject go in tree)
			{
				// OnBecameVisible is sent as soon as an active object has a Renderer, with no
				// camera check, unlike Unity, which sends it only once some camera sees the
				// renderer.
				bool vis = go.activeInHierarchy && go.GetComponent<Renderer>() != null;
				if (vis && !go.visible)
				{
					go.visible = true;
					foreach (MonoBehaviour m in Behaviours(go)) if (m.awoken) Send(m, "OnBecameVisible");
				}
				else if (!vis) go.visible = false;
			}
		}

		internal static List<Object> FindAll(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.inScene || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found;
		}

		/// <summary>
		/// Destruction takes effect at once here, with OnDisable and OnDestroy sent during the
		/// call, whereas Unity delays destroying the object until after the current frame's update
		/// loop.
		/// </summary>
		internal static void Destroy(Object obj)
		{
			if (obj == null) return;
			if (obj is GameObject root)
			{
				List<GameObject> tree = Tree(root);
				foreach (GameObject go in tree)
					foreach (MonoBehaviour m in Behaviours(go)) Kill(m);
				foreach (GameObject go in tree)
				{
					foreach (Component c in go.components) c.destroyed = true;
					go.destroyed = true;
					objects.Remove(go);
				}
				if (root.transform.parentRaw != null) root.transform.parentRaw.children.Remove(root.transform);
			}
			else if (obj is Component c)
			{
				if (c is Transform) return;
				if (c is MonoBehaviour m) Kill(m);
				c.destroyed = true;
				c.gameObject.components.Remove(c);
			}
			else obj.destroyed = true;
		}

		static void Kill(MonoBehaviour m)
		{
			StopCoroutines(m);
			if (m.live) { m.live = false; Send(m, "OnDisable"); }
			if (m.awoken) Send(m, "OnDestroy");
		}

		internal static Object Instantiate(Object original)
		{
			if (original is Component oc) return (Component)Clone(oc.gameObject)[oc];
			if (!(original is GameObject src))
			{
				Object copy = original.CloneRaw();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			return (GameObject)Clone(src)[src];
		}

		static Dictionary<object, object> Clone(GameObject src)
		{
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CloneTree(src, map);
			foreach (KeyValuePair<object, object> p in map)
				if (p.Key is Component) CopyFields(p.Key, p.Value, map, true);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = src.transform.position;
			root.transform.localRotation = src.transform.rotation;
			Refresh(root);
			return map;
		}

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name);
			go.active = src.active;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components)
				if (!(c is Transform)) map[c] = NewComponent(go, c.GetType());
			foreach (Transform child in src.transform.children)
			{
				GameObject copy = CloneTree(child.gameObject, map);
				copy.transform.parentRaw = go.transform;
				go.transform.children.Add(copy.transform);
			}
			return go;
		}

		static void CopyFields(object src, object dst, Dictionary<object, object> map, bool engine)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					bool own = engine && t.Assembly == stubs;
					if (!own && (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || !Serializable(f.FieldType))) continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map));
				}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == stubs) return true;
			return t.Assembly != typeof(object).Assembly && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out object r) ? r : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string || v is Delegate) return v;
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (v is IList list && t.IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object e in list) copy.Add(CopyValue(e, map));
				return copy;
			}
			if (!Serializable(t) || t.Assembly == typeof(object).Assembly) return v;
			object n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, n, map, t.Assembly == stubs);
			return n;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e) { c.done = true; Debug.LogError(e); return; }
			c.wait = c.routine.Current;
			c.frame = frame;
			if (c.wait is WaitForSeconds w) c.until = time + w.seconds - 1e-5;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, owner)) c.done = true;
		}

		internal static void Step(float dt)
		{
			inStep = true;
			frame++;
			time += dt;
			Time.deltaTime = dt;
			Input.NextFrame();
			foreach (Component c in FindAll(typeof(Component)))
			{
				if (c is Animation a && a.enabled) a.Advance(dt);
			}
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (Object o in FindAll(typeof(MonoBehaviour))) if (((MonoBehaviour)o).live) live.Add((MonoBehaviour)o);
			foreach (MonoBehaviour m in live)
				if (m.live && !m.started) { m.started = true; Send(m, "Start"); }
			// Only Start and Update are sent in a step; this stub never sends LateUpdate or
			// FixedUpdate, which Unity also calls.
			foreach (MonoBehaviour m in live)
				if (m.live && m.started) Send(m, "Update");
			foreach (Coroutine c in coroutines.ToArray())
				if (!c.done && (c.wait is WaitForSeconds ? time >= c.until : c.wait is Coroutine d ? d.done : frame > c.frame)) Advance(c);
			Coroutine next;
			while ((next = coroutines.Find(c => !c.done && c.wait is Coroutine d && d.done)) != null) Advance(next);
			coroutines.RemoveAll(c => c.done);
			inStep = false;
			if (levelPending) LoadLevel();
			if (quitPending) Quit();
		}

		static void LoadLevel()
		{
			levelPending = false;
			Unload();
			loading = true;
			builder();
			EndLoad();
		}

		internal static void EndLoad()
		{
			loading = false;
			Refresh(objects.FindAll(go => go.inScene));
		}

		internal static void Quit()
		{
			if (inStep) { quitPending = true; return; }
			quitPending = false;
			if (Host.hasQuit) return;
			foreach (Object o in FindAll(typeof(MonoBehaviour)))
				if (((MonoBehaviour)o).awoken) Send((MonoBehaviour)o, "OnApplicationQuit");
			Host.hasQuit = true;
		}

		/// <summary>
		/// Unloading marks objects destroyed without sending OnDisable or OnDestroy, which Unity
		/// sends to the objects of a scene it unloads.
		/// </summary>
		static void Unload()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			coroutines.Clear();
		}

		internal static void Reset()
		{
			Unload();
			loading = inStep = quitPending = levelPending = Host.hasQuit = false;
			frame = 0;
			time = 0;
			Time.deltaTime = 0;
			Input.Clear();
		}
	}
}
