/*
 * A MemoryPack message whose only field is an integer Error, at serialized position zero.
 */
namespace Proto
{
    [MemoryPack.MemoryPackable]
    public partial class F2C_StoreBuyFZCard : ProtoObject
    {
        [MemoryPack.MemoryPackOrder(0)]
        public int Error { get; set; }

    }
}
