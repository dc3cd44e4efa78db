/*
 * Declares MemoryPack message classes that derive from ProtoObject and are partial so the
 * MemoryPack source generator can add serialization code. The MemoryPackOrder numbers fix each
 * property's slot in the binary layout, so renumbering them breaks data written with the old
 * layout. C2T classes carry an RpcId and, for login, a Token, and their T2C counterparts repeat
 * RpcId and add Error and Message.
 */
using MemoryPack;using System;
using System.Collections.Generic;
namespace Proto
{
    [MemoryPackable(GenerateType.Object)]
    public partial class L2C_CashChange : ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }

	    /// <summary>
	    /// Set to an empty list so that a newly constructed message starts with no null Change
	    /// list.
	    /// </summary>
	    [MemoryPackOrder(1)]
        public List<long> Change { get; set; } = new();

	    [MemoryPackOrder(2)]
        public List<long> CurrentCash { get; set; } = new();
    }
}
namespace Proto
{
    [MemoryPackable(GenerateType.Object)]
    public partial class C2T_Ping : ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
    }
}
namespace Proto
{
    [MemoryPackable(GenerateType.Object)]
    public partial class T2C_Ping : ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }

	    /// <summary>
	    /// Error and Message have no initializers, so a new instance has Error 0 and Message null.
	    /// </summary>
	    [MemoryPackOrder(1)]
        public int Error { get; set; }

	    [MemoryPackOrder(2)]
        public string Message { get; set; }
    }
}
namespace Proto
{
    [MemoryPackable(GenerateType.Object)]
    public partial class C2T_LoginTrade : ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }

	    [MemoryPackOrder(1)]
        public long Token { get; set; }
    }
}
namespace Proto
{
    [MemoryPackable(GenerateType.Object)]
    public partial class T2C_LoginTrade : ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }

	    [MemoryPackOrder(1)]
        public int Error { get; set; }

	    [MemoryPackOrder(2)]
        public string Message { get; set; }
    }
}
namespace Proto
{
    [MemoryPackable(GenerateType.Object)]
    public partial class CompletedItemInfo : ProtoObject
    {
        [MemoryPackOrder(0)]
        public int ItemId { get; set; }

	    [MemoryPackOrder(1)]
        public int Flag { get; set; }

	    [MemoryPackOrder(2)]
        public int Count { get; set; }

	    /// <summary>
	    /// Price is an int, while the cash values in L2C_CashChange are long.
	    /// </summary>
	    [MemoryPackOrder(3)]
        public int Price { get; set; }
    }
}
