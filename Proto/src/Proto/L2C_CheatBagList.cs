/*
 * Message listing plain CheatDetail entries without flags; a new instance starts with an empty
 * list, not null.
 */
using System.Collections.Generic;
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class L2C_CheatBagList: ProtoObject
    {
        [MemoryPackOrder(0)]
        public List<CheatDetail> CheatInfos { get; set; } = new List<CheatDetail>();
    }
}
