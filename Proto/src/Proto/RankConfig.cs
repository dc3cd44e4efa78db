using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///排行奖励表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class RankConfig
    {
        ///<sumary>
        ///ID
        ///</sumary>
        [Key(0)]
        public int Id { get; set; }
        ///<sumary>
        ///是否已启用
        ///</sumary>
        [Key(1)]
        public int Enabled { get; set; }
        ///<sumary>
        ///周期
        ///</sumary>
        [Key(2)]
        public int Cycle { get; set; }
        ///<sumary>
        ///排名奖励
        ///</sumary>
        [Key(3)]
        public int[][] Awards { get; set; }
    }
}
