using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///buff刷新配置
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class BuffRefreshConfig
    {
        ///<sumary>
        ///ID
        ///</sumary>
        [Key(0)]
        public int Id { get; set; }
        ///<sumary>
        ///能否重复出现
        ///</sumary>
        [Key(1)]
        public int Repeat { get; set; }
        ///<sumary>
        ///颜色概率权重
        ///</sumary>
        [Key(2)]
        public int[][] QualityProbability { get; set; }
        ///<sumary>
        ///刷新出的buff列表大小
        ///</sumary>
        [Key(3)]
        public int Count { get; set; }
        ///<sumary>
        ///buff池
        ///</sumary>
        [Key(4)]
        public int[] BuffPool { get; set; }
        ///<sumary>
        ///icon显示buff类型
        ///</sumary>
        [Key(5)]
        public int BuffPoolIcon { get; set; }
        ///<sumary>
        ///显示描述
        ///</sumary>
        [Key(6)]
        public int Desc { get; set; }
    }
}
