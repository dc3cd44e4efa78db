using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///精灵配置表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class HeroConfig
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
        ///<sumary>
        ///品质
        ///</sumary>
        [Key(3)]
        public int Quality { get; set; }
        ///<sumary>
        ///技能ID
        ///</sumary>
        [Key(4)]
        public int[] SkillId { get; set; }
        ///<sumary>
        ///皮肤列表
        ///</sumary>
        [Key(5)]
        public int[] Skin { get; set; }
    }
}
