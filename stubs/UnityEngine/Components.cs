// Stand-in for Unity 4's built-in components and assets: Camera, Renderer, Material, textures, TextAsset, audio,
// Animation and colliders. Nothing is drawn or heard; the state the scripts read is kept.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine {
	// Orthographic: the screen centre is the camera's x,y; orthographicSize is half the screen height in world units.
	public class Camera : Behaviour {
		float? size;
		public float orthographicSize { get { return size ?? Screen.height / 2f; } set { size = value; } }
		public Color backgroundColor;
		public int cullingMask = -1;

		// The first enabled camera on an active scene GameObject tagged "MainCamera".
		public static Camera main {
			get {
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
					foreach (Component c in go.comps) if (c is Camera cam && cam.en) return cam;
				return null;
			}
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float k = 2f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * k, c.y + (p.y - Screen.height / 2f) * k, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p) {
			float k = 2f * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / k + Screen.width / 2f, (p.y - c.y) / k + Screen.height / 2f, p.z - c.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 p) { return ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z)); }
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0f)), new Vector3(0f, 0f, 1f)); }
	}

	public class Renderer : Component {
		Material shared;
		bool own;
		public bool enabled { get { return en; } set { en = value; } }
		public Material sharedMaterial { get { return shared ?? (shared = new Material()); } set { shared = value; own = false; } }
		// The renderer's own copy, made on first use, as in Unity.
		public Material material {
			get { if (!own) { shared = new Material(sharedMaterial); own = true; } return shared; }
			set { shared = value; own = true; }
		}
	}

	public class Material : Object {
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Material() {}
		public Material(Material source) { name = source.name; foreach (var kv in source.props) props[kv.Key] = kv.Value; }
		public Texture GetTexture(string propertyName) { return props.TryGetValue(propertyName, out object v) ? v as Texture : null; }
		public void SetTexture(string propertyName, Texture texture) { props[propertyName] = texture; }
		public void SetColor(string propertyName, Color color) { props[propertyName] = color; }
		public void SetFloat(string propertyName, float value) { props[propertyName] = value; }
	}

	public class Texture : Object {
		public int width { get; protected set; } = 2;
		public int height { get; protected set; } = 2;
	}

	// Blank: the size is kept, the pixels are not.
	public class Texture2D : Texture {
		public Texture2D() {}
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object {
		byte[] data = new byte[0];
		public TextAsset() {}
		public byte[] bytes { get { return data; } internal set { data = value; } }
		// UTF-8 without its byte-order mark.
		public string text { get { int bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0; return Encoding.UTF8.GetString(data, bom, data.Length - bom); } }
	}

	public class ScriptableObject : Object {}
	public class AudioClip : Object {}

	// Silent: a looping source plays from Play until Stop; a non-looping one ends after its clip's length, and a blank
	// clip has none.
	public class AudioSource : Behaviour {
		bool playing;
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool playOnAwake = true;
		public bool isPlaying { get { return playing && loop; } }
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
	}

	public enum AnimationCullingType { AlwaysAnimate, BasedOnRenderers, BasedOnClipBounds, BasedOnUserBounds }
	public class AnimationClip : Object {}
	public class AnimationState {}

	// No clips are ever loaded: nothing plays.
	public class Animation : Behaviour {
		public AnimationCullingType cullingType;
		public bool isPlaying { get { return false; } }
		public bool Play(string animation) { return false; }
		public AnimationState PlayQueued(string animation) { return null; }
		public void Stop() {}
	}

	public class Collider : Component {
		public bool enabled { get { return en; } set { en = value; } }
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}
}
