// Stand-in for the Unity engine (UnityEngine): camera, particles, text, renderers, meshes, audio and assets (no drawing, no sound).
namespace UnityEngine
{
	// Orthographic, looking along its forward axis; the view is centred on its position.
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 5;
		public float nearClipPlane = 0.3f;

		public static Camera main
		{
			get
			{
				foreach (Component c in World.Components)
				{
					if (c is Camera cam && cam._isEnabled && cam._go.IsLive && cam._go.tag == "MainCamera") return cam;
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		/// <summary>
		/// Unity uses a perspective projection when orthographic is false; this stub ignores that
		/// field and always projects orthographically, so ScreenToWorldPoint and ScreenPointToRay
		/// do too.
		/// </summary>
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 local = new Vector3((v.x * 2 - 1) * orthographicSize * aspect, (v.y * 2 - 1) * orthographicSize, v.z);
			return transform.position + transform.rotation * local;
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3((local.x / (orthographicSize * aspect) + 1) / 2, (local.y / orthographicSize + 1) / 2, local.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(new Vector3(p.x / Screen.width, p.y / Screen.height, p.z)); }

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}

		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.forward); }
	}

	// Plays for `duration` seconds of game time (for ever when looping) from Play() until Stop().
	public class ParticleSystem : Component
	{
		bool _playing;
		float _startTime;

		public Color startColor = Color.white;
		public float duration = 5;
		public bool loop = true;

		public bool isPlaying { get { return _playing && (loop || Time.time - _startTime < duration); } }

		public void Play() { Play(true); }
		public void Play(bool withChildren)
		{
			_playing = true;
			_startTime = Time.time;
		}

		public void Stop() { Stop(true); }
		public void Stop(bool withChildren) { _playing = false; }
		/// <summary>
		/// Unity removes the live particles here; in this stub Clear and Simulate do nothing.
		/// </summary>
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Simulate(float t) { }
		public void Simulate(float t, bool withChildren) { }
		public void Simulate(float t, bool withChildren, bool restart) { }
	}

	public class Renderer : Component
	{
		Material _material;
		bool _instanced;

		public bool enabled = true;

		public Material sharedMaterial
		{
			get { return _material; }
			set
			{
				_material = value;
				_instanced = false;
			}
		}

		// Unity gives each renderer its own copy of the material on first use.
		public Material material
		{
			get
			{
				if (!_instanced && _material != null) _material = new Material(_material);
				_instanced = true;
				return _material;
			}
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Color color = Color.white;

		public Material() { }
		/// <summary>
		/// Unity copies every property and texture of the material; this copy carries only the name
		/// and the colour.
		/// </summary>
		public Material(Material source) { name = source.name; color = source.color; }
	}

	public class TextMesh : Component
	{
		public string text = "";
		public float characterSize = 1;
		public int fontSize;
		public Color color = Color.white;
		public Font font;
	}

	public class Font : Object { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;

		/// <summary>
		/// Unity's mesh getter gives the filter its own copy of the shared mesh on first use; here
		/// it returns the shared mesh itself, so edits reach every filter that shares it.
		/// </summary>
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public Color[] colors = new Color[0];
	}

	public class AudioClip : Object
	{
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length { get { return frequency > 0 ? (float)samples / frequency : 0; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return Create(name, lengthSamples, channels, frequency, stream);
		}

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
		}
	}

	// Counts as playing from Play() until the clip's length of game time has passed (for ever when looping).
	public class AudioSource : Behaviour
	{
		bool _playing;
		float _startTime;

		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public bool loop, mute, playOnAwake;

		/// <summary>
		/// Unity plays a clip faster at a higher pitch; here pitch is ignored, so a clip always
		/// counts as playing for its full length.
		/// </summary>
		public bool isPlaying { get { return _playing && clip != null && (loop || Time.time - _startTime < clip.length); } }

		public void Play()
		{
			_playing = true;
			_startTime = Time.time;
		}

		public void Stop() { _playing = false; }
		public void Pause() { _playing = false; }
	}

	public class TextAsset : Object
	{
		readonly string _text;

		public TextAsset(string text) { _text = text; }

		public string text { get { return _text; } }
	}
}
