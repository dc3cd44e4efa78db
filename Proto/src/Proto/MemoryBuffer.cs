using System;
using System.Buffers;
using System.IO;

namespace Proto
{
    /// <summary>
    /// 一帧消息的缓冲区：MemoryStream，同时是 MemoryPack 写入用的 IBufferWriter。
    /// </summary>
    public class MemoryBuffer : MemoryStream, IBufferWriter<byte>
    {
        public void Advance(int count)
        {
            // The bytes are already in place; writing them onto themselves moves Position and Length
            // without SetLength, which would clear them.
            Write(GetBuffer(), (int)Position, count);
        }

        public Memory<byte> GetMemory(int sizeHint = 0)
        {
            int need = (int)Position + Math.Max(sizeHint, 1);
            if (need > Capacity)
            {
                Capacity = Math.Max(need, Capacity * 2);
            }
            return GetBuffer().AsMemory((int)Position);
        }

        public Span<byte> GetSpan(int sizeHint = 0)
        {
            return GetMemory(sizeHint).Span;
        }
    }
}
