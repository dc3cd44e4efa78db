using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///作弊器卡牌皮肤表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class CheatingCardSkinConfig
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
        ///赛季
        ///</sumary>
        [Key(3)]
        public int Season { get; set; }
        ///<sumary>
        ///外观类型
        ///</sumary>
        [Key(4)]
        public int AppearanceType { get; set; }
    }
}
