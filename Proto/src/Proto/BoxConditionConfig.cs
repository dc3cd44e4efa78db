using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///宝箱条件规则表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class BoxConditionConfig
    {
        ///<sumary>
        ///ID
        ///</sumary>
        [Key(0)]
        public int Id { get; set; }
        ///<sumary>
        ///buff描述方式
        ///</sumary>
        [Key(1)]
        public int ConditionDescription { get; set; }
        ///<sumary>
        ///宝箱条件
        ///</sumary>
        [Key(2)]
        public int Condition { get; set; }
        ///<sumary>
        ///宝箱条件参数
        ///</sumary>
        [Key(3)]
        public int[] ConditionParameter { get; set; }
        ///<sumary>
        ///宝箱条件buff
        ///</sumary>
        [Key(4)]
        public int BuffId { get; set; }
    }
}
