/*
 * MemoryPack record pairing one ShopItemInfo with two long values for last purchase and refresh
 * time.
 */
using MemoryPack;

namespace Proto
{
	[MemoryPackable]
	public partial class ShopItemDetail: ProtoObject
	{
		[MemoryPackOrder(0)]
		public Proto.ShopItemInfo ItemInfo { get; set; }
		[MemoryPackOrder(1)]
		public long LastBuyTime { get; set; }
		[MemoryPackOrder(2)]
		public long RefreshTime { get; set; }
	}
}
