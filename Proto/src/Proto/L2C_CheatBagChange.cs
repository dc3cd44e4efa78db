/*
 * Message listing CheatCardDetail entries, each with its byte flag; a new instance starts with an
 * empty list, not null.
 */
using System.Collections.Generic;
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class L2C_CheatBagChange: ProtoObject
    {
        [MemoryPackOrder(0)]
        public List<CheatCardDetail> CheatInfos { get; set; } = new List<CheatCardDetail>();
    }
}
