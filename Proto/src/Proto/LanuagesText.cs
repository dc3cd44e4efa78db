using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///多语言文本
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class LanuagesText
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
        public string CN { get; set; }
        ///<sumary>
        ///英文
        ///</sumary>
        [Key(2)]
        public string EN { get; set; }
    }
}
