/*
 * Plain holder of three public float fields, X, Y and Z, each zero unless given.
 */
using UnityEngine;

namespace CYDATO
{
    public class FVector3
    {
        public FVector3(float x=0,float y=0,float z=0)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X = 0;
        public float Y = 0;
        public float Z = 0;
    }
}
