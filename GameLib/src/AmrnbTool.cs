/// <summary>
/// Array helpers of the voice encoder: clear and copy runs of floats, 40-sample dot products.
/// </summary>
public class AmrnbTool
{
    /// <summary>
    /// Sets len values to zero, starting at index start.
    /// </summary>
    public static void floatResetZero(ref float[] data, int len, int start)
    {
        for (int i = 0; i < len; i++)
        {
            data[start + i] = 0.0f;
        }
    }

    /// <summary>
    /// Copies len values from src, starting at srcStart, to the front of dst.
    /// </summary>
    public static void floatCp(ref float[] dst, float[] src, int len, int srcStart)
    {
        for (int i = 0; i < len; i++)
        {
            dst[i] = src[srcStart + i];
        }
    }

    /// <summary>
    /// Copies the first len values of src into dst, starting at dstStart.
    /// </summary>
    public static void floatCpDstStart(ref float[] dst, float[] src, int len, int dstStart)
    {
        for (int i = 0; i < len; i++)
        {
            dst[dstStart + i] = src[i];
        }
    }

    public static double Dotproduct40(float[] x, float[] y)
    {
        return Dotproduct40My(x, y, 0, 0);
    }

    /// <summary>
    /// Sum of x[xStart + i] * y[yStart + i] for i in 0..39.
    /// </summary>
    public static double Dotproduct40My(float[] x, float[] y, int xStart, int yStart)
    {
        double sum = 0.0;
        for (int i = 0; i < 40; i++)
        {
            sum += (double)x[xStart + i] * y[yStart + i];
        }
        return sum;
    }
}
