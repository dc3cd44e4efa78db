/*
 * MemoryPack message whose only serialized field is an RPC id.
 */
using MemoryPack;

namespace Proto
{

    [MemoryPackable]
    public partial class C2L_ShopItemList: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }

	}
}
