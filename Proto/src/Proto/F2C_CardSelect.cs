/*
 * Offers cards to choose from for MemoryPack. It carries the source card's GUID and config ID, the
 * candidate CardInfo list, and the most cards that may be picked.
 */
using System.Collections.Generic;
namespace Proto
{
    //2.2.2.6  选择卡牌
    [MemoryPack.MemoryPackable]
    public partial class F2C_CardSelect : ProtoObject
    {
        [MemoryPack.MemoryPackOrder(0)]
        public long SourceCardGuid { get; set; }
        [MemoryPack.MemoryPackOrder(1)]
        public List<CardInfo> SelectCards { get; set; } = new List<CardInfo>();
        [MemoryPack.MemoryPackOrder(2)]
        public int SelectMaxCount { get; set; }
        [MemoryPack.MemoryPackOrder(3)]
        public int SourceConfigID { get; set; }

    }
}
