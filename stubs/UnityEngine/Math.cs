// Stand-in for the Unity engine's math types: vectors, quaternions, colours, rectangles and random numbers.
using System;
using Numerics = System.Numerics;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero
		{
			get { return new Vector3(0.0f, 0.0f, 0.0f); }
		}

		public static Vector3 up
		{
			get { return new Vector3(0.0f, 1.0f, 0.0f); }
		}

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}

		public Vector3 normalized
		{
			get
			{
				float length = magnitude;
				return length > 1e-5f ? this * (1.0f / length) : zero;
			}
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static float Dot(Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		/// <summary>
		/// The angle between two directions, in degrees; 0 when either is zero.
		/// </summary>
		public static float Angle(Vector3 from, Vector3 to)
		{
			float lengths = from.magnitude * to.magnitude;
			if (lengths < 1e-15f)
			{
				return 0.0f;
			}
			return (float)(Math.Acos(Mathf.Clamp(Dot(from, to) / lengths, -1.0f, 1.0f)) * 180.0 / Math.PI);
		}

		/// <summary>
		/// Turns the direction and blends the length; falls back to a straight blend when either
		/// vector is zero or they point apart.
		/// </summary>
		public static Vector3 Slerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp(t, 0.0f, 1.0f);
			Numerics.Vector3 axis = Numerics.Vector3.Cross(a.ToNumerics(), b.ToNumerics());
			float angle = Angle(a, b);
			if (axis.Length() < 1e-6f || angle < 1e-3f)
			{
				return a + (b - a) * t;
			}
			float length = Mathf.Lerp(a.magnitude, b.magnitude, t);
			return Quaternion.AngleAxis(angle * t, FromNumerics(axis)) * a.normalized * length;
		}

		internal Numerics.Vector3 ToNumerics()
		{
			return new Numerics.Vector3(x, y, z);
		}

		internal static Vector3 FromNumerics(Numerics.Vector3 v)
		{
			return new Vector3(v.X, v.Y, v.Z);
		}

		public override string ToString()
		{
			return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0.0f, 0.0f, 0.0f, 1.0f); }
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return From(a.ToNumerics() * b.ToNumerics());
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			return Vector3.FromNumerics(Numerics.Vector3.Transform(point.ToNumerics(), rotation.ToNumerics()));
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			return From(Numerics.Quaternion.CreateFromAxisAngle(axis.normalized.ToNumerics(), angle * Mathf.Deg2Rad));
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			return From(Numerics.Quaternion.Inverse(rotation.ToNumerics()));
		}

		/// <summary>
		/// The rotation whose forward is the given direction and whose up leans to the world's up.
		/// </summary>
		public static Quaternion LookRotation(Vector3 forward)
		{
			Numerics.Vector3 ahead = forward.normalized.ToNumerics();
			// A zero direction silently gives identity here; Unity also returns identity but logs
			// that the viewing vector is zero.
			if (ahead == Numerics.Vector3.Zero)
			{
				return identity;
			}
			Numerics.Vector3 side = Numerics.Vector3.Cross(Numerics.Vector3.UnitY, ahead);
			side = side.Length() < 1e-6f ? Numerics.Vector3.UnitX : Numerics.Vector3.Normalize(side);
			Numerics.Vector3 top = Numerics.Vector3.Cross(ahead, side);
			Numerics.Matrix4x4 basis = new Numerics.Matrix4x4(
				side.X, side.Y, side.Z, 0.0f,
				top.X, top.Y, top.Z, 0.0f,
				ahead.X, ahead.Y, ahead.Z, 0.0f,
				0.0f, 0.0f, 0.0f, 1.0f);
			return From(Numerics.Quaternion.CreateFromRotationMatrix(basis));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			return From(Numerics.Quaternion.Slerp(a.ToNumerics(), b.ToNumerics(), Mathf.Clamp(t, 0.0f, 1.0f)));
		}

		Numerics.Quaternion ToNumerics()
		{
			return new Numerics.Quaternion(x, y, z, w);
		}

		/// <summary>
		/// Every result is normalised here, including the product of two quaternions, which Unity
		/// leaves as computed.
		/// </summary>
		static Quaternion From(Numerics.Quaternion q)
		{
			q = Numerics.Quaternion.Normalize(q);
			return new Quaternion(q.X, q.Y, q.Z, q.W);
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color red
		{
			get { return new Color(1.0f, 0.0f, 0.0f, 1.0f); }
		}
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public override string ToString()
		{
			return string.Format("(x:{0:F0}, y:{1:F0}, width:{2:F0}, height:{3:F0})", x, y, width, height);
		}
	}

	public static class Mathf
	{
		public const float Infinity = float.PositiveInfinity;

		public const float Deg2Rad = (float)(Math.PI / 180.0);

		public static float Clamp(float value, float min, float max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static int Clamp(int value, int min, int max)
		{
			return value < min ? min : value > max ? max : value;
		}

		public static float Lerp(float a, float b, float t)
		{
			return a + (b - a) * Clamp(t, 0.0f, 1.0f);
		}
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		/// <summary>
		/// The result here is always below max, while Unity's float Range can return max itself;
		/// there is also no int overload, unlike Unity.
		/// </summary>
		public static float Range(float min, float max)
		{
			return min + (float)generator.NextDouble() * (max - min);
		}
	}
}
