/*
 * MemoryPack reply carrying an RpcId, an int error code, a message string and one ShopItemInfo.
 */
using MemoryPack;

namespace Proto
{
	[MemoryPackable]
	public partial class L2C_ShopBuyItem: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }
		[MemoryPackOrder(1)]
		public int Error { get; set; }
		[MemoryPackOrder(2)]
		public string Message { get; set; }
		[MemoryPackOrder(3)]
		public Proto.ShopItemInfo ItemInfo { get; set; }
	}
}
