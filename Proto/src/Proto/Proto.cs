/*
 * Declares MemoryPack-serializable message classes deriving from ProtoObject: a card-selection
 * request with candidate cards and limits, its reply listing chosen card guids, and an item record
 * holding a grid coordinate. The two selection classes share only the EffectGuid field. Each
 * member's MemoryPackOrder fixes its slot in the binary layout, so renumbering or reordering
 * members breaks reading data written with the old layout.
 */
namespace Proto {
    [global::MemoryPack.MemoryPackable(global::MemoryPack.GenerateType.Object)]
    public partial class F2C_EffectTargetCardSelect : ProtoObject
    {
        [global::MemoryPack.MemoryPackOrder(0)]
        public long EffectGuid { get; set; }
        [global::MemoryPack.MemoryPackOrder(1)]
        public int SelectMaxCount { get; set; }
        [global::MemoryPack.MemoryPackOrder(2)]
        public int LimitSuits { get; set; }
        [global::MemoryPack.MemoryPackOrder(3)]
        public int EffectId { get; set; }
        [global::MemoryPack.MemoryPackOrder(4)]
        public global::System.Collections.Generic.List<int> EffectParams { get; set; } = new();
        [global::MemoryPack.MemoryPackOrder(5)]
        public int SourceConfigID { get; set; }
        [global::MemoryPack.MemoryPackOrder(6)]
        public global::System.Collections.Generic.List<global::Proto.CardInfo> SelectCards { get; set; } = new();
    }

    [global::MemoryPack.MemoryPackable(global::MemoryPack.GenerateType.Object)]
    public partial class C2F_EffectTargetCardSelect : ProtoObject
    {
        [global::MemoryPack.MemoryPackOrder(0)]
        public long EffectGuid { get; set; }
        [global::MemoryPack.MemoryPackOrder(1)]
        public global::System.Collections.Generic.List<long> CardGuids { get; set; } = new();
    }

    [global::MemoryPack.MemoryPackable(global::MemoryPack.GenerateType.Object)]
    public partial class GridPosition : ProtoObject
    {
        [global::MemoryPack.MemoryPackOrder(0)]
        public int X { get; set; }
        [global::MemoryPack.MemoryPackOrder(1)]
        public int Y { get; set; }
    }

    [global::MemoryPack.MemoryPackable(global::MemoryPack.GenerateType.Object)]
    public partial class ItemDetail : ProtoObject
    {
        /// <summary>
        /// Kept as a string here, while the card guids above are long.
        /// </summary>
        [global::MemoryPack.MemoryPackOrder(0)]
        public string Guid { get; set; }
        [global::MemoryPack.MemoryPackOrder(1)]
        public int ItemId { get; set; }
        /// <summary>
        /// Unlike the lists, Grid has no initializer, so it stays null until assigned.
        /// </summary>
        [global::MemoryPack.MemoryPackOrder(2)]
        public global::Proto.GridPosition Grid { get; set; }
        [global::MemoryPack.MemoryPackOrder(3)]
        public int Count { get; set; }
    }
}
