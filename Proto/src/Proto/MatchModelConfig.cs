using MessagePack;
using Newtonsoft.Json;

namespace Proto
{
    ///<sumary>
    ///对战模式配置表
    ///</sumary>
    [MessagePackObject(keyAsPropertyName: false)]
    public class MatchModelConfig
    {
        ///<sumary>
        ///ID
        ///</sumary>
        [Key(0)]
        public int Id { get; set; }
        ///<sumary>
        ///玩法名称
        ///</sumary>
        [Key(1)]
        public int GameName { get; set; }
        ///<sumary>
        ///玩法模式
        ///</sumary>
        [Key(2)]
        public int PatternName { get; set; }
        ///<sumary>
        ///时间类型
        ///</sumary>
        [Key(3)]
        public int TimeType { get; set; }
        ///<sumary>
        ///开放时间
        ///</sumary>
        [Key(4)]
        public string OpenTime { get; set; }
        ///<sumary>
        ///关闭时间
        ///</sumary>
        [Key(5)]
        public string CloseTime { get; set; }
        ///<sumary>
        ///配置项
        ///</sumary>
        [Key(6)]
        public int[] ConfigurationItem { get; set; }
        ///<sumary>
        ///进入参数
        ///</sumary>
        [Key(7)]
        public int[][] EnterItem { get; set; }
        ///<sumary>
        ///进入战力限制
        ///</sumary>
        [Key(8)]
        public int EnterPower { get; set; }
        ///<sumary>
        ///每次对局抽卡次数
        ///</sumary>
        [Key(9)]
        public int MaxSelectHero { get; set; }
        ///<sumary>
        ///卡：默认抽卡类型
        ///</sumary>
        [Key(10)]
        public int DefaultCardType { get; set; }
        ///<sumary>
        ///卡：成员卡槽
        ///</sumary>
        [Key(11)]
        public int MaxMemberNum { get; set; }
        ///<sumary>
        ///卡：小队卡槽
        ///</sumary>
        [Key(12)]
        public int MaxTeamNum { get; set; }
        ///<sumary>
        ///卡：角色创建后出售时间
        ///</sumary>
        [Key(13)]
        public int ReleaseTime { get; set; }
        ///<sumary>
        ///出战战斗怪数量（小宠物）
        ///</sumary>
        [Key(14)]
        public int BattleMonsterCount { get; set; }
        ///<sumary>
        ///携带宠物卡数量
        ///</sumary>
        [Key(15)]
        public int CarryPetCount { get; set; }
        ///<sumary>
        ///骑手卡数量（坐骑）
        ///</sumary>
        [Key(16)]
        public int JockCardCount { get; set; }
        ///<sumary>
        ///初始化友方生命
        ///</sumary>
        [Key(17)]
        public int BasicHP { get; set; }
        ///<sumary>
        ///初始化金币数量
        ///</sumary>
        [Key(18)]
        public int BasicMoney { get; set; }
        ///<sumary>
        ///初始抽牌数量
        ///</sumary>
        [Key(19)]
        public int BasicHandCard { get; set; }
        ///<sumary>
        ///手牌上限
        ///</sumary>
        [Key(20)]
        public int HandCardMax { get; set; }
        ///<sumary>
        ///发牌牌堆上限最大值
        ///</sumary>
        [Key(21)]
        public int DeckCount { get; set; }
        ///<sumary>
        ///求助次数
        ///</sumary>
        [Key(22)]
        public int HelpCount { get; set; }
        ///<sumary>
        ///十位物品卡数量
        ///</sumary>
        [Key(23)]
        public int NumberCardPackages { get; set; }
        ///<sumary>
        ///每个卡包物品卡数量
        ///</sumary>
        [Key(24)]
        public int CardPackages { get; set; }
        ///<sumary>
        ///宝箱上限数量
        ///</sumary>
        [Key(25)]
        public int BoxRanking { get; set; }
    }
}
