using MemoryPack;

namespace Proto
{

    [MemoryPackable]
    public partial class C2F_BoxTaskRefresh: ProtoObject
	{
    }
}
