/*
 * Two MemoryPack-serializable message classes derived from ProtoObject, sharing the same six
 * fields in the same order; MemoryPack's source generator completes each partial class with its
 * serialization code.
 */
using System.Buffers;
using MemoryPack;
namespace Proto
{
    [MemoryPackable]
    public partial class L2C_CheckReconnect : ProtoObject
    {
        /// <summary>
        /// MemoryPackOrder fixes each field's position in the binary form, so renumbering or
        /// reordering these breaks reading data written under the old layout.
        /// </summary>
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public int Error { get; set; }
        [MemoryPackOrder(2)]
        public string Message { get; set; }
        [MemoryPackOrder(3)]
        public string Address { get; set; }
        [MemoryPackOrder(4)]
        public long Token { get; set; }
        [MemoryPackOrder(5)]
        public int MatchModel { get; set; }
    }
    [MemoryPackable]
    public partial class L2C_SaveReconnect : ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public int Error { get; set; }
        [MemoryPackOrder(2)]
        public string Message { get; set; }
        [MemoryPackOrder(3)]
        public string Address { get; set; }
        [MemoryPackOrder(4)]
        public long Token { get; set; }
        [MemoryPackOrder(5)]
        public int MatchModel { get; set; }
    }
}
