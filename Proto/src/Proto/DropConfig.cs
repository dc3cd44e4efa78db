using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///掉落表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class DropConfig
    {
        ///<sumary>
        ///ID
        ///</sumary>
        [Key(0)]
        public int Id { get; set; }
        ///<sumary>
        ///类型
        ///</sumary>
        [Key(1)]
        public int Type { get; set; }
        ///<sumary>
        ///获得数量
        ///</sumary>
        [Key(2)]
        public int[] QuantityObtained { get; set; }
        ///<sumary>
        ///总体概率
        ///</sumary>
        [Key(3)]
        public int OverallProbability { get; set; }
        ///<sumary>
        ///物品池
        ///</sumary>
        [Key(4)]
        public int[] ItemId { get; set; }
    }
}
