using MessagePack;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;

namespace Proto
{
    ///<sumary>
    ///物品基础表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class ItemConfig
    {
        ///<sumary>
        ///ID
        ///</sumary>
        [Key(0)]
        public int Id { get; set; }
        ///<sumary>
        ///大类
        ///</sumary>
        [Key(1)]
        public int Type { get; set; }
        ///<sumary>
        ///小类
        ///</sumary>
        [Key(2)]
        public int SubType { get; set; }
        ///<sumary>
        ///品质
        ///</sumary>
        [Key(3)]
        public int Quality { get; set; }
        ///<sumary>
        ///叠加或使用上限
        ///</sumary>
        [Key(4)]
        public int Stack { get; set; }
        ///<sumary>
        ///绑定
        ///</sumary>
        [Key(5)]
        public int Bind { get; set; }
        ///<sumary>
        ///名称
        ///</sumary>
        [Key(6)]
        public int Name { get; set; }
        ///<sumary>
        ///描述
        ///</sumary>
        [Key(7)]
        public int Desc { get; set; }
        ///<sumary>
        ///跳转功能
        ///</sumary>
        [Key(8)]
        public int JumpCode { get; set; }
        ///<sumary>
        ///自动使用
        ///</sumary>
        [Key(9)]
        public int AutomaticUse { get; set; }
        ///<sumary>
        ///物品使用功能
        ///</sumary>
        [Key(10)]
        public int[] FunctionId { get; set; }
        ///<sumary>
        ///功能参数
        ///</sumary>
        [Key(11)]
        public int[][] FuncParams { get; set; }
        ///<sumary>
        ///物品通用参数
        ///</sumary>
        [Key(12)]
        public int Params { get; set; }
        ///<sumary>
        ///装备宽度
        ///</sumary>
        [Key(13)]
        public int Width { get; set; }
        ///<sumary>
        ///装备长度
        ///</sumary>
        [Key(14)]
        public int Height { get; set; }
        ///<sumary>
        ///回收货币类型
        ///</sumary>
        [Key(15)]
        public int CurrencyType { get; set; }
        ///<sumary>
        ///回收价值
        ///</sumary>
        [Key(16)]
        public int RecyclingValue { get; set; }
        ///<sumary>
        ///是否可以回收
        ///</sumary>
        [Key(17)]
        public int CanRecycle { get; set; }
        ///<sumary>
        ///是否可以使用
        ///</sumary>
        [Key(18)]
        public int CanUsage { get; set; }
    }
}
