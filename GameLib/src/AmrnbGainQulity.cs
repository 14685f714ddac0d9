/*
 * Jointly quantizes one subframe's pitch and codebook gains. gc_pred predicts the codebook gain
 * from the codebook vector's energy and four past energy indices, using Log2_norm and Pow2 for
 * fixed-point log2 and powers of two. calc_filt_energies builds five error weights, and Qua_gain
 * picks the table pair with the least weighted error. gainquant stores the index through
 * AMRNBEncoder.anaIndex and pushes 160 plus the index into gc_predSt for the next prediction.
 */
using System;
using UnityEngine;

class AmrnbGainQulity
{

    /// <summary>
    /// Scans 64 interleaved pitch-gain and code-factor pairs in table_lowrates, scaling each code
    /// factor by the predicted gain gcode0. Only pairs whose pitch gain is at most gp_limit
    /// compete, and if none does, index stays 0.
    /// </summary>
    private static short Qua_gain(int gcode0_exp, int gcode0_fra, float[] coeff, float gp_limit, ref float gain_pit,
                   ref float gain_cod, ref int qua_ener_index)
    {
        float err, dist_min;
        float g_pitch = 0.0f, g_code = 0.0f;
        int i;
        int index = 0;

        var gcode0 = Pow2(gcode0_exp, gcode0_fra);


        int outCount = (int)Math.Pow(2, 6);
        qua_ener_index = 160;
        dist_min = float.MaxValue;
        int fineTableIndex = 0;
        for (i = 0; i < outCount; i++)
        {
            g_pitch = AmrnbConst.table_lowrates[fineTableIndex++];
            g_code = AmrnbConst.table_lowrates[fineTableIndex++];

            if (g_pitch <= gp_limit)
            {
                g_code = g_code * gcode0;
                var tempg_pitch = g_pitch * g_pitch;
                var tempg_code = g_code * g_code;
                var tempPG = g_code * g_pitch;
                // The error is c0·gp² + c1·gp + c2·gc² + c3·gc + c4·gp·gc, using the weights from
                // calc_filt_energies.
                err = coeff[0] * tempg_pitch;
                err += coeff[1] * g_pitch;
                err += coeff[2] * tempg_code;
                err += coeff[3] * g_code;
                err += coeff[4] * tempPG;

                if (err < dist_min)
                {
                    dist_min = err;
                    index = i;
                }
            }
        }


        int idx = index << 1;
        gain_pit = AmrnbConst.table_lowrates[idx++];
        // gain_cod is recomputed in fixed point: the table factor is scaled by 4096, multiplied by
        // Pow2(14, gcode0_fra) and then shifted by gcode0_exp.
        var tempIdx = (int)(4096.0f * AmrnbConst.table_lowrates[idx]);
        int L2 = Pow2(14, gcode0_fra);

        if (gcode0_exp < 11)
        {
            gain_cod = ((tempIdx * L2) >> (25 - gcode0_exp));
        }
        else
        {
            i = ((tempIdx * L2) << (gcode0_exp - 9));

            // If the left shift lost bits, shifting back does not restore the product, so gain_cod
            // saturates at 32767.
            if (!((i >> (gcode0_exp - 9)) == (tempIdx * L2)))
            {
                gain_cod = 32767;
            }
            else
            {

                gain_cod = (i >> 16);
            }
        }
        gain_cod = gain_cod * 0.5f;

        // The returned energy index is 160 plus the choice, which puts it between 160 and 223.
        qua_ener_index = qua_ener_index + index;

        return (short)index;
    }



    /// <summary>
    /// Computes 2 to the power exponent + fraction/32768 in fixed point. The top five fraction bits
    /// pick a pow2_table entry and the low ten, as a, interpolate towards the next entry. The
    /// result is then shifted right by 30 - exponent, with rounding. Example: fraction 16384 gives
    /// i 16 and a 0, so only pow2_table[16] is used. An exponent below -1 returns 0.
    /// </summary>
    static int Pow2(int exponent, int fraction)
    {
        int i, a, L_x;
        var result = 0;
        i = fraction >> 10;
        a = (fraction << 5) & 0x7fff;
        result = AmrnbConst.pow2_table[i] << 16;
        L_x = AmrnbConst.pow2_table[i] - AmrnbConst.pow2_table[i + 1];
        result -= (L_x * a) << 1;
        if (!(exponent<-1))
        {
            int exp = 30 - exponent;
            if ((result & (1 << (exp - 1))) != 0)
            {
                result = (result >> exp) + 1;
            }
            else
                result = result >> exp;
        }
        else
            result = 0;
        return result;
    }

    public static void gainquant(int even_subframe, GainQuantState state, float[] code, float[] xn, float[] xn2, float[] y1, float[] y2, float[] gcoeff, float gp_limit,
                      ref float gain_pit, ref float gain_cod, ref short[] anap)
    {
        float[] coeff = new float[5];
        float en_code = 0.0f;
        int gcode0_exp = 0;
        int gcode0_fra = 0;
        int qua_energy_idx = 0;
        gc_pred(state.gc_predSt, code, ref gcode0_exp, ref gcode0_fra, ref en_code);
        int i;

        /*-------------------------------------------------------------------*
         * Compute terms needed for the channel error compensation           *
         *-------------------------------------------------------------------*/
        calc_filt_energies(xn, y1, y2, gcoeff, ref coeff);


        anap[AMRNBEncoder.anaIndex++] = Qua_gain(gcode0_exp, gcode0_fra, coeff,
                       gp_limit, ref gain_pit, ref gain_cod, ref qua_energy_idx);

        /* update table of past quantized energies */
        for (i = 3; i > 0; i--)
        {
            state.gc_predSt[i] = state.gc_predSt[i - 1];
        }
        state.gc_predSt[0] = qua_energy_idx;
    }

    private static void gc_pred(int[] past_qua_en, float[] code, ref int gcode0_exp, ref int gcode0_fra, ref float en)
    {
        double ener_code = AmrnbTool.Dotproduct40(code, code);

        // The energy is scaled by 2^27, and a cast that comes out negative is clamped to
        // int.MaxValue.
        int temp = (int)(ener_code * ((1 << 27)));

        if (temp < 0)
        {
            temp = int.MaxValue;
        }
        double temp_Double = temp;

        byte[] buff = new byte[8];
        buff = BitConverter.GetBytes(temp_Double);
        // Reads the double's biased exponent from BitConverter's little-endian bytes; minus 1022
        // this is temp's bit length, so the shift moves the top set bit to bit 30. For example,
        // temp 1 has biased exponent 1023, so normshft is 30.
        int normshft = ((((buff[7] & 0x7f) << 4) | (buff[6] >> 4)) - 1022);
        normshft = 31 - normshft;

        temp = temp << normshft;


        int exp = 0;
        int frac = 0;

        Log2_norm(temp, normshft, ref exp, ref frac);


        int L_tmp = (exp * -49320) + (((frac * -24660) >> 15) << 1);

        L_tmp = L_tmp + 2134784;
        L_tmp = L_tmp << 9;

        // The past energies are weighted from the newest entry (5571) down to the oldest (1556).
        L_tmp += 5571 * AmrnbConst.qua_gain_code[past_qua_en[0]];
        L_tmp += 4751 * AmrnbConst.qua_gain_code[past_qua_en[1]];
        L_tmp += 2785 * AmrnbConst.qua_gain_code[past_qua_en[2]];
        L_tmp += 1556 * AmrnbConst.qua_gain_code[past_qua_en[3]];


        L_tmp = L_tmp >> 15;
        L_tmp = L_tmp * 10886;
        L_tmp = L_tmp >> 9;

        // Splits L_tmp into an integer part and a 15-bit fraction; 3 × 32768 + 100 gives exponent
        // 3 and fraction 100.
        gcode0_exp = (L_tmp >> 15);
        
        gcode0_fra = L_tmp - (gcode0_exp * (1 << 15));
    }

    /// <summary>
    /// Fills Qua_gain's five weights: the first two come from gCoeff, then y2's energy and its
    /// correlations with xn and y1, each with 0.01 added.
    /// </summary>
    private static void calc_filt_energies(float[] xn, float[] y1, float[] y2, float[] gCoeff, ref float[] coeff)
    {
        float ener;
        float epsil = 0.01f;

        coeff[0] = gCoeff[0];
        coeff[1] = -2.0f * gCoeff[1];

        ener = (float)AmrnbTool.Dotproduct40(y2, y2);

        ener = ener + epsil;
        coeff[2] = ener;


        ener = (float)AmrnbTool.Dotproduct40(xn, y2);

        ener = ener + epsil;
        coeff[3] = -2.0f * ener;


        ener = (float)AmrnbTool.Dotproduct40(y1, y2);

        ener = ener + epsil;
        coeff[4] = 2.0f * ener;
    }

    /// <summary>
    /// Interpolated log2 of a value normalized to bit 30: x &gt;&gt; 25 lies in 32..63, which gives
    /// a table index of 0..31, and the next bits interpolate. exponent = 30 - exp undoes the
    /// normalizing shift, and x of zero or less yields 0 and 0.
    /// </summary>
    private static void Log2_norm(int x, int exp, ref int exponent, ref int fraction)
    {

        int L_y;
        int exp1;
        int i, tmp;

        var fractionQ16 = 0;
        if (x <= 0)
        {
            exponent = (0);
            fraction = (0);
        }
        else
        {
            tmp = x >> 25;
            exp1 = tmp - 32;
            tmp = (x >> 9);
            i = (tmp & 0xFFFE);
            fractionQ16 = AmrnbConst.log2_table[exp1] << 16;
            L_y = AmrnbConst.log2_table[exp1] - AmrnbConst.log2_table[exp1 + 1];
            L_y *= i;
            fractionQ16 -= L_y;
            fraction = fractionQ16 >> 16;
            exponent = 30 - exp;
        }
    }
}
