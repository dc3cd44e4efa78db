/*
 * Message contracts that MemoryPack serializes through its generated partial code: three request
 * classes carry an RpcId, and three reply classes carry an RpcId with an Error code and Message
 * text. Members are written by their MemoryPackOrder number, not by name, so sender and receiver
 * must be built from the same numbering.
 */
namespace Proto
{
    [MemoryPack.MemoryPackable]
    public partial class C2M_TransferMap: ProtoObject
    {
        /// <summary>
        /// Order 0 is RpcId in all six classes, so every message begins with the same int field.
        /// </summary>
        [MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }
    }

    [MemoryPack.MemoryPackable]
    public partial class M2C_TransferMap: ProtoObject
    {
        [MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }

        /// <summary>
        /// Error and Message sit at orders 1 and 2 in every reply class here, right after RpcId.
        /// </summary>
        [MemoryPack.MemoryPackOrder(1)]
        public int Error { get; set; }

        [MemoryPack.MemoryPackOrder(2)]
        public string Message { get; set; }
    }

    [MemoryPack.MemoryPackable]
    public partial class C2G_Benchmark: ProtoObject
    {
        [MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }
    }

    [MemoryPack.MemoryPackable]
    public partial class G2C_Benchmark: ProtoObject
    {
        [MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }

        [MemoryPack.MemoryPackOrder(1)]
        public int Error { get; set; }

        [MemoryPack.MemoryPackOrder(2)]
        public string Message { get; set; }
    }


    [MemoryPack.MemoryPackable]
    public partial class C2A_Login: ProtoObject
    {
        /// <summary>
        /// Changing any order number below reorders the serialized fields, so a peer built with the
        /// old numbering reads later fields in the wrong slots.
        /// </summary>
        [MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }

        [MemoryPack.MemoryPackOrder(1)]
        public string Account { get; set; }
        
        [MemoryPack.MemoryPackOrder(2)]
        public string Password { get; set; }

        // 渠道平台
        [MemoryPack.MemoryPackOrder(3)]
        public string Platform { get; set; }
        
        [MemoryPack.MemoryPackOrder(4)]
        public string Channel { get; set; }
        
        [MemoryPack.MemoryPackOrder(5)]
        public string Mode { get; set; }

        // 程序版本
        [MemoryPack.MemoryPackOrder(6)]
        public string ProgVer { get; set; }
        
        // 资源版本
        [MemoryPack.MemoryPackOrder(7)]
        public string ResVer { get; set; }
    }

    [MemoryPack.MemoryPackable]
    public partial class A2C_Login: ProtoObject
    {
        [MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }

        [MemoryPack.MemoryPackOrder(1)]
        public int Error { get; set; }

        [MemoryPack.MemoryPackOrder(2)]
        public string Message { get; set; }

        /// <summary>
        /// Orders 3 to 6 extend the shared reply layout with Address, WebAddress, Token and GateId,
        /// so any new field comes after GateId at order 7.
        /// </summary>
        [MemoryPack.MemoryPackOrder(3)]
        public string Address { get; set; }

        [MemoryPack.MemoryPackOrder(4)]
        public string WebAddress { get; set; }

        [MemoryPack.MemoryPackOrder(5)]
        public long Token { get; set; }
        
        [MemoryPack.MemoryPackOrder(6)]
        public long GateId { get; set; }
        
    }
}
