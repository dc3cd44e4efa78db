/*
 * MemoryPack request and reply messages for an item-detail query and a query for the sender's own
 * order list; each reply carries an error code, a message and lists of order or price data.
 */
using System;
using System.Collections.Generic;
using MemoryPack;


namespace Proto
{
	[MemoryPackable(GenerateType.Object)]
	public partial class C2T_TradeGetItemDetail : ProtoObject
	{
		/// <summary>
		/// MemoryPackOrder numbers fix each member's position in the serialized layout, so
		/// renumbering one breaks reading data written with the old numbers.
		/// </summary>
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }
		[MemoryPackOrder(1)]
		public int ItemId { get; set; }
		[MemoryPackOrder(2)]
		public int Flag { get; set; }
	}

	[MemoryPackable(GenerateType.Object)]
	public partial class T2C_TradeGetItemDetail : ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }
		[MemoryPackOrder(1)]
		public int Error { get; set; }
		[MemoryPackOrder(2)]
		public string Message { get; set; }
		[MemoryPackOrder(3)]
		public int Flag { get; set; }
		[MemoryPackOrder(4)]
		public int TradeCount { get; set; }
		[MemoryPackOrder(5)]
		public List<ItemPriceInfo> TradeList { get; set; } = new List<ItemPriceInfo>();
		[MemoryPackOrder(6)]
		public List<TradeItemHistoryPrice> HistoryPrice { get; set; } = new List<TradeItemHistoryPrice>();
		[MemoryPackOrder(7)]
		public List<TradeOrderInfo> OrderList { get; set; } = new List<TradeOrderInfo>();
	}

	[MemoryPackable(GenerateType.Object)]
	public partial class C2T_TradeGetSelfOrderList : ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }
		[MemoryPackOrder(1)]
		public int Flag { get; set; }
	}

	[MemoryPackable(GenerateType.Object)]
	public partial class T2C_TradeGetSelfOrderList : ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }
		[MemoryPackOrder(1)]
		public int Error { get; set; }
		[MemoryPackOrder(2)]
		public string Message { get; set; }
		/// <summary>
		/// Shares the first three positions of the item-detail reply, then holds only the order
		/// list.
		/// </summary>
		[MemoryPackOrder(3)]
		public List<TradeOrderInfo> OrderList { get; set; } = new List<TradeOrderInfo>();
	}
}
