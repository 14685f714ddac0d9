// 消息体加密：由字符串密钥生成的 RC4 置换盒，每条消息都从盒子的初始状态开始，同一操作既加密又解密。
// 没有Unity依赖，服务器替身也链接此文件。
using System.Text;

public static class Encrypt
{
    /// <summary>
    /// Key schedule: starts from the identity permutation and, for each slot i, swaps it with slot
    /// j, where j adds box[i] and the key byte at i mod the key length. A null or empty key becomes
    /// a single space, so k is never empty and i % k.Length never divides by zero.
    /// </summary>
    public static byte[] create_box(string key)
    {
        byte[] k = Encoding.UTF8.GetBytes(string.IsNullOrEmpty(key) ? " " : key);
        byte[] box = new byte[256];
        for (int i = 0; i < 256; i++)
        {
            box[i] = (byte)i;
        }
        int j = 0;
        for (int i = 0; i < 256; i++)
        {
            j = (j + box[i] + k[i % k.Length]) & 0xFF;
            byte t = box[i];
            box[i] = box[j];
            box[j] = t;
        }
        return box;
    }

    // 用盒子生成的密钥流异或 data（原地修改）；box 为空或 data 为空时不变
    public static void apply(byte[] box, byte[] data)
    {
        if (box == null || data == null)
        {
            return;
        }
        byte[] s = (byte[])box.Clone();
        int i = 0;
        int j = 0;
        for (int n = 0; n < data.Length; n++)
        {
            i = (i + 1) & 0xFF;
            j = (j + s[i]) & 0xFF;
            byte t = s[i];
            s[i] = s[j];
            s[j] = t;
            // XOR with the same stream twice restores the original bytes.
            data[n] ^= s[(s[i] + s[j]) & 0xFF];
        }
    }
}
