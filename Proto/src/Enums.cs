// 客户端枚举。数值能从配置表/协议/存档推断的都写明；其余按首次使用顺序从0编号。

// 界面（顺序同 UIMgr.Awake 的注册顺序）
public enum EUI
{
    // 通用界面
    DownloadStable,
    /// <summary>
    /// Members take implicit values counting from DownloadStable as 0, so FeedbackPanel is 1;
    /// inserting or moving a member shifts every value after it.
    /// </summary>
    FeedbackPanel,
    NetWaitStable,
    SettingWindow,
    PopTips,
    SettingPanel,
    LoadStable,
    PopWindow,
    DropDetailWindow,
    ItemDetailWindow,
    SimpleDetailWindow,
    FastBuyWindow,
    ToppingMessage,
    FollowTips,
    CheatCardDetailWindow,
    // 登录界面
    CreateRolePanel,
    SetCountryPanel,
    LoginStable,
    LoginPanel,
    // 大厅界面
    HallStable,
    ModeSelectPanel,
    WarehousePanel,
    PropsPanel,
    CheatCardPanel,
    CheatCardBuildPanel,
    CheatCardSkinPanel,
    ShopPanel,
    ShopGoodsPanel,
    ShopCurioPanel,
    ShopLotteryResultPanel,
    TradePlacePanel,
    TradeBuyWindow,
    TradeSaleWindow,
    SafeBoxSelectWindow,
    BagSelectWindow,
    CatalogPanel,
    CatalogMSPanel,
    CatalogMFPanel,
    CatalogFZPanel,
    CatalogZQPanel,
    CatalogHeroPanel,
    CatalogKBPanel,
    CatalogCPPanel,
    // 游戏界面
    GameTowerNormalBackground,
    GameTowerBattleBackground,
    GameTreasureNormalBackground,
    GameTreasureBattleBackground,
    GameTowerControlStable,
    GameTreasureControlStable,
    GameTowerSelttlementPanel,
    GameTreasureSelttlementPanel,
    GameHelpPanel,
    GameMonsterWindow,
    GameStoreWindow,
    GameCardSelectWindow,
    GameCardLevelWindow,
    GameBoxWindow,
    GameCardPoolWindow,
    GameBuffSelectWindow,
    GameBuffDetailWindow,
    GameHeroWindow,
    GamePacketSelectWindow,
    GameBagWindow,
    GameLevelRouteWindow,
    GameLevelRouteBuffResultWindow,

    // 控制界面的别名（GameCardItem：GameModel/1000==1 为塔防单人，否则为夺宝多人）
    GameControlStable_SingleWindow = GameTowerControlStable,
    /// <summary>
    /// Each alias shares its target's value, so both names compare equal, and ToString of that
    /// value may return either name.
    /// </summary>
    GameControlStable_MultiWindow = GameTreasureControlStable,
}

// UI层级，名字即 CanvasRoot 下的子节点名
public enum EUILayer
{
    /// <summary>
    /// Background is 0 through Top at 5; Program.BuildLogin creates the CanvasRoot children with
    /// these same names in this order.
    /// </summary>
    Background,
    Stable,
    Dynamic,
    Popup,
    Tips,
    Top,
}

public enum EUIType
{
    Background,
    Stable,
    Panel,
    Window,
    Tips,
}

// 场景，名字即场景名
public enum EScene
{
    /// <summary>
    /// These names match the scenes Program.Main registers with SceneManager, and Logo is the one
    /// loaded first.
    /// </summary>
    Logo,
    Login,
    Hall,
    Game,
}

// 音频ID（AudioConfig.Id）。BGM_Login/BGM_Hall 直接用ID，其他BGM用 ID*1000+场景ID；
// 30000~39999 为怪物音效，路径由小写枚举名得出（Assets/Sound/Monster/<name>.mp3）
public enum ESound
{
    /// <summary>
    /// None is 0, the default of an unset ESound field.
    /// </summary>
    None = 0,

    BGM_Login = 1,
    BGM_Hall = 2,
    music_bgm_fight_daily = 3,
    music_bgm_fight_daily_battle = 4,
    music_bgm_fight_boss = 5,
    music_bgm_fight_boss_battle = 6,
    game_tower_normal_bth = 7,
    game_tower_normal_fight_end = 8,
    game_tower_boss_bth = 9,
    game_tower_boss_fight_end = 10,

    /// <summary>
    /// UI sounds start at 101, clear of the BGM ids 1 to 10.
    /// </summary>
    Btn_Click = 101,
    Btn_Cant_Click = 102,
    Tips_Open = 103,

    /// <summary>
    /// The members after this one count up by one with no gaps, so Mo_1201_Hit is 30022; Mo_401 has
    /// only a Hit, so adding an Attack there would renumber every later monster sound.
    /// </summary>
    Mo_101_Hit = 30001,
    Mo_201_Attack,
    Mo_201_Hit,
    Mo_301_Attack,
    Mo_301_Hit,
    Mo_401_Hit,
    Mo_501_Attack,
    Mo_501_Hit,
    Mo_601_Attack,
    Mo_601_Hit,
    Mo_701_Attack,
    Mo_701_Hit,
    Mo_801_Attack,
    Mo_801_Hit,
    Mo_901_Attack,
    Mo_901_Hit,
    Mo_1001_Attack,
    Mo_1001_Hit,
    Mo_1101_Attack,
    Mo_1101_Hit,
    Mo_1201_Attack,
    Mo_1201_Hit,
}

public enum ELanguage
{
    Chinese,
    English,
}

// 运行模式/平台/渠道：名字用于资源与OSS路径，数值用于 GetProgVer/GetResVer 查询参数
public enum ERunMode
{
    /// <summary>
    /// Debug is 0 and Release is 1; Release and PC are the folder names in the
    /// StreamingAssets/AssetBundles/PC/Release path that Program uses.
    /// </summary>
    Debug,
    Release,
}

public enum EPlatform
{
    PC,
    Android,
    IOS,
}

public enum EChannel
{
    Test,
    Origin,
    Local,
}

// 存档 SCREEN_FULL，与 SettingPanel 的下拉序号一致（0 全屏，1 无边框窗口，2 窗口）
public enum EScreenFull
{
    WindowMax = 0,
    FullScreenAll = 1,
    FullScreenWindow = 2,
}

public enum EFuncID
{
    Props,
    CheatCard,
    Setting,
    Contact,
    ShopCenter,
    TradePlace,
    FastBuy,
}

// 仓库存储类型（ContainerConfig.StorageType；扩容ID = 类型*1000+页数）
public enum EStorageType
{
    /// <summary>
    /// Worked example: the third page of Consumable storage has expansion id 2*1000+3 = 2003.
    /// </summary>
    Item = 1,
    Consumable = 2,
}

// 容器类型（ContainerConfig.Type）
public enum EContainerType
{
    Warehouse = 1,
    Safe = 2,
    Bag = 3,
    Temp = 4,
}

// 卡牌类型（PokerConfig.Type 1/4 为包牌，2 功能牌，3 等级牌）
public enum ECardType
{
    None = 0,
    /// <summary>
    /// PokerConfig type 4 has no member, so (ECardType)4 is a valid value without a name.
    /// </summary>
    PackCard = 1,
    FuncCard = 2,
    LevelCard = 3,
}

public enum ECardSortType
{
    Num,
    Sign,
}

// 牌型（PokerScoreConfig.Type，UnitConfig.Id = 牌型*100+等级），由弱到强
public enum ECardCalType
{
    None = 0,
    /// <summary>
    /// Numeric order is strength order, so hands compare with &lt;; e.g. FullHouse at level 2 gives
    /// UnitConfig.Id 7*100+2 = 702.
    /// </summary>
    HighCard = 1,
    OnePair = 2,
    TwoPair = 3,
    ThreeOfAKind = 4,
    Straight = 5,
    Flush = 6,
    FullHouse = 7,
    FourOfAKind = 8,
    StraightFlush = 9,
    FiveOfAKind = 10,
    FlushFullHouse = 11,
    FlushFive = 12,
}

public enum ECamType
{
    Main,
    Scene,
    UI,
}

public enum EColorQualityType
{
    ItemColor,
    TextColor,
    CheatColor,
}

public enum EItemIconClickType
{
    None,
    OnlyDetail,
    OnlyBuy,
    OnlySale,
    OnlyUse,
    Buy_Sale,
    All,
    Set_TradeHallPanel,
}

public enum EItemIconSelectType
{
    None,
}

public enum ECheatItemClickType
{
    None,
    OnlyShow,
    OnlyDetail,
    All,
}

public enum ECheatItemSelectType
{
    None,
}

// 货币类型（PlayerData.Cash 下标）
public enum ECashType
{
    Money = 0,
}

// F2C_RoomStatueSync.Action 的其余取值（Proto.System_Action_Type 为 3/7/9）
public enum ERoomAction
{
    /// <summary>
    /// The values 1 and 2 avoid the 3, 7 and 9 used by Proto.System_Action_Type, so both sets can
    /// be tested against the same Action field.
    /// </summary>
    Lobby = 1,
    Start = 2,
}

// 折线图类型，数值即 LineChartHelper.Init 的 padding
public enum EChartType
{
    /// <summary>
    /// Its value 0 is passed as the padding, so this chart gets no padding.
    /// </summary>
    TradeItemHistoryLine = 0,
}

// C2T_TradeGetItemDetail.Flag
public enum TradeGetItemDetailOption
{
    PricePage = 1,
}

// TradeOrderInfo.Flag
public enum TradeOrderFlag
{
    Completed = 1,
    InMarket = 2,
}

public enum ETimeUnit
{
    Second,
    Minute,
    Day,
    Full,
}

public enum FontName
{
    Text_Normal,
    Text_Bold,
    Hero_HP,
    Monster_HP,
}

public enum DropValidity
{
    Valid,
    Invalid,
    OutOfRange,
}

// 角色属性
public enum ERoleStringAttribute
{
    Channel,
    Platform,
    RoleName,
}

public enum ERoleLongAttribute
{
    AccountID,
    RoleID,
    Cash,
}

public enum ERoleIntAttribute
{
}

public enum ERoleByteAttribute
{
    State,
    Rating,
}

// 房间属性
public enum ERoomStringAttribute
{
}

public enum ERoomLongAttribute
{
    TeamID,
    LeaderID,
    MatchStartTime,
}

public enum ERoomIntAttribute
{
    MatchModel,
}

public enum ERoomByteAttribute
{
    State,
}

public enum EErrorCode
{
    /// <summary>
    /// Only success has a member; other codes remain plain integers.
    /// </summary>
    Success = 0,
}
