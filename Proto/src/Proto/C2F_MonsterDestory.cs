/*
 * A MemoryPack-serializable message carrying a single long MonsterGuid that identifies the monster
 * it concerns.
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
    public partial class C2F_MonsterDestory : ProtoObject
    {
        [MemoryPackOrder(0)]
        public long MonsterGuid { get; set; }
    }
}
