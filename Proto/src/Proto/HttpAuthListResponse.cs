/*
 * MemoryPack message holding a string list and a long value. The MemoryPackOrder numbers fix where
 * each member sits in the binary layout.
 */
using System.Collections.Generic;
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class HttpAuthListResponse: ProtoObject
    {
        [MemoryPackOrder(0)]
        public List<string> Auths { get; set; } = new List<string>();
        [MemoryPackOrder(1)]
        public long Token { get; set; }
    }
}
