/*
 * MemoryPack message holding an RpcId and two ShopItemInfo lists keyed by MemoryPackOrder.
 */
using MemoryPack;

namespace Proto
{
	[MemoryPackable]
	public partial class L2C_ShopItemList: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }
		/// <summary>
		/// Both lists start empty, never null, when constructed.
		/// </summary>
		[MemoryPackOrder(2)]
		public System.Collections.Generic.List<Proto.ShopItemInfo> Items { get; set; } = new();

		[MemoryPackOrder(3)]
		public System.Collections.Generic.List<Proto.ShopItemInfo> DiscountItems { get; set; } = new();

	}
}
