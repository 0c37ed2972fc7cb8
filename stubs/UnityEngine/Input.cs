// Stand-in for the Unity engine's input: one finger driven by the host, the mouse following it, and the mouse messages.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0, ScrollLock = 302 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static bool hostDown;
		internal static Vector2 hostPosition;
		static bool wasDown, touching;
		static Vector2 lastPosition;
		static Touch touch;
		static GameObject hovered, pressed;

		internal static void TakeTouch()
		{
			touching = hostDown || wasDown;
			touch = new Touch { fingerId = 0, position = hostPosition };
			if (hostDown && !wasDown) { touch.phase = TouchPhase.Began; }
			else if (hostDown) { touch.phase = hostPosition == lastPosition ? TouchPhase.Stationary : TouchPhase.Moved; }
			else { touch.phase = TouchPhase.Ended; }
			wasDown = hostDown;
			lastPosition = hostPosition;
		}

		internal static void Reset()
		{
			hostDown = wasDown = touching = false;
			hostPosition = lastPosition = Vector2.zero;
			hovered = pressed = null;
		}

		public static int touchCount { get { return touching ? 1 : 0; } }
		/// <summary>
		/// Any index gives the one finger, unlike Unity, which throws past touchCount.
		/// </summary>
		public static Touch GetTouch(int index) { return touch; }
		public static Vector3 mousePosition { get { return hostPosition; } }
		public static bool GetMouseButton(int button) { return button == 0 && hostDown; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && touching && touch.phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && touching && touch.phase == TouchPhase.Ended; }
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && GetMouseButtonDown(0); }
		/// <summary>
		/// This is always false, unlike Unity, which reads the keyboard.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return false; }

		/// <summary>The object whose enabled 2D collider holds the finger, nearest the camera first.</summary>
		static GameObject UnderFinger()
		{
			Camera cam = Camera.main;
			if (cam == null) { return null; }
			Vector2 p = cam.ScreenToWorldPoint(hostPosition);
			Collider2D hit = Physics2D.Hits(c => c.OverlapPoint(p), Physics2D.DefaultRaycastLayers).OrderBy(c => c.transform.position.z).FirstOrDefault();
			return hit == null ? null : hit.gameObject;
		}

		static void Send(GameObject go, string message)
		{
			if (go == null) { return; }
			foreach (MonoBehaviour b in go.GetComponents<MonoBehaviour>()) { if (b.enabled && go.activeInHierarchy) { Engine.Call(b, message); } }
		}

		internal static void SendMouseMessages()
		{
			if (!touching) { return; }
			GameObject now = UnderFinger();
			if (touch.phase == TouchPhase.Began)
			{
				if (now != hovered) { Send(hovered, "OnMouseExit"); Send(now, "OnMouseEnter"); }
				hovered = pressed = now;
				Send(now, "OnMouseDown");
				return;
			}
			if (touch.phase != TouchPhase.Ended)
			{
				Send(pressed, "OnMouseDrag");
				if (now != hovered) { Send(hovered, "OnMouseExit"); Send(now, "OnMouseEnter"); hovered = now; }
				return;
			}
			GameObject wasPressed = pressed;
			Send(pressed, "OnMouseUp");
			Send(hovered, "OnMouseExit");
			if (wasPressed != null && now == wasPressed)
			{
				var data = new PointerEventData { position = hostPosition };
				foreach (IPointerClickHandler h in wasPressed.GetComponents<IPointerClickHandler>())
				{
					if (!(h is Behaviour b) || (b.enabled && b.gameObject.activeInHierarchy)) { h.OnPointerClick(data); }
				}
			}
			hovered = pressed = null;
		}
	}
}
