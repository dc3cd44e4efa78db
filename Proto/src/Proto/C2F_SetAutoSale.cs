/*
 * MemoryPack-serializable message that pairs an RpcId with a list of integer Quality values.
 */
namespace Proto
{
	[global::MemoryPack.MemoryPackable]
	public partial class C2F_SetAutoSale: ProtoObject
	{
		[global::MemoryPack.MemoryPackOrder(0)]
		public int RpcId { get; set; }

		/// <summary>
		/// Starts empty, so a new message serializes Quality as an empty list rather than null.
		/// </summary>
		[global::MemoryPack.MemoryPackOrder(1)]
		public System.Collections.Generic.List<int> Quality { get; set; } = new System.Collections.Generic.List<int>();
	}
}
