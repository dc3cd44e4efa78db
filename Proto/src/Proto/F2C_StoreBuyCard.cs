/*
 * A MemoryPack message whose only field is an integer Error for a store card purchase.
 */
namespace Proto
{
    [MemoryPack.MemoryPackable]
    public partial class F2C_StoreBuyCard : ProtoObject
    {
        [MemoryPack.MemoryPackOrder(0)]
        public int Error { get; set; }

    }
}
