/*
 * MemoryPack message carrying a list of integers.
 */
using MemoryPack;
using System.Collections.Generic;

namespace Proto
{

    [MemoryPackable]
    public partial class F2C_BoxList: ProtoObject
	{
		/// <summary>
		/// Starts as an empty list, not null, when constructed.
		/// </summary>
		[MemoryPackOrder(0)]
		public List<int> Boxes { get; set; } = new List<int>();

	}
}
