/*
 * A MemoryPack-serializable message whose one member is a long Time, tagged with MemoryPackOrder
 * index 2.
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
    public partial class F2C_GameFinish : ProtoObject
    {
        [MemoryPackOrder(2)]
        public long Time { get; set; }
    }
}
