using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///宝箱基础表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class BoxConfig
    {
        ///<sumary>
        ///ID
        ///</sumary>
        [Key(0)]
        public int Id { get; set; }
        ///<sumary>
        ///宝箱图案
        ///</sumary>
        [Key(1)]
        public int PatternId { get; set; }
        ///<sumary>
        ///所属BOSSIDs
        ///</sumary>
        [Key(2)]
        public int BossId { get; set; }
        ///<sumary>
        ///难度
        ///</sumary>
        [Key(3)]
        public int Difficulty { get; set; }
        ///<sumary>
        ///条件池
        ///</sumary>
        [Key(4)]
        public int[] ConditionalPool { get; set; }
        ///<sumary>
        ///条件数量
        ///</sumary>
        [Key(5)]
        public int Condition { get; set; }
        ///<sumary>
        ///可开出物品预览
        ///</sumary>
        [Key(6)]
        public int[] ItemPreview { get; set; }
    }
}
