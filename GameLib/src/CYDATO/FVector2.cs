using UnityEngine;

namespace CYDATO
{
    /// <summary>
    /// Plain mutable holder of two floats, defaulting to zero.
    /// </summary>
    public class FVector2
    {
        public FVector2(float x = 0, float y = 0)
        {
            X = x;
            Y = y;
        }

        public float X = 0;
        public float Y = 0;

        /// <summary>
        /// A new vector, the sum of the two by component; += therefore replaces the reference.
        /// </summary>
        public static FVector2 operator +(FVector2 a, FVector2 b)
        {
            return new FVector2(a.X + b.X, a.Y + b.Y);
        }
    }
}
