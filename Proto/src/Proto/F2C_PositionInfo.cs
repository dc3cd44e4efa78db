/*
 * Carries one MemoryPack-serialized list of byte values, empty on a newly built instance.
 */
using System.Collections.Generic;
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class F2C_PositionInfo : ProtoObject//阵位数据
    {
        [MemoryPackOrder(0)]
        public List<byte> Statue { get; set; } = new();
    }
}
