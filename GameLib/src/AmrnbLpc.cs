/*
 * Computes the frame's LP coefficients. Autocorr windows 240 old_speech samples and forms 11 lags,
 * then lpc scales them by lag_wind and floors r[0]. Levinson solves for 11 coefficients, stored in
 * Aq and old_A.
 */
using UnityEngine;

public class AmrnbLpc
{
    public static void Autocorr(float[] x, ref float[] r, int xOffset)
    {

        int i, j;
        float[] y = new float[251];


        for (i = 0; i < 240; i++)
        {
            y[i] = x[i + xOffset] * AmrnbConst.window_200_40[i];
        }

        // Zeroes y[240..250], so the last block's shifted read, which reaches index 249, sees
        // zeros.
        AmrnbTool.floatResetZero(ref y, 11, 240);

        for (i = 0; i <= 10; i++)
        {
            var s = (double)0;
            for (j = 0; j < 240; j += 40)
            {
                s = s + AmrnbTool.Dotproduct40My(y, y, j, j + i);
            }
            r[i] = (float)s;
        }

    }
    public static float[] lag_wind = new float[] { 0.99889030f, 0.99556850f, 0.99005680f, 0.98239160f, 0.97262347f,
0.96081644f, 0.94704735f, 0.93140495f, 0.91398895f,
0.89490914f };

    /// <summary>
    /// Levinson-Durbin recursion writing 11 coefficients from offset; the prediction error c2 is
    /// floored at 0.01, keeping each division finite.
    /// </summary>
    static void Levinson(CodAmrState state, float[] r, ref float[] A, int offset = 0)
    {
        float alpha, c1, c2;
        int i, j;

        float[] k = new float[10];  /* PARC coefficients */


        k[0] = -r[1] / r[0];

        A[offset] = (float)1.0;
        A[1 + offset] = k[0];

        c2 = r[0] + r[1] * k[0];

        if (c2 <= 0)
        {
            c2 = 0.01f;
        }

        for (i = 2; i <= 10; i++)
        {
            alpha = 0.0f;
            for (j = 0; j < i; j++)
                alpha = alpha + r[i - j] * A[j + offset];

            k[i - 1] = -alpha / c2;

            for (j = 1; j <= i / 2; j++)
            {
                int l2 = i - j;
                c1 = A[j + offset] + k[i - 1] * A[l2 + offset];
                A[l2 + offset] = A[l2 + offset] + k[i - 1] * A[j + offset];
                A[j + offset] = c1;
            }

            A[i + offset] = k[i - 1];
            c2 = c2 + k[i - 1] * alpha;

            if (c2 <= 0)
            {
                c2 = (float)0.01;
            }
        }
        AmrnbTool.floatCp(ref state.old_A, A, 11, offset);
    }

    public static void lpc(CodAmrState state, ref float[] a)
    {

        int i;
        float[] r = new float[11];
        Autocorr(state.old_speech, ref r, state.p_windowIndex);
        for (i = 1; i <= 10; i++)
        {
            r[i] = r[i] * lag_wind[i - 1];
        }
        // Raising r[0] by 0.01 percent and flooring it at 1 keeps Levinson's first division
        // defined even for a silent frame.
        r[0] = (r[0]) * (1.0001f);

        if (r[0] < 1.0)
        {
            r[0] = 1.0f;
        }



        // Offset 33 is the fourth set of 11 coefficients.
        Levinson(state, r, ref a, 33);
    }

}
