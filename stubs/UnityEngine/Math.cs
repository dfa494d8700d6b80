// Stand-in for Unity's math types, written from the game's calls and Unity's documented behaviour, not from Unity's sources.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public const float kEpsilon = 1E-05f;
		public float x;
		public float y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }
		public static Vector2 up { get { return new Vector2(0f, 1f); } }
		public static Vector2 down { get { return new Vector2(0f, -1f); } }
		public static Vector2 right { get { return new Vector2(1f, 0f); } }
		public static Vector2 left { get { return new Vector2(-1f, 0f); } }

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					default: throw new IndexOutOfRangeException("Invalid Vector2 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector2 index!");
				}
			}
		}

		public void Set(float newX, float newY) { x = newX; y = newY; }

		public float magnitude { get { return MathF.Sqrt(x * x + y * y); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public Vector2 normalized { get { Vector2 v = this; v.Normalize(); return v; } }

		public void Normalize()
		{
			float m = magnitude;
			if (m > kEpsilon) { x /= m; y /= m; }
			else { x = 0f; y = 0f; }
		}

		public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
		public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
		public static float SqrMagnitude(Vector2 a) { return a.x * a.x + a.y * a.y; }
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Vector2 LerpUnclamped(Vector2 a, Vector2 b, float t) { return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
		public static Vector2 Scale(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }
		public void Scale(Vector2 scale) { x *= scale.x; y *= scale.y; }
		public static Vector2 Min(Vector2 a, Vector2 b) { return new Vector2(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y)); }
		public static Vector2 Max(Vector2 a, Vector2 b) { return new Vector2(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y)); }

		public static float Angle(Vector2 from, Vector2 to)
		{
			return MathF.Acos(Mathf.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * Mathf.Rad2Deg;
		}

		public static Vector2 ClampMagnitude(Vector2 vector, float maxLength)
		{
			if (vector.sqrMagnitude > maxLength * maxLength) return vector.normalized * maxLength;
			return vector;
		}

		public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
		{
			Vector2 d = target - current;
			float m = d.magnitude;
			if (m <= maxDistanceDelta || m == 0f) return target;
			return current + d / m * maxDistanceDelta;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator ==(Vector2 a, Vector2 b) { return SqrMagnitude(a - b) < 9.99999944E-11f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }

		public override bool Equals(object other)
		{
			if (!(other is Vector2)) return false;
			Vector2 v = (Vector2)other;
			return x.Equals(v.x) && y.Equals(v.y);
		}

		public override int GetHashCode() { return HashCode.Combine(x, y); }
		public override string ToString() { return ToString("F1"); }
		public string ToString(string format)
		{
			return "(" + x.ToString(format, CultureInfo.InvariantCulture) + ", " + y.ToString(format, CultureInfo.InvariantCulture) + ")";
		}
	}

	public struct Vector3
	{
		public const float kEpsilon = 1E-05f;
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		public void Set(float newX, float newY, float newZ) { x = newX; y = newY; z = newZ; }

		public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { return Normalize(this); } }
		public void Normalize() { this = Normalize(this); }

		public static float Magnitude(Vector3 a) { return a.magnitude; }
		public static float SqrMagnitude(Vector3 a) { return a.sqrMagnitude; }

		public static Vector3 Normalize(Vector3 value)
		{
			float m = value.magnitude;
			if (m > kEpsilon) return value / m;
			return zero;
		}

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }

		public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t)
		{
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		static Vector3 AnyPerpendicular(Vector3 v)
		{
			Vector3 p = Cross(v, right);
			if (p.sqrMagnitude < 1e-6f) p = Cross(v, up);
			return p.normalized;
		}

		public static Vector3 Slerp(Vector3 a, Vector3 b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }

		public static Vector3 SlerpUnclamped(Vector3 a, Vector3 b, float t)
		{
			float ma = a.magnitude, mb = b.magnitude;
			if (ma < kEpsilon || mb < kEpsilon) return LerpUnclamped(a, b, t);
			Vector3 da = a / ma, db = b / mb;
			float mag = ma + (mb - ma) * t;
			float dot = Mathf.Clamp(Dot(da, db), -1f, 1f);
			if (dot > 0.9995f) return LerpUnclamped(da, db, t).normalized * mag;
			Vector3 axis = dot < -0.9995f ? AnyPerpendicular(da) : Cross(da, db).normalized;
			float angle = MathF.Acos(dot) * t * Mathf.Rad2Deg;
			return Quaternion.AngleAxis(angle, axis) * da * mag;
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 d = target - current;
			float m = d.magnitude;
			if (m <= maxDistanceDelta || m == 0f) return target;
			return current + d / m * maxDistanceDelta;
		}

		public static Vector3 RotateTowards(Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta)
		{
			float cm = current.magnitude, tm = target.magnitude;
			if (cm < kEpsilon || tm < kEpsilon) return MoveTowards(current, target, maxMagnitudeDelta);
			Vector3 cd = current / cm, td = target / tm;
			float newMag = Mathf.MoveTowards(cm, tm, maxMagnitudeDelta);
			float dot = Mathf.Clamp(Dot(cd, td), -1f, 1f);
			float angle = MathF.Acos(dot);
			if (angle <= maxRadiansDelta) return td * newMag;
			Vector3 axis = dot < -0.9995f ? AnyPerpendicular(cd) : Cross(cd, td).normalized;
			return Quaternion.AngleAxis(maxRadiansDelta * Mathf.Rad2Deg, axis) * cd * newMag;
		}

		public static float Angle(Vector3 from, Vector3 to)
		{
			return MathF.Acos(Mathf.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * Mathf.Rad2Deg;
		}

		public static Vector3 Project(Vector3 vector, Vector3 onNormal)
		{
			float n = Dot(onNormal, onNormal);
			if (n < float.Epsilon) return zero;
			return onNormal * (Dot(vector, onNormal) / n);
		}

		public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal) { return vector - Project(vector, planeNormal); }
		public static Vector3 Reflect(Vector3 inDirection, Vector3 inNormal) { return -2f * Dot(inNormal, inDirection) * inNormal + inDirection; }
		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		public void Scale(Vector3 scale) { x *= scale.x; y *= scale.y; z *= scale.z; }
		public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z)); }
		public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z)); }

		public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
		{
			if (vector.sqrMagnitude > maxLength * maxLength) return vector.normalized * maxLength;
			return vector;
		}

		public static void OrthoNormalize(ref Vector3 normal, ref Vector3 tangent)
		{
			normal = Normalize(normal);
			tangent = Normalize(tangent - Project(tangent, normal));
			if (tangent == zero) tangent = AnyPerpendicular(normal);
		}

		public static void OrthoNormalize(ref Vector3 normal, ref Vector3 tangent, ref Vector3 binormal)
		{
			OrthoNormalize(ref normal, ref tangent);
			binormal = Normalize(binormal - Project(binormal, normal) - Project(binormal, tangent));
			if (binormal == zero) binormal = Cross(normal, tangent);
		}

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, Mathf.Infinity, Time.deltaTime);
		}

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
		}

		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			if (deltaTime <= 0f) return current;
			smoothTime = MathF.Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float k = omega * deltaTime;
			float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
			Vector3 goal = target;
			Vector3 offset = ClampMagnitude(current - target, maxSpeed * smoothTime);
			target = current - offset;
			Vector3 temp = (currentVelocity + omega * offset) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * decay;
			Vector3 result = target + (offset + temp) * decay;
			if (Dot(goal - current, result - goal) > 0f)
			{
				result = goal;
				currentVelocity = zero;
			}
			return result;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return SqrMagnitude(a - b) < 9.99999944E-11f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (!(other is Vector3)) return false;
			Vector3 v = (Vector3)other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z);
		}

		public override int GetHashCode() { return HashCode.Combine(x, y, z); }
		public override string ToString() { return ToString("F1"); }
		public string ToString(string format)
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			return "(" + x.ToString(format, c) + ", " + y.ToString(format, c) + ", " + z.ToString(format, c) + ")";
		}
	}

	public struct Vector4
	{
		public const float kEpsilon = 1E-05f;
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public Vector4(float x, float y, float z) { this.x = x; this.y = y; this.z = z; w = 0f; }
		public Vector4(float x, float y) { this.x = x; this.y = y; z = 0f; w = 0f; }

		public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }
		public static Vector4 one { get { return new Vector4(1f, 1f, 1f, 1f); } }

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
					default: throw new IndexOutOfRangeException("Invalid Vector4 index!");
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
					default: throw new IndexOutOfRangeException("Invalid Vector4 index!");
				}
			}
		}

		public void Set(float newX, float newY, float newZ, float newW) { x = newX; y = newY; z = newZ; w = newW; }

		public float magnitude { get { return MathF.Sqrt(Dot(this, this)); } }
		public float sqrMagnitude { get { return Dot(this, this); } }
		public Vector4 normalized { get { Vector4 v = this; v.Normalize(); return v; } }

		public void Normalize()
		{
			float m = magnitude;
			this = m > kEpsilon ? this / m : zero;
		}

		public static float Dot(Vector4 a, Vector4 b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
		public static float Distance(Vector4 a, Vector4 b) { return (a - b).magnitude; }
		public static float SqrMagnitude(Vector4 a) { return Dot(a, a); }
		public static Vector4 Lerp(Vector4 a, Vector4 b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }
		public static Vector4 LerpUnclamped(Vector4 a, Vector4 b, float t) { return a + (b - a) * t; }
		public static Vector4 Scale(Vector4 a, Vector4 b) { return new Vector4(a.x * b.x, a.y * b.y, a.z * b.z, a.w * b.w); }
		public static Vector4 Min(Vector4 a, Vector4 b) { return new Vector4(MathF.Min(a.x, b.x), MathF.Min(a.y, b.y), MathF.Min(a.z, b.z), MathF.Min(a.w, b.w)); }
		public static Vector4 Max(Vector4 a, Vector4 b) { return new Vector4(MathF.Max(a.x, b.x), MathF.Max(a.y, b.y), MathF.Max(a.z, b.z), MathF.Max(a.w, b.w)); }

		public static Vector4 MoveTowards(Vector4 current, Vector4 target, float maxDistanceDelta)
		{
			Vector4 d = target - current;
			float m = d.magnitude;
			if (m <= maxDistanceDelta || m == 0f) return target;
			return current + d / m * maxDistanceDelta;
		}

		public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w); }
		public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w); }
		public static Vector4 operator -(Vector4 a) { return new Vector4(-a.x, -a.y, -a.z, -a.w); }
		public static Vector4 operator *(Vector4 a, float d) { return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d); }
		public static Vector4 operator *(float d, Vector4 a) { return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d); }
		public static Vector4 operator /(Vector4 a, float d) { return new Vector4(a.x / d, a.y / d, a.z / d, a.w / d); }
		public static bool operator ==(Vector4 a, Vector4 b) { return SqrMagnitude(a - b) < 9.99999944E-11f; }
		public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }

		public static implicit operator Vector4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0f); }
		public static implicit operator Vector3(Vector4 v) { return new Vector3(v.x, v.y, v.z); }
		public static implicit operator Vector4(Vector2 v) { return new Vector4(v.x, v.y, 0f, 0f); }
		public static implicit operator Vector2(Vector4 v) { return new Vector2(v.x, v.y); }

		public override bool Equals(object other)
		{
			if (!(other is Vector4)) return false;
			Vector4 v = (Vector4)other;
			return x.Equals(v.x) && y.Equals(v.y) && z.Equals(v.z) && w.Equals(v.w);
		}

		public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }
		public override string ToString() { return ToString("F1"); }
		public string ToString(string format)
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			return "(" + x.ToString(format, c) + ", " + y.ToString(format, c) + ", " + z.ToString(format, c) + ", " + w.ToString(format, c) + ")";
		}
	}

	public struct Quaternion
	{
		public const float kEpsilon = 1E-06f;
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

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

		public void Set(float newX, float newY, float newZ, float newW) { x = newX; y = newY; z = newZ; w = newW; }

		public Quaternion normalized { get { return Normalize(this); } }
		public void Normalize() { this = Normalize(this); }

		public static Quaternion Normalize(Quaternion q)
		{
			float m = MathF.Sqrt(Dot(q, q));
			if (m < float.Epsilon) return identity;
			return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
		}

		public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }

		public static Quaternion Inverse(Quaternion q)
		{
			float n = Dot(q, q);
			if (n < float.Epsilon) return identity;
			return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}

		static Quaternion FromEulerRad(double ex, double ey, double ez)
		{
			double cx = Math.Cos(ex * 0.5), sx = Math.Sin(ex * 0.5);
			double cy = Math.Cos(ey * 0.5), sy = Math.Sin(ey * 0.5);
			double cz = Math.Cos(ez * 0.5), sz = Math.Sin(ez * 0.5);
			return new Quaternion(
				(float)(cy * sx * cz + sy * cx * sz),
				(float)(sy * cx * cz - cy * sx * sz),
				(float)(cy * cx * sz - sy * sx * cz),
				(float)(cy * cx * cz + sy * sx * sz));
		}

		Vector3 ToEulerRad()
		{
			double qx = x, qy = y, qz = z, qw = w;
			double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
			if (n < 1e-30) return Vector3.zero;
			qx /= n; qy /= n; qz /= n; qw /= n;
			double m00 = 1 - 2 * (qy * qy + qz * qz);
			double m02 = 2 * (qx * qz + qw * qy);
			double m10 = 2 * (qx * qy + qw * qz);
			double m11 = 1 - 2 * (qx * qx + qz * qz);
			double m12 = 2 * (qy * qz - qw * qx);
			double m20 = 2 * (qx * qz - qw * qy);
			double m22 = 1 - 2 * (qx * qx + qy * qy);
			double sinX = Math.Clamp(-m12, -1.0, 1.0);
			double ex = Math.Asin(sinX), ey, ez;
			if (Math.Abs(sinX) > 0.9999995)
			{
				ey = Math.Atan2(-m20, m00);
				ez = 0;
			}
			else
			{
				ey = Math.Atan2(m02, m22);
				ez = Math.Atan2(m10, m11);
			}
			return new Vector3((float)ex, (float)ey, (float)ez);
		}

		static float WrapDegrees(float a)
		{
			a %= 360f;
			if (a < 0f) a += 360f;
			if (a >= 360f) a = 0f;
			return a + 0f;
		}

		public Vector3 eulerAngles
		{
			get
			{
				Vector3 r = ToEulerRad() * Mathf.Rad2Deg;
				return new Vector3(WrapDegrees(r.x), WrapDegrees(r.y), WrapDegrees(r.z));
			}
			set { this = Euler(value); }
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			const double d2r = Math.PI / 180.0;
			return FromEulerRad(x * d2r, y * d2r, z * d2r);
		}

		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }
		public static Quaternion EulerAngles(float x, float y, float z) { return FromEulerRad(x, y, z); }
		public static Quaternion EulerAngles(Vector3 euler) { return FromEulerRad(euler.x, euler.y, euler.z); }
		public static Quaternion EulerRotation(float x, float y, float z) { return FromEulerRad(x, y, z); }
		public static Quaternion EulerRotation(Vector3 euler) { return FromEulerRad(euler.x, euler.y, euler.z); }
		public Vector3 ToEulerAngles() { return ToEulerRad(); }
		public void SetEulerAngles(float x, float y, float z) { this = FromEulerRad(x, y, z); }
		public void SetEulerAngles(Vector3 euler) { this = FromEulerRad(euler.x, euler.y, euler.z); }

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float m = axis.magnitude;
			if (m < Vector3.kEpsilon) return identity;
			float half = angle * Mathf.Deg2Rad * 0.5f;
			float s = MathF.Sin(half) / m;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, MathF.Cos(half));
		}

		public static Quaternion AxisAngle(Vector3 axis, float angle) { return AngleAxis(angle * Mathf.Rad2Deg, axis); }

		public void ToAngleAxis(out float angle, out Vector3 axis)
		{
			Quaternion q = Normalize(this);
			float cw = Mathf.Clamp(q.w, -1f, 1f);
			angle = 2f * MathF.Acos(cw) * Mathf.Rad2Deg;
			float s = MathF.Sqrt(MathF.Max(0f, 1f - cw * cw));
			if (s < 1e-6f) axis = new Vector3(1f, 0f, 0f);
			else axis = new Vector3(q.x / s, q.y / s, q.z / s);
		}

		static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
		{
			float m00 = r.x, m10 = r.y, m20 = r.z;
			float m01 = u.x, m11 = u.y, m21 = u.z;
			float m02 = f.x, m12 = f.y, m22 = f.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0f)
			{
				float s = MathF.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = MathF.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = MathF.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = MathF.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return Normalize(q);
		}

		public static Quaternion LookRotation(Vector3 forward) { return LookRotation(forward, Vector3.up); }

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.normalized;
			// A zero forward gives identity silently in this stub; Unity also returns identity but
			// logs "Look rotation viewing vector is zero".
			if (f == Vector3.zero) return identity;
			Vector3 r = Vector3.Cross(upwards, f);
			if (r.sqrMagnitude < 1e-10f) return FromToRotation(Vector3.forward, f);
			r.Normalize();
			Vector3 u = Vector3.Cross(f, r);
			return FromBasis(r, u, f);
		}

		public void SetLookRotation(Vector3 view) { this = LookRotation(view); }
		public void SetLookRotation(Vector3 view, Vector3 up) { this = LookRotation(view, up); }

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			Vector3 a = fromDirection.normalized, b = toDirection.normalized;
			if (a == Vector3.zero || b == Vector3.zero) return identity;
			float d = Vector3.Dot(a, b);
			if (d < -0.999999f)
			{
				Vector3 axis = Vector3.Cross(Vector3.right, a);
				if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(Vector3.up, a);
				return AngleAxis(180f, axis);
			}
			Vector3 c = Vector3.Cross(a, b);
			return Normalize(new Quaternion(c.x, c.y, c.z, 1f + d));
		}

		public void SetFromToRotation(Vector3 fromDirection, Vector3 toDirection) { this = FromToRotation(fromDirection, toDirection); }

		public static float Angle(Quaternion a, Quaternion b)
		{
			float d = MathF.Min(MathF.Abs(Dot(a, b)), 1f);
			if (d > 1f - kEpsilon) return 0f;
			return MathF.Acos(d) * 2f * Mathf.Rad2Deg;
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }

		public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			if (Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return SlerpUnclamped(a, b, Mathf.Clamp01(t)); }

		public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
		{
			a = Normalize(a);
			b = Normalize(b);
			float d = Dot(a, b);
			if (d < 0f) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); d = -d; }
			if (d > 0.9995f) return LerpUnclamped(a, b, t);
			float theta = MathF.Acos(MathF.Min(d, 1f));
			float s = MathF.Sin(theta);
			float wa = MathF.Sin((1f - t) * theta) / s, wb = MathF.Sin(t * theta) / s;
			return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
		}

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			if (angle == 0f) return to;
			return SlerpUnclamped(from, to, MathF.Min(1f, maxDegreesDelta / angle));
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
			float tx = 2f * (q.y * v.z - q.z * v.y);
			float ty = 2f * (q.z * v.x - q.x * v.z);
			float tz = 2f * (q.x * v.y - q.y * v.x);
			return new Vector3(
				v.x + q.w * tx + (q.y * tz - q.z * ty),
				v.y + q.w * ty + (q.z * tx - q.x * tz),
				v.z + q.w * tz + (q.x * ty - q.y * tx));
		}

		public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
		public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (!(other is Quaternion)) return false;
			Quaternion q = (Quaternion)other;
			return x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);
		}

		public override int GetHashCode() { return HashCode.Combine(x, y, z, w); }
		public override string ToString() { return ToString("F1"); }
		public string ToString(string format)
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			return "(" + x.ToString(format, c) + ", " + y.ToString(format, c) + ", " + z.ToString(format, c) + ", " + w.ToString(format, c) + ")";
		}
	}

	public struct Matrix4x4
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		public static Matrix4x4 zero { get { return new Matrix4x4(); } }

		public static Matrix4x4 identity
		{
			get
			{
				Matrix4x4 m = new Matrix4x4();
				m.m00 = 1f; m.m11 = 1f; m.m22 = 1f; m.m33 = 1f;
				return m;
			}
		}

		public float this[int row, int column]
		{
			get { return this[row + column * 4]; }
			set { this[row + column * 4] = value; }
		}

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return m00;
					case 1: return m10;
					case 2: return m20;
					case 3: return m30;
					case 4: return m01;
					case 5: return m11;
					case 6: return m21;
					case 7: return m31;
					case 8: return m02;
					case 9: return m12;
					case 10: return m22;
					case 11: return m32;
					case 12: return m03;
					case 13: return m13;
					case 14: return m23;
					case 15: return m33;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: m00 = value; break;
					case 1: m10 = value; break;
					case 2: m20 = value; break;
					case 3: m30 = value; break;
					case 4: m01 = value; break;
					case 5: m11 = value; break;
					case 6: m21 = value; break;
					case 7: m31 = value; break;
					case 8: m02 = value; break;
					case 9: m12 = value; break;
					case 10: m22 = value; break;
					case 11: m32 = value; break;
					case 12: m03 = value; break;
					case 13: m13 = value; break;
					case 14: m23 = value; break;
					case 15: m33 = value; break;
					default: throw new IndexOutOfRangeException("Invalid matrix index!");
				}
			}
		}

		public Vector4 GetColumn(int i) { return new Vector4(this[0, i], this[1, i], this[2, i], this[3, i]); }
		public Vector4 GetRow(int i) { return new Vector4(this[i, 0], this[i, 1], this[i, 2], this[i, 3]); }
		public void SetColumn(int i, Vector4 v) { this[0, i] = v.x; this[1, i] = v.y; this[2, i] = v.z; this[3, i] = v.w; }
		public void SetRow(int i, Vector4 v) { this[i, 0] = v.x; this[i, 1] = v.y; this[i, 2] = v.z; this[i, 3] = v.w; }

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			Matrix4x4 r = new Matrix4x4();
			for (int row = 0; row < 4; row++)
				for (int col = 0; col < 4; col++)
					r[row, col] = a[row, 0] * b[0, col] + a[row, 1] * b[1, col] + a[row, 2] * b[2, col] + a[row, 3] * b[3, col];
			return r;
		}

		public static Vector4 operator *(Matrix4x4 m, Vector4 v)
		{
			return new Vector4(
				m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
				m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
				m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
				m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
		}

		public static bool operator ==(Matrix4x4 a, Matrix4x4 b)
		{
			return a.GetColumn(0) == b.GetColumn(0) && a.GetColumn(1) == b.GetColumn(1) && a.GetColumn(2) == b.GetColumn(2) && a.GetColumn(3) == b.GetColumn(3);
		}

		public static bool operator !=(Matrix4x4 a, Matrix4x4 b) { return !(a == b); }

		public Vector3 MultiplyPoint(Vector3 p)
		{
			float rx = m00 * p.x + m01 * p.y + m02 * p.z + m03;
			float ry = m10 * p.x + m11 * p.y + m12 * p.z + m13;
			float rz = m20 * p.x + m21 * p.y + m22 * p.z + m23;
			float rw = m30 * p.x + m31 * p.y + m32 * p.z + m33;
			rw = 1f / rw;
			return new Vector3(rx * rw, ry * rw, rz * rw);
		}

		public Vector3 MultiplyPoint3x4(Vector3 p)
		{
			return new Vector3(
				m00 * p.x + m01 * p.y + m02 * p.z + m03,
				m10 * p.x + m11 * p.y + m12 * p.z + m13,
				m20 * p.x + m21 * p.y + m22 * p.z + m23);
		}

		public Vector3 MultiplyVector(Vector3 v)
		{
			return new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z,
				m10 * v.x + m11 * v.y + m12 * v.z,
				m20 * v.x + m21 * v.y + m22 * v.z);
		}

		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			Quaternion n = Quaternion.Normalize(q);
			float xx = n.x * n.x, yy = n.y * n.y, zz = n.z * n.z;
			float xy = n.x * n.y, xz = n.x * n.z, yz = n.y * n.z;
			float wx = n.w * n.x, wy = n.w * n.y, wz = n.w * n.z;
			Matrix4x4 m = new Matrix4x4();
			m.m00 = (1f - 2f * (yy + zz)) * s.x; m.m01 = 2f * (xy - wz) * s.y; m.m02 = 2f * (xz + wy) * s.z; m.m03 = pos.x;
			m.m10 = 2f * (xy + wz) * s.x; m.m11 = (1f - 2f * (xx + zz)) * s.y; m.m12 = 2f * (yz - wx) * s.z; m.m13 = pos.y;
			m.m20 = 2f * (xz - wy) * s.x; m.m21 = 2f * (yz + wx) * s.y; m.m22 = (1f - 2f * (xx + yy)) * s.z; m.m23 = pos.z;
			m.m33 = 1f;
			return m;
		}

		public void SetTRS(Vector3 pos, Quaternion q, Vector3 s) { this = TRS(pos, q, s); }

		public static Matrix4x4 Scale(Vector3 v)
		{
			Matrix4x4 m = new Matrix4x4();
			m.m00 = v.x; m.m11 = v.y; m.m22 = v.z; m.m33 = 1f;
			return m;
		}

		public static Matrix4x4 Translate(Vector3 v)
		{
			Matrix4x4 m = identity;
			m.m03 = v.x; m.m13 = v.y; m.m23 = v.z;
			return m;
		}

		public static Matrix4x4 Rotate(Quaternion q) { return TRS(Vector3.zero, q, Vector3.one); }

		public static Matrix4x4 Ortho(float left, float right, float bottom, float top, float zNear, float zFar)
		{
			Matrix4x4 m = identity;
			m.m00 = 2f / (right - left);
			m.m11 = 2f / (top - bottom);
			m.m22 = -2f / (zFar - zNear);
			m.m03 = -(right + left) / (right - left);
			m.m13 = -(top + bottom) / (top - bottom);
			m.m23 = -(zFar + zNear) / (zFar - zNear);
			return m;
		}

		public static Matrix4x4 Perspective(float fov, float aspect, float zNear, float zFar)
		{
			float cot = 1f / MathF.Tan(fov * Mathf.Deg2Rad * 0.5f);
			Matrix4x4 m = new Matrix4x4();
			m.m00 = cot / aspect;
			m.m11 = cot;
			m.m22 = -(zFar + zNear) / (zFar - zNear);
			m.m23 = -2f * zFar * zNear / (zFar - zNear);
			m.m32 = -1f;
			return m;
		}

		public Matrix4x4 transpose
		{
			get
			{
				Matrix4x4 r = new Matrix4x4();
				for (int i = 0; i < 4; i++)
					for (int j = 0; j < 4; j++)
						r[i, j] = this[j, i];
				return r;
			}
		}

		bool Invert(out Matrix4x4 result, out float det)
		{
			double[,] a = new double[4, 8];
			for (int i = 0; i < 4; i++)
			{
				for (int j = 0; j < 4; j++) a[i, j] = this[i, j];
				a[i, 4 + i] = 1.0;
			}
			double d = 1.0;
			result = zero;
			for (int col = 0; col < 4; col++)
			{
				int pivot = col;
				for (int r = col + 1; r < 4; r++)
					if (Math.Abs(a[r, col]) > Math.Abs(a[pivot, col])) pivot = r;
				if (a[pivot, col] == 0.0) { det = 0f; return false; }
				if (pivot != col)
				{
					d = -d;
					for (int k = 0; k < 8; k++) { double t = a[col, k]; a[col, k] = a[pivot, k]; a[pivot, k] = t; }
				}
				double p = a[col, col];
				d *= p;
				for (int k = 0; k < 8; k++) a[col, k] /= p;
				for (int r = 0; r < 4; r++)
				{
					if (r == col || a[r, col] == 0.0) continue;
					double f = a[r, col];
					for (int k = 0; k < 8; k++) a[r, k] -= f * a[col, k];
				}
			}
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					result[i, j] = (float)a[i, 4 + j];
			det = (float)d;
			return true;
		}

		public Matrix4x4 inverse { get { Matrix4x4 r; float d; Invert(out r, out d); return r; } }
		public float determinant { get { Matrix4x4 r; float d; Invert(out r, out d); return d; } }
		public bool isIdentity { get { return this == identity; } }
		public static Matrix4x4 Inverse(Matrix4x4 m) { return m.inverse; }
		public static Matrix4x4 Transpose(Matrix4x4 m) { return m.transpose; }

		public override bool Equals(object other)
		{
			if (!(other is Matrix4x4)) return false;
			Matrix4x4 m = (Matrix4x4)other;
			for (int i = 0; i < 16; i++)
				if (!this[i].Equals(m[i])) return false;
			return true;
		}

		public override int GetHashCode() { return HashCode.Combine(GetColumn(0), GetColumn(1), GetColumn(2), GetColumn(3)); }

		public override string ToString()
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			string s = "";
			for (int r = 0; r < 4; r++)
				s += string.Format(c, "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n", this[r, 0], this[r, 1], this[r, 2], this[r, 3]);
			return s;
		}
	}

	public static class Mathf
	{
		public const float PI = MathF.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;
		public const float Deg2Rad = MathF.PI / 180f;
		public const float Rad2Deg = 180f / MathF.PI;
		public static readonly float Epsilon = float.Epsilon;

		public static float Sin(float f) { return MathF.Sin(f); }
		public static float Cos(float f) { return MathF.Cos(f); }
		public static float Tan(float f) { return MathF.Tan(f); }
		public static float Asin(float f) { return MathF.Asin(f); }
		public static float Acos(float f) { return MathF.Acos(f); }
		public static float Atan(float f) { return MathF.Atan(f); }
		public static float Atan2(float y, float x) { return MathF.Atan2(y, x); }
		public static float Sqrt(float f) { return MathF.Sqrt(f); }
		public static float Abs(float f) { return MathF.Abs(f); }
		public static int Abs(int value) { return Math.Abs(value); }
		public static float Min(float a, float b) { return a < b ? a : b; }
		public static int Min(int a, int b) { return a < b ? a : b; }
		public static float Max(float a, float b) { return a > b ? a : b; }
		public static int Max(int a, int b) { return a > b ? a : b; }

		public static float Min(params float[] values)
		{
			if (values == null || values.Length == 0) return 0f;
			float m = values[0];
			for (int i = 1; i < values.Length; i++) if (values[i] < m) m = values[i];
			return m;
		}

		public static int Min(params int[] values)
		{
			if (values == null || values.Length == 0) return 0;
			int m = values[0];
			for (int i = 1; i < values.Length; i++) if (values[i] < m) m = values[i];
			return m;
		}

		public static float Max(params float[] values)
		{
			if (values == null || values.Length == 0) return 0f;
			float m = values[0];
			for (int i = 1; i < values.Length; i++) if (values[i] > m) m = values[i];
			return m;
		}

		public static int Max(params int[] values)
		{
			if (values == null || values.Length == 0) return 0;
			int m = values[0];
			for (int i = 1; i < values.Length; i++) if (values[i] > m) m = values[i];
			return m;
		}

		public static float Pow(float f, float p) { return MathF.Pow(f, p); }
		public static float Exp(float power) { return MathF.Exp(power); }
		public static float Log(float f) { return MathF.Log(f); }
		public static float Log(float f, float p) { return (float)Math.Log(f, p); }
		public static float Log10(float f) { return MathF.Log10(f); }
		public static float Ceil(float f) { return MathF.Ceiling(f); }
		public static float Floor(float f) { return MathF.Floor(f); }
		public static float Round(float f) { return MathF.Round(f); }
		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		public static int FloorToInt(float f) { return (int)Math.Floor(f); }
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Sign(float f) { return f >= 0f ? 1f : -1f; }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		public static int Clamp(int value, int min, int max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}

		public static float Clamp01(float value)
		{
			if (value < 0f) return 0f;
			if (value > 1f) return 1f;
			return value;
		}

		public static float Lerp(float from, float to, float t) { return from + (to - from) * Clamp01(t); }
		public static float LerpUnclamped(float from, float to, float t) { return from + (to - from) * t; }

		public static float LerpAngle(float a, float b, float t)
		{
			return a + DeltaAngle(a, b) * Clamp01(t);
		}

		public static float MoveTowards(float current, float target, float maxDelta)
		{
			if (MathF.Abs(target - current) <= maxDelta) return target;
			return current + Sign(target - current) * maxDelta;
		}

		public static float MoveTowardsAngle(float current, float target, float maxDelta)
		{
			return MoveTowards(current, current + DeltaAngle(current, target), maxDelta);
		}

		public static float DeltaAngle(float current, float target)
		{
			float d = Repeat(target - current, 360f);
			if (d > 180f) d -= 360f;
			return d;
		}

		/// <summary>
		/// Unity clamps the result of Repeat to the range 0 to length, which this stub does not, so
		/// float rounding can leave the result a hair outside that range.
		/// </summary>
		public static float Repeat(float t, float length) { return t - MathF.Floor(t / length) * length; }

		public static float PingPong(float t, float length)
		{
			t = Repeat(t, length * 2f);
			return length - MathF.Abs(t - length);
		}

		public static float InverseLerp(float from, float to, float value)
		{
			if (from == to) return 0f;
			return Clamp01((value - from) / (to - from));
		}

		public static float SmoothStep(float from, float to, float t)
		{
			t = Clamp01(t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}

		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
		}

		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
		{
			return SmoothDamp(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
		}

		public static float SmoothDamp(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			if (deltaTime <= 0f) return current;
			smoothTime = Max(0.0001f, smoothTime);
			float omega = 2f / smoothTime;
			float k = omega * deltaTime;
			float decay = 1f / (1f + k + 0.48f * k * k + 0.235f * k * k * k);
			float goal = target;
			float maxOffset = maxSpeed * smoothTime;
			float offset = Clamp(current - target, -maxOffset, maxOffset);
			target = current - offset;
			float temp = (currentVelocity + omega * offset) * deltaTime;
			currentVelocity = (currentVelocity - omega * temp) * decay;
			float result = target + (offset + temp) * decay;
			if ((goal - current > 0f) == (result > goal))
			{
				result = goal;
				currentVelocity = 0f;
			}
			return result;
		}

		public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime)
		{
			return SmoothDampAngle(current, target, ref currentVelocity, smoothTime, Infinity, Time.deltaTime);
		}

		public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed)
		{
			return SmoothDampAngle(current, target, ref currentVelocity, smoothTime, maxSpeed, Time.deltaTime);
		}

		public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime, float maxSpeed, float deltaTime)
		{
			return SmoothDamp(current, current + DeltaAngle(current, target), ref currentVelocity, smoothTime, maxSpeed, deltaTime);
		}

		public static bool Approximately(float a, float b)
		{
			return MathF.Abs(b - a) < Max(1E-06f * Max(MathF.Abs(a), MathF.Abs(b)), Epsilon * 8f);
		}

		public static bool IsPowerOfTwo(int value) { return (value & (value - 1)) == 0; }

		public static int NextPowerOfTwo(int value)
		{
			value--;
			value |= value >> 1;
			value |= value >> 2;
			value |= value >> 4;
			value |= value >> 8;
			value |= value >> 16;
			return value + 1;
		}

		public static int ClosestPowerOfTwo(int value)
		{
			if (value <= 0) return 0;
			int next = NextPowerOfTwo(value);
			int prev = next >> 1;
			return value - prev < next - value ? prev : next;
		}

		static float Fade(float t) { return t * t * t * (t * (t * 6f - 15f) + 10f); }

		static float Gradient(int ix, int iy, float dx, float dy)
		{
			uint h = (uint)ix * 0x8DA6B343u ^ (uint)iy * 0xD8163841u;
			h ^= h >> 13;
			h *= 0x5BD1E995u;
			h ^= h >> 15;
			float a = (h & 0xFFFF) * (2f * MathF.PI / 65536f);
			return MathF.Cos(a) * dx + MathF.Sin(a) * dy;
		}

		/// <summary>
		/// This builds gradient noise from a hashed gradient at each lattice corner, faded and
		/// clamped to the range 0 to 1. It is not Unity's permutation-table Perlin noise, so the
		/// same coordinates give different values than in Unity.
		/// </summary>
		public static float PerlinNoise(float x, float y)
		{
			float fx = MathF.Floor(x), fy = MathF.Floor(y);
			int ix = (int)fx, iy = (int)fy;
			float dx = x - fx, dy = y - fy;
			float u = Fade(dx), v = Fade(dy);
			float n0 = LerpUnclamped(Gradient(ix, iy, dx, dy), Gradient(ix + 1, iy, dx - 1f, dy), u);
			float n1 = LerpUnclamped(Gradient(ix, iy + 1, dx, dy - 1f), Gradient(ix + 1, iy + 1, dx - 1f, dy - 1f), u);
			return Clamp01(LerpUnclamped(n0, n1, v) * 0.70710678f + 0.5f);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; a = 1f; }

		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public float grayscale { get { return 0.299f * r + 0.587f * g + 0.114f * b; } }
		public float maxColorComponent { get { return MathF.Max(MathF.Max(r, g), b); } }

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return r;
					case 1: return g;
					case 2: return b;
					case 3: return a;
					default: throw new IndexOutOfRangeException("Invalid Color index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: r = value; break;
					case 1: g = value; break;
					case 2: b = value; break;
					case 3: a = value; break;
					default: throw new IndexOutOfRangeException("Invalid Color index!");
				}
			}
		}

		public static Color Lerp(Color a, Color b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }

		public static Color LerpUnclamped(Color a, Color b, float t)
		{
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
		public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
		public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }
		public static Color operator *(Color a, float f) { return new Color(a.r * f, a.g * f, a.b * f, a.a * f); }
		public static Color operator *(float f, Color a) { return new Color(a.r * f, a.g * f, a.b * f, a.a * f); }
		public static Color operator /(Color a, float f) { return new Color(a.r / f, a.g / f, a.b / f, a.a / f); }
		public static bool operator ==(Color a, Color b) { return (Vector4)a == (Vector4)b; }
		public static bool operator !=(Color a, Color b) { return !(a == b); }

		public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }
		public static implicit operator Color(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }

		public override bool Equals(object other)
		{
			if (!(other is Color)) return false;
			Color c = (Color)other;
			return r.Equals(c.r) && g.Equals(c.g) && b.Equals(c.b) && a.Equals(c.a);
		}

		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
		public override string ToString() { return ToString("F3"); }
		public string ToString(string format)
		{
			CultureInfo c = CultureInfo.InvariantCulture;
			return "RGBA(" + r.ToString(format, c) + ", " + g.ToString(format, c) + ", " + b.ToString(format, c) + ", " + a.ToString(format, c) + ")";
		}
	}

	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		static byte ToByte(float f) { return (byte)MathF.Round(Mathf.Clamp01(f) * 255f); }

		public static implicit operator Color32(Color c) { return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a)); }
		public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }

		public static Color32 Lerp(Color32 a, Color32 b, float t) { return LerpUnclamped(a, b, Mathf.Clamp01(t)); }

		public static Color32 LerpUnclamped(Color32 a, Color32 b, float t)
		{
			return new Color32(
				(byte)(a.r + (b.r - a.r) * t),
				(byte)(a.g + (b.g - a.g) * t),
				(byte)(a.b + (b.b - a.b) * t),
				(byte)(a.a + (b.a - a.a) * t));
		}

		public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
	}

	public struct Rect
	{
		float m_XMin;
		float m_YMin;
		float m_Width;
		float m_Height;

		public Rect(float left, float top, float width, float height) { m_XMin = left; m_YMin = top; m_Width = width; m_Height = height; }
		public Rect(Vector2 position, Vector2 size) { m_XMin = position.x; m_YMin = position.y; m_Width = size.x; m_Height = size.y; }
		public Rect(Rect source) { m_XMin = source.m_XMin; m_YMin = source.m_YMin; m_Width = source.m_Width; m_Height = source.m_Height; }

		public static Rect MinMaxRect(float left, float top, float right, float bottom) { return new Rect(left, top, right - left, bottom - top); }

		public void Set(float left, float top, float width, float height) { m_XMin = left; m_YMin = top; m_Width = width; m_Height = height; }

		public float x { get { return m_XMin; } set { m_XMin = value; } }
		public float y { get { return m_YMin; } set { m_YMin = value; } }
		public float width { get { return m_Width; } set { m_Width = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }

		public Vector2 position
		{
			get { return new Vector2(m_XMin, m_YMin); }
			set { m_XMin = value.x; m_YMin = value.y; }
		}

		public Vector2 size
		{
			get { return new Vector2(m_Width, m_Height); }
			set { m_Width = value.x; m_Height = value.y; }
		}

		public Vector2 center
		{
			get { return new Vector2(m_XMin + m_Width / 2f, m_YMin + m_Height / 2f); }
			set { m_XMin = value.x - m_Width / 2f; m_YMin = value.y - m_Height / 2f; }
		}

		public Vector2 min { get { return new Vector2(xMin, yMin); } set { xMin = value.x; yMin = value.y; } }
		public Vector2 max { get { return new Vector2(xMax, yMax); } set { xMax = value.x; yMax = value.y; } }

		public float xMin
		{
			get { return m_XMin; }
			set { float oldMax = xMax; m_XMin = value; m_Width = oldMax - m_XMin; }
		}

		public float yMin
		{
			get { return m_YMin; }
			set { float oldMax = yMax; m_YMin = value; m_Height = oldMax - m_YMin; }
		}

		public float xMax
		{
			get { return m_Width + m_XMin; }
			set { m_Width = value - m_XMin; }
		}

		public float yMax
		{
			get { return m_Height + m_YMin; }
			set { m_Height = value - m_YMin; }
		}

		public bool Contains(Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public bool Contains(Vector3 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		static Rect OrderMinMax(Rect r)
		{
			if (r.xMin > r.xMax) { float t = r.xMin; r.xMin = r.xMax; r.xMax = t; }
			if (r.yMin > r.yMax) { float t = r.yMin; r.yMin = r.yMax; r.yMax = t; }
			return r;
		}

		public bool Overlaps(Rect other)
		{
			return other.xMax > xMin && other.xMin < xMax && other.yMax > yMin && other.yMin < yMax;
		}

		public bool Overlaps(Rect other, bool allowInverse)
		{
			if (!allowInverse) return Overlaps(other);
			return OrderMinMax(this).Overlaps(OrderMinMax(other));
		}

		public static bool operator ==(Rect a, Rect b)
		{
			return a.m_XMin == b.m_XMin && a.m_YMin == b.m_YMin && a.m_Width == b.m_Width && a.m_Height == b.m_Height;
		}

		public static bool operator !=(Rect a, Rect b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (!(other is Rect)) return false;
			Rect r = (Rect)other;
			return m_XMin.Equals(r.m_XMin) && m_YMin.Equals(r.m_YMin) && m_Width.Equals(r.m_Width) && m_Height.Equals(r.m_Height);
		}

		public override int GetHashCode() { return HashCode.Combine(m_XMin, m_YMin, m_Width, m_Height); }

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_XMin, m_YMin, m_Width, m_Height);
		}
	}

	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get { return m_Origin; } set { m_Origin = value; } }
		public Vector3 direction { get { return m_Direction; } set { m_Direction = value.normalized; } }

		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }

		public override string ToString() { return "Origin: " + m_Origin + ", Dir: " + m_Direction; }
	}

	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		public Vector3 min { get { return m_Center - m_Extents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return m_Center + m_Extents; } set { SetMinMax(min, value); } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}

		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.center - bounds.extents);
			Encapsulate(bounds.center + bounds.extents);
		}

		public void Expand(float amount)
		{
			amount *= 0.5f;
			m_Extents += new Vector3(amount, amount, amount);
		}

		public void Expand(Vector3 amount) { m_Extents += amount * 0.5f; }

		public bool Intersects(Bounds bounds)
		{
			Vector3 aMin = min, aMax = max, bMin = bounds.min, bMax = bounds.max;
			return aMin.x <= bMax.x && aMax.x >= bMin.x && aMin.y <= bMax.y && aMax.y >= bMin.y && aMin.z <= bMax.z && aMax.z >= bMin.z;
		}

		public Vector3 ClosestPoint(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return new Vector3(Mathf.Clamp(point.x, lo.x, hi.x), Mathf.Clamp(point.y, lo.y, hi.y), Mathf.Clamp(point.z, lo.z, hi.z));
		}

		public float SqrDistance(Vector3 point) { return (ClosestPoint(point) - point).sqrMagnitude; }

		public bool IntersectRay(Ray ray) { float d; return IntersectRay(ray, out d); }

		public bool IntersectRay(Ray ray, out float distance)
		{
			distance = 0f;
			Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
			float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				if (MathF.Abs(d[i]) < 1e-8f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				if (t1 > tMin) tMin = t1;
				if (t2 < tMax) tMax = t2;
				if (tMin > tMax) return false;
			}
			if (tMax < 0f) return false;
			distance = MathF.Max(tMin, 0f);
			return true;
		}

		public static bool operator ==(Bounds a, Bounds b) { return a.center == b.center && a.extents == b.extents; }
		public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }

		public override bool Equals(object other)
		{
			if (!(other is Bounds)) return false;
			Bounds b = (Bounds)other;
			return m_Center.Equals(b.m_Center) && m_Extents.Equals(b.m_Extents);
		}

		public override int GetHashCode() { return HashCode.Combine(m_Center, m_Extents); }
		public override string ToString() { return "Center: " + m_Center + ", Extents: " + m_Extents; }
	}

	public struct LayerMask
	{
		static readonly string[] s_Names = CreateNames();

		static string[] CreateNames()
		{
			string[] n = new string[32];
			for (int i = 0; i < 32; i++) n[i] = "";
			n[0] = "Default";
			n[1] = "TransparentFX";
			n[2] = "Ignore Raycast";
			n[4] = "Water";
			n[5] = "UI";
			return n;
		}

		int m_Mask;

		public int value { get { return m_Mask; } set { m_Mask = value; } }

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int intVal) { LayerMask m = new LayerMask(); m.m_Mask = intVal; return m; }

		public static void SetLayerName(int layer, string name)
		{
			if (layer < 0 || layer >= 32) return;
			s_Names[layer] = name ?? "";
		}

		public static string LayerToName(int layer)
		{
			if (layer < 0 || layer >= 32) return "";
			return s_Names[layer];
		}

		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			for (int i = 0; i < 32; i++)
				if (s_Names[i] == layerName) return i;
			return -1;
		}

		public static int GetMask(params string[] layerNames)
		{
			if (layerNames == null) return 0;
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer != -1) mask |= 1 << layer;
			}
			return mask;
		}
	}

	public static class Random
	{
		static int s_Seed;
		static uint s_X, s_Y, s_Z, s_W;

		static Random() { Init(0); }

		static void Init(int seed)
		{
			s_Seed = seed;
			s_X = (uint)seed;
			s_Y = s_X * 1812433253u + 1u;
			s_Z = s_Y * 1812433253u + 1u;
			s_W = s_Z * 1812433253u + 1u;
		}

		static uint Next()
		{
			uint t = s_X ^ (s_X << 11);
			s_X = s_Y;
			s_Y = s_Z;
			s_Z = s_W;
			s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
			return s_W;
		}

		public static int seed { get { return s_Seed; } set { Init(value); } }

		public static float value { get { return (Next() & 0x7FFFFFu) / 8388607f; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			uint span = (uint)((long)max - min);
			return (int)(min + (long)(Next() % span));
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				float z = Range(-1f, 1f);
				float t = Range(0f, 2f * MathF.PI);
				float r = MathF.Sqrt(MathF.Max(0f, 1f - z * z));
				return new Vector3(r * MathF.Cos(t), r * MathF.Sin(t), z);
			}
		}

		public static Vector3 insideUnitSphere { get { return onUnitSphere * MathF.Cbrt(value); } }

		public static Vector2 insideUnitCircle
		{
			get
			{
				float t = Range(0f, 2f * MathF.PI);
				float r = MathF.Sqrt(value);
				return new Vector2(r * MathF.Cos(t), r * MathF.Sin(t));
			}
		}

		public static Quaternion rotation { get { return rotationUniform; } }

		public static Quaternion rotationUniform
		{
			get
			{
				float u1 = value, u2 = Range(0f, 2f * MathF.PI), u3 = Range(0f, 2f * MathF.PI);
				float a = MathF.Sqrt(1f - u1), b = MathF.Sqrt(u1);
				return Quaternion.Normalize(new Quaternion(a * MathF.Sin(u2), a * MathF.Cos(u2), b * MathF.Sin(u3), b * MathF.Cos(u3)));
			}
		}
	}

	public struct Plane
	{
		Vector3 m_Normal;
		float m_Distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_Normal = inNormal.normalized;
			m_Distance = -Vector3.Dot(m_Normal, inPoint);
		}

		public Plane(Vector3 inNormal, float d)
		{
			m_Normal = inNormal.normalized;
			m_Distance = d;
		}

		public Plane(Vector3 a, Vector3 b, Vector3 c)
		{
			m_Normal = Vector3.Cross(b - a, c - a).normalized;
			m_Distance = -Vector3.Dot(m_Normal, a);
		}

		public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
		public float distance { get { return m_Distance; } set { m_Distance = value; } }

		public void SetNormalAndPosition(Vector3 inNormal, Vector3 inPoint) { this = new Plane(inNormal, inPoint); }
		public void Set3Points(Vector3 a, Vector3 b, Vector3 c) { this = new Plane(a, b, c); }
		public float GetDistanceToPoint(Vector3 inPt) { return Vector3.Dot(m_Normal, inPt) + m_Distance; }
		public bool GetSide(Vector3 inPt) { return GetDistanceToPoint(inPt) > 0f; }
		public bool SameSide(Vector3 inPt0, Vector3 inPt1) { return GetSide(inPt0) == GetSide(inPt1); }

		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, m_Normal);
			float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
			if (Mathf.Approximately(vdot, 0f))
			{
				enter = 0f;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0f;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "(normal:({0:F1}, {1:F1}, {2:F1}), distance:{3:F1})", m_Normal.x, m_Normal.y, m_Normal.z, m_Distance);
		}
	}
}
