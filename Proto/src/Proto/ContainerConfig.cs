using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///容器基础表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class ContainerConfig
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
        ///类型
        ///</sumary>
        [Key(3)]
        public int Type { get; set; }
        ///<sumary>
        ///储存类型
        ///</sumary>
        [Key(4)]
        public int StorageType { get; set; }
        ///<sumary>
        ///初始等级
        ///</sumary>
        [Key(5)]
        public int Level { get; set; }
        ///<sumary>
        ///初始宽
        ///</sumary>
        [Key(6)]
        public int Width { get; set; }
        ///<sumary>
        ///初始长
        ///</sumary>
        [Key(7)]
        public int Height { get; set; }
        ///<sumary>
        ///初始格子区域
        ///</sumary>
        [Key(8)]
        public int[][] GridArea { get; set; }
    }
}
