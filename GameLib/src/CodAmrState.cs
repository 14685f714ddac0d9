using UnityEngine;

public class CodAmrState
{
    // for coder

    public DtxEncState mDtxEncState;
    public LspState mLspState;
    public PitchOLWghtState mPitchOLWghtState;
    public GainQuantState mGainQuantState;

    public float[] old_speech; /* past speech           */
    public int p_window_12k2; /* OL Pitch analysis window offset only for 12.2kbps MR122 mode*/
    public int new_speechIndex;
    public int speechIndex;
    public int p_windowIndex;


    public float[] old_wsp; /* old wsp vector */
    public int wspIndex;

    public int[] old_lags; /* cl_ltp() */


    public float[] ol_gain_flg; /* cl_ltp() */


    public float[] old_exc; /* fixed codebook excitation */
    public int excIndex;

    public float[] ai_zero;
    public int zeroIndex = 11;


    public float[] hvec; /* scaled vector (/32) */

    public int h1Index;

    public float[] old_A; /* previous LP filter coef. */
    public int T0_prev_subframe; /* integer pitch lag of previous sub-frame */
    public float sf0_target_en; /* target energy of 1st subframe           */
    public float[] sf0_coeff; /* LTP coefficients of 1st subframe        */
    public int sf0_gcode0_exp; /* Codebook gain of 1st subframe, exponent */
    public int sf0_gcode0_fra; /* Codebook gain of 1st subframe, fraction */

    public short gain_idx_ptr; /* Previous gain index pointers            */

    public float prev_alpha; /* Fixed codebook gain factor              */
    public float prev_gc; /* Innovation energy                       */
    public float[] ltpg_mem; /* LTP gain memory                         */
    public short onset;
    public float ada_w;
    public int old_T0_med;
    public short wght_flg;
    public short tonStabCount;
    public float[] gp; /* pitch gain                              */

    public Vad1State vadSt;
    public int dtx;


    public float[] mem_syn; /* modified synthesis filter memory */
    public float[] mem_w0; /* Target domain memory for open-loop. */
    public float[] mem_w; /* Target domain memory. */
    public float[] mem_err; /* error signal                     */
    public int errorIndex;
    public float sharp;

    public CodAmrState()
    {
        // Holds the previous frame (0..159) and the new frame (160..319); after each frame the
        // upper half is copied down.
        old_speech = new float[320];
        new_speechIndex = 160;
        // Speech for the current frame starts 40 samples before the new input, so 120 here.
        speechIndex = new_speechIndex - 40;
        p_windowIndex = 80;

        // 143 samples of past weighted speech plus one 160-sample frame.
        old_wsp = new float[303];
        old_lags = new int[5];
        ol_gain_flg = new float[2];
        // 154 samples of past excitation plus one 160-sample frame; the first 154 are shifted down
        // after each frame.
        old_exc = new float[314];
        excIndex = 154;
        ai_zero = new float[51];
        // Index 11 is the first slot after an 11-entry zero region at the front of ai_zero.
        zeroIndex = 11;
        hvec = new float[80];
        // h1 is read from index 40 onward, so the first 40 entries stay as zero padding.
        h1Index = 40;
        old_A = new float[11];
        sf0_coeff = new float[5];
        ltpg_mem = new float[5];
        mem_syn = new float[10];
        mem_w0 = new float[10];
        mem_w = new float[10];
        mem_err = new float[50];
        // Error-signal data starts after the M (10) filter memory slots.
        errorIndex = 10;
        // Last seven pitch gains, newest in slot 6; each subframe shifts the rest down one place.
        gp = new float[7];
        mDtxEncState = new DtxEncState();
        mLspState = new LspState();
        vadSt = new Vad1State();
        mPitchOLWghtState = new PitchOLWghtState();
        mGainQuantState = new GainQuantState();
    }
}
