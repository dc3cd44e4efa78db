/*
 * MemoryPack message carrying a list of int buff values, starting empty.
 */
using MemoryPack;

namespace Proto
{
	[MemoryPackable]
	public partial class F2C_BuffInfo: ProtoObject
	{
		[MemoryPackOrder(0)]
		public System.Collections.Generic.List<int> Buffs { get; set; } = new();
	}
}
