// Stand-in for the game engine: built-in components (Renderer, colliders, Rigidbody, Camera, audio, particles, GUITexture) and assets (Material, textures, clips). Plain, written from the game scripts' calls.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Material : Object {
		public Color color = Color.white;
		public Vector2 mainTextureOffset = Vector2.zero;
		public Vector2 mainTextureScale = Vector2.one;

		public Material() { }
		public Material(Material source) {
			name = source.name;
			color = source.color;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
		}
	}

	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture {
		Color[] pixels;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[Math.Max(0, width * height)];
		}

		/// <summary>
		/// Coordinates outside the texture are dropped here, and GetPixel gives Color.clear for
		/// them, whereas Unity clamps or repeats them according to the texture's wrap mode.
		/// </summary>
		public void SetPixel(int x, int y, Color color) {
			if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
		}
		public Color GetPixel(int x, int y) {
			return x >= 0 && y >= 0 && x < width && y < height ? pixels[y * width + x] : Color.clear;
		}
		/// <summary>
		/// This does nothing here: pixels written by SetPixel are read back by GetPixel at once,
		/// whereas Unity's Apply uploads the changed pixels to the graphics card.
		/// </summary>
		public void Apply() { }
	}

	public class AudioClip : Object { }

	public class TextAsset : Object {
		public string text { get; internal set; } = "";
	}

	public class GUISkin : Object { }

	public class Renderer : Component {
		Material mat;

		public bool enabled { get; set; } = true;
		// Made on first use when none was set, so a bare placeholder still has one.
		public Material material {
			// This returns the very material that was set, so renderers given one material share
			// it; Unity's renderer.material instead gives each renderer its own copy of the shared
			// material.
			get { if (mat == null) mat = new Material(); return mat; }
			set { mat = value; }
		}

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map) {
			Renderer r = (Renderer)src;
			enabled = r.enabled;
			mat = r.mat == null ? null : new Material(r.mat);
		}
	}

	public abstract class Collider : Component {
		public bool enabled { get; set; } = true;
		public abstract Bounds bounds { get; }
		public abstract bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance);

		internal Vector3 WorldCenter(Vector3 center) { return transform.TransformPoint(center); }
		internal Vector3 AbsScale() {
			Vector3 s = transform.lossyScale;
			return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z));
		}

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map) {
			enabled = ((Collider)src).enabled;
		}

		// World volumes touch or overlap: boxes are oriented by their transform (separating axes).
		internal static bool Overlap(Collider a, Collider b) {
			if (a is SphereCollider sa && b is SphereCollider sb) {
				float r = sa.WorldRadius() + sb.WorldRadius();
				return (sa.bounds.center - sb.bounds.center).sqrMagnitude <= r * r;
			}
			if (a is SphereCollider s1) return ((BoxCollider)b).Distance(s1.bounds.center) <= s1.WorldRadius();
			if (b is SphereCollider s2) return ((BoxCollider)a).Distance(s2.bounds.center) <= s2.WorldRadius();
			return BoxCollider.Overlap((BoxCollider)a, (BoxCollider)b);
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		// The world box: centre, unit axes and half sizes.
		Vector3 Centre() { return WorldCenter(center); }
		Vector3[] Axes() { Quaternion q = transform.rotation; return new[] { q * Vector3.right, q * Vector3.up, q * Vector3.forward }; }
		Vector3 Half() { return Vector3.Scale(size, AbsScale()) * 0.5f; }

		// The world axis-aligned box around the oriented one.
		public override Bounds bounds {
			get {
				Vector3[] a = Axes();
				Vector3 h = Half();
				Vector3 e = Vector3.zero;
				for (int i = 0; i < 3; i++) e += new Vector3(Math.Abs(a[i].x), Math.Abs(a[i].y), Math.Abs(a[i].z)) * h[i];
				return new Bounds(Centre(), e * 2);
			}
		}

		internal static bool Overlap(BoxCollider p, BoxCollider q) {
			Vector3[] a = p.Axes(), b = q.Axes();
			Vector3 ha = p.Half(), hb = q.Half(), d = q.Centre() - p.Centre();
			List<Vector3> axes = new List<Vector3>(a);
			axes.AddRange(b);
			foreach (Vector3 x in a) foreach (Vector3 y in b) {
				Vector3 c = Vector3.Cross(x, y);
				if (c.sqrMagnitude > 1e-6f) axes.Add(c.normalized);
			}
			foreach (Vector3 l in axes) {
				float ra = 0, rb = 0;
				for (int i = 0; i < 3; i++) {
					ra += ha[i] * Math.Abs(Vector3.Dot(a[i], l));
					rb += hb[i] * Math.Abs(Vector3.Dot(b[i], l));
				}
				if (Math.Abs(Vector3.Dot(d, l)) > ra + rb) return false;
			}
			return true;
		}

		// Distance from a point to the box (0 inside).
		internal float Distance(Vector3 point) {
			Vector3[] a = Axes();
			Vector3 h = Half(), d = point - Centre(), outside = Vector3.zero;
			for (int i = 0; i < 3; i++) {
				float t = Vector3.Dot(d, a[i]);
				outside[i] = Math.Max(0f, Math.Abs(t) - h[i]);
			}
			return outside.magnitude;
		}

		// Slab test in the box's own axes; works whatever the object's active state.
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			Vector3[] a = Axes();
			Vector3 h = Half(), o = ray.origin - Centre();
			float tmin = 0f, tmax = maxDistance;
			for (int i = 0; i < 3; i++) {
				float oi = Vector3.Dot(o, a[i]), di = Vector3.Dot(ray.direction, a[i]);
				if (Math.Abs(di) < 1e-8f) {
					if (oi < -h[i] || oi > h[i]) return false;
					continue;
				}
				float t1 = (-h[i] - oi) / di, t2 = (h[i] - oi) / di;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Math.Max(tmin, t1);
				tmax = Math.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			hitInfo.point = ray.GetPoint(tmin);
			hitInfo.distance = tmin;
			hitInfo.collider = this;
			return true;
		}

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map) {
			base.CopyFrom(src, map);
			center = ((BoxCollider)src).center;
			size = ((BoxCollider)src).size;
		}
	}

	public class SphereCollider : Collider {
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;

		internal float WorldRadius() {
			Vector3 s = AbsScale();
			return radius * Math.Max(s.x, Math.Max(s.y, s.z));
		}

		public override Bounds bounds { get { return new Bounds(WorldCenter(center), Vector3.one * (2 * WorldRadius())); } }

		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			Vector3 m = ray.origin - bounds.center;
			float r = WorldRadius(), b = Vector3.Dot(m, ray.direction), c = m.sqrMagnitude - r * r;
			float disc = b * b - c;
			if (disc < 0) return false;
			float t = Math.Max(0f, -b - (float)Math.Sqrt(disc));
			if (c > 0 && b > 0 || t > maxDistance) return false;
			hitInfo.point = ray.GetPoint(t);
			hitInfo.distance = t;
			hitInfo.collider = this;
			return true;
		}

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map) {
			base.CopyFrom(src, map);
			center = ((SphereCollider)src).center;
			radius = ((SphereCollider)src).radius;
		}
	}

	// Marks what moves and must meet: a trigger contact needs one on either side (no physics here).
	public class Rigidbody : Component { }

	public class Camera : Behaviour {
		public float fieldOfView { get; set; } = 60f;

		// The first live, enabled camera on an active object tagged "MainCamera".
		public static Camera main {
			get {
				foreach (Component c in Scene.components) {
					if (c is Camera cam && Scene.Live(cam) && cam.enabled && cam.go.tag == "MainCamera") return cam;
				}
				return null;
			}
		}

		// Screen point with the origin at the bottom left, in pixels of Screen.width x Screen.height.
		public Ray ScreenPointToRay(Vector3 position) {
			float w = Screen.width, h = Screen.height;
			float tanHalf = (float)Math.Tan(fieldOfView * Math.PI / 360.0);
			float nx = position.x / w * 2f - 1f, ny = position.y / h * 2f - 1f;
			Vector3 local = new Vector3(nx * tanHalf * w / h, ny * tanHalf, 1f);
			return new Ray(transform.position, transform.rotation * local);
		}

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map) {
			base.CopyFrom(src, map);
			fieldOfView = ((Camera)src).fieldOfView;
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		/// <summary>
		/// This stays true after Play until Stop is called, since no clip ever finishes here; in
		/// Unity it turns false once the clip ends.
		/// </summary>
		public bool isPlaying { get; private set; }
		// Every clip played with PlayOneShot, in order, for the host to inspect.
		public List<AudioClip> oneShots = new List<AudioClip>();

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) { oneShots.Add(clip); }

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map) {
			base.CopyFrom(src, map);
			clip = ((AudioSource)src).clip;
			volume = ((AudioSource)src).volume;
		}
	}

	public class ParticleSystem : Component {
		public float emissionRate { get; set; }
		/// <summary>
		/// This emits nothing, unlike Unity, which spawns count particles at once.
		/// </summary>
		public void Emit(int count) { }

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map) {
			emissionRate = ((ParticleSystem)src).emissionRate;
		}
	}

	public class ParticleEmitter : Component {
		public bool emit { get; set; } = true;

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map) {
			emit = ((ParticleEmitter)src).emit;
		}
	}

	public class GUITexture : Behaviour {
		public Rect pixelInset { get; set; }

		internal override void CopyFrom(Component src, Dictionary<Object, Object> map) {
			base.CopyFrom(src, map);
			pixelInset = ((GUITexture)src).pixelInset;
		}
	}
}
