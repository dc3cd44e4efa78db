/*
 * MemoryPack message holding an RpcId, shop id and count, serialized in MemoryPackOrder sequence.
 */
using MemoryPack;

namespace Proto
{
	[MemoryPackable]
	public partial class C2L_ShopBuyItem: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }
		[MemoryPackOrder(1)]
		public int ShopId { get; set; }
		[MemoryPackOrder(2)]
		public int Count { get; set; }
	}
}
