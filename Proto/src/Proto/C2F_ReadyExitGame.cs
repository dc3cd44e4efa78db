/*
 * MemoryPack-serializable message whose only serialized member is the integer RpcId.
 */
namespace Proto
{
	[global::MemoryPack.MemoryPackable]
	public partial class C2F_ReadyExitGame: ProtoObject
	{
		[global::MemoryPack.MemoryPackOrder(0)]
		public int RpcId { get; set; }
	}
}
