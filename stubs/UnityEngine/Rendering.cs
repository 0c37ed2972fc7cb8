// Stand-in for the Unity engine's camera, renderers, text, animator, animation and particle system: they keep what they are given and draw nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);

		public static Camera main
		{
			get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.tag == "MainCamera"); }
		}

		Rect PixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }
		float Aspect { get { Rect p = PixelRect; return p.width / p.height; } }

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x - 0.5f) * 2 * orthographicSize * Aspect, c.y + (v.y - 0.5f) * 2 * orthographicSize, c.z + v.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 s)
		{
			Rect p = PixelRect;
			return ViewportToWorldPoint(new Vector3((s.x - p.x) / p.width, (s.y - p.y) / p.height, s.z));
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			Rect p = PixelRect;
			float vx = (w.x - c.x) / (2 * orthographicSize * Aspect) + 0.5f, vy = (w.y - c.y) / (2 * orthographicSize) + 0.5f;
			return new Vector3(p.x + vx * p.width, p.y + vy * p.height, w.z - c.z);
		}
		public Ray ScreenPointToRay(Vector3 s)
		{
			Vector3 o = ScreenToWorldPoint(s);
			o.z = transform.position.z;
			return new Ray(o, Vector3.forward);
		}
	}

	public class Sprite : Object { }

	public class Material : Object
	{
		[NonSerialized] public Dictionary<string, Vector2> textureOffsets = new Dictionary<string, Vector2>();
		public void SetTextureOffset(string propertyName, Vector2 offset) { textureOffsets[propertyName] = offset; }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices;
		public int[] triangles;
		public Vector2[] uv;
		public void RecalculateNormals() { }
		public void RecalculateBounds() { }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingLayerID;
		public int sortingOrder;
		public Material sharedMaterial;
		public Material material { get { return sharedMaterial ?? (sharedMaterial = new Material()); } set { sharedMaterial = value; } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class MeshRenderer : Renderer { }

	[RequireComponent(typeof(MeshRenderer))]
	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public struct AnimatorStateInfo
	{
		public float normalizedTime { get; internal set; }
	}

	public class Animator : Behaviour, ITicker
	{
		/// <summary>Length in seconds of the clip that plays (the data sets it).</summary>
		public float length = 1f;
		[NonSerialized] public string state = "";
		[NonSerialized] float mTime;
		public void SetTrigger(string name) { state = name; mTime = 0; }
		public void Play(string stateName, int layer, float normalizedTime) { state = stateName; mTime = normalizedTime * length; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { normalizedTime = length > 0 ? mTime / length : 1f }; }
		void ITicker.Tick(float dt) { mTime += dt; }
	}

	public class AnimationState
	{
		public float speed = 1f;
	}

	public class Animation : Behaviour, IEnumerable
	{
		[NonSerialized] List<AnimationState> states = new List<AnimationState>();
		public bool isPlaying { get { return states.Count > 0; } }
		public IEnumerator GetEnumerator() { return states.GetEnumerator(); }
	}

	public class ParticleSystem : Component, ITicker
	{
		public float playbackSpeed = 1f;
		public bool enableEmission = true;
		[NonSerialized] bool mPlaying = true, mPaused;
		[NonSerialized] public float time;
		public bool isPlaying { get { return mPlaying; } }
		public bool isPaused { get { return mPaused; } }
		public void Play(bool withChildren = true) { ForAll(withChildren, p => { p.mPlaying = true; p.mPaused = false; }); }
		public void Pause(bool withChildren = true) { ForAll(withChildren, p => { p.mPlaying = false; p.mPaused = true; }); }
		void ForAll(bool withChildren, Action<ParticleSystem> act)
		{
			foreach (ParticleSystem p in withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }) { act(p); }
		}
		void ITicker.Tick(float dt) { if (mPlaying) { time += dt * playbackSpeed; } }
	}

	public static class Gizmos
	{
		public static Color color { get; set; }
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}

	public static class GUI
	{
		public static bool Button(Rect position, string text) { return false; }
	}

	public class GUIStyleState
	{
		public Color textColor;
	}
}
