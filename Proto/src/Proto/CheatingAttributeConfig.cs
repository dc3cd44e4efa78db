using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///作弊器属性单元表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class CheatingAttributeConfig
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
        ///负面主战力值
        ///</sumary>
        [Key(3)]
        public int PowerValue { get; set; }
        ///<sumary>
        ///参数类型
        ///</sumary>
        [Key(4)]
        public int Effect { get; set; }
        ///<sumary>
        ///负面参数最小值
        ///</sumary>
        [Key(5)]
        public int MinParams { get; set; }
        ///<sumary>
        ///正面参数基准主战力最小值
        ///</sumary>
        [Key(6)]
        public int PowerMinValue { get; set; }
        ///<sumary>
        ///正面参数最大值
        ///</sumary>
        [Key(7)]
        public int MaxParams { get; set; }
        ///<sumary>
        ///正面效果概率权重
        ///</sumary>
        [Key(8)]
        public int PositiveProbability { get; set; }
        ///<sumary>
        ///参数单位
        ///</sumary>
        [Key(9)]
        public int ParameterUnit { get; set; }
        ///<sumary>
        ///是否可刷新
        ///</sumary>
        [Key(10)]
        public int Refreshable { get; set; }
    }
}
