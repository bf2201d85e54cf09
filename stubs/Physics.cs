// Stands in for Unity's physics, plainly: Rigidbody integrates its forces at the fixed step (with drag), and
// enabled sphere and box colliders that start or stop overlapping raise OnTriggerEnter/OnTriggerExit.
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public enum ForceMode
	{
		Impulse = 1,
		VelocityChange = 2
	}

	/// <summary>
	/// A body moved by its velocity at each fixed step. Gravity is off unless useGravity is set.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }

		public float drag { get; set; }

		public bool isKinematic { get; set; }

		public bool useGravity { get; set; }

		static Rigidbody()
		{
			PhysicsStep.Hook();
		}

		/// <summary>
		/// The mass is 1: an impulse or a velocity change adds the force at once, a force or an acceleration
		/// over one fixed step.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			velocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? force : force * Time.fixedDeltaTime;
		}

		internal void Integrate(float deltaTime)
		{
			if(isKinematic)
				return;
			if(useGravity)
				velocity += new Vector3(0f, -9.81f, 0f) * deltaTime;
			velocity *= Mathf.Clamp01(1f - drag * deltaTime);
			transform.position += velocity * deltaTime;
		}
	}

	/// <summary>
	/// A trigger volume. Colliders under the same Rigidbody do not trigger each other.
	/// </summary>
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;

		public bool isTrigger { get; set; }

		static Collider()
		{
			PhysicsStep.Hook();
		}

		public Rigidbody attachedRigidbody
		{
			get { return GetComponentInParent<Rigidbody>(); }
		}

		/// <summary>
		/// The centre in world space (the object's scale is ignored).
		/// </summary>
		internal Vector3 WorldCenter(Vector3 center)
		{
			return transform.position + transform.rotation * center;
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }

		public float radius { get; set; } = 0.5f;
	}

	/// <summary>
	/// An axis-aligned box (the object's rotation and scale are ignored).
	/// </summary>
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }

		public Vector3 size { get; set; } = Vector3.one;
	}
}

namespace UnityEngine.StandIn
{
	/// <summary>
	/// The fixed-step physics pass: integrates bodies, then sends trigger enter/exit for the overlaps that
	/// began or ended.
	/// </summary>
	internal static class PhysicsStep
	{
		private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		private static bool hooked;

		/// <summary>
		/// Joins the fixed step (once, when the first body or collider is made).
		/// </summary>
		internal static void Hook()
		{
			if(hooked)
				return;
			hooked = true;
			Engine.AfterFixedStep += Step;
			Engine.OnReset(() => touching = new HashSet<(Collider, Collider)>());
		}

		private static void Step()
		{
			var colliders = new List<Collider>();
			foreach(GameObject gameObject in Engine.AllObjects())
			{
				if(!gameObject.activeInHierarchy)
					continue;
				foreach(Rigidbody body in gameObject.GetComponents<Rigidbody>())
					body.Integrate(Time.fixedDeltaTime);
				foreach(Collider collider in gameObject.GetComponents<Collider>())
					if(collider.enabled)
						colliders.Add(collider);
			}

			var now = new HashSet<(Collider, Collider)>();
			for(int i = 0; i < colliders.Count; i++)
			{
				for(int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					Rigidbody body = a.attachedRigidbody;
					if(body != null && body == b.attachedRigidbody)
						continue;
					if(Overlap(a, b))
						now.Add(a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a));
				}
			}

			foreach((Collider a, Collider b) in now)
				if(!touching.Contains((a, b)) && Live(a) && Live(b))
				{
					Engine.SendMessage(a.gameObject, "OnTriggerEnter", b);
					Engine.SendMessage(b.gameObject, "OnTriggerEnter", a);
				}
			foreach((Collider a, Collider b) in touching)
				if(!now.Contains((a, b)) && Live(a) && Live(b))
				{
					Engine.SendMessage(a.gameObject, "OnTriggerExit", b);
					Engine.SendMessage(b.gameObject, "OnTriggerExit", a);
				}
			touching = now;
		}

		/// <summary>
		/// A collider that was disabled, deactivated or destroyed leaves without an exit, as in Unity.
		/// </summary>
		private static bool Live(Collider collider)
		{
			return collider != null && collider.enabled && collider.gameObject.activeInHierarchy;
		}

		private static bool Overlap(Collider a, Collider b)
		{
			if(a is SphereCollider sa && b is SphereCollider sb)
				return Vector3.Distance(sa.WorldCenter(sa.center), sb.WorldCenter(sb.center)) <= sa.radius + sb.radius;
			if(a is BoxCollider ba && b is BoxCollider bb)
			{
				Vector3 d = ba.WorldCenter(ba.center) - bb.WorldCenter(bb.center);
				Vector3 e = (ba.size + bb.size) * 0.5f;
				return Mathf.Abs(d.x) <= e.x && Mathf.Abs(d.y) <= e.y && Mathf.Abs(d.z) <= e.z;
			}
			SphereCollider sphere = a as SphereCollider ?? b as SphereCollider;
			BoxCollider box = a as BoxCollider ?? b as BoxCollider;
			if(sphere == null || box == null)
				return false;
			Vector3 c = sphere.WorldCenter(sphere.center), min = box.WorldCenter(box.center) - box.size * 0.5f, max = min + box.size;
			var closest = new Vector3(Mathf.Clamp(c.x, min.x, max.x), Mathf.Clamp(c.y, min.y, max.y), Mathf.Clamp(c.z, min.z, max.z));
			return Vector3.Distance(c, closest) <= sphere.radius;
		}
	}
}
