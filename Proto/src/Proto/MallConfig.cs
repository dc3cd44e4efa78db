using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///商店表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class MallConfig
    {
        ///<sumary>
        ///ID
        ///</sumary>
        [Key(0)]
        public int Id { get; set; }
        ///<sumary>
        ///产品页签
        ///</sumary>
        [Key(1)]
        public int ProductTab { get; set; }
        ///<sumary>
        ///排序
        ///</sumary>
        [Key(2)]
        public int Sort { get; set; }
        ///<sumary>
        ///是否隐藏
        ///</sumary>
        [Key(3)]
        public int Hide { get; set; }
        ///<sumary>
        ///商品名称
        ///</sumary>
        [Key(4)]
        public int ProductName { get; set; }
        ///<sumary>
        ///商品物品
        ///</sumary>
        [Key(5)]
        public int[][] ItemId { get; set; }
        ///<sumary>
        ///物品预览类型
        ///</sumary>
        [Key(6)]
        public int PreviewType { get; set; }
        ///<sumary>
        ///品质
        ///</sumary>
        [Key(7)]
        public int Quality { get; set; }
        ///<sumary>
        ///货币类型1金币2钻石
        ///</sumary>
        [Key(8)]
        public int CurrencyType { get; set; }
        ///<sumary>
        ///原始价格
        ///</sumary>
        [Key(9)]
        public int OriginalPrice { get; set; }
        ///<sumary>
        ///当前价格
        ///</sumary>
        [Key(10)]
        public int CurrentPrice { get; set; }
        ///<sumary>
        ///描述
        ///</sumary>
        [Key(11)]
        public int Description { get; set; }
        ///<sumary>
        ///购买类型
        ///</sumary>
        [Key(12)]
        public int PurchaseLimitType { get; set; }
        ///<sumary>
        ///购买次数-1无限次
        ///</sumary>
        [Key(13)]
        public int PurchaseLimitQuantity { get; set; }
        ///<sumary>
        ///时间类型
        ///</sumary>
        [Key(14)]
        public int TimeType { get; set; }
        ///<sumary>
        ///开始时间
        ///</sumary>
        [Key(15)]
        public string OpenTime { get; set; }
        ///<sumary>
        ///结束时间
        ///</sumary>
        [Key(16)]
        public string CloseTime { get; set; }
        ///<sumary>
        ///刷新类型
        ///</sumary>
        [Key(17)]
        public int FreshType { get; set; }
    }
}
