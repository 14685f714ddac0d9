using UnityEngine;

namespace CYDATO
{
    /// <summary>
    /// Plain mutable holder of four floats, defaulting to zero. The FUI factories read X, Y as a
    /// size and Z, W as a local position.
    /// </summary>
    public class FVector4
    {
        public FVector4(float x = 0, float y = 0, float z = 0, float w = 0)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public float X = 0;
        public float Y = 0;
        public float Z = 0;
        public float W = 0;
    }
}
