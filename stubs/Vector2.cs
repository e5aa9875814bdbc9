// Stand-in for the Unity engine: the Vector2 struct, written for this project; not Unity's code.
using System;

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

        public float magnitude { get { return MathF.Sqrt(x * x + y * y); } }

        public static Vector2 ClampMagnitude(Vector2 v, float maxLength)
        {
            float sq = v.x * v.x + v.y * v.y;
            if (sq > maxLength * maxLength)
            {
                float f = maxLength / MathF.Sqrt(sq);
                return new Vector2(v.x * f, v.y * f);
            }
            return v;
        }
    }
}
