/*
 * Writes one message as a two-byte code plus a MemoryPack body into a reused MemoryBuffer, and
 * reads a body back from the buffer's current position.
 */
using System;
using System.IO;
using MemoryPack;

namespace Proto
{
    /// <summary>
    /// 一帧 = 消息码（ushort，小端）+ MemoryPack 消息体，没有长度前缀。
    /// </summary>
    public static class MessageSerializeHelper
    {
        public static void MessageToStream(OuterMessage code, MemoryBuffer s, ProtoObject m)
        {
            s.SetLength(0);
            s.WriteByte((byte)code);
            // The low byte is written first, so code 0x0102 becomes the bytes 02 01.
            s.WriteByte((byte)((ushort)code >> 8));
            MemoryPackSerializer.Serialize(m.GetType(), s, m);
        }

        /// <summary>
        /// 从 s.Position 读到 s.Length。
        /// </summary>
        public static object Deserialize(Type type, MemoryBuffer s)
        {
            return MemoryPackSerializer.Deserialize(type, new ReadOnlySpan<byte>(s.GetBuffer(), (int)s.Position, (int)(s.Length - s.Position)));
        }
    }
}
