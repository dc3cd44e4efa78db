using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///音频配置
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class AudioConfig
    {
        ///<sumary>
        ///音频ID
        ///</sumary>
        [Key(0)]
        public int Id { get; set; }
        ///<sumary>
        ///音频路径
        ///</sumary>
        [Key(1)]
        public string AudioPath { get; set; }
    }
}
