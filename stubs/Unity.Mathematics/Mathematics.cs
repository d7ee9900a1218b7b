// Stand-in for Unity.Mathematics: the float2 vector and the math functions the game calls on it.
using System;

#pragma warning disable CS8981 // Unity.Mathematics names its types in lower case
namespace Unity.Mathematics
{
    [Serializable]
    public struct float2
    {
        public float x, y;

        public float2(float x, float y) { this.x = x; this.y = y; }

        public static float2 operator +(float2 a, float2 b) { return new float2(a.x + b.x, a.y + b.y); }
        public static float2 operator -(float2 a, float2 b) { return new float2(a.x - b.x, a.y - b.y); }
        public static float2 operator *(float2 a, float b) { return new float2(a.x * b, a.y * b); }
    }

    public static class math
    {
        public static float length(float2 v) { return (float)Math.Sqrt(v.x * v.x + v.y * v.y); }

        // As Unity.Mathematics does, a zero vector normalizes to NaN (0 / 0).
        public static float2 normalize(float2 v) { var len = length(v); return new float2(v.x / len, v.y / len); }
    }
}
