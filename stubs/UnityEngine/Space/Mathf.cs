// Stand-in for UnityEngine's Mathf (Unity engine): the float helpers the scripts call.
using System;

namespace UnityEngine
{
    public static partial class Mathf
    {
        /// <summary>
        /// Unity exposes Deg2Rad and Rad2Deg as public constants. Here they are internal, so
        /// scripts cannot use them.
        /// </summary>
        internal const float Deg2Rad = (float)(Math.PI / 180.0);
        internal const float Rad2Deg = (float)(180.0 / Math.PI);

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : (value > max ? max : value);
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }

        // Unity rounds halves to the even number (Math.Round).
        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }
    }
}
