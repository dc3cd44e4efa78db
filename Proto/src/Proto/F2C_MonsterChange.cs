/*
 * A MemoryPack-serializable message that carries a list of MonsterInfo entries.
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
    public partial class F2C_MonsterChange : ProtoObject
    {
        [MemoryPackOrder(0)]
        public List<MonsterInfo> Monsters { get; set; } = new List<MonsterInfo>();
    }
}
