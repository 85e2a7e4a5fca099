// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	public class Object
	{
		[NonSerialized] string _name = "";
		[NonSerialized] internal bool destroyed;

		public virtual string name { get => _name; set => _name = value; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
		public override int GetHashCode() => base.GetHashCode();
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static Object Instantiate(Object original) => Engine.Instantiate(original);
		public static void Destroy(Object obj) => Engine.Destroy(obj);
		public static Object FindObjectOfType(Type type) { Object[] all = FindObjectsOfType(type); return all.Length > 0 ? all[0] : null; }
		public static Object[] FindObjectsOfType(Type type) => Engine.FindAll(type).ToArray();
		internal Object CloneRaw() => (Object)MemberwiseClone();
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true, inScene = true, visible;
		[NonSerialized] Transform _transform;

		public GameObject(string name)
		{
			this.name = name;
			_transform = new Transform();
			_transform.go = this;
			components.Add(_transform);
			Engine.objects.Add(this);
		}

		public Transform transform => _transform;
		public GameObject gameObject => this;
		public Animation animation => GetComponent<Animation>();
		public Renderer renderer => GetComponent<Renderer>();
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (_transform.parentRaw == null || _transform.parentRaw.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			Component c = Engine.NewComponent(this, type);
			if (c is TextMesh && GetComponent<MeshRenderer>() == null) Engine.NewComponent(this, typeof(MeshRenderer));
			if (c is ParticleSystem && GetComponent<ParticleSystemRenderer>() == null) Engine.NewComponent(this, typeof(ParticleSystemRenderer));
			Engine.Refresh(this);
			return c;
		}

		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T GetComponentInChildren<T>() where T : Component
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : null;
		}
		public T[] GetComponentsInChildren<T>() where T : Component => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			Collect(this, includeInactive, found);
			return found.ToArray();
		}
		static void Collect<T>(GameObject go, bool all, List<T> found) where T : Component
		{
			if (!all && !go.activeInHierarchy) return;
			foreach (Component c in go.components) if (c is T t) found.Add(t);
			foreach (Transform child in go._transform.children) Collect(child.gameObject, all, found);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject => go;
		public Transform transform => go.transform;
		public Animation animation => go.animation;
		public Renderer renderer => go.renderer;
		public override string name { get => go.name; set => go.name = value; }

		public T GetComponent<T>() where T : Component => go.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() where T : Component => go.GetComponentsInChildren<T>();
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		public bool enabled
		{
			get => _enabled;
			set { if (_enabled == value) return; _enabled = value; Engine.Refresh(go); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, live, started;

		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		public void StopAllCoroutines() => Engine.StopCoroutines(this);
	}

	public class Transform : Component
	{
		Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;
		[NonSerialized] internal Transform parentRaw;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get => lp; set => lp = value; }
		/// <summary>
		/// Only a setter exists here, so localRotation cannot be read back, unlike Unity's
		/// Transform.localRotation, which has a getter as well.
		/// </summary>
		public Quaternion localRotation { set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }

		public Transform parent
		{
			get => parentRaw;
			set
			{
				Vector3 wp = position, ws = lossyScale;
				Quaternion wr = rotation;
				if (parentRaw != null) parentRaw.children.Remove(this);
				parentRaw = value;
				if (value != null) value.children.Add(this);
				position = wp;
				rotation = wr;
				ls = value == null ? ws : new Vector3(Div(ws.x, value.lossyScale.x), Div(ws.y, value.lossyScale.y), Div(ws.z, value.lossyScale.z));
				Engine.Refresh(gameObject);
			}
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;

		public Vector3 position
		{
			get => parentRaw == null ? lp : parentRaw.TransformPoint(lp);
			set => lp = parentRaw == null ? value : parentRaw.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => parentRaw == null ? lr : parentRaw.rotation * lr;
			set => lr = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value;
		}
		public Vector3 lossyScale => parentRaw == null ? ls : Vector3.Scale(parentRaw.lossyScale, ls);
		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }
		/// <summary>
		/// Read-only in this stub; Unity's Transform.right can also be assigned.
		/// </summary>
		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 v = lr * Vector3.Scale(ls, p) + lp;
			return parentRaw == null ? v : parentRaw.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 v = Quaternion.Inverse(lr) * ((parentRaw == null ? p : parentRaw.InverseTransformPoint(p)) - lp);
			return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
		}
	}
}
