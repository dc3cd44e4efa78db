using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///商城抽奖表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class MallLotteryConfig
    {
        ///<sumary>
        ///ID
        ///</sumary>
        [Key(0)]
        public int Id { get; set; }
        ///<sumary>
        ///每日抽奖次数
        ///</sumary>
        [Key(1)]
        public int[] LotteryChances { get; set; }
        ///<sumary>
        ///货币类型
        ///</sumary>
        [Key(2)]
        public int CurrencyType { get; set; }
        ///<sumary>
        ///货币数量
        ///</sumary>
        [Key(3)]
        public int[] CurrencyNumber { get; set; }
        ///<sumary>
        ///随机池ID
        ///</sumary>
        [Key(4)]
        public int RandomPooling { get; set; }
    }
}
