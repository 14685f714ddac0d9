/*
 * Holds ada_w, old_T0_med and wght_flg, all zeroed by the constructor.
 */
using UnityEngine;

public class PitchOLWghtState
{
    public float ada_w;
    public int old_T0_med;
    public short wght_flg;

    public PitchOLWghtState()
    {
        ada_w = 0f;
        old_T0_med = 0;
        wght_flg = 0;
    }
}
