// Stand-in for Unity's value types and maths helpers (Vector2/3, Color, Mathf, Random,
// AnimationCurve): only the members that the game's scripts call.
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

        public static Vector2 zero { get { return new Vector2(0, 0); } }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));
        }

        /// <summary>
        /// Exact comparison, unlike Unity, whose == treats vectors that differ by a tiny amount as
        /// equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) { return a.x == b.x && a.y == b.y; }

        public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }

        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

        public override bool Equals(object other) { return other is Vector2 v && this == v; }

        public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode(); }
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

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1, 1); } }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.###}, {1:0.###}, {2:0.###}, {3:0.###})", r, g, b, a);
        }
    }

    public static class ColorUtility
    {
        /// <summary>
        /// Reads "#RRGGBB" or "#RRGGBBAA".
        /// </summary>
        public static bool TryParseHtmlString(string htmlString, out Color color)
        {
            // Only six or eight hex digits are read, with or without '#'; Unity also takes the
            // short forms and colour names.
            string hex = htmlString.TrimStart('#');
            if (hex.Length == 6)
            {
                hex += "FF";
            }
            if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out uint rgba))
            {
                color = Color.white;
                return false;
            }
            color = new Color((rgba >> 24) / 255f, (rgba >> 16 & 255) / 255f, (rgba >> 8 & 255) / 255f, (rgba & 255) / 255f);
            return true;
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }
    }

    public static class Random
    {
        static readonly System.Random Source = new System.Random();

        public static float Range(float min, float max)
        {
            // NextDouble stays below 1, so max is never returned, unlike Unity, whose float Range
            // includes max.
            return min + (float)Source.NextDouble() * (max - min);
        }

        /// <summary>
        /// The top is exclusive.
        /// </summary>
        public static int Range(int min, int max)
        {
            return Source.Next(min, max);
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    /// <summary>
    /// A curve through its keys, straight between them and flat outside.
    /// </summary>
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public float Evaluate(float time)
        {
            // Unity eases between keys along their tangents rather than straight.
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    float share = (time - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
                    return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * share;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
