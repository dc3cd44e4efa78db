/*
 * A MemoryPack-serializable reply holding RpcId, Error and Message, the ItemId, and two lists of
 * ItemPriceInfo count and price pairs.
 */
using System.Collections.Generic;
using MemoryPack;

namespace Proto
{
    [MemoryPack.MemoryPackable(GenerateType.Object)]
    public partial class T2C_TradeGetItemPrice : ProtoObject
    {
        [MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }

        [MemoryPack.MemoryPackOrder(1)]
        public int Error { get; set; }

        [MemoryPack.MemoryPackOrder(2)]
        public string Message { get; set; }

        [MemoryPack.MemoryPackOrder(3)]
        public int ItemId { get; set; }

        /// <summary>
        /// Both lists start empty rather than null on construction, and their orders put BuyList
        /// before SaleList.
        /// </summary>
        [MemoryPack.MemoryPackOrder(4)]
        public List<ItemPriceInfo> BuyList { get; set; } = new List<ItemPriceInfo>();

        [MemoryPack.MemoryPackOrder(5)]
        public List<ItemPriceInfo> SaleList { get; set; } = new List<ItemPriceInfo>();
    }
}
