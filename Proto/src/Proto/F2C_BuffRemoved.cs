/*
 * MemoryPack-serializable message that holds a list of long Guid values and starts with an empty
 * list.
 */
namespace Proto
{
	[global::MemoryPack.MemoryPackable]
	public partial class F2C_BuffRemoved: ProtoObject
	{
		[global::MemoryPack.MemoryPackOrder(0)]
		public System.Collections.Generic.List<long> Guid { get; set; } = new System.Collections.Generic.List<long>();
	}
}
