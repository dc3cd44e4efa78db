/*
 * MemoryPack message with an RPC id and two config ids, laid out by order index.
 */
using MemoryPack;

namespace Proto
{

    [MemoryPackable]
    public partial class C2F_BoxTaskSelect: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }

		[MemoryPackOrder(1)]
		public int ConfigId { get; set; }

		[MemoryPackOrder(2)]
		public int BoxConfigId { get; set; }

	}
}
