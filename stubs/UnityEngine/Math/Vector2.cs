// Stand-in for Unity's Vector2 (UnityEngine): a 2D vector.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);

        /// <summary>x at 0, y at 1.</summary>
        public float this[int i] => i == 0 ? x : i == 1 ? y : throw new IndexOutOfRangeException();

    }
}
