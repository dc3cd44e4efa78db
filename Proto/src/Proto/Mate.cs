/*
 * Declares message types that MemoryPack serializes, each deriving from ProtoObject and holding
 * only properties, with no logic. Each MemoryPackOrder number fixes that property's position in
 * the binary layout, so sender and receiver must agree on these numbers, and reordering or reusing
 * one breaks reading of existing data. C2F_Surrender has no properties, so its content is empty
 * and only its type carries meaning. The two exit messages both carry a byte Flag whose existing
 * comments give its 0 and 1 values.
 */
using System.Collections.Generic;
using MemoryPack;

namespace Proto
{
    [MemoryPackable]
    public partial class F2C_Selttlement : ProtoObject
    {
        /// <summary>
        /// 递增的数值  最大十高 最小为0
        /// </summary>
        [MemoryPackOrder(0)]
        public int BeatLevel { get; set; }

        /// <summary>
        /// Starts as an empty list, so a message built without setting it serializes an empty
        /// collection rather than null. It sits at order 1, between BeatLevel and ExitPointId.
        /// </summary>
        [MemoryPackOrder(1)]
        public List<int> ItemIds { get; set; } = new List<int>();
        
        /// <summary>
        /// 0无拒绝  1胜利通过  
        /// </summary>
        [MemoryPackOrder(2)]
        public int ExitPointId { get; set; }
        
    }

    [MemoryPackable]
    public partial class F2C_RoundSelttlementTower : ProtoObject
    {
        /// <summary>
        /// 0输1赢
        /// </summary>
        [MemoryPackOrder(0)]
        public byte IsWin { get; set; }
        
        /// <summary>
        /// 递增的数值  最大十高 最小为0
        /// </summary>
        [MemoryPackOrder(1)]
        public int BeatLevel { get; set; }
    }
    
 
    
    
    [MemoryPackable]
    public partial class F2C_SelttlementTower : ProtoObject
    {
        /// <summary>
        /// 递增的数值  最大十高 最小为0
        /// </summary>
        [MemoryPackOrder(0)]
        public int BeatLevel { get; set; }
        
        /// <summary>
        /// 溢出最多伤害卡牌
        /// </summary>
        [MemoryPackOrder(1)]
        public int MostCardModel { get; set; }
        
        /// <summary>
        /// 转出最高分数的卡牌
        /// </summary>
        [MemoryPackOrder(2)]
        public int MostScoreCardModel { get; set; }
        
        /// <summary>
        /// 总计获得的金币
        /// </summary>
        [MemoryPackOrder(3)]
        public int TotalMoney { get; set; }
        
        /// <summary>
        /// 最终buff
        /// </summary>
        [MemoryPackOrder(4)]
        public List<int> BuffList { get; set; } = new List<int>();
    }

    [MemoryPackable]
    public partial class C2F_Surrender : ProtoObject
    {
    }

    [MemoryPackable] public partial class C2F_ExitGame : ProtoObject
    {
        /// <summary>
        /// 0退出  1重连
        /// </summary>
        [MemoryPackOrder(0)]
        public byte Flag { get; set; }
    }

    [MemoryPackable]
    public partial class F2C_ExitGame : ProtoObject
    {
        /// <summary>
        /// Error takes order 0, ahead of Flag. So Flag sits at order 1 here but at order 0 in
        /// C2F_ExitGame, and the two layouts differ.
        /// </summary>
        [MemoryPackOrder(0)]
        public int Error { get; set; }

        /// <summary>
        /// 0 退出  1重连
        /// </summary>
        [MemoryPackOrder(1)]
        public byte Flag { get; set; }
    }
}
