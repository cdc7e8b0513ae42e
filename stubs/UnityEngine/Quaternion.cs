// Stand-in for UnityEngine.Quaternion (the Unity engine is not available): the members the game's scripts use, with Unity's rules.
using System;

namespace UnityEngine
{
	/// <summary>A rotation. Euler angles are in degrees, applied about Z first, then X, then Y (Unity's order).</summary>
	public struct Quaternion : IEquatable<Quaternion>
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

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		/// <summary>The rotation as Euler angles, each in [0, 360). Setting it replaces the rotation.</summary>
		public Vector3 eulerAngles
		{
			get { return ToEuler(); }
			set { this = Euler(value); }
		}

		#region Construction

		public static Quaternion Euler(float x, float y, float z)
		{
			double halfToRadians = Math.PI / 360.0;
			double sx = Math.Sin(x * halfToRadians), cx = Math.Cos(x * halfToRadians);
			double sy = Math.Sin(y * halfToRadians), cy = Math.Cos(y * halfToRadians);
			double sz = Math.Sin(z * halfToRadians), cz = Math.Cos(z * halfToRadians);
			// Rotation about Y times rotation about X times rotation about Z, multiplied out.
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return Euler(euler.x, euler.y, euler.z);
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		/// <summary>The rotation that turns +Z to forward and +Y as close to up as it can; identity for a zero forward.</summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 zAxis = forward.normalized;
			if (zAxis == Vector3.zero)
			{
				return identity;
			}
			Vector3 xAxis = Vector3.Cross(upwards, zAxis).normalized;
			if (xAxis == Vector3.zero)
			{
				// Forward is parallel to up: turn the shortest way from +Z.
				return FromForward(zAxis);
			}
			Vector3 yAxis = Vector3.Cross(zAxis, xAxis);
			return FromAxes(xAxis, yAxis, zAxis);
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
		}

		#endregion

		#region Interpolation

		/// <summary>The angle in degrees between two rotations (0 when they compare equal).</summary>
		public static float Angle(Quaternion a, Quaternion b)
		{
			float dot = Dot(a, b);
			if (IsEqualByDot(dot))
			{
				return 0f;
			}
			return (float)(Math.Acos(Math.Min(Math.Abs(dot), 1.0)) * 2.0 * 180.0 / Math.PI);
		}

		/// <summary>Turns from towards to by at most maxDegreesDelta; gives to itself once within reach.</summary>
		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			if (angle <= maxDegreesDelta)
			{
				return to;
			}
			return SlerpUnclamped(from, to, maxDegreesDelta / angle);
		}

		#endregion

		#region Operators

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		/// <summary>Rotates the vector.</summary>
		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			// v' = v + 2w (q x v) + 2 q x (q x v), q the vector part.
			Vector3 q = new Vector3(rotation.x, rotation.y, rotation.z);
			Vector3 t = 2f * Vector3.Cross(q, point);
			return point + rotation.w * t + Vector3.Cross(q, t);
		}

		/// <summary>Approximate, as Unity: the dot product is above 1 - 1e-6.</summary>
		public static bool operator ==(Quaternion a, Quaternion b)
		{
			return IsEqualByDot(Dot(a, b));
		}

		public static bool operator !=(Quaternion a, Quaternion b)
		{
			return !(a == b);
		}

		/// <summary>Exact, component by component (unlike ==).</summary>
		public bool Equals(Quaternion other)
		{
			return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
		}

		public override bool Equals(object other)
		{
			return other is Quaternion quaternion && Equals(quaternion);
		}

		public override int GetHashCode()
		{
			return HashCode.Combine(x, y, z, w);
		}

		#endregion

		#region Helpers

		private static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		private static bool IsEqualByDot(float dot)
		{
			return dot > 1f - 1e-6f;
		}

		private static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			double ax = a.x, ay = a.y, az = a.z, aw = a.w;
			double bx = b.x, by = b.y, bz = b.z, bw = b.w;
			double cosine = ax * bx + ay * by + az * bz + aw * bw;
			if (cosine < 0.0)
			{
				// Go the short way round.
				cosine = -cosine;
				bx = -bx;
				by = -by;
				bz = -bz;
				bw = -bw;
			}
			double weightA, weightB;
			if (cosine > 0.9999)
			{
				weightA = 1.0 - t;
				weightB = t;
			}
			else
			{
				double angle = Math.Acos(Math.Min(cosine, 1.0));
				double sine = Math.Sin(angle);
				weightA = Math.Sin((1.0 - t) * angle) / sine;
				weightB = Math.Sin(t * angle) / sine;
			}
			double rx = weightA * ax + weightB * bx;
			double ry = weightA * ay + weightB * by;
			double rz = weightA * az + weightB * bz;
			double rw = weightA * aw + weightB * bw;
			double length = Math.Sqrt(rx * rx + ry * ry + rz * rz + rw * rw);
			if (length < 1e-12)
			{
				return identity;
			}
			return new Quaternion((float)(rx / length), (float)(ry / length), (float)(rz / length), (float)(rw / length));
		}

		/// <summary>The rotation whose matrix has these (orthonormal) columns.</summary>
		private static Quaternion FromAxes(Vector3 xAxis, Vector3 yAxis, Vector3 zAxis)
		{
			double m00 = xAxis.x, m01 = yAxis.x, m02 = zAxis.x;
			double m10 = xAxis.y, m11 = yAxis.y, m12 = zAxis.y;
			double m20 = xAxis.z, m21 = yAxis.z, m22 = zAxis.z;
			double trace = m00 + m11 + m22;
			double qx, qy, qz, qw;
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
			double length = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			return new Quaternion((float)(qx / length), (float)(qy / length), (float)(qz / length), (float)(qw / length));
		}

		/// <summary>The shortest rotation taking +Z to the given unit direction.</summary>
		private static Quaternion FromForward(Vector3 direction)
		{
			if (direction.z < -0.999999f)
			{
				// Straight back: half a turn about Y.
				return new Quaternion(0f, 1f, 0f, 0f);
			}
			// Half-way vector trick: axis = +Z x d, w = 1 + +Z . d, then normalise.
			double qx = -direction.y, qy = direction.x, qz = 0.0, qw = 1.0 + direction.z;
			double length = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			return new Quaternion((float)(qx / length), (float)(qy / length), (float)(qz / length), (float)(qw / length));
		}

		/// <summary>Euler angles (Z, then X, then Y), worked out in double precision, each in [0, 360).</summary>
		private Vector3 ToEuler()
		{
			double qx = x, qy = y, qz = z, qw = w;
			double length = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			if (length < 1e-12)
			{
				return Vector3.zero;
			}
			qx /= length;
			qy /= length;
			qz /= length;
			qw /= length;
			// The matrix entries needed; for R = Ry * Rx * Rz, m12 = -sin(x).
			double m12 = 2.0 * (qy * qz - qw * qx);
			double sinX = Math.Max(-1.0, Math.Min(1.0, -m12));
			double angleX, angleY, angleZ;
			if (Math.Abs(sinX) < 1.0 - 1e-6)
			{
				double m02 = 2.0 * (qx * qz + qw * qy);
				double m22 = 1.0 - 2.0 * (qx * qx + qy * qy);
				double m10 = 2.0 * (qx * qy + qw * qz);
				double m11 = 1.0 - 2.0 * (qx * qx + qz * qz);
				angleX = Math.Asin(sinX);
				angleY = Math.Atan2(m02, m22);
				angleZ = Math.Atan2(m10, m11);
			}
			else
			{
				// Gimbal lock (x = +-90): only y -+ z is defined, so z is taken as 0.
				double m00 = 1.0 - 2.0 * (qy * qy + qz * qz);
				double m01 = 2.0 * (qx * qy - qw * qz);
				angleX = sinX > 0.0 ? Math.PI / 2.0 : -Math.PI / 2.0;
				angleY = Math.Atan2(sinX > 0.0 ? m01 : -m01, m00);
				angleZ = 0.0;
			}
			return new Vector3(ToDegrees360(angleX), ToDegrees360(angleY), ToDegrees360(angleZ));
		}

		private static float ToDegrees360(double radians)
		{
			double degrees = radians * 180.0 / Math.PI % 360.0;
			if (degrees < 0.0)
			{
				degrees += 360.0;
			}
			float result = (float)degrees + 0f;
			return result >= 360f ? 0f : result;
		}

		#endregion
	}
}
