using UnityEngine;

/// <summary>
/// Gain quantiser memory; gc_predSt holds indices into the quantised gain-code table, not energies.
/// </summary>
public class GainQuantState
{
    public int[] gc_predSt;
    public int[] gc_predUncSt;

    public float prev_alpha;
    public float prev_gc;
    public float[] ltpg_mem;
    public short onset;

    public float sf0_target_en;
    public float[] sf0_coeff; /* LTP coefficients of 1st subframe        */
    public int sf0_gcode0_exp; /* Codebook gain of 1st subframe, exponent */
    public int sf0_gcode0_fra; /* Codebook gain of 1st subframe, fraction */

    public GainQuantState()
    {
        // Past quantised energy indices, newest first; all four are read when the codebook gain is
        // predicted.
        gc_predSt = new int[4];
        gc_predUncSt = new int[4];
        ltpg_mem = new float[5];
        sf0_coeff = new float[5];
    }
}
