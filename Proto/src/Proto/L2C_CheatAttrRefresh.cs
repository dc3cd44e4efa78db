/*
 * Message wrapping a single CheatCardDetail as its only serialized member, at order 0.
 */
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class L2C_CheatAttrRefresh: ProtoObject
    {
        [MemoryPackOrder(0)]
        public CheatCardDetail CheatInfos { get; set; }
    }
}
