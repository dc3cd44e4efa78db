/*
 * Holds own-side state in one MemoryPack message: a card list, money, current and maximum health,
 * and a hand-size limit.
 */
using System.Collections.Generic;
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class F2C_SelfInfo : ProtoObject//自己的数据
    {
        [MemoryPackOrder(0)]
        public List<CardInfo> Cards { get; set; } = new();
        /// <summary>
        /// Money is a long, so amounts beyond the int range still fit.
        /// </summary>
        [MemoryPackOrder(1)]
        public long Money { get; set; }
        [MemoryPackOrder(2)]
        public int Health { get; set; }
        [MemoryPackOrder(3)]
        public int MaxHealth { get; set; }
        [MemoryPackOrder(4)]
        public int MaxHandCardCount { get; set; }
    }
}
