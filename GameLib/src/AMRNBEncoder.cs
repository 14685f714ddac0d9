/*
 * Encodes 16-bit PCM into AMR-NB frames in the MR515 layout, turning each 160 samples into 14
 * bytes. encode resets the shared state through init, cuts the input into frames and passes each
 * one to GP3VADxEncoder_Interface_Encode. That method either runs the analysis chain or, for a
 * frame whose samples are all 0x0008, substitutes fixed parameters and resets the coder. The
 * analysis chain is the Pre_Process high-pass filter, then VAD1cod_amr for LPC, LSP, open-loop
 * pitch and four 40-sample subframe searches. EncoderMMS then packs the 57-entry parameter array
 * into bytes. All codec memory sits in the static mEncoderState and the static anaIndex cursor, so
 * frames must be fed in order and every call shares one state.
 */
using System;
using System.IO;
using UnityEngine;

public class AMRNBEncoder
{

	public PreProcessState mPreProcessState = null;

    /// <summary>
    /// LP order; each coefficient set holds M + 1 = 11 values, the stride behind the per-subframe
    /// offsets in VAD1cod_amr.
    /// </summary>
    public const int M = 10;

    public float[] old_A = new float[M + 1];		   /* Set of old LPC coefficients */

    /// <summary>
    /// Reads a whole file as 16-bit samples in machine byte order via Buffer.BlockCopy, encodes
    /// them and writes the resulting bytes one by one to a second file.
    /// </summary>
    public static void test()
    {   
        FileStream fs = new FileStream("D:\\se", FileMode.Open);
        BinaryReader br = new BinaryReader(fs);
        byte[] buf = br.ReadBytes((int)fs.Length);
        short[] ts = new short[buf.Length / 2];
        Buffer.BlockCopy(buf, 0, ts, 0, buf.Length);
        byte[] anaData = encode(ts);
       
        br.Close();
        fs.Close();

        FileStream outfs = new FileStream("D:\\bbb", FileMode.Create);
        BinaryWriter writer = new BinaryWriter(outfs);
        for (int i = 0; i < anaData.Length; i++)
        {
            writer.Write(anaData[i]);
        }
        writer.Close();
        outfs.Close();
    }
   

    /// <summary>
    /// Starting LSP vector of ten values falling symmetrically from 0.9595 to -0.9595; the reset
    /// copies it into lsp_old, lsp_old_q and every row of the DTX history.
    /// </summary>
    static float[] lsp_init_data = new float[] { 0.9595f, 0.8413f, 0.6549f, 0.4154f, 0.1423f, -0.1423f, -0.4154f, -0.6549f, -0.8413f, -0.9595f };
    public static AmrnbEncodeState mEncoderState = null;
    /// <summary>
    /// Write cursor into the parameter array; it is reset to 0 at the start of every frame, and
    /// gainquant advances it as it stores each gain index.
    /// </summary>
    public static int anaIndex = 0;
    /// <summary>
    /// Must run before the first frame; encode calls it on every call, so each encode call starts a
    /// new stream from the same initial state.
    /// </summary>
    public static void init()
    {
        anaIndex = 0;
        mEncoderState = new AmrnbEncodeState();

        mEncoderState.sid_update_counter = 3;
        mEncoderState.sid_handover_debt = 0;
        mEncoderState.prev_ft = TXFrameType.TX_SPEECH_GOOD;
        mEncoderState.encodeFrameState.dtx = 1;
        Pre_Process_reset(mEncoderState.encodeFrameState.pre_state);
        VAD1cod_amr_reset(mEncoderState.encodeFrameState.cod_amr_state, 0);
    }
    /// <summary>
    /// Restores the coder memory to its starting values: LSP, gain predictor, VAD, DTX and signal
    /// histories; it is called by init and again after a frame of all-0x0008 samples.
    /// </summary>
    static void VAD1cod_amr_reset(CodAmrState s, int dtx)
    {
        s.dtx = dtx;
        s.T0_prev_subframe = 0;
        AmrnbTool.floatResetZero(ref s.mLspState.past_rq, M, 0);
        AmrnbTool.floatCp(ref s.mLspState.lsp_old, lsp_init_data, M, 0);
        AmrnbTool.floatCp(ref s.mLspState.lsp_old_q, lsp_init_data, M, 0);
        int i;
        // gc_pred uses these entries as indices into qua_gain_code, so both predictor histories
        // start at one table entry; after each gainquant the newest entry becomes 160 plus the
        // chosen gain index.
        int init_value = 783;
        for (i = 0; i < 4; i++)
        {
            s.mGainQuantState.gc_predSt[i] =
            s.mGainQuantState.gc_predUncSt[i] = init_value;
        }
        s.onset = 0;
        s.prev_alpha = 0.0f;
        s.prev_gc = 0.0f;
        AmrnbTool.floatResetZero(ref s.ltpg_mem, 5, 0);
        s.sf0_gcode0_exp = 0;
        s.sf0_gcode0_fra = 0;
        s.sf0_target_en = 0.0f;
        AmrnbTool.floatResetZero(ref s.sf0_coeff, 5, 0);
        s.old_T0_med = 40;
        s.ada_w = 0.0f;
        s.wght_flg = 0;
        s.tonStabCount = 0;
        AmrnbTool.floatResetZero(ref s.gp, 7, 0);
        /*-----------------------------------------------------------------*
         *      Static Vad-variables                                       *
         *-----------------------------------------------------------------*/
        s.old_A[0] = 1.0f;
        // With old_A[0] set to 1 just above, this leaves old_A as 1 followed by ten zeros, the
        // coefficients of a pass-through filter.
        AmrnbTool.floatResetZero(ref s.old_A, M, 1);
        s.vadSt.oldlag_count = s.vadSt.oldlag = 0;
        s.vadSt.pitch = s.vadSt.tone = 0;
        s.vadSt.complex_high =	/* assume no high complexity in signal     */
        s.vadSt.complex_low = 0;   /* -''- signal has low complexity          */
        s.vadSt.complex_hang_timer = 0;	  /* complex signal detect hangover timer    */
        s.vadSt.vadreg = 0;
        s.vadSt.burst_count = 0;
        s.vadSt.hang_count = 0;
        s.vadSt.complex_hang_count = 0;

        for (i = 0; i < 3; i++)
        {
            s.vadSt.a_data5[i][0] = s.vadSt.a_data5[i][1] = 0.0f;
        }

        for (i = 0; i < 5; i++)
        {
            s.vadSt.a_data3[i] = 0.0f;
        }
        for (i = 0; i < 9; i++)
        {
            /* initialize the FX vars */

            s.vadSt.bckr_est[i] = 150.0f;
            s.vadSt.old_level[i] = 150.0f;
            s.vadSt.ave_level[i] = 150.0f;
            s.vadSt.sub_level[i] = 0.0f;

        }

        s.vadSt.best_corr_hp = 0.4f;
        s.vadSt.speech_vad_decision = 0;
        s.vadSt.complex_warning = 0;
        s.vadSt.sp_burst_count = 0;
        s.vadSt.corr_hp_fast = 0.4f;
        /*-----------------------------------------------------------------*
         *      Static DTX/CNG-variables                                   *
         *-----------------------------------------------------------------*/

        s.mDtxEncState.hist_ptr = 0;
        s.mDtxEncState.log_en_index = 0;
        s.mDtxEncState.init_lsf_vq_index = 0;
        s.mDtxEncState.lsp_index[0] = 0;
        s.mDtxEncState.lsp_index[1] = 0;
        s.mDtxEncState.lsp_index[2] = 0;
        // lsp_hist is eight rows of M values stored flat, with row nIndex beginning at nIndex * M.
        for (int nIndex = 0; nIndex < 8; nIndex++)
        {
            for (int nIndex1 = 0; nIndex1 < M; nIndex1++)
            {
                s.mDtxEncState.lsp_hist[nIndex * M + nIndex1] = lsp_init_data[nIndex1];
            }
        }
        AmrnbTool.floatResetZero(ref s.mDtxEncState.log_en_hist, 8, 0);
        s.mDtxEncState.dtxHangoverCount = 7;
        s.mDtxEncState.decAnaElapsedCount = 30;
        /*-----------------------------------------------------------------*
         *      Static memory                                              *
         *-----------------------------------------------------------------*/
        s.new_speechIndex = 160;
        // New samples go to old_speech[160..319] and speechIndex is 120, 40 samples earlier;
        // p_windowIndex 80 makes the 240-sample LPC window end at the last sample (80 + 240 =
        // 320).
        s.speechIndex = s.new_speechIndex - 40;
        s.p_windowIndex = 80;
        s.p_window_12k2 = s.p_windowIndex - 40;
        // wspIndex 143 and excIndex 154 match the history lengths kept by the end-of-frame shifts
        // in VAD1cod_amr.
        s.wspIndex = 143;
        s.excIndex = 154;
        s.zeroIndex = 11;
        s.errorIndex = M;
        s.h1Index = 40;
        AmrnbTool.floatResetZero(ref s.old_speech, 320, 0);
        AmrnbTool.floatResetZero(ref s.old_exc, 154, 0);
        AmrnbTool.floatResetZero(ref s.old_speech, 143, 0);

        AmrnbTool.floatResetZero(ref s.mem_syn, M, 0);
        AmrnbTool.floatResetZero(ref s.mem_w, M, 0);
        AmrnbTool.floatResetZero(ref s.mem_w0, M, 0);
        AmrnbTool.floatResetZero(ref s.mem_err, M, 0);
        AmrnbTool.floatResetZero(ref s.ai_zero, 40, 0);
        AmrnbTool.floatResetZero(ref s.hvec, 40, 0);
        for (i = 0; i < 5; i++)
            s.old_lags[i] = 40;
        s.sharp = 0;	  /* Default value used if */
    }


    /// <summary>
    /// Clears the two input and two output delays of the high-pass filter, so the next frame is
    /// filtered as if silence preceded it.
    /// </summary>
    static void Pre_Process_reset(PreProcessState state)
    {
        state.x0 = 0.0f;
        state.x1 = 0.0f;
        state.y1 = 0.0f;
        state.y2 = 0.0f;
    }


    /// <summary>
    /// Returns 14 bytes per started frame, with the last frame zero-padded. Example: 400 samples
    /// make frames of 160, 160 and 80 samples, the last padded with 80 zeros, giving 42 bytes.
    /// Empty input skips the loop and returns an empty array, though init still resets the state.
    /// </summary>
    public static byte[] encode(short[] srcAudio)
    {
		init ();
		short[] altBuf;

		byte[] anaData;
		// Scratch is sized at 14 bytes for each started 160-sample frame.
		byte[] srcData = new byte[((srcAudio.Length + 159) / 160) * 14];
		byte[] outData;
		int len = srcAudio.Length;
		int s1;
		int count = 0;
		int outDataLength = 0;
		int algLen = 0;
		while (len > 0)
		{
			// s1 counts the real samples in this frame; altBuf is freshly zeroed, so a short final
			// frame keeps zeros after them.
			s1 = (len > (160)) ? (160) : len;
			anaData = new byte[32];
			
			altBuf = new short[160];
			for (int i = 0; i < s1; i++)
			{
				altBuf[i] = srcAudio[count * 160 + i];
			}
			len -= 160;

			// anaData has 32 bytes, but only the first algLen are used, and EncoderMMS always
			// returns 14.
			algLen = GP3VADxEncoder_Interface_Encode(altBuf, ref anaData, 0);

			for (int i = 0; i < algLen; i++)
			{
				srcData[outDataLength + i] = anaData[i];
			}
			outDataLength = outDataLength + algLen;
            count++;
		}
		outData = new byte[outDataLength];



		for (int i = 0; i < outDataLength; i++)
		{
			outData[i] = srcData[i];
		}
		return outData;

	}
    /// <summary>
    /// Encodes one 160-sample frame into serial and returns its byte count. A frame of all-0x0008
    /// samples is not analysed: its parameters come from a fixed table and the coder is reset
    /// afterwards.
    /// </summary>
    static int GP3VADxEncoder_Interface_Encode(short[] speech, ref byte[] serial, int force_speech)
    {
        AmrnbEncodeState st = mEncoderState;
        // Holds the frame's 57 quantized parameters; callees fill them through anaIndex.
        short[] prm = new short[57];
        anaIndex = 0;

        short speech_bits = 0;
        TXFrameType frame_type;

        int i;
        int sum = 0;
        // sum holds the XOR of one sample with 0x0008, not a total. The loop stops at the first
        // differing sample, so sum ends at 0 only if all 160 samples equal 0x0008. For example, a
        // frame starting 8, 9 stops at i = 1 with sum 1.
        for (i = 0; i < 160; i++)
        {
            sum = speech[i] ^ 0x0008;
            if (sum != 0)
                break;
        }
        if (sum != 0)
        {
            VADxSpeech_Encode_Frame(st.encodeFrameState, speech, ref prm);

        }
        else
        {
            // The first seven parameters come from dhf_MR515 and the rest are zeroed, so the
            // packed frame is always the same.
            speech_bits = 7;

            for (i = 0; i < speech_bits; i++)
                prm[i] = (short)(AmrnbConst.dhf_MR515[i]);


            for (i = speech_bits; i < 57; i++)
                prm[i] = 0;
        }


        // These are set identically for every frame, so EncoderMMS always receives TX_SPEECH_GOOD.
        st.sid_update_counter = 8;
        frame_type = TXFrameType.TX_SPEECH_GOOD;
        st.prev_ft = frame_type;

        // The reset comes after the parameters are chosen, so the following frame starts from the
        // initial state.
        if (sum == 0)
        {
            VADxSpeech_Encode_Frame_reset(st.encodeFrameState);
            Sid_Sync_reset(st);
        }

        return EncoderMMS(prm, ref serial, frame_type);


    }

    static void VADxSpeech_Encode_Frame_reset(Speech_Encode_FrameState st)
    {
        Pre_Process_reset(st.pre_state);
        VAD1cod_amr_reset(st.cod_amr_state, 0);

    }

    static void Sid_Sync_reset(AmrnbEncodeState st)
    {
        st.sid_update_counter = 3;
        st.sid_handover_debt = 0;
        st.prev_ft = TXFrameType.TX_SPEECH_GOOD;
    }

    /// <summary>
    /// Writes a fixed header byte, then 103 parameter bits, most significant first, into
    /// stream[1..13]; that makes 14 bytes, and it returns 14. stream must hold at least 14 bytes.
    /// </summary>
    static int EncoderMMS(short[] param, ref byte[] stream, TXFrameType frame_type)
    {
        /* bit stream manipulation */
        int i = 0;
        int j;
        int k = 0;


        int output_bytes;

        output_bytes = 14;

        for (j = 0; j < output_bytes; j++)
            stream[j] = 0;

        stream[k++] = 12;
        i = 0;
        for (j = 1; j < 104; j++)
        {
            // order_MR515 is read in pairs, a parameter index then a bit mask; when that bit is
            // set, 1 is added to the low end of the current byte.
            if ((param[AmrnbConst.order_MR515[i]] & AmrnbConst.order_MR515[i + 1]) != 0) stream[k]++;
            i += 2;
            // The byte is shifted after every bit except each eighth, when it is full and k moves
            // on; j = 8 completes stream[1] and j = 96 completes stream[12].
            if ((j % 8) != 0) stream[k] <<= 1;
            else
                k++;
        }
        // The loop ends with j = 104, so k2 = 0 and no extra shift runs. Bits 97 to 103 were
        // already shifted into the top seven bits of stream[13], leaving bit 0 clear.
        int k2 = j % 8;
        if (k2 != 0) stream[k] <<= (8 - k2);
        return output_bytes;
    }
    /* Encoding of one 20 ms AMR-NB frame exists in this function. */
    static void VADxSpeech_Encode_Frame(Speech_Encode_FrameState state, short[] new_speech, ref short[] prm)
    {
        float[] f_speech = new float[160];
        float[] wsp = new float[160];
        for (int i = 0; i < 160; i++)
        {
            // Clears the low three bits of every sample in the caller's own array; the 0x0008
            // check in GP3VADxEncoder_Interface_Encode has already run on the unmasked values.
            new_speech[i] = (short)(new_speech[i] & 0xfff8);
        }

        /* Preprocess: high-pass filtering and downscaling */
        Pre_Process(ref state.pre_state.y2, ref state.pre_state.y1, ref state.pre_state.x0, ref state.pre_state.x1, new_speech, ref wsp);
        // wsp, holding the filtered frame, is the coder's speech input; f_speech is passed only as
        // its synth buffer.
        VAD1cod_amr(state.cod_amr_state, ref prm, wsp, f_speech);
    }

    /// <summary>
    /// A second-order IIR filter runs over 160 samples, and its delays x0, x1, y1 and y2 carry over
    /// between frames by reference. The three input coefficients sum to about zero (0.4636230465 -
    /// 0.92724705 + 0.4636234515 ≈ -0.0000006), so a constant input is almost entirely removed.
    /// </summary>
    static void Pre_Process(ref float y2, ref float y1, ref float x0, ref float x1, short[] speech, ref float[] f_speech)
    {
        for (int i = 0; i < 160; i++)
        {
            float L_tmp = x1;
            x1 = x0;
            x0 = (speech[i]);
            float r0f = (float)((0.4636230465) * x0 - (0.92724705) * x1 + (0.4636234515) * L_tmp + (1.906005859) * y1 - (0.911376953) * y2);
            f_speech[i] = r0f;

            y2 = y1;
            y1 = r0f;

        }

        // Once the two output delays together fall below 1e-10 they are set to exactly zero.
        if ((Math.Abs(y1) + Math.Abs(y2)) < 1e-10)
        {
            y2 = y1 = 0.0f;
        }
    }

    /// <summary>
    /// Analyses one frame and appends its quantized parameters to ana; A and Aq each hold four sets
    /// of 11 coefficients, one per 40-sample subframe. The steps run in a fixed order. New samples
    /// enter old_speech, LPC and LSP run once, weighting runs per 80-sample half and open-loop
    /// pitch runs once. Each subframe then does targets, closed-loop pitch, codebook search and
    /// gain quantization, and finally the histories shift.
    /// </summary>
    public static void VAD1cod_amr(CodAmrState state, ref short[] ana, float[] speech, float[] synth)
    {
        float[] A = new float[(M + 1) * 4];     /* A(z)   */
        float[] Aq = new float[(M + 1) * 4];    /* A(z)   */

        float[] lsp_new = new float[M];	/* LSPs at the end of the frame */
        short lsp_flag = 0;		/* LSP resonance flag */
        int[] lags = new int[2]; /* cand. of open-loop LTP lag   */
        int evenSubfr = 0; /* flag for spreading gains */
        float[] h1 = new float[40];	/* Impulse response vector      */
        float[] h2 = new float[40];	/* Impulse response vector      */
        float[] xn = new float[40];	/* Target vector for pitch search     */
        float[] res2 = new float[40];	/* Long term pred. residual */
        float[] code = new float[40];	/* Fixed codebook excitation    */
        float[] y1 = new float[40];	/* Filtered adaptive excitation*/
        float[] g_coeff = new float[3];	/* Correlations between xn & y1:*/
        float gain_pit = 0.0f;	 /* Pitch gain                   */
        float gain_code = 0.0f;
        int T0 = 0, T0_frac = 0;	/* Pitch lag                    */
        float[] exc2 = new float[40];	/* Excitation vector            */
        short i_subfr = 0;
        short subfrNr = 0;	/* Index of sub-frame */
        float sharp = 0.0f;
        int wspOffset = 0;
        int errorOffset = 0;
        // Places the 160 new samples at old_speech[160..319], after the previous frame's samples.
        AmrnbTool.floatCpDstStart(ref state.old_speech, speech, 160, state.new_speechIndex);

        /*---------------------------------------------------------------------*
         *  LPC analysis.                                                      *
         *---------------------------------------------------------------------*/
        AmrnbLpc.lpc(state, ref Aq);
        // lpc has written its coefficients into Aq at offset 33 (3 × 11), the slot of the fourth
        // subframe, before lsp reads Aq.
        AmrnbLsp.lsp(state, ref Aq, ref A, lsp_new, ref ana);
        AmrnbLsp.dtx_buffer(state.mDtxEncState, lsp_new, state.old_speech, state.new_speechIndex);

        lsp_flag = AmrnbLsp.check_lsp(ref state.tonStabCount, state.mLspState.lsp_old);

        /* Weighting filter */
        for (subfrNr = 0, i_subfr = 0; subfrNr < 2; subfrNr++, i_subfr += 80)
        {
            // Runs twice, with i_subfr 0 and 80.
            AmrnbSunframe.pre_big(Aq, i_subfr, state);
        }

        /*--------------------------------------------------------------------------*
         * Find open loop pitch lag                                                 *
         *--------------------------------------------------------------------------*/
        AmrnbOpenLoop.VAD1ol_ltp(state, ref lags, 1);

        /*--------------------------------------------------------------------------*
         *                                                                          *
         * Loop for every subframe in the analysis frame                            *
         *                                                                          *
         * To find the pitch and innovation parameters. The subframe size is        *
         * L_SUBFR and the loop is repeated L_FRAME/L_SUBFR times                   *
         *                                                                          *
         *   - compute the impulse response of weighted synthesis filter (h1[])     *
         *   - compute the target signal for pitch search                           *
         *   - compute the target signal for codebook search                        *
         *   - do pitch search                                                      *
         *   - do codebook search                                                   *
         *   - quantization of gains                                                *
         *--------------------------------------------------------------------------*/

        /* subframe loop */
        subfrNr = -1;
        for (i_subfr = 0; i_subfr < 160; i_subfr += 40)
        {
            subfrNr++;
            // evenSubfr runs 1, 0, 1, 0 over the four subframes.
            evenSubfr = 1 - evenSubfr;

            AmrnbOpenLoop.subframePreProc(state, Aq, A, ref h1, ref h2, i_subfr, wspOffset, errorOffset);

            AmrnbTool.floatCp(ref xn, h2, 40, 0);

            AmrnbSunframe.cl_ltp(state, lags, xn, h1, lsp_flag, ref exc2, ref y1, ref T0, ref T0_frac, ref gain_pit, ref g_coeff, ref ana, ref sharp, i_subfr);

            /* Store list of LTP gains needed in the source */
            /* characteristic detector (SCD)                */
            if (subfrNr == 0 && state.ol_gain_flg[0] > 0)
            {
                // old_lags is written only when the matching ol_gain_flg entry is positive:
                // subframe 0 may set old_lags[1] and subframe 3 may set old_lags[0].
                state.old_lags[1] = T0;
            }
            if (subfrNr == 3 && state.ol_gain_flg[1] > 0)
            {
                state.old_lags[0] = T0;
            }
            AmrnbSunframe.cbsearch(subfrNr, exc2, state, T0, gain_pit, ref res2, ref code, ref ana);

            AmrnbGainQulity.gainquant(evenSubfr, state.mGainQuantState, res2, h1, exc2, y1, code, g_coeff, sharp,
            ref gain_pit, ref gain_code, ref ana);


            /* update parameters;  gain_pit, gain_code */
            for (int i2 = 0; i2 < 6; i2++)
            {
                // gp is a sliding window of the last seven pitch gains, with the oldest at index 0
                // and this subframe's gain at 6.
                state.gp[i2] = state.gp[i2 + 1];
            }

            state.gp[6] = gain_pit;
            /*---------------------------------------------------*
             * - Update pitch sharpening "sharp" with quantized  *
             *   gain_pit                                        *
             *---------------------------------------------------*/
            AmrnbSunframe.subframePostProc(state.old_speech, state.speechIndex, i_subfr, gain_pit, gain_code, A, synth, h1, res2, y1, code, ref state.mem_syn, ref state.mem_err, ref state.mem_w0, state.old_exc, state.excIndex,
                    ref state.sharp, errorOffset);


            // Both offsets step by 11, that is M + 1, per subframe.
            wspOffset += 11;
            errorOffset += 11;
        }

        // Moves the newest 143 old_wsp, 154 old_exc and 160 old_speech values to the front,
        // matching wspIndex, excIndex and new_speechIndex, so the next frame continues from this
        // one.
        for (int i2 = 0; i2 < 143; i2++)
        {
            state.old_wsp[i2] = state.old_wsp[160 + i2];
        }

        for (int i2 = 0; i2 < 154; i2++)
        {
            state.old_exc[i2] = state.old_exc[160 + i2];
        }
        for (int i2 = 0; i2 < 160; i2++)
        {
            state.old_speech[i2] = state.old_speech[160 + i2];
        }
    }
}
