/*
 * MemoryPack-serializable message whose only serialized member is an integer Error.
 */
namespace Proto
{
	[global::MemoryPack.MemoryPackable]
	public partial class F2C_ReadyExitGame: ProtoObject
	{
		[global::MemoryPack.MemoryPackOrder(0)]
		public int Error { get; set; }
	}
}
