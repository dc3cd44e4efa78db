/*
 * Reply message holding an rpc id, an integer error code and a text message, which MemoryPack
 * serializes in the order of their indexes.
 */
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class F2C_UseSkill: ProtoObject
    {
        [MemoryPackOrder(0)]
        /// <summary> rpcId </summary>
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public int Error { get; set; }
        [MemoryPackOrder(2)]
        /// <summary> 消息 </summary>
        public string Message { get; set; }
    }
}
