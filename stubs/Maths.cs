// Stand-in for the Unity engine (4.x API): vectors, rotations, rectangles, colours and random numbers.
using System;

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

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public float magnitude { get { return MathF.Sqrt(Dot(this, this)); } }
        /// <summary>
        /// Only an exact zero gives zero here, while Unity also returns zero for any vector shorter
        /// than 1e-5.
        /// </summary>
        public Vector3 normalized { get { return magnitude == 0 ? zero : this * (1 / magnitude); } }

        public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public override string ToString() { return string.Format("({0:0.0}, {1:0.0}, {2:0.0})", x, y, z); }
    }

    // A rotation held as a turn about the vertical axis and a tilt, which is all that LookAt makes.
    public struct Quaternion
    {
        internal float yaw, pitch;

        public static Quaternion identity { get { return new Quaternion(); } }

        public static Quaternion LookRotation(Vector3 forward)
        {
            float flat = MathF.Sqrt(forward.x * forward.x + forward.z * forward.z);
            return new Quaternion { yaw = MathF.Atan2(forward.x, forward.z), pitch = -MathF.Atan2(forward.y, flat) };
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float y = v.y * MathF.Cos(q.pitch) - v.z * MathF.Sin(q.pitch);
            float z = v.y * MathF.Sin(q.pitch) + v.z * MathF.Cos(q.pitch);
            return new Vector3(v.x * MathF.Cos(q.yaw) + z * MathF.Sin(q.yaw), y, z * MathF.Cos(q.yaw) - v.x * MathF.Sin(q.yaw));
        }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color black { get { return new Color(0, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        public static int Range(int min, int max) { return generator.Next(min, max); }
    }
}
