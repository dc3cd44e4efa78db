/*
 * MemoryPack-serializable message that carries an integer Error and a list of integer Quality
 * values.
 */
namespace Proto
{
	[global::MemoryPack.MemoryPackable]
	public partial class F2C_SetAutoSale: ProtoObject
	{
		[global::MemoryPack.MemoryPackOrder(0)]
		public int Error { get; set; }

		/// <summary>
		/// Starts empty, so an unset Quality serializes as an empty list.
		/// </summary>
		[global::MemoryPack.MemoryPackOrder(1)]
		public System.Collections.Generic.List<int> Quality { get; set; } = new System.Collections.Generic.List<int>();
	}
}
