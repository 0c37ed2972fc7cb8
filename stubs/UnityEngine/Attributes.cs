// Stand-in for the Unity engine's attributes and the small types the scripts only name.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	/// <summary>
	/// The header text is dropped in this stub, unlike Unity, which keeps it in the header field.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	/// <summary>
	/// The min and max are dropped here, unlike Unity, which keeps them in its min and max fields.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TextAreaAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}
}

namespace UnityEngine.SceneManagement
{
	/// <summary>A scene by name; objects kept across loads are in the one named DontDestroyOnLoad.</summary>
	public struct Scene
	{
		public string name;
		/// <summary>
		/// Scenes compare by name in this stub, unlike Unity, which compares scene handles, so two
		/// scenes with one name are equal here.
		/// </summary>
		public static bool operator ==(Scene a, Scene b) { return a.name == b.name; }
		public static bool operator !=(Scene a, Scene b) { return a.name != b.name; }
		public override bool Equals(object obj) { return obj is Scene s && s == this; }
		public override int GetHashCode() { return name == null ? 0 : name.GetHashCode(); }
	}
}

namespace UnityEngine.Events
{
	/// <summary>A listener set in the data: a method of the target object's behaviours, by name.</summary>
	[Serializable]
	public class PersistentCall
	{
		public GameObject target;
		public string method;
	}

	[Serializable]
	public class UnityEvent
	{
		public PersistentCall[] calls = new PersistentCall[0];
		public void Invoke()
		{
			foreach (PersistentCall call in calls) { if (call.target != null) { call.target.SendMessage(call.method); } }
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Color color = Color.white;
		public Sprite sprite;
	}
}
