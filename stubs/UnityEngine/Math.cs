// A stand-in for the Unity engine, not Unity: its vector and rotation math, handed on to
// System.Numerics and System.Math.
using System;
using N = System.Numerics;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 right => new Vector3(1, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 back => new Vector3(0, 0, -1);

		public float magnitude => ((N.Vector3)this).Length();

		/// <summary>Zero for a vector too short to normalize.</summary>
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		public void Normalize()
		{
			this = normalized;
		}

		public void Scale(Vector3 scale)
		{
			x *= scale.x;
			y *= scale.y;
			z *= scale.z;
		}

		public static float Dot(Vector3 a, Vector3 b)
		{
			return N.Vector3.Dot(a, b);
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return N.Vector3.Distance(a, b);
		}

		public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
		public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
		public static Vector3 operator +(Vector3 a, Vector3 b) => (N.Vector3)a + (N.Vector3)b;
		public static Vector3 operator -(Vector3 a, Vector3 b) => (N.Vector3)a - (N.Vector3)b;
		public static Vector3 operator -(Vector3 a) => -(N.Vector3)a;
		public static Vector3 operator *(Vector3 a, float d) => (N.Vector3)a * d;
		public static Vector3 operator *(float d, Vector3 a) => (N.Vector3)a * d;
		public static Vector3 operator /(Vector3 a, float d) => (N.Vector3)a / d;

		/// <summary>Equal within a small tolerance, as in Unity.</summary>
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

		public override bool Equals(object other)
		{
			return other is Vector3 v && this == v;
		}

		public override int GetHashCode()
		{
			return ((N.Vector3)this).GetHashCode();
		}

		public override string ToString()
		{
			return $"({x:0.00}, {y:0.00}, {z:0.00})";
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion(0, 0, 0, 1);

		public static implicit operator N.Quaternion(Quaternion q) => new N.Quaternion(q.x, q.y, q.z, q.w);
		public static implicit operator Quaternion(N.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);

		/// <summary>Degrees about the axis; no turn about a zero axis.</summary>
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			if (axis.magnitude < 1e-6f)
			{
				return identity;
			}
			return N.Quaternion.CreateFromAxisAngle(axis.normalized, angle * Mathf.PI / 180f);
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			return N.Quaternion.Slerp(a, b, Math.Clamp(t, 0f, 1f));
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			N.Vector3 from = fromDirection.normalized;
			N.Vector3 to = toDirection.normalized;
			float dot = N.Vector3.Dot(from, to);
			if (dot < -0.99999f)
			{
				// Opposite directions: half a turn about any axis square to them.
				N.Vector3 axis = N.Vector3.Cross(from, N.Vector3.UnitX);
				if (axis.Length() < 1e-3f)
				{
					axis = N.Vector3.Cross(from, N.Vector3.UnitY);
				}
				return N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis), Mathf.PI);
			}
			N.Vector3 cross = N.Vector3.Cross(from, to);
			return N.Quaternion.Normalize(new N.Quaternion(cross, 1f + dot));
		}

		/// <summary>Forward along the direction, with world up kept up.</summary>
		internal static Quaternion LookRotation(Vector3 forward)
		{
			// A zero direction gives NaN components here, because Normalize divides by a zero
			// length; Unity instead returns the identity rotation and logs that the viewing vector
			// is zero.
			N.Vector3 z = N.Vector3.Normalize(forward);
			N.Vector3 x = N.Vector3.Cross(N.Vector3.UnitY, z);
			x = x.Length() < 1e-6f ? N.Vector3.UnitX : N.Vector3.Normalize(x);
			N.Vector3 y = N.Vector3.Cross(z, x);
			return N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1));
		}

		/// <summary>b first, then a.</summary>
		public static Quaternion operator *(Quaternion a, Quaternion b) => (N.Quaternion)a * (N.Quaternion)b;
		public static Vector3 operator *(Quaternion q, Vector3 v) => N.Vector3.Transform(v, q);
	}

	public struct Matrix4x4
	{
		readonly N.Matrix4x4 m;

		Matrix4x4(N.Matrix4x4 m)
		{
			this.m = m;
		}

		internal static Matrix4x4 TRS(Vector3 position, Quaternion rotation, Vector3 scale)
		{
			return new Matrix4x4(N.Matrix4x4.CreateScale(scale) * N.Matrix4x4.CreateFromQuaternion(rotation) * N.Matrix4x4.CreateTranslation(position));
		}

		internal Matrix4x4 inverse
		{
			get
			{
				N.Matrix4x4.Invert(m, out N.Matrix4x4 result);
				return new Matrix4x4(result);
			}
		}

		public Vector3 MultiplyPoint3x4(Vector3 point)
		{
			return N.Vector3.Transform(point, m);
		}

		public Vector3 MultiplyVector(Vector3 vector)
		{
			return N.Vector3.TransformNormal(vector, m);
		}
	}

	public static class Mathf
	{
		public const float PI = MathF.PI;

		public static float Sin(float f) => MathF.Sin(f);
		public static float Min(float a, float b) => Math.Min(a, b);
		public static float Abs(float f) => Math.Abs(f);

		/// <summary>Halves go to the even number.</summary>
		public static float Round(float f) => MathF.Round(f);
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		/// <summary>
		/// NextDouble never returns 1, so values fall in [0, 1) here, while Unity's Random.value is
		/// inclusive at both ends and can return 1.
		/// </summary>
		public static float value => (float)generator.NextDouble();

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 point;
				do
				{
					point = new Vector3(value * 2 - 1, value * 2 - 1, value * 2 - 1);
				}
				while (point.magnitude > 1);
				return point;
			}
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public struct LayerMask
	{
		public int value;

		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public struct Bounds
	{
		public Vector3 extents;
	}
}
