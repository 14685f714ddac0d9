// Stand-in for an AMR-NB decoder, for the 5.15 kbit/s frames GameLib's AMRNBEncoder writes (a
// header byte of 12, then the 103 parameter bits in AmrnbConst.order_MR515's order, 14 bytes a
// frame). It does no LP synthesis: it reads each frame's parameters back and gives every
// 40-sample subframe one pulse, at the start of the subframe, whose height is the code gain its
// gain index picks in AmrnbConst.table_lowrates; the rest is silence. So a decoded voice keeps the
// length and the loudness steps of what was recorded, not its sound.
using System;

public static class AMRNBDecoder
{
	const int FrameBytes = 14;
	const int Params = 19;
	// the gain index of each subframe: parameters 6, 10, 14 and 18
	static readonly int[] GainParam = { 6, 10, 14, 18 };

	/// <summary>160 samples (8 kHz) for each whole frame of the stream.</summary>
	public static short[] decode(byte[] amr)
	{
		int frames = amr == null ? 0 : amr.Length / FrameBytes;
		short[] pcm = new short[frames * 160];
		for (int f = 0; f < frames; f++)
		{
			if (amr[f * FrameBytes] != 12)
			{
				continue;
			}
			int[] prm = new int[Params];
			int bit = 0;
			for (int i = 0; i < AmrnbConst.order_MR515.Length; i += 2)
			{
				byte b = amr[f * FrameBytes + 1 + bit / 8];
				if ((b & (0x80 >> (bit % 8))) != 0)
				{
					prm[AmrnbConst.order_MR515[i]] |= AmrnbConst.order_MR515[i + 1];
				}
				bit++;
			}
			for (int s = 0; s < 4; s++)
			{
				float gain = AmrnbConst.table_lowrates[2 * prm[GainParam[s]] + 1];
				pcm[f * 160 + s * 40] = (short)Math.Min(32767f, gain * 1000f);
			}
		}
		return pcm;
	}
}
