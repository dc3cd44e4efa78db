/*
 * Pairs two BattleMemberInfo objects, MemberA and MemberB, in one MemoryPack-serializable message,
 * so both sides of a battle travel together.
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
    public partial class BattleStartInfo : ProtoObject
    {
        [MemoryPackOrder(0)]
        public BattleMemberInfo MemberA { get; set; }
        [MemoryPackOrder(1)]
        public BattleMemberInfo MemberB { get; set; }
    }
}
