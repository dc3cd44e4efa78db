/*
 * Defines MemoryPack-serialized request and reply messages for card draws: fetching a player's
 * draw records for one draw type, performing a draw, and fetching a list of skin ids. Each C2L
 * request carries an RpcId at order 0, and the L2C replies carry none. MemoryPackOrder fixes each
 * field's place in the binary layout, so both ends must use the same order numbers.
 */
#pragma warning disable CS0169
#pragma warning disable CS8618
#pragma warning disable CS0618
using System.Collections.Generic;
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class C2L_LotteryInfo: ProtoObject
    {
        //消息id
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        //抽卡就类型
        [MemoryPackOrder(1)]
        public int LotteryType { get; set; }
    }

    [MemoryPackable]
    public partial class L2C_LotteryInfo: ProtoObject
    {
        //个人抽卡记录
        [MemoryPackOrder(0)]
        public int LotteryType { get; set; }
        /// <summary>
        /// Starts as an empty list, so a reply built with no records still has a non-null Details.
        /// </summary>
        [MemoryPackOrder(1)]
        public List<LotteryDetail> Details { get; set; } = new List<LotteryDetail>();
    }

    [MemoryPackable]
    public partial class C2L_Lottery: ProtoObject
    {
        //消息id
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
        //抽卡类型
        [MemoryPackOrder(1)]
        public int LotteryType { get; set; }
        //第几次次抽
        [MemoryPackOrder(2)]
        public int LotteryIndex { get; set; }
    }

    [MemoryPackable]
    public partial class L2C_Lottery: ProtoObject
    {
        //错误码
        [MemoryPackOrder(0)]
        public int Error { get; set; }
        //抽卡就类型
        [MemoryPackOrder(1)]
        public int LotteryType { get; set; }
        //第几次次抽
        [MemoryPackOrder(2)]
        public int LotteryIndex { get; set; }
        /// <summary>
        /// Starts empty, so a reply that only sets Error still has a usable Items list.
        /// </summary>
        [MemoryPackOrder(3)]
        public List<BatchItemInfo> Items { get; set; } = new List<BatchItemInfo>();
    }

    [MemoryPackable]
    public partial class C2L_CheatCardSkinList: ProtoObject
    {
        //消息id
        [MemoryPackOrder(0)]
        public int RpcId { get; set; }
    }

    [MemoryPackable]
    public partial class L2C_CheatCardSkinList: ProtoObject
    {
        /// <summary>
        /// Starts empty, so a new reply always has a list to fill.
        /// </summary>
        [MemoryPackOrder(1)]
        public List<int> SkinId { get; set; } = new List<int>();
    }
}
