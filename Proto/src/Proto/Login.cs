/*
 * Defines MemoryPack-serialized messages for matchmaking requests and replies and for a friend
 * list snapshot, each deriving from ProtoObject. MemoryPackOrder numbers fix each property's
 * position in the binary layout, so sender and receiver must share the same numbering.
 */
using MemoryPack;
using System.Collections.Generic;

namespace Proto
{
    //匹配
    [MemoryPackable]
    public partial class C2L_MatchStart: ProtoObject, IMemoryPackable<C2L_MatchStart>
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
    }

    [MemoryPackable]
    public partial class L2C_MatchStart: ProtoObject, IMemoryPackable<L2C_MatchStart>
    {
        [MemoryPackOrder(0)]
        public long ServerTime { get; set; }
    }

    [MemoryPackable]
    public partial class C2L_MatchCancel: ProtoObject, IMemoryPackable<C2L_MatchCancel>
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
    }

    [MemoryPackable]
    public partial class L2C_MatchCancel: ProtoObject, IMemoryPackable<L2C_MatchCancel>
    {
        [MemoryPackOrder(0)]
        public int Error { get; set; }
    }

    [MemoryPackable]
    public partial class L2C_MatchSuccess: ProtoObject, IMemoryPackable<L2C_MatchSuccess>
    {
        [MemoryPackOrder(0)]
        public string Address { get; set; }

        /// <summary>
        /// A new field here would take order 2, leaving 0 and 1 unchanged so data written with the
        /// current layout still decodes.
        /// </summary>
        [MemoryPackOrder(1)]
        public long Token { get; set; }
    }

    //好友申请信息
    [MemoryPackable]
    public partial class L2C_Friends: ProtoObject, IMemoryPackable<L2C_Friends>
    {
        /// <summary>
        /// All three lists start empty on construction, so a message sent without filling them
        /// serializes as empty lists rather than null.
        /// </summary>
        [MemoryPackOrder(0)]
        public List<RoleInfo> friends { get; set; } = new List<RoleInfo>();
        [MemoryPackOrder(1)]
        public List<RoleInfo> applys { get; set; } = new List<RoleInfo>();
        [MemoryPackOrder(2)]
        public List<RoleInfo> blackList { get; set; } = new List<RoleInfo>();



    }
}
