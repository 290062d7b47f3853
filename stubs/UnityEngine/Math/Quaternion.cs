// Stand-in for Unity's engine: UnityEngine.Quaternion (real maths).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Quaternion
	{
		public const float kEpsilon = 1E-06f;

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

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					case 3: return w;
					default: throw new IndexOutOfRangeException("Invalid Quaternion index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					case 3: w = value; break;
					default: throw new IndexOutOfRangeException("Invalid Quaternion index!");
				}
			}
		}

		public static Quaternion identity
		{
			get { return new Quaternion(0f, 0f, 0f, 1f); }
		}

		// Degrees, each in [0, 360), in Unity's order: z first, then x, then y.
		public Vector3 eulerAngles
		{
			get { return ToEulerDegrees(this); }
			set { this = Euler(value); }
		}

		public static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		// Rotation of z degrees about z, then x degrees about x, then y degrees about y.
		public static Quaternion Euler(float x, float y, float z)
		{
			double hx = x * (Math.PI / 180.0) * 0.5;
			double hy = y * (Math.PI / 180.0) * 0.5;
			double hz = z * (Math.PI / 180.0) * 0.5;
			double sx = Math.Sin(hx), cx = Math.Cos(hx);
			double sy = Math.Sin(hy), cy = Math.Cos(hy);
			double sz = Math.Sin(hz), cz = Math.Cos(hz);
			// (qy * qx) * qz
			double qw = cy * cx * cz + sy * sx * sz;
			double qx = cy * sx * cz + sy * cx * sz;
			double qy = sy * cx * cz - cy * sx * sz;
			double qz = cy * cx * sz - sy * sx * cz;
			return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		// Rotation of angle degrees about axis; a zero axis gives identity.
		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			double len = Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
			if (len < 1E-06)
			{
				return identity;
			}
			double half = angle * (Math.PI / 180.0) * 0.5;
			double s = Math.Sin(half) / len;
			return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)Math.Cos(half));
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		// Rotation whose z axis points along forward and whose y axis leans to upwards. When up is
		// parallel to forward, Unity falls back to the shortest turn from z to forward; a zero
		// forward gives identity.
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			double fx = forward.x, fy = forward.y, fz = forward.z;
			double fl = Math.Sqrt(fx * fx + fy * fy + fz * fz);
			if (fl < Vector3.kEpsilon)
			{
				return identity;
			}
			fx /= fl;
			fy /= fl;
			fz /= fl;
			// x = up cross z
			double rx = upwards.y * fz - upwards.z * fy;
			double ry = upwards.z * fx - upwards.x * fz;
			double rz = upwards.x * fy - upwards.y * fx;
			double rl = Math.Sqrt(rx * rx + ry * ry + rz * rz);
			if (rl < Vector3.kEpsilon)
			{
				return FromToRotation(Vector3.forward, new Vector3((float)fx, (float)fy, (float)fz));
			}
			rx /= rl;
			ry /= rl;
			rz /= rl;
			// y = z cross x
			double ux = fy * rz - fz * ry;
			double uy = fz * rx - fx * rz;
			double uz = fx * ry - fy * rx;
			return FromMatrix(rx, ux, fx, ry, uy, fy, rz, uz, fz);
		}

		// The shortest rotation that turns fromDirection onto toDirection.
		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			double ax = fromDirection.x, ay = fromDirection.y, az = fromDirection.z;
			double bx = toDirection.x, by = toDirection.y, bz = toDirection.z;
			double al = Math.Sqrt(ax * ax + ay * ay + az * az);
			double bl = Math.Sqrt(bx * bx + by * by + bz * bz);
			if (al < Vector3.kEpsilon || bl < Vector3.kEpsilon)
			{
				return identity;
			}
			ax /= al;
			ay /= al;
			az /= al;
			bx /= bl;
			by /= bl;
			bz /= bl;
			double d = ax * bx + ay * by + az * bz;
			if (d >= 1.0 - 1E-06)
			{
				return identity;
			}
			if (d <= -1.0 + 1E-06)
			{
				// Half turn about any axis perpendicular to from.
				double px, py, pz;
				if (Math.Abs(ax) < Math.Abs(ay) && Math.Abs(ax) < Math.Abs(az))
				{
					px = 0.0; py = az; pz = -ay;
				}
				else if (Math.Abs(ay) < Math.Abs(az))
				{
					px = -az; py = 0.0; pz = ax;
				}
				else
				{
					px = ay; py = -ax; pz = 0.0;
				}
				double pl = Math.Sqrt(px * px + py * py + pz * pz);
				return new Quaternion((float)(px / pl), (float)(py / pl), (float)(pz / pl), 0f);
			}
			double cx = ay * bz - az * by;
			double cy = az * bx - ax * bz;
			double cz = ax * by - ay * bx;
			double qw = 1.0 + d;
			double ql = Math.Sqrt(cx * cx + cy * cy + cz * cz + qw * qw);
			return new Quaternion((float)(cx / ql), (float)(cy / ql), (float)(cz / ql), (float)(qw / ql));
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
		}

		// Spherical interpolation along the shorter arc; t is clamped to 0..1.
		public static Quaternion Slerp(Quaternion from, Quaternion to, float t)
		{
			return SlerpUnclamped(from, to, Mathf.Clamp01(t));
		}

		static Quaternion SlerpUnclamped(Quaternion from, Quaternion to, float t)
		{
			float dot = Dot(from, to);
			if (dot < 0f)
			{
				dot = -dot;
				to = new Quaternion(-to.x, -to.y, -to.z, -to.w);
			}
			if (dot < 0.95f)
			{
				double angle = Math.Acos(dot);
				double sinInv = 1.0 / Math.Sin(angle);
				double sinT = Math.Sin(angle * t);
				double sinOneMinusT = Math.Sin(angle * (1.0 - t));
				return new Quaternion(
					(float)((from.x * sinOneMinusT + to.x * sinT) * sinInv),
					(float)((from.y * sinOneMinusT + to.y * sinT) * sinInv),
					(float)((from.z * sinOneMinusT + to.z * sinT) * sinInv),
					(float)((from.w * sinOneMinusT + to.w * sinT) * sinInv));
			}
			return LerpUnclamped(from, to, t);
		}

		// Normalised linear interpolation along the shorter arc; t is clamped to 0..1.
		public static Quaternion Lerp(Quaternion from, Quaternion to, float t)
		{
			return LerpUnclamped(from, to, Mathf.Clamp01(t));
		}

		static Quaternion LerpUnclamped(Quaternion from, Quaternion to, float t)
		{
			Quaternion result;
			if (Dot(from, to) < 0f)
			{
				result = new Quaternion(from.x + t * (-to.x - from.x), from.y + t * (-to.y - from.y), from.z + t * (-to.z - from.z), from.w + t * (-to.w - from.w));
			}
			else
			{
				result = new Quaternion(from.x + t * (to.x - from.x), from.y + t * (to.y - from.y), from.z + t * (to.z - from.z), from.w + t * (to.w - from.w));
			}
			return Normalize(result);
		}

		// Angle in degrees between the two rotations, 0..180.
		public static float Angle(Quaternion a, Quaternion b)
		{
			float dot = Dot(a, b);
			return Mathf.Acos(Mathf.Min(Mathf.Abs(dot), 1f)) * 2f * Mathf.Rad2Deg;
		}

		static Quaternion Normalize(Quaternion q)
		{
			float length = (float)Math.Sqrt(Dot(q, q));
			if (length < Mathf.Epsilon)
			{
				return identity;
			}
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}

		// Quaternion of the rotation matrix with rows (m00 m01 m02), (m10 m11 m12), (m20 m21 m22).
		internal static Quaternion FromMatrix(double m00, double m01, double m02, double m10, double m11, double m12, double m20, double m21, double m22)
		{
			double qx, qy, qz, qw;
			double trace = m00 + m11 + m22;
			if (trace > 0.0)
			{
				double s = Math.Sqrt(trace + 1.0) * 2.0;
				qw = 0.25 * s;
				qx = (m21 - m12) / s;
				qy = (m02 - m20) / s;
				qz = (m10 - m01) / s;
			}
			else if (m00 > m11 && m00 > m22)
			{
				double s = Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
				qw = (m21 - m12) / s;
				qx = 0.25 * s;
				qy = (m01 + m10) / s;
				qz = (m02 + m20) / s;
			}
			else if (m11 > m22)
			{
				double s = Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
				qw = (m02 - m20) / s;
				qx = (m01 + m10) / s;
				qy = 0.25 * s;
				qz = (m12 + m21) / s;
			}
			else
			{
				double s = Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
				qw = (m10 - m01) / s;
				qx = (m02 + m20) / s;
				qy = (m12 + m21) / s;
				qz = 0.25 * s;
			}
			double l = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			return new Quaternion((float)(qx / l), (float)(qy / l), (float)(qz / l), (float)(qw / l));
		}

		// Euler angles (z, then x, then y) of the rotation, in degrees within [0, 360).
		static Vector3 ToEulerDegrees(Quaternion q)
		{
			double qx = q.x, qy = q.y, qz = q.z, qw = q.w;
			double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			if (n < 1E-12)
			{
				return Vector3.zero;
			}
			qx /= n;
			qy /= n;
			qz /= n;
			qw /= n;
			double m00 = 1.0 - 2.0 * (qy * qy + qz * qz);
			double m01 = 2.0 * (qx * qy - qw * qz);
			double m02 = 2.0 * (qx * qz + qw * qy);
			double m10 = 2.0 * (qx * qy + qw * qz);
			double m11 = 1.0 - 2.0 * (qx * qx + qz * qz);
			double m12 = 2.0 * (qy * qz - qw * qx);
			double m22 = 1.0 - 2.0 * (qx * qx + qy * qy);
			double ex, ey, ez;
			if (m12 < 0.999999)
			{
				if (m12 > -0.999999)
				{
					ex = Math.Asin(-m12);
					ey = Math.Atan2(m02, m22);
					ez = Math.Atan2(m10, m11);
				}
				else
				{
					// Looking straight up or down: only y - z is defined, so z is taken as 0.
					ex = Math.PI * 0.5;
					ey = Math.Atan2(m01, m00);
					ez = 0.0;
				}
			}
			else
			{
				ex = -Math.PI * 0.5;
				ey = Math.Atan2(-m01, m00);
				ez = 0.0;
			}
			return new Vector3(ToDegrees360(ex), ToDegrees360(ey), ToDegrees360(ez));
		}

		// An angle within 1e-4 degrees of a whole degree is taken as that whole degree: that is
		// below the noise of a float quaternion, and it lets whole-degree rotations come back
		// exactly, e.g. Euler(45, 45, 0).eulerAngles.y is 45 and not 44.999996.
		static float ToDegrees360(double radians)
		{
			double degrees = radians * (180.0 / Math.PI);
			degrees %= 360.0;
			if (degrees < 0.0)
			{
				degrees += 360.0;
			}
			double whole = Math.Round(degrees);
			if (Math.Abs(degrees - whole) < 1E-04)
			{
				degrees = whole;
			}
			float result = (float)degrees;
			if (result >= 360f || result == 0f)
			{
				result = 0f;
			}
			return result;
		}

		public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
		{
			return new Quaternion(
				lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
				lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
		}

		// Rotates the point by the rotation.
		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			float x2 = rotation.x * 2f;
			float y2 = rotation.y * 2f;
			float z2 = rotation.z * 2f;
			float xx = rotation.x * x2;
			float yy = rotation.y * y2;
			float zz = rotation.z * z2;
			float xy = rotation.x * y2;
			float xz = rotation.x * z2;
			float yz = rotation.y * z2;
			float wx = rotation.w * x2;
			float wy = rotation.w * y2;
			float wz = rotation.w * z2;
			Vector3 result;
			result.x = (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
			result.y = (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z;
			result.z = (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z;
			return result;
		}

		// Unity counts rotations as equal when their dot product is above 0.999999.
		public static bool operator ==(Quaternion lhs, Quaternion rhs)
		{
			return Dot(lhs, rhs) > 0.999999f;
		}

		public static bool operator !=(Quaternion lhs, Quaternion rhs)
		{
			return !(lhs == rhs);
		}

		public override bool Equals(object other)
		{
			if (!(other is Quaternion))
			{
				return false;
			}
			Quaternion q = (Quaternion)other;
			return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}

		public string ToString(string format)
		{
			return string.Format(CultureInfo.InvariantCulture, "({0}, {1}, {2}, {3})", x.ToString(format, CultureInfo.InvariantCulture), y.ToString(format, CultureInfo.InvariantCulture), z.ToString(format, CultureInfo.InvariantCulture), w.ToString(format, CultureInfo.InvariantCulture));
		}
	}
}
