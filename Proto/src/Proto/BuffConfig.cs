using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///buff
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class BuffConfig
    {
        ///<sumary>
        ///ID
        ///</sumary>
        [Key(0)]
        public int Id { get; set; }
        ///<sumary>
        ///名称
        ///</sumary>
        [Key(1)]
        public int Name { get; set; }
        ///<sumary>
        ///描述
        ///</sumary>
        [Key(2)]
        public int Description { get; set; }
        ///<sumary>
        ///前置描述文本
        ///</sumary>
        [Key(3)]
        public int PreDescription { get; set; }
        ///<sumary>
        ///品质
        ///</sumary>
        [Key(4)]
        public int Quality { get; set; }
        ///<sumary>
        ///互斥类型
        ///</sumary>
        [Key(5)]
        public int MutualExclusion { get; set; }
        ///<sumary>
        ///可见性
        ///</sumary>
        [Key(6)]
        public int Display { get; set; }
        ///<sumary>
        ///排序
        ///</sumary>
        [Key(7)]
        public int Sort { get; set; }
        ///<sumary>
        ///就绪时机
        ///</sumary>
        [Key(8)]
        public int[] Timing { get; set; }
        ///<sumary>
        ///可否多次触发
        ///</sumary>
        [Key(9)]
        public int MultipleTriggers { get; set; }
        ///<sumary>
        ///效果ID
        ///</sumary>
        [Key(10)]
        public int[] EffectIds { get; set; }
        ///<sumary>
        ///效果时机
        ///</sumary>
        [Key(11)]
        public int[] EffectTimings { get; set; }
        ///<sumary>
        ///参数
        ///</sumary>
        [Key(12)]
        public int[][] EffectParams { get; set; }
        ///<sumary>
        ///单位
        ///</sumary>
        [Key(13)]
        public int ParameterUnit { get; set; }
        ///<sumary>
        ///目标阵营
        ///</sumary>
        [Key(14)]
        public int[] EffectTargetCamps { get; set; }
        ///<sumary>
        ///目标类型
        ///</sumary>
        [Key(15)]
        public int[] EffectTargetTypes { get; set; }
        ///<sumary>
        ///目标过滤类型
        ///</sumary>
        [Key(16)]
        public int[] EffectTargetFilterTypes { get; set; }
        ///<sumary>
        ///目标过滤类型参数
        ///</sumary>
        [Key(17)]
        public int[][] EffectTargetFilterParams { get; set; }
        ///<sumary>
        ///效果持续时间类型
        ///</sumary>
        [Key(18)]
        public int[] EffectDurationTypes { get; set; }
        ///<sumary>
        ///效果持续时间数值
        ///</sumary>
        [Key(19)]
        public int[] EffectDurationValues { get; set; }
        ///<sumary>
        ///BUFF类型
        ///</sumary>
        [Key(20)]
        public int BuffType { get; set; }
        ///<sumary>
        ///Debuff驱散类型
        ///</sumary>
        [Key(21)]
        public int EffectDebuffTypes { get; set; }
        ///<sumary>
        ///堆叠策略
        ///</sumary>
        [Key(22)]
        public int StackPolicy { get; set; }
        ///<sumary>
        ///最大堆叠层数
        ///</sumary>
        [Key(23)]
        public int MaxStack { get; set; }
        ///<sumary>
        ///生效BUFFID
        ///</sumary>
        [Key(24)]
        public int[] EffectiveBuffId { get; set; }
        ///<sumary>
        ///商店过滤ID
        ///</sumary>
        [Key(25)]
        public int ShopMutualExclusion { get; set; }
    }
}
