// Stand-in for the Unity engine (UnityEngine): plain physics. Axis-aligned boxes, rays, overlap messages,
// rigid bodies that fall and take forces, and joints that carry their connected body. No solver.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
		public Vector3 center;
		/// <summary>
		/// Every collider is an axis-aligned box here, and a SphereCollider becomes a cube with a
		/// half-size equal to its radius. Unity tests the true sphere.
		/// </summary>
		internal virtual Vector3 HalfSize => Vector3.zero;

		internal void Bounds(out Vector3 min, out Vector3 max)
		{
			// Rotation is ignored, so these boxes never turn with their transform the way Unity
			// colliders do.
			Vector3 scale = transform.lossyScale, c = transform.position + Vector3.Scale(center, scale);
			Vector3 h = Vector3.Scale(HalfSize, scale);
			h = new Vector3(System.Math.Abs(h.x), System.Math.Abs(h.y), System.Math.Abs(h.z));
			min = c - h;
			max = c + h;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1, 1, 1);
		internal override Vector3 HalfSize => size / 2;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal override Vector3 HalfSize => new Vector3(radius, radius, radius);
	}

	public class Collision
	{
		public Collider collider;
	}

	public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

	[System.Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8 }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public bool useGravity = true;
		public bool isKinematic;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic) return;
			float dt = Engine.FixedStep;
			velocity += mode == ForceMode.Force ? force * (dt / mass) : mode == ForceMode.Acceleration ? force * dt : mode == ForceMode.Impulse ? force / mass : force;
		}
	}

	public class ConstantForce : Component
	{
		public Vector3 force;
	}

	/// <summary>Carries its connected body (unless that is kinematic), keeping the offset it had when connected; a body
	/// that several joints carry takes the mean of their places.</summary>
	public class Joint : Component
	{
		Rigidbody body;
		internal Vector3 offset;

		/// <summary>
		/// Each step the connected body is moved to the joint's position plus the stored offset,
		/// with no forces and no give, unlike the joints Unity's solver computes.
		/// </summary>
		public Rigidbody connectedBody
		{
			get => body;
			set
			{
				if (value != body && value != null) offset = value.transform.position - transform.position;
				body = value;
			}
		}
	}

	public class FixedJoint : Joint { }
	/// <summary>
	/// A SpringJoint is as rigid as a FixedJoint here, whereas in Unity it stretches and pulls like
	/// a spring.
	/// </summary>
	public class SpringJoint : Joint { }

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		static readonly Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

		public static bool Raycast(Ray ray, float distance) => Raycast(ray, out _, distance, DefaultRaycastLayers);
		public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, Mathf.Infinity, DefaultRaycastLayers);

		public static bool Raycast(Ray ray, out RaycastHit hit, float distance, int layerMask)
		{
			hit = default;
			float best = distance;
			foreach (Collider c in Colliders())
			{
				// Triggers are always skipped here, whereas Unity raycasts hit triggers by
				// default.
				if (c.isTrigger || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				c.Bounds(out Vector3 min, out Vector3 max);
				float near = 0, far = best;
				if (Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref near, ref far) && Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref near, ref far)
					&& Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref near, ref far) && near > 0)
				{
					best = near;
					hit = new RaycastHit { point = ray.origin + ray.direction * near, collider = c };
				}
			}
			return hit.collider != null;
		}

		static bool Slab(float o, float d, float min, float max, ref float near, ref float far)
		{
			if (d == 0) return o >= min && o <= max;
			float t1 = (min - o) / d, t2 = (max - o) / d;
			if (t1 > t2) (t1, t2) = (t2, t1);
			if (t1 > near) near = t1;
			if (t2 < far) far = t2;
			return near <= far;
		}

		static List<Collider> Colliders() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToList();

		/// <summary>One physics step: bodies move, joints carry, then overlap messages go out.</summary>
		internal static void Step(float dt)
		{
			List<Collider> all = Colliders();
			foreach (Rigidbody b in Object.FindObjectsOfType<Rigidbody>())
			{
				if (b.isKinematic) continue;
				if (b.useGravity) b.velocity += new Vector3(0, -9.81f, 0) * dt;
				ConstantForce cf = b.GetComponent<ConstantForce>();
				if (cf) b.velocity += cf.force * (dt / b.mass);
				if ((b.constraints & RigidbodyConstraints.FreezePositionX) != 0) b.velocity.x = 0;
				if ((b.constraints & RigidbodyConstraints.FreezePositionY) != 0) b.velocity.y = 0;
				if ((b.constraints & RigidbodyConstraints.FreezePositionZ) != 0) b.velocity.z = 0;
				b.transform.position += b.velocity * dt;
				Collider own = b.GetComponent<Collider>();
				if (!own || own.isTrigger || b.velocity.y >= 0) continue;
				// A falling body comes to rest on top of a collider that has no Rigidbody.
				foreach (Collider other in all)
				{
					if (other.isTrigger || other.GetComponent<Rigidbody>() || !Touch(own, other)) continue;
					own.Bounds(out Vector3 min, out _);
					other.Bounds(out _, out Vector3 top);
					b.transform.position += new Vector3(0, top.y - min.y, 0);
					b.velocity.y = 0;
				}
			}
			// Two passes, so that a body carried by a carried body (foot, leg, pelvis) follows within the step.
			for (int pass = 0; pass < 2; pass++)
			{
				var carried = new Dictionary<Rigidbody, (Vector3 sum, int n)>();
				foreach (Joint j in Object.FindObjectsOfType<Joint>())
				{
					if (!j.connectedBody || j.connectedBody.isKinematic) continue;
					carried.TryGetValue(j.connectedBody, out var s);
					carried[j.connectedBody] = (s.sum + j.transform.position + j.offset, s.n + 1);
				}
				foreach (var pair in carried) pair.Key.transform.position = pair.Value.sum / pair.Value.n;
			}

			var now = new Dictionary<(Collider, Collider), bool>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int k = i + 1; k < all.Count; k++)
				{
					Collider a = all[i], b = all[k];
					if (!a.GetComponent<Rigidbody>() && !b.GetComponent<Rigidbody>()) continue;
					if (!Touch(a, b)) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					now[(a, b)] = trigger;
					if (contacts.ContainsKey((a, b))) continue;
					if (trigger)
					{
						Engine.SendAll(a.gameObject, "OnTriggerEnter", b);
						Engine.SendAll(b.gameObject, "OnTriggerEnter", a);
					}
					else
					{
						Engine.SendAll(a.gameObject, "OnCollisionEnter", new Collision { collider = b });
						Engine.SendAll(b.gameObject, "OnCollisionEnter", new Collision { collider = a });
					}
				}
			}
			// Only collision exits are sent here, and OnTriggerExit and the Stay messages never go
			// out, unlike in Unity.
			foreach (var pair in contacts)
			{
				if (pair.Value || now.ContainsKey(pair.Key)) continue;
				Engine.SendAll(pair.Key.Item1.gameObject, "OnCollisionExit", new Collision { collider = pair.Key.Item2 });
				Engine.SendAll(pair.Key.Item2.gameObject, "OnCollisionExit", new Collision { collider = pair.Key.Item1 });
			}
			contacts.Clear();
			foreach (var pair in now) contacts[pair.Key] = pair.Value;
		}

		/// <summary>Overlapping, or within the contact offset of 0.02.</summary>
		static bool Touch(Collider a, Collider b)
		{
			a.Bounds(out Vector3 amin, out Vector3 amax);
			b.Bounds(out Vector3 bmin, out Vector3 bmax);
			const float e = 0.02f;
			return !(amin.x > bmax.x + e || bmin.x > amax.x + e || amin.y > bmax.y + e || bmin.y > amax.y + e || amin.z > bmax.z + e || bmin.z > amax.z + e);
		}

		internal static void Reset() => contacts.Clear();
	}
}
