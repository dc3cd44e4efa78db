/*
 * Pairs a CheatDetail with a one-byte flag, which MemoryPack serializes in order 0 and then 1.
 */
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class CheatCardDetail: ProtoObject
    {
        [MemoryPackOrder(0)]
        public CheatDetail CardInfo { get; set; }
        [MemoryPackOrder(1)]
        public byte bFlag { get; set; }
    }
}
