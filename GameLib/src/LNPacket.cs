// 网关TCP消息的帧格式（客户端 LNSocketMsg 与服务器替身共用，没有Unity依赖）：
//   4字节 长度 N（大端，N = 4 + 消息体长度）
//   4字节 头（大端）：高16位 = 消息id，低16位 = 消息序号 MsgOrder 的低16位
//   N - 4 字节 消息体（protobuf；加密开启时用 Encrypt 盒子异或）
using System;
using System.IO;

public static class LNPacket
{
    public const int HeadSize = 8;
    /// <summary>
    /// 4 MiB. Read rejects a larger length before allocating anything, so a corrupt length word
    /// can't request a huge buffer.
    /// </summary>
    public const int MaxBodySize = 4 * 1024 * 1024;

    /// <summary>
    /// Example: id 10000 (0x2710), order 65541 and a 3-byte body give the length word 7. The header
    /// word is 0x27100005, since only 65541 &amp; 0xFFFF = 5 is kept. The 3 body bytes follow, for
    /// 11 bytes in all. A null body gives an 8-byte frame with length 4.
    /// </summary>
    public static byte[] Pack(ushort id, long order, byte[] body, byte[] box, bool encrypt)
    {
        int len = body == null ? 0 : body.Length;
        byte[] frame = new byte[HeadSize + len];
        WriteUInt32(frame, 0, (uint)(4 + len));
        WriteUInt32(frame, 4, ((uint)id << 16) | (uint)(order & 0xFFFF));
        if (len > 0)
        {
            // Cloned so that in-place encryption leaves the caller's array unchanged.
            byte[] data = (byte[])body.Clone();
            if (encrypt)
            {
                Encrypt.apply(box, data);
            }
            Buffer.BlockCopy(data, 0, frame, HeadSize, len);
        }
        return frame;
    }

    // 读一帧；连接正常关闭（帧之间）返回 false；帧不完整或长度不合法时抛出 InvalidDataException
    public static bool Read(Stream stream, byte[] box, bool encrypt, out ushort id, out ushort order, out byte[] body)
    {
        id = 0;
        order = 0;
        body = null;
        byte[] head = new byte[HeadSize];
        int got = ReadFull(stream, head, 0, HeadSize);
        // Zero bytes means the stream ended exactly between frames.
        if (got == 0)
        {
            return false;
        }
        if (got < HeadSize)
        {
            throw new InvalidDataException("short head");
        }
        uint n = ReadUInt32(head, 0);
        // The n < 4 test runs first, so n - 4 can't wrap around as an unsigned value.
        if (n < 4 || n - 4 > MaxBodySize)
        {
            throw new InvalidDataException("bad length " + n);
        }
        uint word = ReadUInt32(head, 4);
        id = (ushort)(word >> 16);
        order = (ushort)(word & 0xFFFF);
        body = new byte[n - 4];
        if (ReadFull(stream, body, 0, body.Length) < body.Length)
        {
            throw new InvalidDataException("short body");
        }
        if (encrypt)
        {
            Encrypt.apply(box, body);
        }
        return true;
    }

    /// <summary>
    /// Stream.Read may return fewer bytes than asked for, so this loops. The total falls short of
    /// count only when Read returns 0 at the end of the stream.
    /// </summary>
    static int ReadFull(Stream stream, byte[] buf, int offset, int count)
    {
        int total = 0;
        while (total < count)
        {
            int r = stream.Read(buf, offset + total, count - total);
            if (r <= 0)
            {
                break;
            }
            total += r;
        }
        return total;
    }

    static void WriteUInt32(byte[] buf, int offset, uint v)
    {
        // Big-endian, most significant byte first: 7 becomes 00 00 00 07.
        buf[offset] = (byte)(v >> 24);
        buf[offset + 1] = (byte)(v >> 16);
        buf[offset + 2] = (byte)(v >> 8);
        buf[offset + 3] = (byte)v;
    }

    static uint ReadUInt32(byte[] buf, int offset)
    {
        return ((uint)buf[offset] << 24) | ((uint)buf[offset + 1] << 16) | ((uint)buf[offset + 2] << 8) | buf[offset + 3];
    }
}
