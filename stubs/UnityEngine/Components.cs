// Stand-in for the components and assets of the Unity 4 engine, which can't be had here: they hold
// what the scripts set, so the player can show it; nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {}
	}

	public class Texture : Object {}
	public class Texture2D : Texture {}
	public class AudioClip : Object {}
	public class Font : Object {}

	public class Material : Object {
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		public Color color = new Color(1, 1, 1, 1);
		readonly Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();
		public void SetMatrix(string propertyName, Matrix4x4 matrix) { matrices[propertyName] = matrix; }
		public Matrix4x4 GetMatrix(string propertyName) { Matrix4x4 m; matrices.TryGetValue(propertyName, out m); return m; }
	}

	public class Camera : Behaviour {
		/// <summary>The first enabled camera of the scene that is active.</summary>
		public static Camera main {
			get {
				foreach (GameObject go in Engine.sceneObjects) {
					Camera c = go.GetComponent<Camera>();
					if (c && c.enabled && go.activeInHierarchy) return c;
				}
				return null;
			}
		}
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material;
	}

	public class Projector : Behaviour {
		public Material material;
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float time;
		public bool isPlaying { get; private set; }
		/// <summary>The clip last played with PlayOneShot, and how many were played so.</summary>
		public AudioClip lastOneShot { get; private set; }
		public int oneShots { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; time = 0; }
		public void PlayOneShot(AudioClip clip) { lastOneShot = clip; oneShots++; }
	}

	public class GUIElement : Behaviour {}

	public class GUITexture : GUIElement {
		public Texture texture;
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;

		/// <summary>
		/// The screen rectangle in pixels: the transform's position is a viewport point (0..1), its
		/// scale a share of the screen, and pixelInset is added on top.
		/// </summary>
		public Rect screenRect {
			get {
				Vector3 p = transform.position, s = transform.lossyScale;
				float w = Screen.width, h = Screen.height;
				return new Rect(p.x * w - s.x * w * 0.5f + pixelInset.x, p.y * h - s.y * h * 0.5f + pixelInset.y, s.x * w + pixelInset.width, s.y * h + pixelInset.height);
			}
		}

		public bool HitTest(Vector3 screenPosition) { return screenRect.Contains(screenPosition); }
	}

	public class GUIText : GUIElement {
		public string text = "";
		public Color color = new Color(1, 1, 1, 1);
	}

	public class TextMesh : Component {
		public string text = "";
	}
}
