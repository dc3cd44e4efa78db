/*
 * A MemoryPack message whose only field is an integer Type, for a store purchase.
 */
namespace Proto
{
    [MemoryPack.MemoryPackable]
    public partial class C2F_StoreBuyFZCard : ProtoObject
    {
        [MemoryPack.MemoryPackOrder(0)]
        public int Type { get; set; }

    }
}
