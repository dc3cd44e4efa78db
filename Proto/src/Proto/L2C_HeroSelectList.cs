/*
 * MemoryPack message carrying an RpcId, a list of HeroInfo entries and a match id.
 */
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class L2C_HeroSelectList: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        
        [MemoryPackOrder(1)]
        public System.Collections.Generic.List<HeroInfo> Heros { get; set; } = new();
        
        [MemoryPackOrder(2)]
        public int MatchId { get; set; }
    }
}
