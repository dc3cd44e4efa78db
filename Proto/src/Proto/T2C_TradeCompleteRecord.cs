/*
 * A MemoryPack-serializable reply holding RpcId, an Error code with its Message, then a list of
 * CompletedItemInfo records.
 */
using System.Collections.Generic;
using MemoryPack;

namespace Proto
{
    [MemoryPack.MemoryPackable(GenerateType.Object)]
    public partial class T2C_TradeCompleteRecord : ProtoObject
    {
        [MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }

        [MemoryPack.MemoryPackOrder(1)]
        public int Error { get; set; }

        [MemoryPack.MemoryPackOrder(2)]
        public string Message { get; set; }

        /// <summary>
        /// A new instance starts with an empty list rather than null.
        /// </summary>
        [MemoryPack.MemoryPackOrder(3)]
        public List<CompletedItemInfo> Records { get; set; } = new List<CompletedItemInfo>();
    }
}
