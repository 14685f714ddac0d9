// Stand-in for the NGUI button-scale effect: only held as a field; it does nothing without a touch
// screen.
using UnityEngine;

public class UIButtonScale : MonoBehaviour
{
}
