/*
 * Defines six request message types that MemoryPack serializes to and from binary, each a partial
 * class that MemoryPack's source generator completes and that derives from ProtoObject. Every type
 * puts an int RpcId at order 0, followed by its own payload fields. Both ends must share the same
 * order numbers and member types, since the binary layout follows them.
 */
namespace Proto
{
    [global::MemoryPack.MemoryPackable(global::MemoryPack.GenerateType.Object)]
    public partial class C2L_ContainerUseItem : ProtoObject, global::MemoryPack.IMemoryPackable<C2L_ContainerUseItem>
    {
        /// <summary>
        /// Order values fix each member's position in the serialized data, so renumbering or
        /// retyping a member changes the layout and both ends must be rebuilt together.
        /// </summary>
        [global::MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [global::MemoryPack.MemoryPackOrder(1)]
        public string ItemGuid { get; set; }
        /// <summary>
        /// Count has no range check here, so zero or negative values pass through serialization
        /// unchanged.
        /// </summary>
        [global::MemoryPack.MemoryPackOrder(2)]
        public int Count { get; set; }
    }
    [global::MemoryPack.MemoryPackable(global::MemoryPack.GenerateType.Object)]
    public partial class C2L_ContainerEquip : ProtoObject, global::MemoryPack.IMemoryPackable<C2L_ContainerEquip>
    {
        [global::MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [global::MemoryPack.MemoryPackOrder(1)]
        public int ConfigId { get; set; }
    }
    [global::MemoryPack.MemoryPackable(global::MemoryPack.GenerateType.Object)]
    public partial class C2L_WarehouseExpand : ProtoObject, global::MemoryPack.IMemoryPackable<C2L_WarehouseExpand>
    {
        [global::MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [global::MemoryPack.MemoryPackOrder(1)]
        public int ExpansionId { get; set; }
    }
    [global::MemoryPack.MemoryPackable(global::MemoryPack.GenerateType.Object)]
    public partial class C2L_ContainerQuickTransfer : ProtoObject, global::MemoryPack.IMemoryPackable<C2L_ContainerQuickTransfer>
    {
        /// <summary>
        /// Only RpcId is carried, so this request has no payload fields.
        /// </summary>
        [global::MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }
    }
    [global::MemoryPack.MemoryPackable(global::MemoryPack.GenerateType.Object)]
    public partial class C2L_SingleSaleToSystem : ProtoObject, global::MemoryPack.IMemoryPackable<C2L_SingleSaleToSystem>
    {
        [global::MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [global::MemoryPack.MemoryPackOrder(1)]
        public string ItemGuid { get; set; }
    }
    [global::MemoryPack.MemoryPackable(global::MemoryPack.GenerateType.Object)]
    public partial class C2L_BatchSaleToSystem : ProtoObject, global::MemoryPack.IMemoryPackable<C2L_BatchSaleToSystem>
    {
        [global::MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }
        /// <summary>
        /// The list starts empty, so a newly built message holds no GUIDs instead of null until
        /// items are added.
        /// </summary>
        [global::MemoryPack.MemoryPackOrder(1)]
        public global::System.Collections.Generic.List<string> ItemGuids { get; set; } = new global::System.Collections.Generic.List<string>();
    }
}
