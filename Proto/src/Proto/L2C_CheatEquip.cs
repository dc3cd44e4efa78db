/*
 * Declares a MemoryPack-serializable message with an RpcId, a long Guid and two int fields, and
 * another carrying only an int Error.
 */
using System;
using MemoryPack;

namespace Proto
{
    /// <summary>
    /// 调试模式换装
    /// </summary>
    [MemoryPackable]
    public partial class C2L_CheatEquipChange : ProtoObject
    {
        /// <summary>
        /// Orders 0 to 3 set the binary field sequence, so both endpoints must use the same
        /// numbering.
        /// </summary>
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public long Guid { get; set; }
        [MemoryPackOrder(2)]
        public int Flag { get; set; }
        [MemoryPackOrder(3)]
        public int MatchId { get; set; }
    }

    /// <summary>
    /// 调试模式装备列表返回
    /// </summary>
    [MemoryPackable]
    public partial class L2C_CheatEquipList : ProtoObject
    {
        [MemoryPackOrder(0)]
        public int Error { get; set; }
    }
}
