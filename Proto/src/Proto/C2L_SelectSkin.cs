/*
 * MemoryPack message pairing an RpcId with a SkinId; the order numbers fix the binary layout.
 */
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class C2L_SelectSkin: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        
        [MemoryPackOrder(1)]
        public int SkinId { get; set; }
    }
}
