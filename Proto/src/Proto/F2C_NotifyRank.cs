/*
 * MemoryPack message carrying a list of int ranks, initialised empty rather than null.
 */
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class F2C_NotifyRank: ProtoObject
    {
        [MemoryPackOrder(0)]
        public System.Collections.Generic.List<int> GameTeamRank { get; set; } = new();
    }
}
