/*
 * MatchModelInfo holds per-match settings plus a list of CheatDetail entries, and Sys_MatchModels
 * collects several MatchModelInfo records with CurrentModel and CurrentLevel, so serializing one
 * Sys_MatchModels writes the whole nested tree through MemoryPack.
 */
using System.Buffers;
using System.Collections.Generic;
using MemoryPack;
namespace Proto
{
    [MemoryPackable]
    public partial class MatchModelInfo : ProtoObject
    {
        [MemoryPackOrder(0)]
        public int MatchId { get; set; }
        [MemoryPackOrder(1)]
        public int TimeType { get; set; }
        [MemoryPackOrder(2)]
        public long OpenTime { get; set; }
        [MemoryPackOrder(3)]
        public long CloseTime { get; set; }
        [MemoryPackOrder(4)]
        public int MaxMemberNum { get; set; }
        [MemoryPackOrder(5)]
        public int MaxTeamNum { get; set; }
        [MemoryPackOrder(6)]
        public int BestLevel { get; set; }
        [MemoryPackOrder(7)]
        public int NearLevel { get; set; }
        /// <summary>
        /// Starts as an empty list, so a newly constructed object can be appended to without a null
        /// check.
        /// </summary>
        [MemoryPackOrder(8)]
        public List<CheatDetail> CheatInfo { get; set; } = new List<CheatDetail>();
        [MemoryPackOrder(9)]
        public int CurrentHero { get; set; }
    }
    [MemoryPackable]
    public partial class Sys_MatchModels : ProtoObject
    {
        /// <summary>
        /// Elements are written in list order, each using MatchModelInfo's own MemoryPackOrder
        /// layout.
        /// </summary>
        [MemoryPackOrder(0)]
        public List<MatchModelInfo> MatchModels { get; set; } = new List<MatchModelInfo>();
        [MemoryPackOrder(1)]
        public int CurrentModel { get; set; }
        [MemoryPackOrder(2)]
        public int CurrentLevel { get; set; }
    }
}
