using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///卡牌计分规则表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class PokerScoreConfig
    {
        ///<sumary>
        ///ID
        ///</sumary>
        [Key(0)]
        public int Id { get; set; }
        ///<sumary>
        ///规则名称
        ///</sumary>
        [Key(1)]
        public int Name { get; set; }
        ///<sumary>
        ///规则类型
        ///</sumary>
        [Key(2)]
        public int Type { get; set; }
        ///<sumary>
        ///规则等级（高的覆盖低级规则）
        ///</sumary>
        [Key(3)]
        public int Level { get; set; }
        ///<sumary>
        ///倍率
        ///</sumary>
        [Key(4)]
        public int Mulpty { get; set; }
        ///<sumary>
        ///筹码
        ///</sumary>
        [Key(5)]
        public int Chip { get; set; }
        ///<sumary>
        ///神将祈福使用次数
        ///</sumary>
        [Key(6)]
        public int SummonCount { get; set; }
    }
}
