/*
 * Holds a card choice for MemoryPack: the source card's GUID, then the chosen card GUIDs, in the
 * order set by MemoryPackOrder.
 */
using System.Collections.Generic;
namespace Proto
{
    //2.2.2.7  提交卡牌选择
    [MemoryPack.MemoryPackable]
    public partial class C2F_CardSelect : ProtoObject
    {
        [MemoryPack.MemoryPackOrder(0)]
        public long SourceCardGuid { get; set; }
        /// <summary>
        /// Starts empty, so a newly built message holds an empty list, not null.
        /// </summary>
        [MemoryPack.MemoryPackOrder(1)]
        public List<long> CardGuid { get; set; } = new List<long>();

    }
}
