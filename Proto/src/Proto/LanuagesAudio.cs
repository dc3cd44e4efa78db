using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///多语言音频
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class LanuagesAudio
    {
        ///<sumary>
        ///ID
        ///</sumary>
        [Key(0)]
        public int Id { get; set; }
        ///<sumary>
        ///中文
        ///</sumary>
        [Key(1)]
        public string CNAudio { get; set; }
        ///<sumary>
        ///英文
        ///</sumary>
        [Key(2)]
        public string ENAudio { get; set; }
    }
}
