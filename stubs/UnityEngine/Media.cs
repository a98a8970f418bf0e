// Plain stand-in for the Unity engine (not Unity's code): look and sound. Nothing is drawn or
// played; materials, textures, animator states and audio sources only keep their state.
using System.Collections.Generic;

namespace UnityEngine {

	public class Texture : Object {
		public int width, height;
	}

	public enum TextureFormat { Alpha8 = 1, ARGB32 = 5, RGB24 = 3, RGBA32 = 4 }

	public class Texture2D : Texture {
		public byte[] bytes;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			name = "";
		}

		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) {}

		public bool LoadImage(byte[] data) {
			bytes = data;
			return true;
		}
	}

	public class Sprite : Object {
		public Texture2D texture;
		public Rect rect;
		public Vector2 pivot;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture != null ? texture.name : "" };
		}
	}

	public class Material : Object {
		public Color color = Color.white;
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material() { name = ""; }

		public Material(Material source) {
			name = source.name;
			color = source.color;
			textures = new Dictionary<string, Texture>(source.textures);
			offsets = new Dictionary<string, Vector2>(source.offsets);
		}

		public Texture mainTexture {
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset {
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		public Texture GetTexture(string propertyName) {
			Texture t;
			return textures.TryGetValue(propertyName, out t) ? t : null;
		}

		public void SetTexture(string propertyName, Texture texture) {
			textures[propertyName] = texture;
		}

		public Vector2 GetTextureOffset(string propertyName) {
			Vector2 v;
			return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero;
		}

		public void SetTextureOffset(string propertyName, Vector2 offset) {
			offsets[propertyName] = offset;
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material[] materials = { new Material() };

		public Material material {
			get { return materials[0]; }
			set { materials[0] = value; }
		}
	}

	public class Camera : Behaviour {
		public float fieldOfView = 60f;
	}

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public bool isPlaying;
		// The last clip PlayOneShot was given, and the volume it played at.
		public AudioClip lastOneShot;
		public float lastOneShotVolume;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }

		public void PlayOneShot(AudioClip clip) {
			lastOneShot = clip;
			lastOneShotVolume = volume;
		}
	}

	public struct AnimatorStateInfo {
		internal string state;
		public float normalizedTime;
		public bool IsName(string name) { return state == name; }
	}

	// The controller assets aren't in the repo: SetBool(n, true), SetTrigger(n) or Play(n) enter
	// state n, Rebind leaves every state, and each state lasts stateLength seconds at speed 1.
	public class Animator : Behaviour {
		public float speed = 1f;
		public float stateLength = 0.5f;
		string state = "";
		float time;
		Dictionary<string, bool> bools = new Dictionary<string, bool>();

		internal void Advance(float dt) {
			if (enabled) time += dt * speed;
		}

		void Enter(string name, float normalizedTime) {
			state = name;
			time = normalizedTime * stateLength;
		}

		public void SetBool(string name, bool value) {
			bools[name] = value;
			if (value && state != name) Enter(name, 0f);
		}

		public bool GetBool(string name) {
			bool b;
			return bools.TryGetValue(name, out b) && b;
		}

		public void SetTrigger(string name) {
			Enter(name, 0f);
		}

		public void Play(string name, int layer, float normalizedTime) {
			Enter(name, normalizedTime);
		}

		public void Rebind() {
			Enter("", 0f);
			bools.Clear();
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) {
			return new AnimatorStateInfo { state = state, normalizedTime = time / stateLength };
		}
	}

	public class AnimationClip : Object {}

	public class Animation : Behaviour {
		public AnimationClip clip;
		public bool isPlaying;

		public bool Play() {
			isPlaying = clip != null;
			return isPlaying;
		}
	}
}
