/*
 * Defines a MemoryPack-serializable message holding one integer, MaxHandCardCount.
 */
using MemoryPack;

namespace Proto
{
    /// <summary>
    /// 服务端下发手牌上限变更
    /// </summary>
    [MemoryPackable]
    public partial class F2C_MaxHandCardChange : ProtoObject
    {
        [MemoryPackOrder(0)]
        public int MaxHandCardCount { get; set; }
    }
}
