// Stand-in for Unity's rendering, text, audio, animation, particle and camera components and assets:
// plain holders of the state the scripts set and read. Nothing is drawn or heard; an audio source
// plays for its clip's length, animation states advance by their speed, a camera's Render sends
// its callbacks and it turns screen points into rays.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField] Material[] shared = new Material[0];
		bool instanced;

		public Material sharedMaterial
		{
			get { return shared.Length > 0 ? shared[0] : null; }
			set { shared = new[] { value }; instanced = false; }
		}

		// Reading the material gives this renderer its own copies, as Unity does.
		public Material material
		{
			get { return materials[0]; }
			set { shared = new[] { value }; instanced = false; }
		}

		public Material[] materials
		{
			get
			{
				if (shared.Length == 0) shared = new[] { new Material() };
				if (!instanced) shared = shared.Select(m => m == null ? null : new Material(m)).ToArray();
				instanced = true;
				return shared.ToArray();
			}
		}
	}

	public class MeshRenderer : Renderer { }
	public class SkinnedMeshRenderer : Renderer { }

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material() { name = "Default-Diffuse"; }

		public Material(Material source)
		{
			name = source.name + " (Instance)";
			color = source.color;
			mainTexture = source.mainTexture;
			mainTextureOffset = source.mainTextureOffset;
			foreach (KeyValuePair<string, Color> c in source.colors) colors[c.Key] = c.Value;
		}

		public void SetColor(string propertyName, Color value)
		{
			if (propertyName == "_Color") color = value;
			else colors[propertyName] = value;
		}

		public Color GetColor(string propertyName) { return propertyName == "_Color" ? color : colors[propertyName]; }
	}

	public sealed class PhysicMaterial : Object { }

	public class Texture : Object
	{
		public int width, height;
	}

	public sealed class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public sealed class MovieTexture : Texture
	{
		public bool loop, isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public sealed class TextMesh : Component
	{
		public string text = string.Empty;
		public Font font;
	}

	public sealed class Font : Object
	{
		public Material material;
	}

	public sealed class TextAsset : Object
	{
		public readonly string text;

		public TextAsset(string name, string text)
		{
			this.name = name;
			this.text = text;
		}
	}

	public sealed class AudioClip : Object
	{
		public readonly float length;

		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, playOnAwake = true;
		public float pitch = 1f;
		bool playing;
		float startTime;
		internal readonly List<AudioClip> oneShots = new List<AudioClip>();

		// Playing lasts for the clip's length unless it loops.
		public bool isPlaying
		{
			// Pitch is ignored here; in Unity a pitch of 2 ends a clip in half its length.
			get { return playing && clip != null && (loop || Time.time - startTime < clip.length); }
		}

		public void Play()
		{
			playing = true;
			startTime = Time.time;
		}

		public void Stop() { playing = false; }
		public void PlayOneShot(AudioClip oneShot) { oneShots.Add(oneShot); }
	}

	public sealed class AnimationClip : Object
	{
		public float length = 1f;
		public WrapMode wrapMode;
	}

	public sealed class AnimationState
	{
		public string name;
		public float time, speed = 1f;
		public int layer;
		public WrapMode wrapMode;
		public bool enabled;
		internal AnimationClip clip;

		public float length { get { return clip.length; } }
		public float normalizedTime { get { return time / length; } set { time = value * length; } }
	}

	public sealed class Animation : Behaviour
	{
		public AnimationClip clip;
		[SerializeField] List<AnimationClip> clips = new List<AnimationClip>();
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public void AddClip(AnimationClip newClip, string newName)
		{
			newClip.name = newName;
			if (!clips.Contains(newClip)) clips.Add(newClip);
		}

		public AnimationState this[string stateName]
		{
			get
			{
				AnimationState state;
				if (states.TryGetValue(stateName, out state)) return state;
				AnimationClip found = clips.Concat(new[] { clip }).FirstOrDefault(c => c != null && c.name == stateName);
				if (found == null) return null;
				return states[stateName] = new AnimationState { name = stateName, clip = found, wrapMode = found.wrapMode };
			}
		}

		public bool isPlaying { get { return states.Values.Any(s => s.enabled); } }
		public bool IsPlaying(string stateName) { return states.ContainsKey(stateName) && states[stateName].enabled; }

		public bool Play() { return clip != null && Play(clip.name); }

		// Playing a state stops the others of its layer; a state that already plays goes on.
		public bool Play(string stateName)
		{
			AnimationState state = this[stateName];
			if (state == null) return false;
			foreach (AnimationState other in states.Values.Where(s => s != state && s.layer == state.layer)) other.enabled = false;
			if (!state.enabled) state.time = 0f;
			state.enabled = true;
			return true;
		}

		public void Stop()
		{
			foreach (AnimationState s in states.Values)
			{
				s.enabled = false;
				s.time = 0f;
			}
		}

		internal override void EngineFrame()
		{
			if (!enabled) return;
			foreach (AnimationState s in states.Values.Where(s => s.enabled))
			{
				s.time += s.speed * Time.deltaTime;
				// PingPong also stops at the end here, while Unity plays it back and forth.
				if (s.time >= s.length && s.wrapMode != WrapMode.Loop && s.wrapMode != WrapMode.ClampForever)
				{
					s.time = s.length;
					s.enabled = false;
				}
			}
		}
	}

	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	// With autodestruct on, the object goes once its emitter has stopped emitting.
	public sealed class ParticleAnimator : Component
	{
		public bool autodestruct;

		internal override void EngineFrame()
		{
			ParticleEmitter emitter = GetComponent<ParticleEmitter>();
			// Destroys at once when emitting stops or no emitter exists; Unity waits until no
			// particles are left.
			if (autodestruct && (emitter == null || !emitter.emit)) Destroy(gameObject);
		}
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		bool rendering;

		public static Camera main
		{
			get { return World.Active<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
		}

		public static Camera mainCamera { get { return main; } }

		// Rendering draws nothing here; the scripts on the camera get its callbacks.
		public void Render()
		{
			if (rendering) return;
			rendering = true;
			foreach (string message in new[] { "OnPreCull", "OnPreRender", "OnPostRender" }) Messages.Send(gameObject, message, null);
			rendering = false;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float tan = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			float aspect = (float)Screen.width / Screen.height;
			Vector3 local = new Vector3((position.x / Screen.width * 2f - 1f) * tan * aspect, (position.y / Screen.height * 2f - 1f) * tan, 1f);
			// The ray starts at the camera's position, while Unity's starts on the near clip
			// plane.
			return new Ray(transform.position, transform.TransformDirection(local));
		}
	}
}
