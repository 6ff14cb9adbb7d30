// Stand-in for UnityEngine's value types and maths (vectors, rotations, rects, colours, Mathf,
// Random) and for Physics, whose only collider is flat ground at y = 0.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new(0f, 0f);

        public static Vector2 operator *(Vector2 v, float d) => new(v.x * d, v.y * d);

        public static Vector2 operator /(Vector2 v, float d) => new(v.x / d, v.y / d);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new(0f, 0f, 0f);

        public static Vector3 up => new(0f, 1f, 0f);

        public static Vector3 down => new(0f, -1f, 0f);

        public static Vector3 forward => new(0f, 0f, 1f);

        public float sqrMagnitude => Dot(this, this);

        public float magnitude => MathF.Sqrt(sqrMagnitude);

        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

        public void Normalize() => this = normalized;

        public static float Dot(Vector3 a, Vector3 b) => (a.x * b.x) + (a.y * b.y) + (a.z * b.z);

        public static Vector3 Cross(Vector3 a, Vector3 b) =>
            new((a.y * b.z) - (a.z * b.y), (a.z * b.x) - (a.x * b.z), (a.x * b.y) - (a.y * b.x));

        public static Vector3 ProjectOnPlane(Vector3 vector, Vector3 planeNormal)
        {
            var n = planeNormal.normalized;
            return vector - (n * Dot(vector, n));
        }

        /// <summary>Degrees between the two directions.</summary>
        public static float Angle(Vector3 from, Vector3 to)
        {
            var denominator = from.magnitude * to.magnitude;
            return denominator < 1e-15f ? 0f : MathF.Acos(Math.Clamp(Dot(from, to) / denominator, -1f, 1f)) * (180f / MathF.PI);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);

        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);

        public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
    }

    /// <summary>
    /// A facing without roll: the direction the forward axis points to, which is all the plugin and
    /// the game stand-in turn things by.
    /// </summary>
    public struct Quaternion
    {
        private Vector3 _forward;

        public static Quaternion identity => LookRotation(Vector3.forward);

        public static Quaternion LookRotation(Vector3 forward) => new() { _forward = forward.normalized };

        /// <summary>Turns v by the yaw and pitch that take +z to this facing.</summary>
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var f = q._forward.sqrMagnitude > 0f ? q._forward : Vector3.forward;
            var right = Vector3.Cross(Vector3.up, f).normalized;
            if (right.sqrMagnitude == 0f)
            {
                right = new Vector3(1f, 0f, 0f);
            }

            var up = Vector3.Cross(f, right);
            return (right * v.x) + (up * v.y) + (f * v.z);
        }
    }

    public struct Matrix4x4
    {
        public Vector3 translation;
        public Quaternion rotation;
        public Vector3 scale;

        /// <summary>
        /// TRS only keeps the three parts it is given. Unity's Matrix4x4 holds sixteen elements
        /// built from them, and this stub has neither the elements nor any matrix product.
        /// </summary>
        public static Matrix4x4 TRS(Vector3 position, Quaternion q, Vector3 s) => new() { translation = position, rotation = q, scale = s };
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new(1f, 1f, 1f);
    }

    public static class ColorUtility
    {
        public static string ToHtmlStringRGB(Color color) => $"{Byte(color.r):X2}{Byte(color.g):X2}{Byte(color.b):X2}";

        private static int Byte(float channel) => (int)MathF.Round(Math.Clamp(channel, 0f, 1f) * 255f);
    }

    public enum FontStyle
    {
        Normal,
        Bold,
        Italic
    }

    public enum TextAnchor
    {
        UpperLeft,
        MiddleCenter
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);

        public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);

        public static float Max(float a, float b) => Math.Max(a, b);

        public static int Max(int a, int b) => Math.Max(a, b);

        public static float Min(float a, float b) => Math.Min(a, b);

        // Unity rounds halves to even, as .NET does by default.
        public static float Round(float value) => MathF.Round(value);

        public static int RoundToInt(float value) => (int)MathF.Round(value);
    }

    public static class Random
    {
        private static System.Random _random = new();

        /// <summary>Seeds the generator, so a run can be repeated.</summary>
        public static void InitState(int seed) => _random = new System.Random(seed);

        /// <summary>Upper bound excluded, as in Unity.</summary>
        public static int Range(int minInclusive, int maxExclusive) => maxExclusive <= minInclusive ? minInclusive : _random.Next(minInclusive, maxExclusive);

        /// <summary>
        /// The value comes from NextDouble, which is below 1, so in practice the upper bound is not
        /// returned, unlike Unity, where it is inclusive.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + ((float)_random.NextDouble() * (maxInclusive - minInclusive));

        public static Vector2 insideUnitCircle
        {
            get
            {
                var angle = Range(0f, 2f * MathF.PI);
                var radius = MathF.Sqrt(Range(0f, 1f));
                return new Vector2(MathF.Cos(angle) * radius, MathF.Sin(angle) * radius);
            }
        }
    }

    public enum QueryTriggerInteraction
    {
        Ignore
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Transform transform;
    }

    public static class Physics
    {
        /// <summary>The ground: a plane at y = 0 that every ray stops on.</summary>
        private static readonly Transform Ground = new();

        /// <summary>
        /// layerMask and queryTriggerInteraction are ignored here, where Unity filters colliders by
        /// them, and the ground plane is the only thing a ray can hit. For example, a ray from (0,
        /// 10, 0) pointing straight down with maxDistance 20 hits (0, 0, 0) at distance 10.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            direction = direction.normalized;
            // A ray starting under the ground or not heading down never meets it.
            if (origin.y < 0f || direction.y >= 0f)
            {
                return false;
            }

            var distance = origin.y / -direction.y;
            if (distance > maxDistance)
            {
                return false;
            }

            // Only point and transform are set, while Unity's hit also carries distance, normal
            // and collider.
            hitInfo = new RaycastHit { point = origin + (direction * distance), transform = Ground };
            return true;
        }
    }
}
