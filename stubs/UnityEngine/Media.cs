// Plain stand-in for the Unity engine (not Unity's code): look and sound. Nothing is drawn or
// played; materials, textures, animator states and audio sources only keep their state.
using System.Collections.Generic;

namespace UnityEngine {

	public class Texture : Object {}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) {
			name = "";
		}

		public bool LoadImage(byte[] data) {
			return true;
		}
	}

	public class Sprite : Object {
		public Rect rect;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			return new Sprite { rect = rect, name = texture != null ? texture.name : "" };
		}
	}

	public class Material : Object {
		public Color color = Color.white;
		Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

		public Material() { name = ""; }

		// What the material shows: the avatar help's test reads it for the gauge textures.
		public Texture mainTexture {
			get { return GetTexture("_MainTex"); }
		}

		public Vector2 mainTextureOffset {
			get { return GetTextureOffset("_MainTex"); }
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
		public Material[] materials = { new Material() };

		public Material material {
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
		// The last clip PlayOneShot was given, and the volume it played at: the tests read them.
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

		internal void Advance(float dt) {
			if (enabled) time += dt * speed;
		}

		void Enter(string name, float normalizedTime) {
			state = name;
			time = normalizedTime * stateLength;
		}

		public void SetBool(string name, bool value) {
			if (value && state != name) Enter(name, 0f);
		}

		public void SetTrigger(string name) {
			Enter(name, 0f);
		}

		public void Play(string name, int layer, float normalizedTime) {
			Enter(name, normalizedTime);
		}

		public void Rebind() {
			Enter("", 0f);
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) {
			return new AnimatorStateInfo { state = state, normalizedTime = time / stateLength };
		}
	}

	public class AnimationClip : Object {}

	public class Animation : Behaviour {
		public AnimationClip clip;
		// The camera's test reads it.
		public bool isPlaying;

		public bool Play() {
			isPlaying = clip != null;
			return isPlaying;
		}
	}
}
