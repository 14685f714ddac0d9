/*
 * Declares an empty MonoBehaviour subclass that can be attached as a component but does nothing.
 */
using UnityEngine;


public class iToolsSdk : MonoBehaviour
{
}
