// Stand-in for the voice encoder's analysis modules (LSP quantisation, open-loop pitch search,
// subframe pitch/codebook search and synthesis) that GameLib's AMRNBEncoder calls. They do no real
// search: the LP filter is used unquantised for all four subframes, the pitch lag stays at the
// open-loop value with gain 0, the codebook vector is one unit pulse, and every parameter index
// is 0. They keep the frame and subframe sizes, advance the encoder's parameter counter
// (AMRNBEncoder.anaIndex) by the number of parameters each module writes, and update the state
// arrays the encoder passes on (weighted speech, excitation, DTX history), so encoding runs and
// yields frames of the right size. The state objects are GameLib types, used here late-bound.
using System;
using System.Reflection;

internal static class AmrnbParams
{
	private static FieldInfo anaIndex;

	// ana[AMRNBEncoder.anaIndex++] = value
	public static void Put(object gameLibObject, short[] ana, short value)
	{
		if (anaIndex == null)
		{
			anaIndex = gameLibObject.GetType().Assembly.GetType("AMRNBEncoder").GetField("anaIndex");
		}
		int index = (int)anaIndex.GetValue(null);
		ana[index] = value;
		anaIndex.SetValue(null, index + 1);
	}
}

public class AmrnbLsp
{
	// Aq holds the frame's LP set at offset 33; it is used for all four subframes, quantised (Aq)
	// and unquantised (A). The LSPs stay those of the previous frame. Writes 3 LSP indices.
	public static void lsp(dynamic state, ref float[] Aq, ref float[] A, float[] lsp_new, ref short[] ana)
	{
		for (int sf = 0; sf < 4; sf++)
		{
			for (int i = 0; i < 11; i++)
			{
				Aq[sf * 11 + i] = Aq[33 + i];
				A[sf * 11 + i] = Aq[33 + i];
			}
		}
		float[] lspOld = state.mLspState.lsp_old;
		Array.Copy(lspOld, lsp_new, lsp_new.Length);
		for (int i = 0; i < 3; i++)
		{
			AmrnbParams.Put((object)state, ana, 0);
		}
	}

	// Keeps the LSPs and log energy of the new frame in the 8-frame DTX history.
	public static void dtx_buffer(dynamic st, float[] lsp_new, float[] speech, int speechIndex)
	{
		int ptr = (st.hist_ptr + 1) % 8;
		st.hist_ptr = (short)ptr;
		float[] hist = st.lsp_hist;
		Array.Copy(lsp_new, 0, hist, ptr * 10, 10);
		double energy = 0.0;
		for (int i = 0; i < 160; i++)
		{
			energy += (double)speech[speechIndex + i] * speech[speechIndex + i];
		}
		float[] logEn = st.log_en_hist;
		logEn[ptr] = (float)(Math.Log(energy / 160.0 + 0.001, 2.0) / 2.0);
	}

	// No LSP resonance is found.
	public static short check_lsp(ref short count, float[] lsp)
	{
		count = 0;
		return 0;
	}
}

public class AmrnbOpenLoop
{
	// Both open-loop lags are the last median lag (40 after a reset); no gain flags.
	public static void VAD1ol_ltp(dynamic state, ref int[] lags, int dtx)
	{
		int lag = state.old_T0_med;
		lags[0] = lag;
		lags[1] = lag;
		float[] flags = state.ol_gain_flg;
		flags[0] = 0;
		flags[1] = 0;
	}

	// h1: unit impulse response; h2: the target, here the subframe's speech.
	public static void subframePreProc(dynamic state, float[] Aq, float[] A, ref float[] h1, ref float[] h2,
		short i_subfr, int wspOffset, int errorOffset)
	{
		float[] speech = state.old_speech;
		int start = state.speechIndex + i_subfr;
		for (int i = 0; i < 40; i++)
		{
			h1[i] = i == 0 ? 1.0f : 0.0f;
			h2[i] = speech[start + i];
		}
	}
}

public class AmrnbSunframe
{
	// Weighted speech: the speech itself, 80 samples per call, after the 143 kept samples.
	public static void pre_big(float[] Aq, short i_subfr, dynamic state)
	{
		float[] speech = state.old_speech;
		float[] wsp = state.old_wsp;
		int start = state.speechIndex + i_subfr;
		for (int i = 0; i < 80; i++)
		{
			wsp[143 + i_subfr + i] = speech[start + i];
		}
	}

	// Pitch lag = open-loop lag, fraction 0, gain 0, no adaptive contribution. Writes 1 index.
	public static void cl_ltp(dynamic state, int[] lags, float[] xn, float[] h1, short lsp_flag, ref float[] exc2,
		ref float[] y1, ref int T0, ref int T0_frac, ref float gain_pit, ref float[] g_coeff, ref short[] ana,
		ref float sharp, short i_subfr)
	{
		T0 = lags[i_subfr < 80 ? 0 : 1];
		T0_frac = 0;
		gain_pit = 0.0f;
		Array.Clear(exc2, 0, exc2.Length);
		Array.Clear(y1, 0, y1.Length);
		Array.Clear(g_coeff, 0, g_coeff.Length);
		AmrnbParams.Put((object)state, ana, 0);
	}

	// Codebook vector: one unit pulse at the start of the subframe. Writes 2 indices.
	public static void cbsearch(short subfrNr, float[] exc2, dynamic state, int T0, float gain_pit, ref float[] res2,
		ref float[] code, ref short[] ana)
	{
		for (int i = 0; i < 40; i++)
		{
			code[i] = i == 0 ? 1.0f : 0.0f;
			res2[i] = code[i];
		}
		AmrnbParams.Put((object)state, ana, 0);
		AmrnbParams.Put((object)state, ana, 0);
	}

	// Stores the subframe's excitation (code * gain_code) and the pitch sharpening.
	public static void subframePostProc(float[] speech, int speechIndex, short i_subfr, float gain_pit, float gain_code,
		float[] A, float[] synth, float[] h1, float[] res2, float[] y1, float[] code, ref float[] mem_syn,
		ref float[] mem_err, ref float[] mem_w0, float[] old_exc, int excIndex, ref float sharp, int errorOffset)
	{
		for (int i = 0; i < 40; i++)
		{
			old_exc[excIndex + i_subfr + i] = gain_code * code[i];
		}
		sharp = Math.Min(gain_pit, 0.8f);
	}
}
