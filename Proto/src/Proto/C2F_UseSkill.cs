/*
 * MemoryPack message holding a list of long target ids, empty by default.
 */
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class C2F_UseSkill: ProtoObject
    {
        [MemoryPackOrder(2)]
        public System.Collections.Generic.List<long> TargetId { get; set; } = new();
    }
}
