using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///怪物羁绊表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class MonsterBonds
    {
        ///<sumary>
        ///ID
        ///</sumary>
        [Key(0)]
        public int Id { get; set; }
        ///<sumary>
        ///标题
        ///</sumary>
        [Key(1)]
        public int Explanation { get; set; }
        ///<sumary>
        ///描述
        ///</sumary>
        [Key(2)]
        public int Description { get; set; }
        ///<sumary>
        ///类型
        ///</sumary>
        [Key(3)]
        public int[] CardType { get; set; }
        ///<sumary>
        ///数量
        ///</sumary>
        [Key(4)]
        public int Num { get; set; }
        ///<sumary>
        ///时机
        ///</sumary>
        [Key(5)]
        public int[] Timing { get; set; }
        ///<sumary>
        ///效果ID
        ///</sumary>
        [Key(6)]
        public int[] EffectIds { get; set; }
        ///<sumary>
        ///参数
        ///</sumary>
        [Key(7)]
        public int[][] EffectParams { get; set; }
        ///<sumary>
        ///参数单位
        ///</sumary>
        [Key(8)]
        public int ParameterUnit { get; set; }
        ///<sumary>
        ///作用阵营
        ///</sumary>
        [Key(9)]
        public int[] EffectTargetCamps { get; set; }
        ///<sumary>
        ///作用卡类型
        ///</sumary>
        [Key(10)]
        public int[] EffectTargetTypes { get; set; }
        ///<sumary>
        ///目标过滤类型
        ///</sumary>
        [Key(11)]
        public int[] EffectTargetFilterTypes { get; set; }
        ///<sumary>
        ///目标过滤类型参数
        ///</sumary>
        [Key(12)]
        public int[][] EffectTargetFilterParams { get; set; }
        ///<sumary>
        ///效果持续时间类型
        ///</sumary>
        [Key(13)]
        public int[] EffectDurationTypes { get; set; }
        ///<sumary>
        ///效果持续时间数值
        ///</sumary>
        [Key(14)]
        public int[] EffectDurationValues { get; set; }
        ///<sumary>
        ///Debuff驱散类型
        ///</sumary>
        [Key(15)]
        public int EffectDebuffTypes { get; set; }
    }
}
