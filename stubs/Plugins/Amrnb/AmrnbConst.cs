// Stand-in for the voice encoder's constant tables (GameLib's AMRNBEncoder reads them): the ones below are
// computed or generated here, as its own comment says.
using System;

/// <summary>
/// Tables of the voice encoder (5.15 kbit/s mode). The LP window, the pow2/log2 interpolation
/// tables and the bit layout are computed here from their definitions. The gain codebook
/// (table_lowrates with its energies in qua_gain_code) and the homing-frame parameters are plain
/// generated values of the right size and range, not the standard's tables, so the frames keep
/// their size and layout but are not bit-exact with other AMR decoders.
/// </summary>
public class AmrnbConst
{
    /// <summary>
    /// Bits of each of the 19 parameters in the order the encoder writes them: 3 LSP indices, then
    /// per subframe pitch lag, pulse positions, pulse signs and gain index.
    /// </summary>
    static readonly int[] bits_MR515 = new int[] { 8, 8, 7, 8, 7, 2, 6, 4, 7, 2, 6, 4, 7, 2, 6, 4, 7, 2, 6 };

    /// <summary>
    /// LP analysis window: half a Hamming window over 200 samples, then a quarter cosine over 40.
    /// </summary>
    public static readonly float[] window_200_40 = MakeWindow();

    /// <summary>
    /// 16384 * 2^(i/32) for i = 0..32, the last entry held at 32767.
    /// </summary>
    public static readonly int[] pow2_table = MakeTable(i => 16384.0 * Math.Pow(2.0, i / 32.0));

    /// <summary>
    /// 32768 * log2(1 + i/32) for i = 0..32, the last entry held at 32767.
    /// </summary>
    public static readonly int[] log2_table = MakeTable(i => 32768.0 * Math.Log(1.0 + i / 32.0, 2.0));

    /// <summary>
    /// 64 pairs (pitch gain, code gain factor): 8 pitch gains from 0 to 1.2 by 8 code factors
    /// spaced evenly in dB from 0.1 to 7.0.
    /// </summary>
    public static readonly float[] table_lowrates = MakeGainTable();

    /// <summary>
    /// Quantised energies read through the past-energy indices: entry 160 + i is 20*log10 of the
    /// code factor of gain entry i in Q10; entry 783 is the start value, -14 dB.
    /// </summary>
    public static readonly int[] qua_gain_code = MakeQuaGainCode();

    /// <summary>
    /// Parameters of the first 7 slots of a homing frame.
    /// </summary>
    public static readonly int[] dhf_MR515 = new int[7];

    /// <summary>
    /// 103 pairs (parameter index, bit mask), most significant bit of each parameter first.
    /// </summary>
    public static readonly int[] order_MR515 = MakeOrder();

    static float[] MakeWindow()
    {
        float[] w = new float[240];
        for (int n = 0; n < 200; n++)
        {
            w[n] = (float)(0.54 - 0.46 * Math.Cos(2.0 * Math.PI * n / (2 * 200 - 1)));
        }
        for (int n = 200; n < 240; n++)
        {
            w[n] = (float)Math.Cos(2.0 * Math.PI * (n - 200) / (4 * 40 - 1));
        }
        return w;
    }

    static int[] MakeTable(Func<int, double> f)
    {
        int[] t = new int[33];
        for (int i = 0; i < 33; i++)
        {
            t[i] = Math.Min(32767, (int)Math.Round(f(i)));
        }
        return t;
    }

    static float[] MakeGainTable()
    {
        float[] t = new float[128];
        for (int i = 0; i < 64; i++)
        {
            t[2 * i] = 1.2f * (i / 8) / 7.0f;
            t[2 * i + 1] = (float)(0.1 * Math.Pow(70.0, (i % 8) / 7.0));
        }
        return t;
    }

    static int[] MakeQuaGainCode()
    {
        int[] t = new int[784];
        for (int i = 0; i < 64; i++)
        {
            t[160 + i] = (int)Math.Round(1024.0 * 20.0 * Math.Log10(table_lowrates[2 * i + 1]));
        }
        t[783] = -14336;
        return t;
    }

    static int[] MakeOrder()
    {
        int[] t = new int[206];
        int k = 0;
        for (int p = 0; p < bits_MR515.Length; p++)
        {
            for (int b = bits_MR515[p] - 1; b >= 0; b--)
            {
                t[k++] = p;
                t[k++] = 1 << b;
            }
        }
        return t;
    }
}
