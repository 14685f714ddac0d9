using UnityEngine;

/// <summary>
/// Level arrays hold one value for each of 9 bands and are reset to 150 before the first frame.
/// </summary>
public class Vad1State
{
    public float[] bckr_est; /* background noise estimate               */
    public float[] ave_level; /* averaged signal levels                  */
    public float[] old_level; /* signal levels from previous frame       */
    public float[] sub_level; /* level during the previous speech burst  */


    /// <summary>
    /// Three rows of two values each, cleared together in the reset.
    /// </summary>
    public float[][] a_data5; /* EFR spectral comparison, data window    */

    public float[] a_data3; /* EFR comparison of full band and low band */


    public float best_corr_hp; /* FX  best Norm(Corr) of HP signal         */
    public float corr_hp_fast; /* FX  fast Norm(Corr) of HP signal */

    /// <summary>
    /// Recent VAD decisions are kept here as bits.
    /// </summary>
    public int vadreg; /* intermediate VAD decision               */

    public int pitch; /* flag indicating detection of pitch      */

    /* Variables used in determining the VAD_flag:             */

    public int oldlag_count;
    public int oldlag; /* old open loop lag                           */

    public int complex_high;
    public int complex_low;
    public int complex_warning;
    public int tone;
    /// <summary>
    /// These counters are short, so a long run of frames must stay below 32767.
    /// </summary>
    public short burst_count; /* length of a speech burst          */

    public short hang_count; /* hangover counter                  */

    public short stat_count; /* stationary counter                */

    public short complex_hang_count; /* complex hangover counter, used by VAD2  */

    public short complex_hang_timer; /* hangover initiator, active during              */
    /* long time complex high signal          */
    public short speech_vad_decision;

    public short sp_burst_count;

    public Vad1State()
    {
        bckr_est = new float[9]; /* background noise estimate               */
        ave_level = new float[9]; /* averaged signal levels                  */
        old_level = new float[9]; /* signal levels from previous frame       */
        sub_level = new float[9]; /* level during the previous speech burst  */


        a_data5 = new float[3][]; /* EFR spectral comparison, data window    */
        for (int i = 0; i < 3; i++)
        {
            a_data5[i] = new float[2];
        }

        a_data3 = new float[5]; /* EFR comparison of full band and low band */
    }
}
