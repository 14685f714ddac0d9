// protobuf-net 的封装：序列化网关消息；无法解析的消息体返回 null 并记日志
using System;
using System.IO;
using ProtoBuf;
using UnityEngine;

public static class ProtobufNet
{
    public static byte[] Serialize<T>(T obj)
    {
        if (obj == null)
        {
            // Null becomes an empty body, which Deserialize turns back into a message with default
            // fields.
            return new byte[0];
        }
        using (MemoryStream ms = new MemoryStream())
        {
            Serializer.Serialize<T>(ms, obj);
            // ToArray copies only the bytes written, not the stream's spare capacity.
            return ms.ToArray();
        }
    }

    // 空消息体（null 或长度0）得到各字段为默认值的消息
    public static T Deserialize<T>(byte[] data)
    {
        try
        {
            using (MemoryStream ms = new MemoryStream(data ?? new byte[0]))
            {
                return Serializer.Deserialize<T>(ms);
            }
        }
        catch (Exception e)
        {
            Debug.LogError("ProtobufNet.Deserialize<" + typeof(T).Name + "> failed (" + (data == null ? 0 : data.Length) + " bytes): " + e.Message);
            // For class message types default(T) is null, so callers must check the result.
            return default(T);
        }
    }
}
