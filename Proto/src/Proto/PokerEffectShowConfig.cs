using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///卡牌效果展示表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class PokerEffectShowConfig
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
        public int Desc { get; set; }
    }
}
