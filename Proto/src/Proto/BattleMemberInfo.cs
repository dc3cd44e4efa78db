/*
 * Holds one battle participant's data as a MemoryPack-serializable object: team and role ids, a
 * MonsterInfo list, two byte fields, and win and lose counts, each tagged with a MemoryPackOrder
 * index.
 */
namespace Proto
{
    using global::System;
    using global::System.Buffers;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;
    using global::MemoryPack;

    [MemoryPackable]
    public partial class BattleMemberInfo : ProtoObject
    {
        [MemoryPackOrder(0)]
        public int GameTeamId { get; set; }
        [MemoryPackOrder(1)]
        public long RoleId { get; set; }
        [MemoryPackOrder(2)]
        public List<MonsterInfo> Monsters { get; set; } = new List<MonsterInfo>();
        [MemoryPackOrder(3)]
        public byte IsImage { get; set; }
        [MemoryPackOrder(4)]
        public int WinCount { get; set; }
        [MemoryPackOrder(5)]
        public int LoseCount { get; set; }
        [MemoryPackOrder(6)]
        public byte IsBoss { get; set; }
    }
}
