// Stand-in for Unity (UnityEngine): only the members the plugin uses.
using System;

namespace UnityEngine
{
    public class MonoBehaviour { }

    public struct Vector2
    {
        public float x, y;
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
    }

    public static class Mathf
    {
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float InverseLerp(float a, float b, float value) => a == b ? 0f : Math.Max(0f, Math.Min(1f, (value - a) / (b - a)));
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// Max is never returned here, whereas Unity's float Range can return max.
        /// </summary>
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }
}
