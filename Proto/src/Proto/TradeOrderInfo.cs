/*
 * Describes one auction-house trade order as a MemoryPack message: its ID, item, count, price,
 * target count, completed count and a flag where 0 means active and 1 means cancelled.
 */
using MemoryPack;
using MessagePack;


namespace Proto
{
	[MemoryPackable]
	public partial class TradeOrderInfo: ProtoObject
	{
		[MemoryPackOrder(0)]
		public long OrderId { get; set; }
		[MemoryPackOrder(1)]
		public int ItemId { get; set; }
		[MemoryPackOrder(2)]
		public int Count { get; set; }
		[MemoryPackOrder(3)]
		public int Price { get; set; }
		[MemoryPackOrder(4)]
		public int TargetCount { get; set; }
		/// <summary>
		/// 当前已完成数量
		/// </summary>
		[MemoryPackOrder(5)]
		public int FinishCount { get; set; }
		/// <summary>
		/// 启用状态 0:启用 1:取消
		/// </summary>
		[MemoryPackOrder(6)]
		public int Flag { get; set; }
	}

}
