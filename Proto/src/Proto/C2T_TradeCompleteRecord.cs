/*
 * A MemoryPack-serializable message whose only field, RpcId, sits at order 0.
 */
using MemoryPack;

namespace Proto
{
    [MemoryPack.MemoryPackable(GenerateType.Object)]
    public partial class C2T_TradeCompleteRecord : ProtoObject
    {
        [MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }
    }
}
