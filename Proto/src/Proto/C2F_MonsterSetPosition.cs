/*
 * A MemoryPack-serializable message that names a monster by its long MonsterGuid and pairs it with
 * an int PositionIndex under MemoryPackOrder indices 0 and 1.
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
    public partial class C2F_MonsterSetPosition : ProtoObject
    {
        [MemoryPackOrder(0)]
        public long MonsterGuid { get; set; }
        [MemoryPackOrder(1)]
        public int PositionIndex { get; set; }
    }
}
