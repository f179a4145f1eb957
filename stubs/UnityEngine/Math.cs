// Stand-in for the Unity engine's math types (not Unity): only what the game's scripts call,
// the arithmetic handed on to System.Numerics.
using System;
using SN = System.Numerics;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        internal Vector3(SN.Vector3 v) : this(v.X, v.Y, v.Z) { }
        internal SN.Vector3 N => new SN.Vector3(x, y, z);
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.N + b.N);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.N - b.N);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.N);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.N * d);
        public static float Distance(Vector3 a, Vector3 b) => SN.Vector3.Distance(a.N, b.N);
        public static float Dot(Vector3 a, Vector3 b) => SN.Vector3.Dot(a.N, b.N);
        /// <summary>
        /// A zero vector becomes NaN in every component here, because Numerics divides by its zero
        /// length. Unity instead sets a vector this short to zero.
        /// </summary>
        public void Normalize() { this = new Vector3(SN.Vector3.Normalize(N)); }
        public static implicit operator Vector4(Vector3 v) => new Vector4(v.x, v.y, v.z, 0);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Vector4
    {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        internal Vector4(SN.Vector4 v) : this(v.X, v.Y, v.Z, v.W) { }
        internal SN.Vector4 N => new SN.Vector4(x, y, z, w);
        public static Vector4 operator *(Vector4 a, float d) => new Vector4(a.N * d);
        public static float Dot(Vector4 a, Vector4 b) => SN.Vector4.Dot(a.N, b.N);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        internal Quaternion(SN.Quaternion q) : this(q.X, q.Y, q.Z, q.W) { }
        internal SN.Quaternion N => new SN.Quaternion(x, y, z, w);
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        const float Rad = MathF.PI / 180;

        // Unity turns about z, then x, then y: the same order as yaw-pitch-roll.
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion(SN.Quaternion.CreateFromYawPitchRoll(y * Rad, x * Rad, z * Rad));
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

        public Vector3 eulerAngles
        {
            get
            {
                // Numerics' matrix is the transpose of the column-vector one: Mrc here is m[c-1][r-1] there.
                SN.Matrix4x4 m = SN.Matrix4x4.CreateFromQuaternion(N);
                float ex = MathF.Asin(Math.Clamp(-m.M32, -1, 1)), ey = MathF.Atan2(m.M31, m.M33), ez = MathF.Atan2(m.M12, m.M22);
                return new Vector3(Mathf.Repeat(ex / Rad, 360), Mathf.Repeat(ey / Rad, 360), Mathf.Repeat(ez / Rad, 360));
            }
        }

        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            SN.Vector3 z = SN.Vector3.Normalize(forward.N), x = SN.Vector3.Normalize(SN.Vector3.Cross(up.N, z)), y = SN.Vector3.Cross(z, x);
            return new Quaternion(SN.Quaternion.CreateFromRotationMatrix(new SN.Matrix4x4(
                x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1)));
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion(SN.Quaternion.Lerp(a.N, b.N, Mathf.Clamp01(t)));
        public static Quaternion Inverse(Quaternion q) => new Quaternion(SN.Quaternion.Inverse(q.N));
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.N * b.N);
        public static Vector3 operator *(Quaternion q, Vector3 v) => new Vector3(SN.Vector3.Transform(v.N, q.N));
    }

    // Column-major as Unity's: [i] is row i % 4, column i / 4. Kept as the transposed Numerics matrix,
    // whose rows are these columns.
    public struct Matrix4x4
    {
        internal SN.Matrix4x4 n;
        internal Matrix4x4(SN.Matrix4x4 n) { this.n = n; }
        public float this[int i] { get => n[i / 4, i % 4]; set => n[i / 4, i % 4] = value; }
        public Matrix4x4 inverse { get { SN.Matrix4x4.Invert(n, out SN.Matrix4x4 r); return new Matrix4x4(r); } }
        public static Vector4 operator *(Matrix4x4 m, Vector4 v) => new Vector4(SN.Vector4.Transform(v.N, m.n));
        public Vector3 MultiplyPoint(Vector3 p)
        {
            SN.Vector4 r = SN.Vector4.Transform(new SN.Vector4(p.N, 1), n);
            return new Vector3(r.X / r.W, r.Y / r.W, r.Z / r.W);
        }
        public Vector3 MultiplyVector(Vector3 v) => new Vector3(SN.Vector3.TransformNormal(v.N, n));
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public bool Contains(Vector2 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
        public override string ToString() => $"({x:0}, {y:0}, {width:0}, {height:0})";
    }

    public static class Mathf
    {
        public static float Clamp01(float t) => Math.Clamp(t, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Repeat(float t, float length) => t - MathF.Floor(t / length) * length;
        public static float LerpAngle(float a, float b, float t)
        {
            float d = Repeat(b - a, 360);
            return Lerp(a, a + (d > 180 ? d - 360 : d), t);
        }
        public static float Sign(float f) => f >= 0 ? 1 : -1;
    }

    public static class Random
    {
        static readonly System.Random rng = new System.Random();
        // Either bound may be the larger: the lower is included, the upper left out.
        public static int Range(int min, int max) => rng.Next(Math.Min(min, max), Math.Max(min, max));
    }
}
