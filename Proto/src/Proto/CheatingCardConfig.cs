using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///作弊器卡池表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class CheatingCardConfig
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
        ///<sumary>
        ///词条1出现概率权重
        ///</sumary>
        [Key(5)]
        public int AttributeProbability1 { get; set; }
        ///<sumary>
        ///词条2出现概率权重
        ///</sumary>
        [Key(6)]
        public int AttributeProbability2 { get; set; }
        ///<sumary>
        ///词条3出现概率权重
        ///</sumary>
        [Key(7)]
        public int AttributeProbability3 { get; set; }
        ///<sumary>
        ///词条池1
        ///</sumary>
        [Key(8)]
        public int[][] AttributePool1 { get; set; }
        ///<sumary>
        ///词条池2
        ///</sumary>
        [Key(9)]
        public int[][] AttributePool2 { get; set; }
        ///<sumary>
        ///词条池3
        ///</sumary>
        [Key(10)]
        public int[][] AttributePool3 { get; set; }
    }
}
