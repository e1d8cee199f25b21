// Stand-in for Unity's Quaternion, written from how the game calls it: a rotation built from Euler angles (degrees, applied Z, then X, then Y).
using System;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Quaternion, this stub has no == operator, Inverse, LookRotation, Slerp or
	/// Angle.
	/// </summary>
	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity => new Quaternion (0, 0, 0, 1);

		static Quaternion Axis (float deg, float ax, float ay, float az)
		{
			double h = deg * Math.PI / 360.0;
			float s = (float)Math.Sin (h);
			return new Quaternion (ax * s, ay * s, az * s, (float)Math.Cos (h));
		}

		public static Quaternion Euler (float x, float y, float z) => Axis (y, 0, 1, 0) * Axis (x, 1, 0, 0) * Axis (z, 0, 0, 1);
		public static Quaternion Euler (Vector3 e) => Euler (e.x, e.y, e.z);

		public Vector3 eulerAngles
		{
			get
			{
				// columns of the rotation matrix R = Ry * Rx * Rz
				Vector3 f = this * Vector3.forward, u = this * Vector3.up, r = this * new Vector3 (1, 0, 0);
				double ex = Math.Asin (Math.Clamp (-f.y, -1f, 1f));
				double ey, ez;
				if (Math.Abs (f.y) < 0.9999f) { ey = Math.Atan2 (f.x, f.z); ez = Math.Atan2 (r.y, u.y); }
				else { ey = Math.Atan2 (-r.z, r.x); ez = 0; }
				return new Vector3 (Deg (ex), Deg (ey), Deg (ez));
			}
		}

		static float Deg (double rad)
		{
			float d = (float)(rad * 180.0 / Math.PI) % 360f;
			return d < 0 ? d + 360f : d + 0f;
		}

		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion (
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = 2f * Vector3.Cross (u, v);
			return v + q.w * t + Vector3.Cross (u, t);
		}
	}
}
