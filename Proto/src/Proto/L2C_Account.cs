/*
 * Declares three MemoryPack-serializable message classes: two carry a single int RpcId, and
 * L2C_ApplicationQuit has no fields.
 */
using MemoryPack;

namespace Proto
{
    /// <summary>
    /// 主动退出应用请求
    /// </summary>
    [MemoryPackable]
    public partial class C2L_ApplicationQuit : ProtoObject
    {
        /// <summary>
        /// MemoryPackOrder fixes the binary layout, so sender and receiver must share this
        /// numbering.
        /// </summary>
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
    }

    /// <summary>
    /// 主动退出应用响应
    /// </summary>
    [MemoryPackable]
    public partial class L2C_ApplicationQuit : ProtoObject
    {
    }

    /// <summary>
    /// 放弃存档请求
    /// </summary>
    [MemoryPackable]
    public partial class C2L_DiscardSave : ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
    }
}
