/*
 * Defines the MemoryPack-serializable messages for friend features: pushes that add or remove
 * friend, apply and blacklist entries, and request/response pairs for searching a role by nickname
 * and for adding a friend. Each request and response carries an RpcId at order 0. MemoryPackOrder
 * fixes each field's position in the binary layout, so renumbering or reusing an order breaks
 * compatibility with peers built from the older layout.
 */
using MemoryPack;

namespace Proto
{
    /// <summary>
    /// 好友状态同步推送
    /// </summary>
    [MemoryPackable]
    public partial class L2C_FriendStatusSync : ProtoObject
    {
        /// <summary>
        /// 同步类型。
        /// </summary>
        [MemoryPackOrder(0)]
        public byte syncType { get; set; }

        /// <summary>
        /// 好友角色信息。
        /// </summary>
        [MemoryPackOrder(1)]
        public RoleInfo friend { get; set; }

        /// <summary>
        /// 申请角色信息。
        /// </summary>
        [MemoryPackOrder(2)]
        public RoleInfo apply { get; set; }

        /// <summary>
        /// 黑名单角色信息。
        /// </summary>
        [MemoryPackOrder(3)]
        public RoleInfo blackList { get; set; }
    }

    /// <summary>
    /// 好友移除推送，用于通知客户端移除好友/申请/黑名单缓存。
    /// </summary>
    [MemoryPackable]
    public partial class L2C_FriendRemoveSync : ProtoObject
    {
        /// <summary>
        /// 同步类型。
        /// </summary>
        [MemoryPackOrder(0)]
        public byte syncType { get; set; }
        /// <summary>
        /// 好友的 RoleId。
        /// </summary>
        [MemoryPackOrder(1)]
        public long friend { get; set; }
        /// <summary>
        /// 申请的 RoleId。
        /// </summary>
        [MemoryPackOrder(2)]
        public long apply { get; set; }

        /// <summary>
        /// 黑名单的 RoleId。
        /// </summary>
        [MemoryPackOrder(3)]
        public long blackList { get; set; }
    }

    /// <summary>
    /// 使用昵称搜索玩家
    /// </summary>
    [MemoryPackable]
    public partial class C2L_SearchRole : ProtoObject
    {
        /// <summary>
        /// Request identifier, at the same order as the RpcId in L2C_SearchRole.
        /// </summary>
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }

        /// <summary>
        /// The nickname to search for; orders 1 and 2 are not assigned in this request.
        /// </summary>
        [MemoryPackOrder(3)]
        public string NickName { get; set; }
        
    }

    [MemoryPackable]
    public partial class L2C_SearchRole : ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        
        /// <summary>
        /// Error code for the search; the shown code gives no value a meaning.
        /// </summary>
        [MemoryPackOrder(1)]
        public int Error { get; set; }
        
        [MemoryPackOrder(2)]
        public string Message { get; set; }

        /// <summary>
        /// Role information for the matched player.
        /// </summary>
        [MemoryPackOrder(3)]
        public RoleInfo roleInfo { get; set; }
        
    }

    /// <summary>
    /// 添加好友
    /// </summary>
    [MemoryPackable]
    public partial class C2L_AddFriend : ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        /// <summary>
        /// The RoleId of the role to add as a friend.
        /// </summary>
        [MemoryPackOrder(1)]
        public long RoleId { get; set; }
    }

    [MemoryPackable]
    public partial class L2C_AddFriend : ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }

        /// <summary>
        /// Error code for the add request; its message text follows at order 2.
        /// </summary>
        [MemoryPackOrder(1)]
        public int Error { get; set; }

        [MemoryPackOrder(2)]
        public string Message { get; set; }
        
    }
}
