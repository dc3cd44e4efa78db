using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///多语言图片
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class LanuagesPicture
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
        public string CNPic { get; set; }
        ///<sumary>
        ///英文
        ///</sumary>
        [Key(2)]
        public string ENPic { get; set; }
    }
}
