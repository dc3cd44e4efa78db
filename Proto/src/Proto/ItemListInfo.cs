/*
 * Holds the MemoryPack messages for fetching auction-house item lists: a request carrying item
 * IDs, where an empty list asks for every item, and a reply carrying an error code, a message and
 * one ItemListInfo per item with its buy and sale counts for the period.
 */
using System.Collections.Generic;
using MemoryPack;
using MessagePack;


namespace Proto
{
	[MemoryPackable]
	public partial class ItemListInfo: ProtoObject
	{
		/// <summary>
		/// 商品ID
		/// </summary>
		[MemoryPackOrder(0)]
		public int ItemId { get; set; }
		/// <summary>
		/// 周期内购买数量
		/// </summary>
		[MemoryPackOrder(1)]
		public int BuyCount { get; set; }
		/// <summary>
		/// 周期内出售数量
		/// </summary>
		[MemoryPackOrder(2)]
		public int SaleCount { get; set; }
	}
	
	// C2T_TradeGetItemList 拍卖行获取商品列表
	[MemoryPackable]
	public partial class C2T_TradeGetItemList: ProtoObject
	{
		/// <summary>
		/// Order numbers fix each field's binary position, so renumbering breaks peers built from
		/// other definitions.
		/// </summary>
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }
		/// <summary>
		/// 请求IDS列表 为空请求所有商品信息
		/// </summary>
		[MemoryPackOrder(1)]
		public List<int> ItemId { get; set; } = new List<int>();
	}

	[MemoryPackable]
	public partial class T2C_TradeGetItemList: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }
		[MemoryPackOrder(1)]
		public int Error { get; set; }
		[MemoryPackOrder(2)]
		public string Message { get; set; }
		/// <summary>
		/// 商品数据
		/// </summary>
		[MemoryPackOrder(3)]
		public List<ItemListInfo> List { get; set; } = new List<ItemListInfo>();
	}

}
