/*
 * MemoryPack message with a single string list, which starts empty rather than null.
 */
using System.Collections.Generic;
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class HttpGetRouterResponse: ProtoObject
    {
        [MemoryPackOrder(0)]
        public List<string> Routers { get; set; } = new List<string>();
    }
}
