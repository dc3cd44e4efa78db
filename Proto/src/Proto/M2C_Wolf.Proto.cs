/*
 * Declares MemoryPack-serialized message and data types for rank queries and results, rank awards,
 * setting a country code and lottery entries. Each derives from ProtoObject and fixes each
 * member's place in the binary layout with MemoryPackOrder, so renumbering or reordering a member
 * changes the format that sender and receiver must share.
 */
using System;
using System.Collections.Generic;
using MemoryPack;

namespace Proto;

	[MemoryPackable]
	public partial class C2L_RankInfo: ProtoObject
	{
		/// <summary>
		/// Of these types, only the two C2L requests carry an RpcId.
		/// </summary>
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }
		[MemoryPackOrder(1)]
		public int RankType { get; set; }
		[MemoryPackOrder(2)]
		public int Page { get; set; }
	}

	[MemoryPackable]
	public partial class L2C_RankInfo: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RankType { get; set; }
		[MemoryPackOrder(1)]
		public int Page { get; set; }
		[MemoryPackOrder(2)]
		public List<RankInfo> Ranks { get; set; } = new();
		[MemoryPackOrder(3)]
		public RankInfo Self { get; set; }
		[MemoryPackOrder(4)]
		public long EndTime { get; set; }
	}

	[MemoryPackable]
	public partial class L2C_RankAward: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RankType { get; set; }
		[MemoryPackOrder(1)]
		public List<int> AwardItemConfigIds { get; set; } = new();
		[MemoryPackOrder(4)]
		public int Rank { get; set; }
	}

	[MemoryPackable]
	public partial class L2C_SetCountry: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int Code { get; set; }
	}

	[MemoryPackable]
	public partial class C2L_SetCountry: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }
		[MemoryPackOrder(1)]
		public int Code { get; set; }
	}

	[MemoryPackable]
	public partial class LotteryDetail: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int Index { get; set; }
		[MemoryPackOrder(1)]
		public int Count { get; set; }
		[MemoryPackOrder(2)]
		public int MoneyType { get; set; }
		[MemoryPackOrder(3)]
		public int Price { get; set; }
	}
