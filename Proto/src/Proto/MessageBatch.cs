/*
 * Declares MemoryPack-serializable message types: a batch request of item and count pairs, its
 * reply holding those pairs in two result lists, and a message carrying a list of box task details
 * plus two integers.
 */
using System.Collections.Generic;
using MemoryPack;

namespace Proto
{
	[MemoryPackable]
	public partial class BatchItemInfo : ProtoObject
	{
		/// <summary>
		/// MemoryPackOrder numbers fix each member's position in the serialized form, so
		/// renumbering breaks compatibility with already-encoded data.
		/// </summary>
		[MemoryPackOrder(0)]
		public int ItemId {get; set; }

		[MemoryPackOrder(1)]
		public int Count {get; set; }

	}

	[MemoryPackable]
	public partial class C2T_TradeBuyBatch : ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }

		[MemoryPackOrder(1)]
		public List<BatchItemInfo> Infos { get; set; } = new List<BatchItemInfo>();

		[MemoryPackOrder(2)]
		public long ClientSeq {get; set; }

	}

	[MemoryPackable]
	public partial class T2C_TradeBuyBatch : ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }

		[MemoryPackOrder(1)]
		public int Error { get; set; }

		[MemoryPackOrder(2)]
		public string Message { get; set; }

		/// <summary>
		/// Both result lists reuse the request's item and count shape.
		/// </summary>
		[MemoryPackOrder(3)]
		public List<BatchItemInfo> SuccessInfos { get; set; } = new List<BatchItemInfo>();

		[MemoryPackOrder(4)]
		public List<BatchItemInfo> FailInfos { get; set; } = new List<BatchItemInfo>();

	}

	[MemoryPackable]
	public partial class BoxTaskDetail : ProtoObject
	{
		[MemoryPackOrder(0)]
		public int BoxCondId {get; set; }

		[MemoryPackOrder(1)]
		public int BoxConfigId {get; set; }

	}

	[MemoryPackable]
	public partial class F2C_BoxTaskInfo : ProtoObject
	{
		[MemoryPackOrder(0)]
		public List<BoxTaskDetail> Tasks { get; set; } = new List<BoxTaskDetail>();

		[MemoryPackOrder(1)]
		public int RefreshConsumes {get; set; }

		[MemoryPackOrder(2)]
		public int BossId {get; set; }

	}
}
