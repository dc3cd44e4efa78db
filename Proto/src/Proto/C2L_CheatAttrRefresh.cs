/*
 * Request message holding an rpc id and a long Guid, serialized by MemoryPack in the order its
 * attributes give.
 */
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class C2L_CheatAttrRefresh: ProtoObject
    {
        [MemoryPackOrder(0)]
        /// <summary> rpcId </summary>
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public long Guid { get; set; }
    }
}
