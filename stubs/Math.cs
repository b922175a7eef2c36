// Stand-in for the Unity engine's value types and maths (UnityEngine): only what the game's
// scripts call. Rotations are about z alone, as the game is 2D.
using System;

namespace UnityEngine {
    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);

        internal float Length => MathF.Sqrt(x * x + y * y);

        public Vector2 normalized => Length > 1e-5f ? new Vector2(x / Length, y / Length) : zero;

        public static float Angle(Vector2 from, Vector2 to) {
            float lengths = from.Length * to.Length;
            if (lengths < 1e-10f) {
                return 0f;
            }
            return MathF.Acos(Math.Clamp((from.x * to.x + from.y * to.y) / lengths, -1f, 1f)) * Mathf.Rad2Deg;
        }

        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 up => new Vector3(0, 1, 0);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        /// <summary>
        /// A critically damped spring toward target over one Time.deltaTime; the caller keeps
        /// velocity between frames.
        /// </summary>
        public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime) {
            // Unlike Unity's SmoothDamp, there is no maxSpeed limit and no check that stops the
            // result passing the target.
            float omega = 2f / Math.Max(0.0001f, smoothTime);
            float step = omega * Time.deltaTime;
            float decay = 1f / (1f + step + 0.48f * step * step + 0.235f * step * step * step);
            Vector3 change = current - target;
            Vector3 temp = (currentVelocity + change * omega) * Time.deltaTime;
            currentVelocity = (currentVelocity - temp * omega) * decay;
            return target + (change + temp) * decay;
        }
    }

    /// <summary>
    /// A rotation about z alone, in degrees.
    /// </summary>
    public struct Quaternion {
        internal float angle;

        /// <summary>
        /// An axis with no z part gives a zero angle here, as only the sign of z is read.
        /// </summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis) => new Quaternion { angle = angle * Math.Sign(axis.z) };
        public static Quaternion Euler(Vector3 euler) => new Quaternion { angle = euler.z };

        public static Vector3 operator *(Quaternion rotation, Vector3 point) {
            float radians = rotation.angle * MathF.PI / 180f;
            float cos = MathF.Cos(radians);
            float sin = MathF.Sin(radians);
            return new Vector3(point.x * cos - point.y * sin, point.x * sin + point.y * cos, point.z);
        }
    }

    public static class Mathf {
        public const float Rad2Deg = 180f / MathF.PI;

        public static float Abs(float f) => Math.Abs(f);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    public static class Random {
        static readonly System.Random source = new System.Random();

        public static int Range(int min, int max) => source.Next(min, max);
        /// <summary>
        /// The result stays below max here, unlike Unity's float Range, which can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)source.NextDouble() * (max - min);
    }

    public static class Time {
        /// <summary>
        /// Every frame here is one fixed step.
        /// </summary>
        public static float deltaTime => 0.02f;
    }

    /// <summary>
    /// Only three channels here, with no alpha, unlike Unity's Color.
    /// </summary>
    public struct Color {
        public float r;
        public float g;
        public float b;

        public Color(float r, float g, float b) {
            this.r = r;
            this.g = g;
            this.b = b;
        }

        public static Color blue => new Color(0, 0, 1);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute {
        /// <summary>
        /// The bounds are dropped here, unlike Unity's RangeAttribute, which keeps them.
        /// </summary>
        public RangeAttribute(float min, float max) {
        }
    }
}
