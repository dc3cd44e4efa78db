/*
 * Declares the MemoryPack message classes the client exchanges with the Gate, logic, trade and
 * Fight servers. Every class with an RpcId keeps it at order 0, and every class with an Error puts
 * Error at order 1 and Message at order 2, with any payload after. Classes without an RpcId, such
 * as the notifies and the F2C_ changes, start their payload at order 0. Each class is partial so
 * the MemoryPack source generator can add its serializer, and bodies are encoded by field
 * position, not by field name.
 */
using MemoryPack;
using System.Collections.Generic;

namespace Proto
{
    // Gate
    [MemoryPackable]
    public partial class C2G_LoginGate: ProtoObject
    {
        /// <summary>
        /// The order numbers fix each field's slot in the encoded body. Renumbering or inserting a
        /// field changes the bytes, so both ends must be built from the same declaration.
        /// </summary>
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        /// <summary>
        /// LoginPanel hands the GateId and Token of a successful A2C_Login to NetMgr.ConnectGate.
        /// </summary>
        [MemoryPackOrder(1)]
        public long GateId { get; set; }
        [MemoryPackOrder(2)]
        public long Token { get; set; }
    }

    [MemoryPackable]
    public partial class G2C_LoginGate: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        /// <summary>
        /// Success is ErrorCode.ERR_Success, which is 0. LoginPanel checks this value first on
        /// A2C_Login before it uses any other field.
        /// </summary>
        [MemoryPackOrder(1)]
        public int Error { get; set; }
        [MemoryPackOrder(2)]
        public string Message { get; set; }
        /// <summary>
        /// null: 还没有角色，进入创角
        /// </summary>
        [MemoryPackOrder(3)]
        public RoleInfo roleInfo { get; set; }
    }

    [MemoryPackable]
    public partial class C2G_Ping: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
    }

    [MemoryPackable]
    public partial class G2C_Ping: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public int Error { get; set; }
        [MemoryPackOrder(2)]
        public string Message { get; set; }
        /// <summary>
        /// 服务器时间（毫秒）
        /// </summary>
        [MemoryPackOrder(3)]
        public long Time { get; set; }
    }

    [MemoryPackable]
    public partial class C2G_CreateRole: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public string RoleName { get; set; }
    }

    [MemoryPackable]
    public partial class G2C_CreateRole: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public int Error { get; set; }
        [MemoryPackOrder(2)]
        public string Message { get; set; }
        /// <summary>
        /// Same slot and type as in G2C_LoginGate, so a newly created role is read the same way as
        /// a role returned at Gate login.
        /// </summary>
        [MemoryPackOrder(3)]
        public RoleInfo roleInfo { get; set; }
    }

    [MemoryPackable]
    public partial class C2G_EnterGame: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
    }

    [MemoryPackable]
    public partial class G2C_EnterGame: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public int Error { get; set; }
        [MemoryPackOrder(2)]
        public string Message { get; set; }
    }

    // 系统通知：Id 为文本配置 Id，Params 填入文本
    [MemoryPackable]
    public partial class SYS_MessageNotify: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int Id { get; set; }
        /// <summary>
        /// A message built in code starts with an empty list. TextUtility.CombineText's List
        /// overload returns the text unchanged when the list is empty or null.
        /// </summary>
        [MemoryPackOrder(1)]
        public List<string> Params { get; set; } = new List<string>();
    }

    // 逻辑服
    [MemoryPackable]
    public partial class C2L_CheckReconnect: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
    }

    [MemoryPackable]
    public partial class C2L_CheatCardSkinEquip: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public int SkinId { get; set; }
    }

    [MemoryPackable]
    public partial class L2C_CheatCardSkinEquip: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public int Error { get; set; }
        [MemoryPackOrder(2)]
        public string Message { get; set; }
        /// <summary>
        /// The reply echoes SkinId at order 3, after the usual Error and Message.
        /// </summary>
        [MemoryPackOrder(3)]
        public int SkinId { get; set; }
    }

    // 邀请入队通知
    [MemoryPackable]
    public partial class L2C_TeamInvite: ProtoObject
    {
    }

    [MemoryPackable]
    public partial class L2C_TeamKickMember: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public int Error { get; set; }
        [MemoryPackOrder(2)]
        public string Message { get; set; }
    }

    // 交易服
    [MemoryPackable]
    public partial class C2T_TradeBuy: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public int ItemId { get; set; }
        [MemoryPackOrder(2)]
        public int Count { get; set; }
        [MemoryPackOrder(3)]
        public int Price { get; set; }
        /// <summary>
        /// C2T_TradeBuy, C2T_TradeSale and C2T_TradeOrderCancel each end with a long ClientSeq
        /// after their own fields, at orders 4, 4 and 2.
        /// </summary>
        [MemoryPackOrder(4)]
        public long ClientSeq { get; set; }
    }

    [MemoryPackable]
    public partial class T2C_TradeBuy: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public int Error { get; set; }
        [MemoryPackOrder(2)]
        public string Message { get; set; }
    }

    [MemoryPackable]
    public partial class C2T_TradeSale: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public int ItemId { get; set; }
        [MemoryPackOrder(2)]
        public int Count { get; set; }
        [MemoryPackOrder(3)]
        public int Price { get; set; }
        [MemoryPackOrder(4)]
        public long ClientSeq { get; set; }
    }

    [MemoryPackable]
    public partial class T2C_TradeSale: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public int Error { get; set; }
        [MemoryPackOrder(2)]
        public string Message { get; set; }
    }

    [MemoryPackable]
    public partial class C2T_TradeOrderCancel: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public long OrderId { get; set; }
        [MemoryPackOrder(2)]
        public long ClientSeq { get; set; }
    }

    [MemoryPackable]
    public partial class T2C_TradeOrderCancel: ProtoObject
    {
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [MemoryPackOrder(1)]
        public int Error { get; set; }
        [MemoryPackOrder(2)]
        public string Message { get; set; }
    }

    // 战斗服
    [MemoryPackable]
    public partial class F2C_MoneyChange: ProtoObject
    {
        [MemoryPackOrder(0)]
        public long Money { get; set; }
    }

    /// <summary>
    /// 操作消耗。b*Cover 为 0 时用基础消耗，否则用 *Cover 覆盖。
    /// </summary>
    [MemoryPackable]
    public partial class F2C_ConsumeChange: ProtoObject
    {
        /// <summary>
        /// Each of the four costs uses three consecutive slots (base, byte flag, override);
        /// discard, for example, sits at 3, 4 and 5. A further cost would go at order 12 onward so
        /// the existing slots keep their positions.
        /// </summary>
        [MemoryPackOrder(0)]
        public int DrawCard { get; set; }
        [MemoryPackOrder(1)]
        public byte bDrawCardCover { get; set; }
        [MemoryPackOrder(2)]
        public int DrawCardCover { get; set; }
        [MemoryPackOrder(3)]
        public int Discard { get; set; }
        [MemoryPackOrder(4)]
        public byte bDiscardCover { get; set; }
        [MemoryPackOrder(5)]
        public int DiscardCover { get; set; }
        [MemoryPackOrder(6)]
        public int PutCard { get; set; }
        [MemoryPackOrder(7)]
        public byte bPutCardCover { get; set; }
        [MemoryPackOrder(8)]
        public int PutCardCover { get; set; }
        [MemoryPackOrder(9)]
        public int StoreConsume { get; set; }
        [MemoryPackOrder(10)]
        public byte bStoreConsumeCover { get; set; }
        [MemoryPackOrder(11)]
        public int StoreConsumeCover { get; set; }
    }

    /// <summary>
    /// 剩余操作次数；*Button 为 0 时显示按钮。
    /// </summary>
    [MemoryPackable]
    public partial class F2C_OperateCountChange: ProtoObject
    {
        /// <summary>
        /// The counts are int slots 0 to 2 and the five button flags are bytes at 3 to 7. A message
        /// built without setting them carries 0 in every field.
        /// </summary>
        [MemoryPackOrder(0)]
        public int CardFrequency { get; set; }
        [MemoryPackOrder(1)]
        public int DiscardFrequency { get; set; }
        [MemoryPackOrder(2)]
        public int DrawFrequency { get; set; }
        [MemoryPackOrder(3)]
        public byte PutButton { get; set; }
        [MemoryPackOrder(4)]
        public byte DrawButton { get; set; }
        [MemoryPackOrder(5)]
        public byte DiscardButton { get; set; }
        [MemoryPackOrder(6)]
        public byte StoreButton { get; set; }
        [MemoryPackOrder(7)]
        public byte SurrenderButton { get; set; }
    }
}
