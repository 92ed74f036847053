// Stand-in for Unity's Vector3 and Quaternion: Unity's names and conventions (Euler order Z, X, Y;
// forward is +z), with the math handed on to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public float magnitude => ((N.Vector3)this).Length();

        public static implicit operator N.Vector3(Vector3 v) => new N.Vector3(v.x, v.y, v.z);
        public static implicit operator Vector3(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => (N.Vector3)a + (N.Vector3)b;
        public static Vector3 operator -(Vector3 a, Vector3 b) => (N.Vector3)a - (N.Vector3)b;
        public static Vector3 operator *(Vector3 a, float d) => (N.Vector3)a * d;
        public static Vector3 operator *(float d, Vector3 a) => (N.Vector3)a * d;
        public static bool operator ==(Vector3 a, Vector3 b) => N.Vector3.DistanceSquared(a, b) < 1e-10f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => ((N.Vector3)this).GetHashCode();
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";

        public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(a, b);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => N.Vector3.Lerp(a, b, Math.Clamp(t, 0f, 1f));
        public static Vector3 ClampMagnitude(Vector3 v, float max) =>
            v.magnitude > max ? (N.Vector3)v * (max / v.magnitude) : v;
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDelta)
        {
            var to = (N.Vector3)target - (N.Vector3)current;
            float dist = to.Length();
            return dist <= maxDelta || dist == 0 ? target : (N.Vector3)current + to / dist * maxDelta;
        }
    }

    public struct Quaternion
    {
        internal N.Quaternion q;
        internal Quaternion(N.Quaternion q) { this.q = q; }

        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
        private const float Deg = MathF.PI / 180f;

        public static Quaternion Euler(Vector3 e) => new Quaternion(N.Quaternion.CreateFromYawPitchRoll(e.y * Deg, e.x * Deg, e.z * Deg));
        public static Quaternion Euler(float x, float y, float z) => Euler(new Vector3(x, y, z));
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Lerp(a.q, b.q, Math.Clamp(t, 0f, 1f)));
        /// <summary>
        /// A tiny difference between rotations gives a small nonzero angle here, while Unity
        /// returns 0 once the absolute dot product passes 1 minus 1e-6.
        /// </summary>
        public static float Angle(Quaternion a, Quaternion b) =>
            2f * MathF.Acos(Math.Min(1f, Math.Abs(N.Quaternion.Dot(a.q, b.q)))) / Deg;
        public static Quaternion LookRotation(Vector3 forward)
        {
            // A zero forward normalizes to NaN here and so gives a NaN rotation, while Unity logs
            // that the viewing vector is zero and returns identity.
            var f = N.Vector3.Normalize(forward);
            return Euler(-MathF.Asin(Math.Clamp(f.Y, -1f, 1f)) / Deg, MathF.Atan2(f.X, f.Z) / Deg, 0);
        }
        public static Quaternion Inverse(Quaternion a) => new Quaternion(N.Quaternion.Inverse(a.q));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
        public static Vector3 operator *(Quaternion a, Vector3 v) => N.Vector3.Transform(v, a.q);

        /// <summary>Angles in Unity's order (Z, then X, then Y), each in 0..360.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                float x = q.X, y = q.Y, z = q.Z, w = q.W;
                float m12 = 2 * (y * z - w * x), m02 = 2 * (x * z + w * y), m22 = 1 - 2 * (x * x + y * y);
                float m10 = 2 * (x * y + w * z), m11 = 1 - 2 * (x * x + z * z);
                return new Vector3(Wrap(MathF.Asin(Math.Clamp(-m12, -1f, 1f))), Wrap(MathF.Atan2(m02, m22)), Wrap(MathF.Atan2(m10, m11)));
            }
        }

        private static float Wrap(float radians)
        {
            float d = radians / Deg % 360f;
            d = d < 0 ? d + 360f : d;
            return d > 359.9995f ? 0f : d;
        }
    }
}
