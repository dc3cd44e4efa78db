using MemoryPack;
using MessagePack;


namespace Proto
{
	[MemoryPackable]
	public partial class TradeItemHistoryPrice: ProtoObject
	{
		/// <summary>
		/// 最小价格
		/// </summary>
		[MemoryPackOrder(0)]
		public int MinPrice { get; set; }
		/// <summary>
		/// 最大价格
		/// </summary>
		[MemoryPackOrder(1)]
		public int MaxPrice { get; set; }
	}

}
