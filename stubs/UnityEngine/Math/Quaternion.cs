// Stand-in for Unity's UnityEngine.Quaternion (no Unity here): the maths is handed on to System.Numerics.Quaternion.
using System;
using SQuaternion = System.Numerics.Quaternion;
using SVector3 = System.Numerics.Vector3;
using SMatrix = System.Numerics.Matrix4x4;

namespace UnityEngine
{
    // Unity's conventions: left-handed, degrees, Euler(x, y, z) turns about Z, then X, then Y; a * b applies b first.
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static implicit operator SQuaternion(Quaternion q) => new SQuaternion(q.x, q.y, q.z, q.w);
        public static implicit operator Quaternion(SQuaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);

        public static Quaternion AngleAxis(float angle, Vector3 axis) =>
            SQuaternion.CreateFromAxisAngle(SVector3.Normalize(axis), angle * Mathf.Deg2Rad);

        // Y * X * Z: roll (z) first, then pitch (x), then yaw (y), as CreateFromYawPitchRoll.
        public static Quaternion Euler(float x, float y, float z) =>
            SQuaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad);

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            // A near-zero forward silently gives identity here; Unity also returns identity but
            // logs that the look rotation viewing vector is zero.
            if (forward.sqrMagnitude < 1e-10f)
            {
                return identity;
            }
            SVector3 z = SVector3.Normalize(forward);
            SVector3 x = SVector3.Cross(upwards, z);
            if (x.LengthSquared() < 1e-10f)
            {
                // up parallel to forward: any perpendicular will do
                x = SVector3.Cross(MathF.Abs(z.X) < 0.9f ? SVector3.UnitX : SVector3.UnitY, z);
            }
            x = SVector3.Normalize(x);
            SVector3 y = SVector3.Cross(z, x);
            // row-vector matrix: the rows are the images of the unit axes
            SMatrix m = new SMatrix(x.X, x.Y, x.Z, 0f, y.X, y.Y, y.Z, 0f, z.X, z.Y, z.Z, 0f, 0f, 0f, 0f, 1f);
            return SQuaternion.Normalize(SQuaternion.CreateFromRotationMatrix(m));
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SQuaternion.Slerp(a, b, Mathf.Clamp01(t));
        public static Quaternion Inverse(Quaternion q) => SQuaternion.Inverse(q);
        private static float Dot(Quaternion a, Quaternion b) => SQuaternion.Dot(a, b);

        // Degrees in [0, 360), such that Euler(eulerAngles) gives this rotation back.
        public Vector3 eulerAngles
        {
            get
            {
                float m02 = 2f * (x * z + w * y), m22 = 1f - 2f * (x * x + y * y);
                float m10 = 2f * (x * y + w * z), m11 = 1f - 2f * (x * x + z * z);
                float m12 = 2f * (y * z - w * x);
                float m00 = 1f - 2f * (y * y + z * z), m20 = 2f * (x * z - w * y);
                float ex = MathF.Atan2(-m12, MathF.Sqrt(m10 * m10 + m11 * m11));
                float ey, ez;
                if (MathF.Abs(m12) < 0.99999f)
                {
                    ey = MathF.Atan2(m02, m22);
                    ez = MathF.Atan2(m10, m11);
                }
                else
                {
                    ey = MathF.Atan2(-m20, m00);
                    ez = 0f;
                }
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }

        private static float Degrees(float radians)
        {
            float d = Mathf.Repeat(radians * Mathf.Rad2Deg, 360f);
            return d >= 360f ? 0f : d;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => (SQuaternion)a * (SQuaternion)b;
        public static Vector3 operator *(Quaternion q, Vector3 v) => SVector3.Transform(v, q);
        public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
        public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

        public bool Equals(Quaternion other) => x == other.x && y == other.y && z == other.z && w == other.w;
        public override bool Equals(object other) => other is Quaternion q && Equals(q);
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);
    }
}
