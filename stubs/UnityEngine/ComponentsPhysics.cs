// Stand-in for the Unity engine's physics types: Collider family, Rigidbody, Collision, SpringJoint,
// PhysicMaterial, ForceMode, and the per-frame overlap step (PhysicsStandIn).
// No force is simulated: a Rigidbody keeps the values the code gives it. Colliders report overlaps of their
// world bounds (from the transform and their shape) as trigger or collision messages, with the engine's
// rules: a pair reports only if one side has a Rigidbody (a collision needs a non-kinematic one), a trigger
// on either side makes it a trigger pair, and nothing is reported for a collider that is disabled or gone.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5 }

	public class PhysicMaterial : Object { }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }

		internal virtual void LocalBox(out Vector3 center, out Vector3 size) { center = Vector3.zero; size = Vector3.zero; }

		// Axis-aligned world box around the local box, turned and scaled by the transform.
		internal virtual void WorldBox(out Vector3 min, out Vector3 max)
		{
			LocalBox(out Vector3 c, out Vector3 size);
			Transform t = transform;
			Vector3 s = t.lossyScale;
			Quaternion r = t.rotation;
			Vector3 wc = t.position + r * Vector3.Scale(s, c);
			Vector3 ext = Abs(r * new Vector3(s.x * size.x * 0.5f, 0f, 0f)) + Abs(r * new Vector3(0f, s.y * size.y * 0.5f, 0f)) + Abs(r * new Vector3(0f, 0f, s.z * size.z * 0.5f));
			min = wc - ext;
			max = wc + ext;
		}
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	// the game sets neither box nor sphere: they keep the engine's default size, centred on the object
	public class BoxCollider : Collider
	{
		public Vector3 center { get; }
		internal override void LocalBox(out Vector3 c, out Vector3 s) { c = center; s = Vector3.one; }
	}

	public class SphereCollider : Collider
	{
		internal override void WorldBox(out Vector3 min, out Vector3 max)
		{
			Transform t = transform;
			Vector3 s = Abs(t.lossyScale);
			float r = 0.5f * Math.Max(s.x, Math.Max(s.y, s.z));
			min = t.position - new Vector3(r, r, r);
			max = t.position + new Vector3(r, r, r);
		}
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public int direction { get; set; } = 1;   // 0 = X, 1 = Y, 2 = Z
		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			float d = radius * 2f, h = Math.Max(height, d);
			c = center;
			s = new Vector3(direction == 0 ? h : d, direction == 1 ? h : d, direction == 2 ? h : d);
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }
		internal override void LocalBox(out Vector3 c, out Vector3 s)
		{
			if (sharedMesh) { c = sharedMesh.bounds.center; s = sharedMesh.bounds.size; }
			else { c = Vector3.zero; s = Vector3.zero; }
		}
	}

	public class Rigidbody : Component
	{
		internal Vector3 m_Force;   // sum of the forces added (kept, not applied)
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool isKinematic { get; set; }
		public bool useGravity { get; set; } = true;
		public float mass { get; set; } = 1f;
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { m_Force += force; }
	}

	public class SpringJoint : Component
	{
		public Rigidbody connectedBody { get; set; }
		public bool enableCollision { get; set; }
		public bool autoConfigureConnectedAnchor { get; set; } = true;
		public float spring { get; set; } = 10f;
	}

	public class Collision
	{
		internal Collider m_Collider;
		internal Rigidbody m_Rigidbody;
		public GameObject gameObject { get { return m_Rigidbody ? m_Rigidbody.gameObject : m_Collider ? m_Collider.gameObject : null; } }
	}

	internal static class PhysicsStandIn
	{
		sealed class Shape { public Collider col; public Rigidbody body; public Vector3 min, max; }

		// Pairs overlapping at the last step (lower instance id first), and whether they were a trigger pair.
		static Dictionary<(Collider, Collider), bool> s_Pairs = new Dictionary<(Collider, Collider), bool>();

		static bool Live(Collider c) { return c && c.enabled && c.gameObject && c.gameObject.activeInHierarchy; }

		internal static void Step()
		{
			var shapes = new List<Shape>();
			foreach (GameObject go in Engine.AllGameObjects.ToArray())
			{
				if (!go || !go.activeInHierarchy) continue;
				foreach (Collider c in go.GetComponents<Collider>())
				{
					if (!Live(c)) continue;
					var s = new Shape { col = c, body = c.GetComponentInParent<Rigidbody>() };
					c.WorldBox(out s.min, out s.max);
					shapes.Add(s);
				}
			}

			var now = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < shapes.Count; i++)
			{
				Shape a = shapes[i];
				for (int j = 0; j < shapes.Count; j++)
				{
					Shape b = shapes[j];
					// each pair once: from the side with a body (or the earlier one when both have one)
					if (i == j || !a.body || (b.body && j < i)) continue;
					if (a.body == b.body || a.col.gameObject == b.col.gameObject) continue;
					if (a.min.x > b.max.x || b.min.x > a.max.x || a.min.y > b.max.y || b.min.y > a.max.y || a.min.z > b.max.z || b.min.z > a.max.z) continue;
					bool trigger = a.col.isTrigger || b.col.isTrigger;
					if (!trigger && a.body.isKinematic && (!b.body || b.body.isKinematic)) continue;
					now[Key(a.col, b.col)] = trigger;
				}
			}

			Dictionary<(Collider, Collider), bool> before = s_Pairs;
			s_Pairs = now;
			foreach (var kv in before)
			{
				if (now.TryGetValue(kv.Key, out bool t) && t == kv.Value) continue;
				if (Live(kv.Key.Item1) && Live(kv.Key.Item2)) Send(kv.Key, kv.Value, "Exit");
			}
			foreach (var kv in now)
				Send(kv.Key, kv.Value, before.TryGetValue(kv.Key, out bool t) && t == kv.Value ? "Stay" : "Enter");
		}

		static (Collider, Collider) Key(Collider a, Collider b) { return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a); }

		static void Send((Collider, Collider) pair, bool trigger, string phase)
		{
			Tell(pair.Item1, pair.Item2, trigger, phase);
			Tell(pair.Item2, pair.Item1, trigger, phase);
		}

		// Sends the message to the collider's object and, if different, to the object of its Rigidbody.
		static void Tell(Collider self, Collider other, bool trigger, string phase)
		{
			if (!self || !other) return;
			object arg = trigger ? (object)other : new Collision { m_Collider = other, m_Rigidbody = other.GetComponentInParent<Rigidbody>() };
			string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
			GameObject target = self.gameObject;
			target.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self ? self.GetComponentInParent<Rigidbody>() : null;
			if (body && body.gameObject != target && body.gameObject) body.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
		}
	}
}
