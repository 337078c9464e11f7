// Stand-in for Unity's math types, as Unity defines them: Vector2, Vector3, Quaternion, Mathf, Color, Random, AnimationCurve, LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    #region Vectors
    public struct Vector2
    {
        public float x, y;

        public Vector2(float i_X, float i_Y)
        {
            x = i_X;
            y = i_Y;
        }

        public static Vector2 zero => new Vector2(0, 0);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static bool operator ==(Vector2 a, Vector2 b) => (a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) < 9.99999944E-11f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float i_X, float i_Y, float i_Z)
        {
            x = i_X;
            y = i_Y;
            z = i_Z;
        }

        #region Constants
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 back => new Vector3(0, 0, -1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        #endregion

        #region Members
        public float sqrMagnitude => x * x + y * y + z * z;
        public float magnitude => MathF.Sqrt(sqrMagnitude);
        public Vector3 normalized => magnitude > 1E-05f ? this / magnitude : zero;

        public void Set(float i_X, float i_Y, float i_Z)
        {
            x = i_X;
            y = i_Y;
            z = i_Z;
        }

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
        #endregion

        #region Operators
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).sqrMagnitude < 9.99999944E-11f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        #endregion
    }
    #endregion

    #region Quaternion
    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float i_X, float i_Y, float i_Z, float i_W)
        {
            x = i_X;
            y = i_Y;
            z = i_Z;
            w = i_W;
        }

        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        /// <summary>Degrees; Unity turns about Z, then X, then Y.</summary>
        public static Quaternion Euler(float i_X, float i_Y, float i_Z)
        {
            return AngleAxis(i_Y, Vector3.up) * AngleAxis(i_X, Vector3.right) * AngleAxis(i_Z, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 i_Euler) => Euler(i_Euler.x, i_Euler.y, i_Euler.z);

        public static Quaternion AngleAxis(float i_Angle, Vector3 i_Axis)
        {
            Vector3 axis = i_Axis.normalized;
            double half = i_Angle * Math.PI / 360;
            float s = (float)Math.Sin(half);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        /// <summary>The Z-X-Y euler angles of the rotation, each in 0..360.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                double m12 = 2.0 * (y * z - w * x);
                double ex, ey, ez;
                if (Math.Abs(m12) < 0.999999)
                {
                    ex = Math.Asin(-m12);
                    ey = Math.Atan2(2.0 * (x * z + w * y), 1 - 2.0 * (x * x + y * y));
                    ez = Math.Atan2(2.0 * (x * y + w * z), 1 - 2.0 * (x * x + z * z));
                }
                else
                {
                    // Looking straight up or down: the turn goes to y, z is 0.
                    ex = m12 < 0 ? Math.PI / 2 : -Math.PI / 2;
                    ey = Math.Atan2(-2.0 * (x * z - w * y), 1 - 2.0 * (y * y + z * z));
                    ez = 0;
                }
                return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
            }
        }

        private static float Degrees(double i_Radians)
        {
            float d = (float)((i_Radians * 180 / Math.PI % 360 + 360) % 360);
            return d >= 360 ? 0 : d;
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            return n > 0 ? new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n) : q;
        }

        /// <summary>Clamped, the short way, normalized.</summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
            return Normalize(new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t));
        }

        internal static Quaternion Normalize(Quaternion q)
        {
            float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return n < 1E-05f ? identity : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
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
            float x2 = q.x * 2, y2 = q.y * 2, z2 = q.z * 2;
            float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
            float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
            return new Vector3(
                (1 - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                (xy + wz) * v.x + (1 - (xx + zz)) * v.y + (yz - wx) * v.z,
                (xz - wy) * v.x + (yz + wx) * v.y + (1 - (xx + yy)) * v.z);
        }
    }
    #endregion

    #region Mathf
    public static class Mathf
    {
        public const float PI = MathF.PI;
        public const float Deg2Rad = MathF.PI / 180;
        public const float Rad2Deg = 180 / MathF.PI;

        public static float Sin(float f) => MathF.Sin(f);
        public static float Cos(float f) => MathF.Cos(f);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Abs(float f) => Math.Abs(f);
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Sign(float f) => f >= 0 ? 1 : -1;
        public static int RoundToInt(float f) => (int)Math.Round(f);
        public static int FloorToInt(float f) => (int)Math.Floor(f);

        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float InverseLerp(float a, float b, float v) => a != b ? Clamp01((v - a) / (b - a)) : 0;
        /// <summary>The shortest signed turn from a to b, in degrees (-180 to 180).</summary>
        public static float DeltaAngle(float a, float b) => ((b - a) % 360 + 540) % 360 - 180;

        public static bool Approximately(float a, float b)
        {
            return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
        }

        #region Perlin noise
        private static readonly int[] s_Perm = Permutation();

        private static int[] Permutation()
        {
            int[] p = new int[512];
            for (int i = 0; i < 256; i++)
            {
                p[i] = i;
            }
            uint seed = 12345;
            for (int i = 255; i > 0; i--)
            {
                seed = seed * 1664525 + 1013904223;
                int j = (int)(seed % (uint)(i + 1));
                (p[i], p[j]) = (p[j], p[i]);
            }
            Array.Copy(p, 0, p, 256, 256);
            return p;
        }

        private static float Grad(int i_Hash, float i_X, float i_Y)
        {
            return ((i_Hash & 1) == 0 ? i_X : -i_X) + ((i_Hash & 2) == 0 ? i_Y : -i_Y);
        }

        private static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);

        private static float Mix(float a, float b, float t) => a + (b - a) * t;

        /// <summary>2D gradient noise (improved Perlin) mapped to about 0..1.</summary>
        public static float PerlinNoise(float i_X, float i_Y)
        {
            float fx = MathF.Floor(i_X), fy = MathF.Floor(i_Y);
            int xi = (int)fx & 255, yi = (int)fy & 255;
            float x = i_X - fx, y = i_Y - fy, u = Fade(x), v = Fade(y);
            int[] p = s_Perm;
            int a = p[xi] + yi, b = p[xi + 1] + yi;
            float bottom = Mix(Grad(p[a], x, y), Grad(p[b], x - 1, y), u);
            float top = Mix(Grad(p[a + 1], x, y - 1), Grad(p[b + 1], x - 1, y - 1), u);
            return (Mix(bottom, top, v) + 1) * 0.5f;
        }
        #endregion
    }
    #endregion

    #region Color
    public struct Color
    {
        public float r, g, b, a;

        public Color(float i_R, float i_G, float i_B, float i_A)
        {
            r = i_R;
            g = i_G;
            b = i_B;
            a = i_A;
        }

        public Color(float i_R, float i_G, float i_B) : this(i_R, i_G, i_B, 1)
        {
        }

        public static Color red => new Color(1, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public static Color blue => new Color(0, 0, 1);
        public static Color black => new Color(0, 0, 0);

        public static Color operator *(Color c, float d) => new Color(c.r * d, c.g * d, c.b * d, c.a * d);

        public static bool operator ==(Color x, Color y)
        {
            float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
            return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
        }

        public static bool operator !=(Color x, Color y) => !(x == y);
    }
    #endregion

    #region Random
    /// <summary>Seedable draws through System.Random.</summary>
    public static class Random
    {
        private static System.Random s_Random = new System.Random();

        public static void InitState(int i_Seed)
        {
            // A seed here selects System.Random's sequence, not Unity's generator, so seeded draws
            // differ from what Unity gives for the same seed.
            s_Random = new System.Random(i_Seed);
        }

        public static float value => (float)s_Random.NextDouble();

        /// <summary>
        /// NextDouble never reaches 1, so i_Max is never returned in this stub; Unity's float Range
        /// and value both include the maximum.
        /// </summary>
        public static float Range(float i_Min, float i_Max) => i_Min + (i_Max - i_Min) * value;

        /// <summary>i_Max excluded; i_Min when the range is empty.</summary>
        public static int Range(int i_Min, int i_Max) => i_Max > i_Min ? s_Random.Next(i_Min, i_Max) : i_Min;

        public static Vector3 insideUnitSphere
        {
            get
            {
                Vector3 v;
                do
                {
                    v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                }
                while (v.sqrMagnitude > 1);
                return v;
            }
        }
    }
    #endregion

    #region AnimationCurve
    public struct Keyframe
    {
        public Keyframe(float i_Time, float i_Value)
        {
            time = i_Time;
            value = i_Value;
        }

        public float time { get; set; }
        public float value { get; set; }
    }

    /// <summary>Keys sorted by time; linear between them, the end values outside.</summary>
    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] i_Keys)
        {
            keys = i_Keys;
        }

        public Keyframe[] keys
        {
            get => m_Keys.ToArray();
            set
            {
                m_Keys = new List<Keyframe>(value);
                m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        /// <summary>Returns the new key's index, or -1 when a key already stands at that time.</summary>
        public int AddKey(float i_Time, float i_Value)
        {
            int index = m_Keys.FindIndex(k => k.time >= i_Time);
            if (index >= 0 && m_Keys[index].time == i_Time)
            {
                return -1;
            }
            index = index < 0 ? m_Keys.Count : index;
            m_Keys.Insert(index, new Keyframe(i_Time, i_Value));
            return index;
        }

        public float Evaluate(float i_Time)
        {
            if (m_Keys.Count == 0)
            {
                return 0;
            }
            if (i_Time <= m_Keys[0].time)
            {
                return m_Keys[0].value;
            }
            for (int i = 1; i < m_Keys.Count; i++)
            {
                Keyframe a = m_Keys[i - 1], b = m_Keys[i];
                if (i_Time <= b.time)
                {
                    // This stub draws a straight line between keys, whereas Unity evaluates a
                    // Hermite spline shaped by each key's tangents, so results between keys
                    // generally differ except for curves with linear tangents such as those from
                    // Linear. For example, keys (0, 0) and (2, 10) evaluated at 0.5 give 0 + 10 ×
                    // 0.5 / 2 = 2.5.
                    return a.value + (b.value - a.value) * (i_Time - a.time) / (b.time - a.time);
                }
            }
            return m_Keys[m_Keys.Count - 1].value;
        }

        public static AnimationCurve Linear(float i_TimeStart, float i_ValueStart, float i_TimeEnd, float i_ValueEnd)
        {
            return new AnimationCurve(new Keyframe(i_TimeStart, i_ValueStart), new Keyframe(i_TimeEnd, i_ValueEnd));
        }
    }
    #endregion

    public struct LayerMask
    {
        /// <summary>The project's layers: Default 0, Ground 8, Obstacles 9, Car 10; -1 for any other name.</summary>
        public static int NameToLayer(string i_Name)
        {
            // This stub uses a fixed table, while Unity looks the name up in the project's layer
            // settings; both give -1 for an unknown name.
            switch (i_Name)
            {
                case "Default": return 0;
                case "Ground": return 8;
                case "Obstacles": return 9;
                case "Car": return 10;
                default: return -1;
            }
        }
    }
}
