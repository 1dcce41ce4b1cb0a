// Stand-in for the Unity engine's math types (not the engine): vectors, rotations in Unity's
// left-handed, Z-X-Y Euler convention, Mathf and Random.
using System;
using System.Globalization;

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

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);

        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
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

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // Rotates about z, then x, then y, as Unity does.
        public static Quaternion Euler(float x, float y, float z)
        {
            Quaternion Axis(float degrees, Vector3 axis)
            {
                var half = degrees * Mathf.Deg2Rad / 2;
                return new Quaternion(axis.x * MathF.Sin(half), axis.y * MathF.Sin(half), axis.z * MathF.Sin(half), MathF.Cos(half));
            }
            return Axis(y, Vector3.up) * Axis(x, new Vector3(1, 0, 0)) * Axis(z, Vector3.forward);
        }

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public Vector3 eulerAngles => new Vector3(
            Mathf.Repeat(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1)) * Mathf.Rad2Deg, 360),
            Mathf.Repeat(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y)) * Mathf.Rad2Deg, 360),
            Mathf.Repeat(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z)) * Mathf.Rad2Deg, 360));

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;

        public static float Asin(float f) => MathF.Asin(f);
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
        public static float Repeat(float t, float length) => t - MathF.Floor(t / length) * length;
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        // Takes the short way round: 350 to 10 passes through 0.
        public static float LerpAngle(float a, float b, float t)
        {
            var delta = Repeat(b - a, 360);
            return a + (delta > 180 ? delta - 360 : delta) * Clamp01(t);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        /// <summary>
        /// Unity's float Range can return b, but NextDouble stays below 1, so b is never returned
        /// here.
        /// </summary>
        public static float Range(float a, float b) => a + (b - a) * (float)random.NextDouble();

        public static int Range(int min, int max) => random.Next(min, max);
    }
}
