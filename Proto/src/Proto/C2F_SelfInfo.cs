using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class C2F_SelfInfo : ProtoObject//自己的数据
    {
    }
}
