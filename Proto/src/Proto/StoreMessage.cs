/*
 * Defines MemoryPack-serializable messages for a card store: a request carrying card IDs to
 * discard, two empty request types, and a reply holding four lists of store entries. Each entry
 * pairs a card with its price and a remaining count.
 */
using System;
using System.Collections.Generic;
using MemoryPack;
namespace Proto
{
	[MemoryPackable]
	public partial class C2F_DiscardCard: ProtoObject
	{
		/// <summary>
		/// Starts as an empty list, so an unset request serializes with zero IDs rather than null.
		/// </summary>
		[MemoryPackOrder(0)]public List<long> CardGuids { get; set; } = new();
	}

	[MemoryPackable]
	public partial class StoreCardDetail: ProtoObject
	{
		[MemoryPackOrder(0)]public CardInfo Card {get;set;}
		[MemoryPackOrder(2)]public int Price {get;set;}
		/// <summary>
		/// Stored as a byte, so the count ranges from 0 to 255.
		/// </summary>
		[MemoryPackOrder(3)]public byte LeftCount {get;set;}
	}
	[MemoryPackable]
	public partial class C2F_RefreshStore: ProtoObject
	{
	}
	[MemoryPackable]
	public partial class C2F_StoreInfo: ProtoObject
	{
	}
	[MemoryPackable]
	public partial class FZCardDetail: ProtoObject
	{
		[MemoryPackOrder(0)]public int Type {get;set;}
		[MemoryPackOrder(1)]public int Price {get;set;}
	}
	[MemoryPackable]
	public partial class F2C_StoreInfo: ProtoObject
	{
		/// <summary>
		/// All four lists start empty.
		/// </summary>
		[MemoryPackOrder(0)]public List<StoreCardDetail> Cards1 { get; set; } = new();
		[MemoryPackOrder(1)]public List<StoreCardDetail> Cards2 { get; set; } = new();
		[MemoryPackOrder(2)]public List<StoreCardDetail> Cards3 { get; set; } = new();
		[MemoryPackOrder(3)]public List<StoreCardDetail> Cards4 { get; set; } = new();
	}
}
