/*
 * MemoryPack record of a shop entry's prices, purchase counts and end time, serialized by the
 * order indices.
 */
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class ShopItemInfo: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int ShopId { get; set; }

		[MemoryPackOrder(1)]
		public int CurrentPrice { get; set; }

		[MemoryPackOrder(2)]
		public int OriginalPrice { get; set; }

		[MemoryPackOrder(3)]
		public int LimitCount { get; set; }

		[MemoryPackOrder(4)]
		public int BoughtCount { get; set; }

		/// <summary>
		/// Held as 64-bit, unlike the other int fields.
		/// </summary>
		[MemoryPackOrder(5)]
		public long EndTime { get; set; }

	}
}
