using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///精灵皮肤表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class HeroSkinConfig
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
        ///攻击形式(1近战，2远程)
        ///</sumary>
        [Key(4)]
        public int AttackPattern { get; set; }
        ///<sumary>
        ///攻击步长
        ///</sumary>
        [Key(5)]
        public int AttackStep { get; set; }
        ///<sumary>
        ///攻击音频-独立在技能表里面配置
        ///</sumary>
        [Key(6)]
        public string AttackAudio { get; set; }
        ///<sumary>
        ///挨打音频
        ///</sumary>
        [Key(7)]
        public string HitAudio { get; set; }
    }
}
