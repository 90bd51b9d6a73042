// Stands in for Unity: the value types and maths the game uses (Vector2/3, Quaternion, Color, Rect, Ray,
// RaycastHit, Resolution, Mathf, AnimationCurve). Quaternion.Euler uses Unity's order (Z, then X, then Y).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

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

		public static float Dot(Vector3 lhs, Vector3 rhs)
		{
			return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z;
		}

		internal static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator -(Vector3 a)
		{
			return new Vector3(-a.x, -a.y, -a.z);
		}

		public static Vector3 operator *(Vector3 a, float d)
		{
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator *(float d, Vector3 a)
		{
			return a * d;
		}

		public static Vector3 operator /(Vector3 a, float d)
		{
			return new Vector3(a.x / d, a.y / d, a.z / d);
		}

		/// <summary>Equal when closer than 1e-5, as in Unity.</summary>
		public static bool operator ==(Vector3 a, Vector3 b)
		{
			Vector3 d = a - b;
			return Dot(d, d) < 1e-10f;
		}

		public static bool operator !=(Vector3 a, Vector3 b)
		{
			return !(a == b);
		}

		public override bool Equals(object other)
		{
			return other is Vector3 && this == (Vector3)other;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
		}

		public override string ToString()
		{
			return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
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

		internal static Quaternion identity
		{
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}

		internal static Quaternion AngleAxis(float fDegrees, Vector3 vAxis)
		{
			float fHalf = fDegrees * Mathf.Deg2Rad * 0.5f;
			float fSin = (float)Math.Sin(fHalf);
			return new Quaternion(vAxis.x * fSin, vAxis.y * fSin, vAxis.z * fSin, (float)Math.Cos(fHalf));
		}

		internal static Quaternion Euler(Vector3 v)
		{
			return AngleAxis(v.y, new Vector3(0f, 1f, 0f)) * AngleAxis(v.x, new Vector3(1f, 0f, 0f)) * AngleAxis(v.z, new Vector3(0f, 0f, 1f));
		}

		public static Quaternion Inverse(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		/// <summary>
		/// This getter is read-only and internal, unlike Unity, where eulerAngles is public and can
		/// also be set. As in Unity, each angle comes back in degrees, wrapped by Degrees into the
		/// range 0 to 360.
		/// </summary>
		internal Vector3 eulerAngles
		{
			get
			{
				double dSinX = Math.Max(-1.0, Math.Min(1.0, 2.0 * (w * x - y * z)));
				double dX = Math.Asin(dSinX);
				double dY = Math.Atan2(2.0 * (w * y + x * z), 1.0 - 2.0 * (x * x + y * y));
				double dZ = Math.Atan2(2.0 * (w * z + x * y), 1.0 - 2.0 * (x * x + z * z));
				return new Vector3(Degrees(dX), Degrees(dY), Degrees(dZ));
			}
		}

		private static float Degrees(double dRadians)
		{
			float f = (float)(dRadians / Mathf.Deg2Rad) % 360f;
			return f < 0f ? f + 360f : f;
		}

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0f) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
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

		public Color(float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public static Color black
		{
			get { return new Color(0f, 0f, 0f, 1f); }
		}

		public static Color red
		{
			get { return new Color(1f, 0f, 0f, 1f); }
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float left, float top, float width, float height)
		{
			x = left;
			y = top;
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
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		internal Collider m_Collider;
		internal Vector3 m_vPoint;

		public Collider collider
		{
			get { return m_Collider; }
		}

		/// <summary>
		/// This always gives the collider's transform, unlike Unity, which gives the transform of
		/// the Rigidbody attached to the hit collider when there is one.
		/// </summary>
		public Transform transform
		{
			get { return m_Collider != null ? m_Collider.transform : null; }
		}

		public Vector3 point
		{
			get { return m_vPoint; }
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	public static class Mathf
	{
		public const float Deg2Rad = (float)(Math.PI / 180.0);

		public static float Sin(float f)
		{
			return (float)Math.Sin(f);
		}

		public static float Max(float a, float b)
		{
			return Math.Max(a, b);
		}
	}

	/// <summary>A curve of keys (time, value), evaluated by linear interpolation, clamped at both ends.</summary>
	public class AnimationCurve
	{
		private List<Vector2> m_listKeys = new List<Vector2>();

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			AnimationCurve curve = new AnimationCurve();
			curve.m_listKeys.Add(new Vector2(timeStart, valueStart));
			curve.m_listKeys.Add(new Vector2(timeEnd, valueEnd));
			return curve;
		}

		public float Evaluate(float time)
		{
			if (m_listKeys.Count == 0)
			{
				return 0f;
			}
			if (time <= m_listKeys[0].x)
			{
				return m_listKeys[0].y;
			}
			for (int i = 1; i < m_listKeys.Count; ++i)
			{
				Vector2 vFrom = m_listKeys[i - 1];
				Vector2 vTo = m_listKeys[i];
				if (time <= vTo.x)
				{
					return vFrom.y + (vTo.y - vFrom.y) * (time - vFrom.x) / (vTo.x - vFrom.x);
				}
			}
			return m_listKeys[m_listKeys.Count - 1].y;
		}
	}
}
