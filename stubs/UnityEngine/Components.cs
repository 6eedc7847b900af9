// Stand-in for the Unity engine (UnityEngine): renderers, materials, text, audio, lights, cameras.
// Nothing is drawn or heard; each keeps the state the scripts set and read.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		public Color color = Color.white;
		public Vector2 mainTextureOffset;
		public Material() { }
		public Material(Material source) { color = source.color; mainTextureOffset = source.mainTextureOffset; }
		/// <summary>
		/// Any property name sets color here, unlike Unity, where SetColor changes only the named
		/// shader property.
		/// </summary>
		public void SetColor(string propertyName, Color value) => color = value;
		public void SetTextureOffset(string propertyName, Vector2 offset) => mainTextureOffset = offset;
	}

	public class Renderer : Component
	{
		Material own;
		public Material material { get => own ?? (own = new Material()); set => own = value; }
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[2];
		public void SetPosition(int index, Vector3 position) => positions[index] = position;
	}

	public class TextMesh : Component
	{
		public string text = "";
	}

	public class AudioClip : Object
	{
		public float length;
		public AudioClip(string name, float length) { this.name = name; this.length = length; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool playOnAwake = true;
		float playedAt = float.NegativeInfinity;

		void Awake() { if (playOnAwake) Play(); }
		public void Play() => playedAt = Time.time;
		/// <summary>
		/// Playing ends purely by time, clip.length seconds after the last Play, with no Stop or
		/// looping, whereas Unity's flag also follows Stop, pause and loop.
		/// </summary>
		public bool isPlaying => clip != null && Time.time - playedAt < clip.length;
	}

	public enum LightShadows { None, Hard }

	public class Light : Behaviour
	{
		public LightShadows shadows;
	}

	public class Animation : Behaviour
	{
		public bool isPlaying;
		public void Play() => isPlaying = true;
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying;
		public void Play() => isPlaying = true;
	}

	/// <summary>A perspective camera looking along its forward axis over Screen.width x Screen.height pixels.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera");

		float Tan => (float)Math.Tan(fieldOfView * Math.PI / 360.0);
		float Aspect => (float)Screen.width / Screen.height;

		public Vector3 ViewportToWorldPoint(Vector3 v) => transform.position + transform.rotation * new Vector3((2 * v.x - 1) * Tan * Aspect * v.z, (2 * v.y - 1) * Tan * v.z, v.z);
		public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z));
		public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position, ScreenToWorldPoint(new Vector3(p.x, p.y, 1)) - transform.position);

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((l.x / (l.z * Tan * Aspect) + 1) / 2, (l.y / (l.z * Tan) + 1) / 2, l.z);
		}
	}
}
