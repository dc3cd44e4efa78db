/*
 * MemoryPack message holding an RPC id, error number and text.
 */
using MemoryPack;

namespace Proto
{

    [MemoryPackable]
    public partial class F2C_BoxTaskSelect: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }

		[MemoryPackOrder(1)]
		public int Error { get; set; }

		/// <summary>
		/// Defaults to null when unset.
		/// </summary>
		[MemoryPackOrder(2)]
		public string Message { get; set; }

	}
}
