// Stand-in for the Unity engine's 2D physics (colliders, bodies, contacts, queries), layers and the 3D calls Pauser and LayerManager make.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		public Vector2 center { get { return offset; } set { offset = value; } }
		internal Vector2 WorldCenter { get { return transform.TransformPoint(offset); } }
		internal Rigidbody2D Body { get { return GetComponentInParent<Rigidbody2D>(); } }
		internal abstract bool OverlapPoint(Vector2 p);
		internal abstract bool OverlapCircle(Vector2 c, float r);
		/// <summary>The point of this collider nearest to p.</summary>
		internal abstract Vector2 Closest(Vector2 p);
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
		internal float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y)); } }
		internal override bool OverlapPoint(Vector2 p) { return (p - WorldCenter).sqrMagnitude <= WorldRadius * WorldRadius; }
		internal override bool OverlapCircle(Vector2 c, float r) { return (c - WorldCenter).magnitude <= WorldRadius + r; }
		internal override Vector2 Closest(Vector2 p)
		{
			Vector2 d = p - WorldCenter;
			return d.magnitude <= WorldRadius ? p : WorldCenter + d.normalized * WorldRadius;
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);
		internal Vector2 HalfSize { get { Vector3 s = transform.lossyScale; return new Vector2(Mathf.Abs(size.x * s.x) / 2, Mathf.Abs(size.y * s.y) / 2); } }
		internal override bool OverlapPoint(Vector2 p) { return Closest(p) == p; }
		internal override bool OverlapCircle(Vector2 c, float r) { return (Closest(c) - c).magnitude <= r; }
		internal override Vector2 Closest(Vector2 p)
		{
			Vector2 c = WorldCenter, h = HalfSize;
			return new Vector2(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y));
		}
	}

	public class Rigidbody2D : Component
	{
		[NonSerialized] Vector2 mVelocity;
		public float angularVelocity;
		public bool isKinematic;
		public float gravityScale = 1f;
		[NonSerialized] bool mSleeping;
		/// <summary>A new velocity wakes a sleeping body.</summary>
		public Vector2 velocity { get { return mVelocity; } set { mVelocity = value; mSleeping = false; } }
		public bool IsSleeping() { return mSleeping; }
		public void Sleep() { mSleeping = true; }
		public void WakeUp() { mSleeping = false; }
		internal bool Moving { get { return !isKinematic && !mSleeping && gameObject.activeInHierarchy; } }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		[NonSerialized] bool mSleeping;
		public bool IsSleeping() { return mSleeping; }
		public void Sleep() { mSleeping = true; }
		public void WakeUp() { mSleeping = false; }
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
		public const int DefaultRaycastLayers = ~(1 << 2);
		static HashSet<int> ignored = new HashSet<int>();
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		/// <summary>One key for a pair of layers, in either order.</summary>
		static int PairKey(int layer1, int layer2) { return Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2); }
		/// <summary>Records whether a pair of layers is ignored.</summary>
		internal static void SetPair(HashSet<int> pairs, int layer1, int layer2, bool ignore)
		{
			int key = PairKey(layer1, layer2);
			if (ignore) { pairs.Add(key); } else { pairs.Remove(key); }
		}
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { SetPair(ignored, layer1, layer2, ignore); }
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored.Contains(PairKey(layer1, layer2)); }

		internal static Collider2D[] Hits(Func<Collider2D, bool> test, int layerMask)
		{
			return Engine.colliders.Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0 && test(c)).ToArray();
		}
		static RaycastHit2D Hit(Collider2D c, Vector2 p) { return new RaycastHit2D { collider = c, point = c.Closest(p) }; }

		public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) { return OverlapPointAll(point, layerMask).FirstOrDefault(); }
		public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) { return Hits(c => c.OverlapPoint(point), layerMask); }

		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			// Direction and distance are ignored, so only colliders that hold the origin are hit.
			// Unity casts along the ray.
			return Hits(c => c.OverlapPoint(origin), layerMask).Select(c => Hit(c, origin)).ToArray();
		}
		public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			// Only colliders that overlap the circle at the origin are hit, and direction and
			// distance are ignored, unlike Unity's sweep.
			return Hits(c => c.OverlapCircle(origin, radius), layerMask).Select(c => Hit(c, origin))
				.OrderBy(h => (h.point - origin).sqrMagnitude).ToArray();
		}
		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			return CircleCastAll(origin, radius, direction, distance, layerMask).FirstOrDefault();
		}
		public static RaycastHit2D GetRayIntersection(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
		{
			Vector2 p = ray.origin;
			return Hits(c => c.OverlapPoint(p) && c.transform.position.z - ray.origin.z <= distance, layerMask)
				.OrderBy(c => c.transform.position.z).Select(c => Hit(c, p)).FirstOrDefault();
		}

		static bool Overlap(Collider2D a, Collider2D b)
		{
			if (a is CircleCollider2D ca) { return b.OverlapCircle(ca.WorldCenter, ca.WorldRadius); }
			if (b is CircleCollider2D) { return Overlap(b, a); }
			BoxCollider2D ba = (BoxCollider2D)a, bb = (BoxCollider2D)b;
			Vector2 d = ba.WorldCenter - bb.WorldCenter, h = ba.HalfSize + bb.HalfSize;
			return Mathf.Abs(d.x) <= h.x && Mathf.Abs(d.y) <= h.y;
		}

		/// <summary>The direction from b to a at their contact.</summary>
		static Vector2 Normal(Collider2D a, Collider2D b)
		{
			Vector2 n = a is CircleCollider2D ? a.WorldCenter - b.Closest(a.WorldCenter) : b is CircleCollider2D ? a.Closest(b.WorldCenter) - b.WorldCenter : a.WorldCenter - b.WorldCenter;
			if (a is BoxCollider2D && b is BoxCollider2D)
			{
				Vector2 h = ((BoxCollider2D)a).HalfSize + ((BoxCollider2D)b).HalfSize;
				n = h.x - Mathf.Abs(n.x) < h.y - Mathf.Abs(n.y) ? new Vector2(Math.Sign(n.x), 0) : new Vector2(0, Math.Sign(n.y));
			}
			if (n.sqrMagnitude < 1e-10f) { n = a.WorldCenter - b.WorldCenter; }
			return n.normalized;
		}

		static void Reflect(Rigidbody2D body, Vector2 n)
		{
			if (body == null || !body.Moving) { return; }
			float into = Vector2.Dot(body.velocity, n);
			if (into < 0) { body.velocity = body.velocity - 2 * into * n; }
		}

		static void Tell(Collider2D to, Collider2D other, string message)
		{
			var collision = new Collision2D { collider = other };
			foreach (MonoBehaviour b in to.gameObject.GetComponents<MonoBehaviour>()) { if (b.enabled) { Engine.Call(b, message, collision); } }
		}

		internal static void Step(float dt)
		{
			foreach (Rigidbody2D body in Engine.bodies.ToArray())
			{
				if (body.destroyed || !body.Moving) { continue; }
				body.velocity = body.velocity + gravity * body.gravityScale * dt;
				body.transform.position = body.transform.position + (Vector3)(body.velocity * dt);
				if (body.angularVelocity != 0) { body.transform.Rotate(0, 0, body.angularVelocity * dt); }
			}
			// Triggers take no part here and get no messages, unlike Unity, which sends
			// OnTriggerEnter2D.
			Collider2D[] solid = Engine.colliders.Where(c => !c.destroyed && !c.isTrigger && c.enabled && c.gameObject.activeInHierarchy).ToArray();
			Rigidbody2D[] owners = solid.Select(c => c.Body).ToArray();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < solid.Length; i++)
			{
				for (int j = i + 1; j < solid.Length; j++)
				{
					Collider2D a = solid[i], b = solid[j];
					Rigidbody2D ra = owners[i], rb = owners[j];
					if (ra == rb) { continue; }
					if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || !Overlap(a, b)) { continue; }
					Vector2 n = Normal(a, b);
					Reflect(ra, n);
					Reflect(rb, -n);
					now.Add((a, b));
				}
			}
			foreach (var pair in now)
			{
				string message = contacts.Contains(pair) ? "OnCollisionStay2D" : "OnCollisionEnter2D";
				if (!pair.Item1.destroyed && !pair.Item2.destroyed) { Tell(pair.Item1, pair.Item2, message); }
				if (!pair.Item1.destroyed && !pair.Item2.destroyed) { Tell(pair.Item2, pair.Item1, message); }
			}
			// Pairs that part get no OnCollisionExit2D here, unlike Unity.
			contacts = now;
		}

		internal static void Reset() { ignored.Clear(); contacts.Clear(); }
	}

	public static class Physics
	{
		static HashSet<int> ignored = new HashSet<int>();
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { Physics2D.SetPair(ignored, layer1, layer2, ignore); }
	}

	public struct LayerMask
	{
		static string[] sNames;
		/// <summary>The project's layer names, from ProjectSettings.json beside the resources.</summary>
		static string[] Names
		{
			get
			{
				if (sNames == null)
				{
					sNames = new string[32];
					string file = Path.Combine(Resources.folder ?? ".", "ProjectSettings.json");
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
					{
						int i = 0;
						foreach (JsonElement e in doc.RootElement.GetProperty("layers").EnumerateArray()) { sNames[i++] = e.GetString(); }
					}
				}
				return sNames;
			}
		}
		public static int NameToLayer(string layerName) { return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(Names, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < 32 ? Names[layer] ?? "" : ""; }
		internal static void Reset() { sNames = null; }
	}
}
