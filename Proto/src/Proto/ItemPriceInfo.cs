/*
 * A MemoryPack-serializable count and price pair; T2C_TradeGetItemPrice carries lists of these
 * entries.
 */
using MemoryPack;

namespace Proto
{
    [MemoryPack.MemoryPackable(GenerateType.Object)]
    public partial class ItemPriceInfo : ProtoObject
    {
        [MemoryPack.MemoryPackOrder(0)]
        public int Count { get; set; }

        [MemoryPack.MemoryPackOrder(1)]
        public int Price { get; set; }
    }
}
