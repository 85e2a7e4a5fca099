// Stand-in for the Unity engine: rendering, animation, audio, particle, camera and physics components and assets.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Material() { }
		public Material(Material source) { name = source.name; color = source.color; mainTexture = source.mainTexture; }
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		int w, h;
		Color[] pixels;
		public Texture2D(int width, int height) { w = width; h = height; pixels = new Color[width * height]; }
		public int width => w;
		public int height => h;
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color; }
		public Color GetPixel(int x, int y) => pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
		/// <summary>
		/// Apply does nothing in this stub, whereas Unity uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
	}

	public class Font : Object
	{
		public Material material { get; } = new Material();
	}

	public class Mesh : Object
	{
		public Vector3[] vertices { get; set; } = new Vector3[0];
		public Vector3[] normals { get; set; } = new Vector3[0];
		public Vector2[] uv { get; set; } = new Vector2[0];
		public int[] triangles { get; set; } = new int[0];
		public Color[] colors { get; set; } = new Color[0];
		/// <summary>
		/// Empty in this stub; Unity recomputes the mesh bounds from its vertices.
		/// </summary>
		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh { get; set; }
	}

	public class Renderer : Component
	{
		Material shared;
		[NonSerialized] bool own;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;
		public Material sharedMaterial
		{
			// With no material set, this stub creates one instead of returning null as Unity does.
			get { if (shared == null) { shared = new Material(); own = true; } return shared; }
		}
		public Material material
		{
			get
			{
				if (!own) { shared = shared == null ? new Material() : new Material(shared); own = true; }
				return shared;
			}
			set { shared = value; own = true; }
		}
	}

	public class MeshRenderer : Renderer { }
	public class ParticleSystemRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public Font font { get; set; }
		public float characterSize { get; set; } = 1;
	}

	public class Light : Behaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// Play and Stop do nothing in this stub, unlike Unity's, which start and stop playback.
		/// </summary>
		public void Play() { }
		public void Stop() { }
	}

	public class ParticleSystem : Component
	{
		public float duration = 1;
		[NonSerialized] double end = double.MinValue;
		public bool isPlaying => Engine.time < end;
		public void Play() => end = Engine.time + duration - 1e-5;
		public bool IsAlive() => isPlaying;
	}

	public class AnimationClip : Object
	{
		public float length = 1;
	}

	public class TrackedReference
	{
		public static implicit operator bool(TrackedReference r) => r != null;
	}

	public sealed class AnimationState : TrackedReference
	{
		internal AnimationClip clip;
		internal string stateName;
		internal bool playing;
		public float time, speed = 1, weight = 1;
		public int layer;
		public float length => clip.length;
		public float normalizedTime { set => time = value * length; }
		public float normalizedSpeed { set => speed = value * length; }
		public void AddMixingTransform(Transform mix) { }
	}

	public class Animation : Behaviour
	{
		List<AnimationState> states = new List<AnimationState>();

		public AnimationState this[string name] => states.Find(s => s.stateName == name);
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.playing; }

		public void AddClip(AnimationClip clip, string newName)
		{
			AnimationState s = this[newName];
			if (s == null) states.Add(s = new AnimationState { stateName = newName });
			s.clip = clip;
		}

		public bool Play(string name)
		{
			AnimationState s = this[name];
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s && o.layer == s.layer) Halt(o);
			s.playing = true;
			return true;
		}

		public void Stop() { foreach (AnimationState s in states) Halt(s); }
		public void Sample() { }
		static void Halt(AnimationState s) { s.playing = false; s.time = 0; }

		internal void Advance(float dt)
		{
			foreach (AnimationState s in states)
			{
				if (!s.playing) continue;
				s.time += dt * s.speed;
				if (s.time >= s.length - 1e-5f || s.time < 0) Halt(s);
			}
		}
	}

	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5;
		public float aspect => Screen.width / (float)Screen.height;

		/// <summary>
		/// orthographic is never read: points map as for an orthographic camera even when it is
		/// false, where Unity would use a perspective projection.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Transform t = transform;
			float h = orthographicSize * 2;
			return t.position + t.right * ((p.x / Screen.width - 0.5f) * h * aspect) + t.up * ((p.y / Screen.height - 0.5f) * h) + t.forward * p.z;
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Transform t = transform;
			Vector3 d = p - t.position;
			float h = orthographicSize * 2;
			return new Vector3((Vector3.Dot(d, t.right) / (h * aspect) + 0.5f) * Screen.width, (Vector3.Dot(d, t.up) / h + 0.5f) * Screen.height, Vector3.Dot(d, t.forward));
		}

		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), transform.forward);
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public class Collider : Component
	{
		public bool enabled { get; } = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity);

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			bool hit = false;
			// Only BoxColliders are tested, as boxes aligned to the world axes with rotation
			// ignored, whereas Unity tests every collider type in its own orientation.
			foreach (Object o in Engine.FindAll(typeof(BoxCollider)))
			{
				BoxCollider box = (BoxCollider)o;
				if (!box.enabled) continue;
				Vector3 s = box.transform.lossyScale, c = box.transform.position + Vector3.Scale(s, box.center);
				Vector3 half = Vector3.Scale(s, box.size) * 0.5f;
				float near = 0, far = distance;
				if (!Slab(ray.origin.x, ray.direction.x, c.x, Math.Abs(half.x), ref near, ref far)
					|| !Slab(ray.origin.y, ray.direction.y, c.y, Math.Abs(half.y), ref near, ref far)
					|| !Slab(ray.origin.z, ray.direction.z, c.z, Math.Abs(half.z), ref near, ref far)) continue;
				if (hit && near >= hitInfo.distance) continue;
				hit = true;
				hitInfo = new RaycastHit { collider = box, distance = near };
			}
			return hit;
		}

		static bool Slab(float o, float d, float c, float h, ref float near, ref float far)
		{
			if (Math.Abs(d) < 1e-9f) return o >= c - h && o <= c + h;
			float t1 = (c - h - o) / d, t2 = (c + h - o) / d;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}
	}
}
