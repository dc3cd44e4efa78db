/*
 * MemoryPack message carrying a long close time and an int reason code.
 */
using MemoryPack;

namespace Proto
{
	[MemoryPackable]
	public partial class MSG_ServerClose: ProtoObject
	{
		[MemoryPackOrder(0)]
		public long CloseTime { get; set; }
		[MemoryPackOrder(1)]
		public int Reason { get; set; }
	}
}
