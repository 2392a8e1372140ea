// A stand-in for the Unity engine, not Unity: colliders answer rays by their shape, and bodies
// hold the motion that forces change. Nothing is integrated: the host moves bodies and sends the
// trigger and collision messages.
using System;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;

		public virtual Bounds bounds => new Bounds();

		/// <summary>A ray that starts inside the collider does not hit it.</summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			float distance = Entry(ray);
			hitInfo = new RaycastHit { collider = this, distance = distance, point = ray.origin + ray.direction * distance };
			return distance >= 0 && distance <= maxDistance;
		}

		/// <summary>The distance along the ray to where it enters the shape, or -1.</summary>
		internal virtual float Entry(Ray ray)
		{
			return -1;
		}
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;

		float worldRadius => radius * Math.Max(Math.Abs(transform.localScale.x), Math.Max(Math.Abs(transform.localScale.y), Math.Abs(transform.localScale.z)));

		public override Bounds bounds => new Bounds { extents = Vector3.one * worldRadius };

		internal override float Entry(Ray ray)
		{
			Vector3 fromCentre = ray.origin - transform.position;
			float along = Vector3.Dot(fromCentre, ray.direction);
			float gap = Vector3.Dot(fromCentre, fromCentre) - worldRadius * worldRadius;
			float discriminant = along * along - gap;
			if (gap <= 0 || discriminant < 0 || along > 0)
			{
				return -1;
			}
			return -along - MathF.Sqrt(discriminant);
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				N.Matrix4x4 m = N.Matrix4x4.CreateScale(transform.localScale) * N.Matrix4x4.CreateFromQuaternion(transform.rotation);
				N.Vector3 half = (N.Vector3)size / 2;
				N.Vector3 extents = N.Vector3.Abs(new N.Vector3(m.M11, m.M12, m.M13)) * half.X + N.Vector3.Abs(new N.Vector3(m.M21, m.M22, m.M23)) * half.Y + N.Vector3.Abs(new N.Vector3(m.M31, m.M32, m.M33)) * half.Z;
				return new Bounds { extents = extents };
			}
		}

		/// <summary>The slab test in the box's own space, where the ray keeps its parameter.</summary>
		internal override float Entry(Ray ray)
		{
			Matrix4x4 toLocal = transform.worldToLocalMatrix;
			Vector3 origin = toLocal.MultiplyPoint3x4(ray.origin);
			Vector3 direction = toLocal.MultiplyVector(ray.direction);
			float[] o = { origin.x, origin.y, origin.z };
			float[] d = { direction.x, direction.y, direction.z };
			float[] half = { size.x / 2, size.y / 2, size.z / 2 };
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			for (int axis = 0; axis < 3; axis++)
			{
				if (Math.Abs(d[axis]) < 1e-9f)
				{
					if (Math.Abs(o[axis]) > half[axis])
					{
						return -1;
					}
					continue;
				}
				float t1 = (-half[axis] - o[axis]) / d[axis];
				float t2 = (half[axis] - o[axis]) / d[axis];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
			}
			return near <= far && near > 0 ? near : -1;
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public static class Physics
	{
		public static bool Raycast(Ray ray, float distance)
		{
			return RaycastAll(ray.origin, ray.direction, distance, ~0).Length > 0;
		}

		/// <summary>Every collider in the scene on a layer in the mask, in scene order, as Unity sets no order.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, LayerMask layerMask)
		{
			Ray ray = new Ray(origin, direction);
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider collider in Host.scene.Where(g => (layerMask.value & (1 << g.layer)) != 0).SelectMany(g => g.GetComponents<Collider>()))
			{
				if (collider.Raycast(ray, out RaycastHit hit, distance))
				{
					hits.Add(hit);
				}
			}
			return hits.ToArray();
		}
	}

	public enum ForceMode
	{
		Force,
		Acceleration
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool useGravity = true;
		public float angularDrag = 0.05f;
		public float mass = 1;
		float maxAngularVelocity = 7;

		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		/// <summary>Changes the velocity by one fixed step's worth.</summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			velocity += (mode == ForceMode.Acceleration ? force : force / mass) * Time.fixedDeltaTime;
		}

		public void AddTorque(Vector3 torque)
		{
			angularVelocity += torque * Time.fixedDeltaTime;
			SetMaxAngularVelocity(maxAngularVelocity);
		}

		public void SetMaxAngularVelocity(float maximum)
		{
			maxAngularVelocity = maximum;
			if (angularVelocity.magnitude > maximum)
			{
				angularVelocity = angularVelocity.normalized * maximum;
			}
		}
	}

	/// <summary>Made by the host when it sends OnCollisionEnter or OnCollisionStay.</summary>
	public class Collision
	{
		public Vector3 relativeVelocity;
		public ContactPoint[] contacts = new ContactPoint[0];
	}

	public struct ContactPoint
	{
		public Collider otherCollider;
		public Vector3 normal;
	}
}
