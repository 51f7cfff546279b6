// Stand-in for UnityEngine's maths value types (Mathf, Random, vectors, Quaternion with Unity's Z-X-Y Euler
// order, Color, Rect, Bounds), with the fields and operations that the project and UniRx use.
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Pow(float f, float p) => (float) Math.Pow(f, p);
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>From min included to max excluded.</summary>
        public static int Range(int min, int max) => random.Next(min, max);
    }

    [Serializable]
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        /// <summary>
        /// Exact comparison, whereas Unity's Vector2 == counts vectors closer than about 1e-5 as
        /// equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object other) => other is Vector2 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y);
    }

    [Serializable]
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Min(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        public static Vector3 Max(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        /// <summary>
        /// Exact comparison, whereas Unity's Vector3 == counts vectors closer than about 1e-5 as
        /// equal.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    [Serializable]
    public struct Vector4
    {
        public float x, y, z, w;
    }

    [Serializable]
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Rotates z degrees around the z axis, then x around x, then y around y.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * Math.PI / 360, hy = y * Math.PI / 360, hz = z * Math.PI / 360;
            double cx = Math.Cos(hx), sx = Math.Sin(hx), cy = Math.Cos(hy), sy = Math.Sin(hy), cz = Math.Cos(hz), sz = Math.Sin(hz);
            return new Quaternion((float) (cy * sx * cz + sy * cx * sz), (float) (sy * cx * cz - cy * sx * sz),
                (float) (cy * cx * sz - sy * sx * cz), (float) (cy * cx * cz + sy * sx * sz));
        }

        public Vector3 eulerAngles => new Vector3(
            Degrees(Math.Asin(Math.Max(-1, Math.Min(1, 2 * (w * x - y * z))))),
            Degrees(Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
            Degrees(Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));

        static float Degrees(double radians) => (float) ((radians * 180 / Math.PI + 360) % 360);
    }

    [Serializable]
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    [Serializable]
    public struct Color32
    {
        public byte r, g, b, a;
    }

    [Serializable]
    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    [Serializable]
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            extents = size * 0.5f;
        }

        public Vector3 size { get => extents * 2; set => extents = value * 0.5f; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;

        /// <summary>A point on a face counts as inside.</summary>
        public bool Contains(Vector3 point) =>
            point.x >= min.x && point.x <= max.x && point.y >= min.y && point.y <= max.y && point.z >= min.z && point.z <= max.z;

        public void Encapsulate(Bounds bounds)
        {
            var newMin = Vector3.Min(min, bounds.min);
            var newMax = Vector3.Max(max, bounds.max);
            center = (newMin + newMax) * 0.5f;
            extents = (newMax - newMin) * 0.5f;
        }
    }
}
