/*
 * A MemoryPack-serializable message carrying an RpcId and an ItemId.
 */
using MemoryPack;

namespace Proto
{
    [MemoryPack.MemoryPackable(GenerateType.Object)]
    public partial class C2T_TradeGetItemPrice : ProtoObject
    {
        [MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }

        /// <summary>
        /// Order 1 places ItemId after RpcId in the serialized layout.
        /// </summary>
        [MemoryPack.MemoryPackOrder(1)]
        public int ItemId { get; set; }
    }
}
