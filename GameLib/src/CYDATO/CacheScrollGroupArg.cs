/*
 * Groups a Vector4 clip range and two Vector3 positions in public fields.
 */
using UnityEngine;
using System.Security;


namespace CYDATO
{
    public class CacheScrollGroupArg
    {
        public UnityEngine.Vector4 clipRange;
        public UnityEngine.Vector3 pos;
        public UnityEngine.Vector3 clidderCenter;
    }
}
