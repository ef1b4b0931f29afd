// Stand-in for the Unity engine's rendering, particles and audio, kept as data: Material,
// Renderer, MeshFilter, Mesh, colliders, TextMesh, Sprite, Texture2D (PNG through the Stb
// packages), Camera, ParticleSystem, AudioClip and AudioSource (which keeps what it played).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine
{
	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		public Material() { }
		public Material(Material source)
		{
			name = source.name + " (Instance)";
			colors = new Dictionary<string, Color>(source.colors);
			floats = new Dictionary<string, float>(source.floats);
		}
		public Color GetColor(string property) => colors.TryGetValue(property, out Color c) ? c : Color.clear;
		public void SetColor(string property, Color c) => colors[property] = c;
		public void SetFloat(string property, float f) => floats[property] = f;
		public bool HasProperty(string property) => colors.ContainsKey(property) || floats.ContainsKey(property);
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
		public bool enabled = true;
		[NonSerialized] Material own;
		/// <summary>The renderer's own copy of sharedMaterial, made on first use.</summary>
		public Material material
		{
			get
			{
				if (own == null && sharedMaterial != null) own = sharedMaterial = new Material(sharedMaterial);
				return own;
			}
			set { sharedMaterial = value; own = null; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		[NonSerialized] bool owned;
		public Mesh mesh
		{
			get
			{
				if (!owned && sharedMesh != null) { sharedMesh = sharedMesh.Copy(); owned = true; }
				return sharedMesh;
			}
			set { sharedMesh = value; owned = true; }
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh;
		public Matrix4x4 transform;
	}

	public class Mesh : Object
	{
		Vector3[] verts = new Vector3[0];
		public Bounds bounds;
		public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
		internal Mesh Copy() => new Mesh { name = name, verts = verts, bounds = bounds };

		public void RecalculateBounds()
		{
			if (verts.Length == 0) { bounds = new Bounds(); return; }
			Vector3 min = verts[0], max = verts[0];
			foreach (Vector3 v in verts) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}

		public void CombineMeshes(CombineInstance[] combine)
		{
			verts = combine.Where(c => c.mesh != null).SelectMany(c => c.mesh.verts.Select(c.transform.MultiplyPoint)).ToArray();
			RecalculateBounds();
		}
	}

	public class Collider : Component { }
	public class BoxCollider : Collider { public Vector3 center; }
	public class CapsuleCollider : Collider { public Vector3 center; }
	public class SphereCollider : Collider { public Vector3 center; }

	public class TextMesh : Component { public string text; }

	public class Sprite : Object { }

	public class Texture2D : Object
	{
		Color[] pixels;
		public int width { get; private set; }
		public int height { get; private set; }

		public Texture2D(int width, int height) => Resize(width, height);

		public bool Resize(int width, int height)
		{
			this.width = width;
			this.height = height;
			// New and resized textures are filled with black. Unity leaves a resized texture's
			// contents undefined, so callers must set every pixel afterwards, as
			// TextureScale.Bilinear does.
			pixels = Enumerable.Repeat(Color.black, width * height).ToArray();
			return true;
		}

		public Color[] GetPixels() => (Color[])pixels.Clone();
		public void SetPixels(Color[] colors) => pixels = (Color[])colors.Clone();
		/// <summary>
		/// Does nothing here, since pixels live only in the array; in Unity, Apply uploads changed
		/// pixels to the GPU.
		/// </summary>
		public void Apply() { }

		public bool LoadImage(byte[] data)
		{
			ImageResult img = ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
			Resize(img.Width, img.Height);
			// Pixels stay in the decoder's order, top row first, and EncodeToPNG writes them back
			// in that order. Unity's GetPixels and SetPixels start at the bottom-left, so
			// row-based code sees images upside down here.
			for (int i = 0; i < pixels.Length; i++)
				pixels[i] = new Color(img.Data[i * 4] / 255f, img.Data[i * 4 + 1] / 255f, img.Data[i * 4 + 2] / 255f, img.Data[i * 4 + 3] / 255f);
			return true;
		}

		public byte[] EncodeToPNG()
		{
			var bytes = new byte[pixels.Length * 4];
			for (int i = 0; i < pixels.Length; i++)
			{
				Color c = pixels[i];
				bytes[i * 4] = (byte)Math.Round(Mathf.Clamp01(c.r) * 255);
				bytes[i * 4 + 1] = (byte)Math.Round(Mathf.Clamp01(c.g) * 255);
				bytes[i * 4 + 2] = (byte)Math.Round(Mathf.Clamp01(c.b) * 255);
				bytes[i * 4 + 3] = (byte)Math.Round(Mathf.Clamp01(c.a) * 255);
			}
			using var stream = new MemoryStream();
			new ImageWriter().WritePng(bytes, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
			return stream.ToArray();
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		/// <summary>
		/// The first live, enabled Camera is taken. Unity's Camera.main is the first enabled camera
		/// tagged MainCamera, so an untagged camera counts here but not there.
		/// </summary>
		public static Camera main => EngineLoop.components.OfType<Camera>().FirstOrDefault(c => c.gameObject.live && c.enabled);

		/// <summary>A pinhole camera at the transform, looking along its forward axis; z is the distance.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float half = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2) * p.z;
			var local = new Vector3((p.x - Screen.width / 2f) / (Screen.height / 2f) * half, (p.y - Screen.height / 2f) / (Screen.height / 2f) * half, p.z);
			return transform.position + transform.rotation * local;
		}
	}

	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public float rotation;
			public float lifetime;
		}

		/// <summary>Seconds the system plays before it stops, unless it loops.</summary>
		public float duration = 1f;
		public bool loop;
		public Color startColor = Color.white;
		public float startRotation;
		public int maxParticles = 100;
		[NonSerialized] float time;
		[NonSerialized] int state; // 0 stopped, 1 playing, 2 paused

		public bool isPlaying => state == 1;
		public bool isPaused => state == 2;

		IEnumerable<ParticleSystem> Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };

		public void Play(bool withChildren = true)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				if (p.state == 0) p.time = 0;
				p.state = 1;
			}
		}

		public void Pause(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) if (p.state == 1) p.state = 2; }
		public void Stop(bool withChildren = true) { foreach (ParticleSystem p in Systems(withChildren)) p.state = 0; }

		public void Simulate(float t, bool withChildren = true, bool restart = true)
		{
			foreach (ParticleSystem p in Systems(withChildren))
			{
				p.time = (restart ? 0 : p.time) + t;
				p.state = 2;
			}
		}

		internal void Advance(float dt)
		{
			if (state != 1) return;
			time += dt;
			if (!loop && time >= duration) state = 0;
		}

		/// <summary>No particles are simulated: the count is 0.</summary>
		public int GetParticles(Particle[] particles) => 0;
		/// <summary>
		/// The particles passed in are ignored. Unity's SetParticles replaces the system's
		/// particles with them.
		/// </summary>
		public void SetParticles(Particle[] particles, int size) { }
	}

	public class ParticleSystemRenderer : Renderer { public Mesh mesh; }

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool mute;
		/// <summary>What this source played, for the host to show.</summary>
		[NonSerialized] public List<string> played = new List<string>();

		/// <summary>
		/// Stays true after Play until Stop is called. In Unity it turns false when a non-looping
		/// clip finishes.
		/// </summary>
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; Record(clip); }
		public void Stop() => isPlaying = false;
		public void PlayOneShot(AudioClip c) => Record(c);

		void Record(AudioClip c) =>
			played.Add(c?.name + (pitch != 1f ? $" pitch {pitch:0.00}" : "") + (mute ? " (muted)" : ""));
	}

	public class Canvas : Behaviour { }

	public class CanvasGroup : Component { public float alpha = 1f; }
}
