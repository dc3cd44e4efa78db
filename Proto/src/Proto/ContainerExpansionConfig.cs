using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///容器扩容表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class ContainerExpansionConfig
    {
        ///<sumary>
        ///ID
        ///</sumary>
        [Key(0)]
        public int Id { get; set; }
        ///<sumary>
        ///ID
        ///</sumary>
        [Key(1)]
        public int ContainerId { get; set; }
        ///<sumary>
        ///扩容消耗
        ///</sumary>
        [Key(2)]
        public int[] Consume { get; set; }
    }
}
