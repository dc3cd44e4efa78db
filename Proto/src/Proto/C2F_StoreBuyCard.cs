/*
 * A MemoryPack message naming one store card to buy by its GUID.
 */
namespace Proto
{
    [MemoryPack.MemoryPackable]
    public partial class C2F_StoreBuyCard : ProtoObject
    {
        [MemoryPack.MemoryPackOrder(0)]
        public long CardGuid { get; set; }

    }
}
