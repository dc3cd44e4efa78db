using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///卡牌行动点表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class PokerConfig
    {
        ///<sumary>
        ///ID
        ///</sumary>
        [Key(0)]
        public int Id { get; set; }
        ///<sumary>
        ///类型:1卡牌2buff3物品
        ///</sumary>
        [Key(1)]
        public int Type { get; set; }
        ///<sumary>
        ///子类型
        ///</sumary>
        [Key(2)]
        public int SubType { get; set; }
        ///<sumary>
        ///花色
        ///</sumary>
        [Key(3)]
        public int Suits { get; set; }
        ///<sumary>
        ///点数
        ///</sumary>
        [Key(4)]
        public int Point { get; set; }
        ///<sumary>
        ///名称
        ///</sumary>
        [Key(5)]
        public int Name { get; set; }
        ///<sumary>
        ///描述
        ///</sumary>
        [Key(6)]
        public int Desc { get; set; }
        ///<sumary>
        ///卡牌对应的Buff
        ///</sumary>
        [Key(7)]
        public int BuffId { get; set; }
        ///<sumary>
        ///卡牌特殊效果
        ///</sumary>
        [Key(8)]
        public int[] Effect { get; set; }
        ///<sumary>
        ///参数
        ///</sumary>
        [Key(9)]
        public int[][] EffectParams { get; set; }
        ///<sumary>
        ///参数单位
        ///</sumary>
        [Key(10)]
        public int ParameterUnit { get; set; }
        ///<sumary>
        ///组合卡牌包
        ///</sumary>
        [Key(11)]
        public int Packages { get; set; }
        ///<sumary>
        ///卡牌组
        ///</sumary>
        [Key(12)]
        public int[] Group { get; set; }
        ///<sumary>
        ///购买价格
        ///</sumary>
        [Key(13)]
        public int[] Price { get; set; }
        ///<sumary>
        ///购买获得特殊行动点
        ///</sumary>
        [Key(14)]
        public int BuffSalesType { get; set; }
    }
}
