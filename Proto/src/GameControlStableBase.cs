/*
 * Drives the in-match card game HUD: it caches the prefab's UI nodes in Awake, then keeps them in
 * step with server messages from NetMgr and change events from DataMgr, and turns button, drag and
 * click input into fight requests. Hand state lives in HandCardDic (cards by Guid) and
 * SelectedList (selected Guids, at most 5). Selection changes go through ShowSelectCardCalc, which
 * redraws the score preview and then CheckBtnState, which recomputes cost, remaining uses and
 * enabled state for the draw, play and discard buttons. Room-status messages switch between the
 * pick stage, which shows the stage panel and allows hand input, and the other stages, which hide
 * them. AddListener and ClearListener hold the same subscriptions and must be kept as matching
 * pairs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Proto;
using UnityEngine.EventSystems;
using System.Linq;
using System;

public class GameControlStableBase: BaseUI
{
    /// <summary>
    /// Shown only through its CanvasGroup alpha: ShowSelectCardCalc sets it to 1 when the selected
    /// cards form a recognised card type and to 0 otherwise.
    /// </summary>
    private Transform Preview; // 预览
    private TextMeshProUGUI PreviewName;
    private TextMeshProUGUI PreviewChip;
    private TextMeshProUGUI PreviewMulpty;

    private Transform HandCard; // 手牌
    private Transform HandCardContent;
    /// <summary>
    /// Fixed pool of card slots, taken from Content's children in Awake and never grown;
    /// SetHandCard fills the first N slots and hides the rest.
    /// </summary>
    private List<GameCardItem> HandCardItemList;
    /// <summary>
    /// Transparent input layer over the hand that receives the drag and pointer-down events; it is
    /// switched off while ChangeCardRun animates and outside the pick stage.
    /// </summary>
    private GameObject HandCardPad;
    private TextMeshProUGUI HandCardCount;
    /// <summary>
    /// Client copy of the hand keyed by card Guid: OnCardChangeCallback rebuilds it,
    /// OnSelfInfoCallback only adds missing Guids, and SetHandCard, ShowSelectCardCalc and
    /// CheckDrawCard read it.
    /// </summary>
    private Dictionary<long, CardInfo> HandCardDic = new Dictionary<long, CardInfo>();
    private Button HandCardSortBtn;

    private Transform Round; // 回合
    private TextMeshProUGUI RoundStage;

    private Button CardPoolBtn; // 牌池
    private TextMeshProUGUI CardPoolCount;

    private Button CardLevelBtn; // 牌型
    private Button BagBtn; // 背包
    private Button HelpBtn; // 帮助

    private Transform Control; // 操作
    private Button UseCardBtn;
    private Button GetCardBtn;
    private Button DestroyCardBtn;
    private Button StoreBtn;
    private Button ReadyBtn;

    private Transform StageInfo; // 关卡信息
    private Transform StagePreview; // 关卡预览
    private TextMeshProUGUI BossStage;
    /// <summary>
    /// The stage and boss slot lists are fixed pools built from existing children in Awake; entries
    /// past a list's Count cannot be shown.
    /// </summary>
    private List<GameObject> BossBuffList;
    private GameObject BossActive;
    private GameObject BossUnActive;

    private Transform StageCurrent; // 当前关卡
    private Image BossImg;
    private TextMeshProUGUI BossName;
    private TextMeshProUGUI StageWinAward;
    private List<GameObject> StagePunishList;
    private List<GameObject> StageMonsterList;
    private List<GameObject> StageBuffList;

    private Transform PlayerInfo; // 玩家信息
    private Image PlayerHeadIcon;
    private Image PlayerHeadFrame;
    /// <summary>
    /// One object per health point; SetPlayerHealth turns on the first currentHP of them.
    /// </summary>
    private List<GameObject> PlayerHPList;
    private ECardSortType CardSortType; // 排序方式

    private Transform GameMoney; // 金币
    private Transform BuffContent; // 增益
    /// <summary>
    /// Element 0 is the template that extra slots are cloned from; the lists grow when more buffs
    /// arrive and never shrink, and unused slots are only deactivated.
    /// </summary>
    private List<GameObject> BuffItemList;
    private Transform DebuffContent; // 减益
    private List<GameObject> DebuffItemList;

    private GameObject MaskPad;

    /// <summary>
    /// Handle of the running ChangeCardRun, kept so a new card change can stop the previous
    /// animation before it starts its own.
    /// </summary>
    private Coroutine ChangeCardLive;
    /// <summary>
    /// Guids of selected hand cards; AddSelectCard caps it at 5, SetHandCard and the non-pick stage
    /// clear it, and play and discard requests send it as CardGuids.
    /// </summary>
    private List<long> SelectedList = new List<long>();
    /// <summary>
    /// True only while the room's current action is Battleing; every button handler and pad handler
    /// except drag end returns early while it is set.
    /// </summary>
    private bool IsBattleing = false;
    private bool IsCanSurrender = false;
    /// <summary>
    /// Drag-selection state: IsSelecting is set on drag start, and IsSelectUp records whether the
    /// drag selects (true) or deselects (false) the cards it passes over.
    /// </summary>
    private bool IsSelecting = false;
    private bool IsSelectUp = true;
    private Camera UICam;
    /// <summary>
    /// Action value from the latest room sync; it decides IsBattleing, the mask and the pick-stage
    /// branch.
    /// </summary>
    private byte CurrentAction;
    private bool IsSimple = false;

    /// <summary>
    /// Set at the end of Awake; Start waits on it before doing anything else.
    /// </summary>
    private bool AwakeFinish = false;

    /// <summary>
    /// Written by OnCardPoolChangeCallback and drawn as "current/total" by Update each frame.
    /// </summary>
    private int CardPoolCurrent; // 当前牌池数量
    private int CardPoolTotal; // 牌池总数
    /// <summary>
    /// Updated by SelfInfo and MaxHandCardChange messages; until one arrives it is 0, so
    /// CheckDrawCard reports HandFull even for an empty hand.
    /// </summary>
    private int HandCardMax; // 最大手牌数
    /// <summary>
    /// Each buff id below is used both to ask DataMgr whether the player holds that buff and to
    /// read its config; the config's first effect parameter gives the amount.
    /// </summary>
    private const int BuffIdConsumeOffset = 20050; // 牌型折扣id
    private const int BuffIdPutCardExtra = 20016; // 出牌提供多少话费

    /// <summary>
    /// Result of the client-side check run before each action request; anything other than OK
    /// cancels the request and PopActionCheckResult shows one line for it, while OK shows nothing.
    /// </summary>
    enum EActionCheckResult
    {
        OK,
        NoSelection,
        NotEnoughMoney,
        NoFrequency,
        HandFull,
    }

    #region Function

    /// <summary>
    /// Caches every UI reference by hierarchy path, so a renamed or moved child in the prefab shows
    /// up here as a null reference; listeners are attached only after all lookups have run.
    /// </summary>
    private void Awake()
    {
        Log.Info("GameControlStableBase Awake Start");
        // 遮罩
        MaskPad = this.transform.Find("Mask").gameObject;

        // 手牌
        HandCard = this.transform.Find("HandCard");
        HandCardContent = HandCard.Find("Content");
        HandCardItemList = new List<GameCardItem>();
        // The hand slots are exactly the prefab's existing Content children, in sibling order,
        // which is also the display order SetHandCard fills.
        for (int i = 0; i < HandCardContent.childCount; i++)
        {
            HandCardItemList.Add(HandCardContent.GetChild(i).gameObject.GetComponent<GameCardItem>());
        }
        HandCardPad = HandCard.Find("Pad").gameObject;
        // All four entries go on the pad's single EventTrigger, so pointer-down (click) and the
        // three drag phases share one hit area and one GetRaycastCard lookup.
        AddEventTrigger(HandCardPad.GetComponent<EventTrigger>(), EventTriggerType.BeginDrag, OnCardPadDragStart);
        AddEventTrigger(HandCardPad.GetComponent<EventTrigger>(), EventTriggerType.Drag, OnCardPadDrag);
        AddEventTrigger(HandCardPad.GetComponent<EventTrigger>(), EventTriggerType.EndDrag, OnCardPadDragEnd);
        AddEventTrigger(HandCardPad.GetComponent<EventTrigger>(), EventTriggerType.PointerDown, OnCardPadClick);
        HandCardCount = HandCard.Find("Count/Text").GetComponent<TextMeshProUGUI>();
        HandCardSortBtn = HandCard.Find("SortBtn").GetComponent<Button>();

        // 回合
        Round = this.transform.Find("Round");
        RoundStage = Round.Find("Stage").GetComponent<TextMeshProUGUI>();

        // 玩家信息
        PlayerInfo = this.transform.Find("PlayerInfo");
        PlayerHeadIcon = PlayerInfo.Find("Head/Icon").GetComponent<Image>();
        PlayerHeadFrame = PlayerInfo.Find("Head/Frame").GetComponent<Image>();
        PlayerHPList = new List<GameObject>();
        for (int i = 0; i < PlayerInfo.Find("HP").childCount; i++)
        {
            PlayerHPList.Add(PlayerInfo.Find("HP").GetChild(i).gameObject);
        }

        // 金币
        GameMoney = this.transform.Find("GameMoneyPart");

        // 操作
        Control = this.transform.Find("Control");
        // 预览
        Preview = Control.Find("Preview");
        PreviewName = Preview.Find("Name").GetComponent<TextMeshProUGUI>();
        PreviewChip = Preview.Find("Chip/Value").GetComponent<TextMeshProUGUI>();
        PreviewMulpty = Preview.Find("Mulpty/Value").GetComponent<TextMeshProUGUI>();
        // The preview starts invisible and appears only once a valid selection is computed.
        Preview.gameObject.GetComponent<CanvasGroup>().alpha = 0;
        // 牌池
        CardPoolBtn = Control.Find("CardPoolBtn").GetComponent<Button>();
        CardPoolCount = CardPoolBtn.transform.Find("Count/Text").GetComponent<TextMeshProUGUI>();

        // 牌型
        CardLevelBtn = Control.Find("CardLevelBtn").GetComponent<Button>();
        BagBtn = Control.Find("BagBtn").GetComponent<Button>();
        HelpBtn = Control.Find("HelpBtn").GetComponent<Button>();
        UseCardBtn = Control.Find("UseCardBtn").GetComponent<Button>();
        GetCardBtn = Control.Find("GetCardBtn").GetComponent<Button>();
        DestroyCardBtn = Control.Find("DestroyCardBtn").GetComponent<Button>();
        ReadyBtn = Control.Find("ReadyBtn").GetComponent<Button>();
        StoreBtn = Control.Find("StoreBtn").GetComponent<Button>();
        // The store button stays hidden until a room-status or operate-count message sets
        // StoreButton to 0.
        StoreBtn.gameObject.SetActive(false);

        // 关卡信息
        StageInfo = Control.Find("StageInfo");
        StagePreview = StageInfo.Find("Preview");
        BossStage = StagePreview.Find("Stage").GetComponent<TextMeshProUGUI>();
        BossBuffList = new List<GameObject>();
        for (int i = 0; i < StagePreview.Find("BuffContent").childCount; i++)
        {
            BossBuffList.Add(StagePreview.Find("BuffContent").GetChild(i).gameObject);
        }
        BossActive = StagePreview.Find("Active").gameObject;
        BossUnActive = StagePreview.Find("UnActive").gameObject;

        // 当前关卡
        StageCurrent = StageInfo.Find("Current");
        BossImg = StageCurrent.Find("BossInfo/BossImg").GetComponent<Image>();
        BossName = StageCurrent.Find("BossInfo/BossName").GetComponent<TextMeshProUGUI>();
        StageWinAward = StageCurrent.Find("BossInfo/Frame/WinAward/Value").GetComponent<TextMeshProUGUI>();
        StagePunishList = new List<GameObject>();
        for (int i = 0; i < StageCurrent.Find("BossInfo/Frame/LosePunish/HP").childCount; i++)
        {
            StagePunishList.Add(StageCurrent.Find("BossInfo/Frame/LosePunish/HP").GetChild(i).gameObject);
        }        
        StageMonsterList = new List<GameObject>();
        for (int i = 0; i < StageCurrent.Find("Monsters").childCount; i++)
        {
            StageMonsterList.Add(StageCurrent.Find("Monsters").GetChild(i).gameObject);
        }
        StageBuffList = new List<GameObject>();
        for (int i = 0; i < StageCurrent.Find("Buffs/BuffContent").childCount; i++)
        {
            StageBuffList.Add(StageCurrent.Find("Buffs/BuffContent").GetChild(i).gameObject);
        }

        // 增益减益
        BuffContent = Control.Find("BuffControl/BuffContent");
        BuffItemList = new List<GameObject>();
        // The first child becomes the template that later buff slots are cloned from, so it is
        // hidden but kept.
        BuffItemList.Add(BuffContent.GetChild(0).gameObject);
        BuffItemList[0].gameObject.SetActive(false);
        BuffContent.gameObject.SetActive(false);
        DebuffContent = Control.Find("BuffControl/DebuffContent");
        DebuffItemList = new List<GameObject>();
        DebuffItemList.Add(DebuffContent.GetChild(0).gameObject);
        DebuffItemList[0].gameObject.SetActive(false);
        DebuffContent.gameObject.SetActive(false);

        // The UI camera is needed to project card positions to screen space in GetRaycastCard.
        UICam = MgrSingleton<CameraMgr>.Instance.GetCamera(ECamType.UI);

        // 初始化牌的排序方式
        CardSortType = (ECardSortType)LocalSetting.GetUserInt("CARD_SORT_TYPE", (int)ECardSortType.Num);
        HandCardSortBtn.GetComponent<ButtonHelper>().SetDesc(CardSortType == ECardSortType.Num ? MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(2000092) : MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(2000093));

        // Subscriptions come last because the handlers use the references cached above.
        AddListener();

        AwakeFinish = true;
        Log.Info("GameControlStableBase Awake End");
    }

    /// <summary>
    /// Coroutine that finishes setup once outside data is ready: it waits for Awake and for
    /// DataMgr.GameTeamData to exist, pauses 0.1 s and one frame, calls GetAllGamePlayerInfo, hides
    /// the preview again, pauses another 0.1 s, and then tells GameScene that loading is done.
    /// </summary>
    IEnumerator Start()
    {
        Log.Info("GameControlStableBase Start Start");
        var waitForFixedUpdate = new WaitForFixedUpdate();
        yield return new WaitUntil(()=> AwakeFinish);
        yield return new WaitUntil(() => MgrSingleton<DataMgr>.Instance.GameTeamData != null);
        yield return new WaitForSeconds(0.1f);

        yield return null;

        bool isLoaded = false;
        var waitForLoadFinish = new WaitUntil(() => isLoaded);

        MgrSingleton<DataMgr>.Instance.GetAllGamePlayerInfo();

        Preview.gameObject.GetComponent<CanvasGroup>().alpha = 0;

        yield return new WaitForSeconds(0.1f);

        // 通知场景
        MgrSingleton<SceneMgr>.Instance.GetSceneScript<GameScene>().GameControlStableLoadFinish();
        // 将Control放到最后
        this.transform.SetAsLastSibling();
        Log.Info("GameControlStableBase Start Finish");
    }    

    private void Update()
    {
        // Refreshed every frame from the two pool fields rather than inside the message handler.
        CardPoolCount.text = CardPoolCurrent.ToString()+"/"+ CardPoolTotal.ToString();
    }

    private void OnDestroy()
    {
        // Removes every subscription, because NetMgr, DataMgr and HotKeyMgr are singletons that
        // would otherwise keep calling handlers on a destroyed object.
        ClearListener();
    }

    /// <summary>
    /// Each subscription here has a matching removal in ClearListener; adding one without the other
    /// leaves a handler attached after destruction.
    /// </summary>
    private void AddListener()
    {
        // 监听网络消息
        MgrSingleton<NetMgr>.Instance.F2C_RoomStatueSync_Callback += OnRoomStatueSyncCallback;
        MgrSingleton<NetMgr>.Instance.F2C_GameFinish_Callback += OnGameFinishCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleStart_Callback += OnBattleStartCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleRound_Callback += OnBattleRoundCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleFinish_Callback += OnBattleFinishCallback;

        MgrSingleton<NetMgr>.Instance.F2C_SelfInfo_Callback += OnSelfInfoCallback;
        MgrSingleton<NetMgr>.Instance.F2C_MaxHandCardChange_Callback += OnMaxHandCardChange;
        
        MgrSingleton<NetMgr>.Instance.F2C_CardChange_Callback += OnCardChangeCallback;
        MgrSingleton<NetMgr>.Instance.F2C_CardModelInfo_Callback += OnCardModelCallback;
        MgrSingleton<NetMgr>.Instance.F2C_CardSelect_Callback += OnCardSelectCallback;
        MgrSingleton<NetMgr>.Instance.F2C_EffectTargetCardSelect_Callback += OnEffectTargetCardSelectCallback;
        MgrSingleton<NetMgr>.Instance.F2C_CardPoolChange_Callback += OnCardPoolChangeCallback;
        MgrSingleton<NetMgr>.Instance.F2C_CardPoolInfo_Callback += OnCardPoolInfoCallback;

        MgrSingleton<NetMgr>.Instance.F2C_BuffInfo_Callback += OnBuffInfoCallback;
        MgrSingleton<NetMgr>.Instance.F2C_NotifyBuffList_Callback += OnNotifyBuffListCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BuffEffected_Callback += OnBuffEffectedCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BuffRemoved_Callback += OnBuffRemovedCallback;

        MgrSingleton<NetMgr>.Instance.F2C_LevelRouteInfo_Callback += OnLevelRouteInfoCallback;
        MgrSingleton<NetMgr>.Instance.F2C_LevelRouteSelect_Callback += OnLevelRouteSelectCallback;

        // 数据改变
        MgrSingleton<DataMgr>.Instance.AddGameMoneyAction(OnGameMoneyModify);
        MgrSingleton<DataMgr>.Instance.AddGameHealthDataAction(OnHealthModify);
        MgrSingleton<DataMgr>.Instance.AddGameConsumeAction(OnGameConsumeModify);
        MgrSingleton<DataMgr>.Instance.AddGameOperateCountAction(OnGameOperateCountModify);
        MgrSingleton<DataMgr>.Instance.AddGameCardLevelAction(OnGameCardLevelModify);
        MgrSingleton<DataMgr>.Instance.AddGameRankAction(OnGameRankModify);

        // 监听按钮
        HandCardSortBtn.onClick.AddListener(OnSortBtnClick);
        CardPoolBtn.onClick.AddListener(OnCardPoolBtnClick);
        CardLevelBtn.onClick.AddListener(OnCardLevelBtnClick);
        HelpBtn.onClick.AddListener(OnHelpBtnClick);
        UseCardBtn.onClick.AddListener(OnUseCardBtnClick);
        GetCardBtn.onClick.AddListener(OnGetCardBtnClick);
        DestroyCardBtn.onClick.AddListener(OnDestroyCardBtnClick);
        ReadyBtn.onClick.AddListener(OnReadyBtnClick);
        StoreBtn.onClick.AddListener(OnStoreBtnClick);

        // 监听快捷键
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Tab, OnTabKeyClick);
    }

    /// <summary>
    /// Must mirror AddListener entry for entry.
    /// </summary>
    private void ClearListener()
    {
        // 监听网络消息
        MgrSingleton<NetMgr>.Instance.F2C_RoomStatueSync_Callback -= OnRoomStatueSyncCallback;
        MgrSingleton<NetMgr>.Instance.F2C_GameFinish_Callback -= OnGameFinishCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleStart_Callback -= OnBattleStartCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleRound_Callback -= OnBattleRoundCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleFinish_Callback -= OnBattleFinishCallback;

        MgrSingleton<NetMgr>.Instance.F2C_SelfInfo_Callback -= OnSelfInfoCallback;
        MgrSingleton<NetMgr>.Instance.F2C_MaxHandCardChange_Callback -= OnMaxHandCardChange;
        
        MgrSingleton<NetMgr>.Instance.F2C_CardChange_Callback -= OnCardChangeCallback;
        MgrSingleton<NetMgr>.Instance.F2C_CardModelInfo_Callback -= OnCardModelCallback;
        MgrSingleton<NetMgr>.Instance.F2C_CardSelect_Callback -= OnCardSelectCallback;
        MgrSingleton<NetMgr>.Instance.F2C_EffectTargetCardSelect_Callback -= OnEffectTargetCardSelectCallback;
        MgrSingleton<NetMgr>.Instance.F2C_CardPoolChange_Callback -= OnCardPoolChangeCallback;
        MgrSingleton<NetMgr>.Instance.F2C_CardPoolInfo_Callback -= OnCardPoolInfoCallback;

        MgrSingleton<NetMgr>.Instance.F2C_BuffInfo_Callback -= OnBuffInfoCallback;
        MgrSingleton<NetMgr>.Instance.F2C_NotifyBuffList_Callback -= OnNotifyBuffListCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BuffEffected_Callback -= OnBuffEffectedCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BuffRemoved_Callback -= OnBuffRemovedCallback;

        MgrSingleton<NetMgr>.Instance.F2C_LevelRouteInfo_Callback -= OnLevelRouteInfoCallback;
        MgrSingleton<NetMgr>.Instance.F2C_LevelRouteSelect_Callback -= OnLevelRouteSelectCallback;

        // 数据改变
        MgrSingleton<DataMgr>.Instance.RemoveGameMoneyAction(OnGameMoneyModify);
        MgrSingleton<DataMgr>.Instance.RemoveGameHealthDataAction(OnHealthModify);
        MgrSingleton<DataMgr>.Instance.RemoveGameConsumeAction(OnGameConsumeModify);
        MgrSingleton<DataMgr>.Instance.RemoveGameOperateCountAction(OnGameOperateCountModify);
        MgrSingleton<DataMgr>.Instance.RemoveGameCardLevelAction(OnGameCardLevelModify);
        MgrSingleton<DataMgr>.Instance.RemoveGameRankAction(OnGameRankModify);

        // 监听按钮
        HandCardSortBtn.onClick.RemoveListener(OnSortBtnClick);
        CardPoolBtn.onClick.RemoveListener(OnCardPoolBtnClick);
        CardLevelBtn.onClick.RemoveListener(OnCardLevelBtnClick);
        HelpBtn.onClick.RemoveListener(OnHelpBtnClick);
        UseCardBtn.onClick.RemoveListener(OnUseCardBtnClick);
        GetCardBtn.onClick.RemoveListener(OnGetCardBtnClick);
        DestroyCardBtn.onClick.RemoveListener(OnDestroyCardBtnClick);
        ReadyBtn.onClick.RemoveListener(OnReadyBtnClick);
        StoreBtn.onClick.RemoveListener(OnStoreBtnClick);

        // 监听快捷键
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Tab, OnTabKeyClick);
    }

    #endregion

    #region Callback

    // 房间状态同步
    private void OnRoomStatueSyncCallback(F2C_RoomStatueSync data)
    {
        // On a first game at level 1 the help panel opens once, and the first-game state is set to
        // 0 so it does not open again.
        if(MgrSingleton<DataMgr>.Instance.IsFirstGame && data.CurrentLevel == 1)
        {
            MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameHelpPanel, null);
            MgrSingleton<DataMgr>.Instance.SetFirstGameState(0);
        }

        // Any popup left over from the previous round is closed before the new state is drawn.
        CloseOnRoundChange();

        RoundStage.text = "关卡-" + data.CurrentLevel.ToString();

        if(data.IsBoss == 0)
        {
            // The background track depends on whether the stage has a boss and on whether Action
            // equals 7.
            MgrSingleton<SoundMgr>.Instance.PlayBGM(data.Action == 7 ? ESound.music_bgm_fight_daily_battle : ESound.music_bgm_fight_daily);
        }
        else
        {
            MgrSingleton<SoundMgr>.Instance.PlayBGM(data.Action == 7 ? ESound.music_bgm_fight_boss_battle : ESound.music_bgm_fight_boss);
        }

        // 更新状态     
        CurrentAction = data.Action;
        // IsBattleing is recomputed on every sync, so leaving the Battleing action unlocks input
        // again.
        if(CurrentAction == (int)Proto.System_Action_Type.Battleing)
        {
            IsBattleing = true;
        }
        else
        {
            IsBattleing = false;
        }

        // The full-screen mask blocks the HUD only in the End action.
        if(CurrentAction == (byte)Proto.System_Action_Type.End)
        {
            MaskPad.SetActive(true);
        }
        else
        {
            MaskPad.SetActive(false);
        }
        // A flag value of 0 means the button is shown; OnGameOperateCountModify applies the same
        // mapping.
        UseCardBtn.gameObject.SetActive(data.PutButton == 0);
        GetCardBtn.gameObject.SetActive(data.DrawButton == 0);
        DestroyCardBtn.gameObject.SetActive(data.DiscardButton == 0);
        StoreBtn.gameObject.SetActive(data.StoreButton == 0);
        IsCanSurrender = data.SurrenderButton == 0?true: false;

        // Pick stage: redraw the boss and stage panels and enable hand input; any other action
        // clears the selection and blurs the scene.
        if (CurrentAction == (int)Proto.System_Action_Type.Pick)
        {
            // 选牌阶段


            BossActive.SetActive(data.CurrentLevel == data.BossLevel);
            BossUnActive.SetActive(data.CurrentLevel != data.BossLevel);

            // This runs after the flag-driven SetActive calls above, and SetSceneGlassBlur(false)
            // activates every action button it lists, so in the pick stage those buttons end up
            // active whatever the flags said.
            SetSceneGlassBlur(false);
            HandCardPad.SetActive(true);

            // Boss
            BossStage.text = "关卡-" + data.BossLevel.ToString();
            // Every boss buff slot is reset (listeners removed, icon cleared, hidden) first, so
            // slots from the previous stage do not keep old icons or click handlers.
            for (int i = 0; i < BossBuffList.Count; i++)
            {
                BossBuffList[i].GetComponent<Button>().onClick.RemoveAllListeners();
                BossBuffList[i].transform.Find("Icon").GetComponent<Image>().color = Color.clear;
                BossBuffList[i].SetActive(false);
            }
            for (int i = 0; i < data.BossBuffs.Count; i++)
            {
                // A copy of the loop counter is needed because the lambdas run later, and a
                // captured for-loop variable would by then hold its final value.
                var index = i;
                var conf = MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(data.BossBuffs[index].BuffId);
                if (conf == null)
                {
                    Log.Error("BuffID:{0}  配置获取不到", data.BossBuffs[index].BuffId);
                    continue;
                }
                // The icon loads asynchronously, so a slot becomes visible only inside the
                // callback, and slots can appear in any order.
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Icon/Buff/buff_icon_{0}.png", conf.Id), (Sprite sp) =>
                {
                    // In this loop a failed load is logged and the slot stays hidden, but the
                    // layout is still rebuilt below.
                    if(sp == null)
                    {
                        Log.Error("BuffID:{0}  图片 buff_icon_{1}.png 加载失败", data.BossBuffs[index].BuffId, conf.Id);
                    }
                    else
                    {
                        BossBuffList[index].SetActive(true);
                        BossBuffList[index].transform.Find("Icon").GetComponent<Image>().color = Color.white;
                        BossBuffList[index].transform.Find("Icon").GetComponent<Image>().sprite = sp;
                        BossBuffList[index].GetComponent<Button>().onClick.AddListener(() =>
                        {
                            MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameBuffDetailWindow, (GameObject o) =>
                            {
                                o.GetComponent<GameBuffDetailWindow>().SetInfo(data.BossBuffs[index]);
                            });
                        });
                    }
                    // Forces the layout to re-measure at once, since slots are activated one by
                    // one from async callbacks.
                    LayoutRebuilder.ForceRebuildLayoutImmediate(StageInfo.Find("Current").GetComponent<RectTransform>());
                });
            }
            // The boss name is set together with the image, so if the sprite fails to load the
            // name keeps its previous text.
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Game/fight_pic_boss_{0}.png", data.BossId), (Sprite sp) =>
            {
                if (sp == null)
                {
                    Log.Error("fight_pic_boss_{0}.png 加载失败", data.BossId);
                    return;
                }
                BossImg.color = Color.white;
                BossImg.sprite = sp;
                BossName.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetHeroSkinConfig((int)data.BossId).Name);
            });
            // The "<sprite=9>" prefix is a TextMeshPro inline-sprite tag drawn in front of the
            // award number.
            StageWinAward.text = "<sprite=9> " + data.BossAward.ToString();
            for (int i = 0; i < StagePunishList.Count; i++)
            {
                StagePunishList[i].SetActive(false);
            }
            // Shows the first BossDropHP punish markers; for example a drop of 2 turns on slots 0
            // and 1.
            for (int i=0;i< data.BossDropHP;i++)
            {
                StagePunishList[i].SetActive(true);
            }

            // 小怪
            for (int i = 0; i < StageMonsterList.Count; i++)
            {
                StageMonsterList[i].SetActive(false);
            }
            // Each monster in the message fills the slot with the same index and shows its Score
            // string.
            for (int i = 0; i < data.Monsters.Count; i++)
            {
                StageMonsterList[i].transform.Find("Score").GetComponent<TextMeshProUGUI>().text = data.Monsters[i].Score;
                StageMonsterList[i].SetActive(true);
            }
            for (int i = 0; i < StageBuffList.Count; i++)
            {
                StageBuffList[i].GetComponent<Button>().onClick.RemoveAllListeners();
                StageBuffList[i].transform.Find("Icon").GetComponent<Image>().color = Color.clear;
                StageBuffList[i].SetActive(false);
            }
            for (int i = 0; i < data.MonsterBuffs.Count; i++)
            {
                var index = i;
                var conf = MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(data.MonsterBuffs[index].BuffId);
                if (conf == null)
                {
                    Log.Error("BuffID:{0}  配置获取不到", data.MonsterBuffs[index].BuffId);
                    continue; 
                }
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Icon/Buff/buff_icon_{0}.png", conf.Id), (Sprite sp) =>
                {
                    if (sp == null)
                    {
                        Log.Error("BuffID:{0}  图片 buff_icon_{1}.png 加载失败", data.MonsterBuffs[index].BuffId, conf.Id);
                        return;
                    }

                    StageBuffList[index].SetActive(true);
                    StageBuffList[index].transform.Find("Icon").GetComponent<Image>().color = Color.white;
                    StageBuffList[index].transform.Find("Icon").GetComponent<Image>().sprite = sp;
                    StageBuffList[index].GetComponent<Button>().onClick.AddListener(() =>
                    {
                        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameBuffDetailWindow, (GameObject o) =>
                        {
                            o.GetComponent<GameBuffDetailWindow>().SetInfo(data.MonsterBuffs[index]);
                        });
                    });
                    LayoutRebuilder.ForceRebuildLayoutImmediate(StageInfo.Find("Current").GetComponent<RectTransform>());
                });
            }
        }
        else
        {
            // Outside the pick stage any drag in progress is cancelled, visible cards are
            // deselected and SelectedList is emptied, so no selection carries into the next pick
            // stage.
            if (IsSelecting)
            {
                IsSelecting = false;
                IsSelectUp = true;
            }
            HandCardPad.SetActive(false);
            foreach (var playCard in HandCardItemList)
            {
                if(playCard.gameObject.activeInHierarchy)
                {
                    playCard.SetSelectState(false);
                }
            }
            SelectedList.Clear();
            SetSceneGlassBlur(true);
        }
    }

    // 游戏结束
    private void OnGameFinishCallback(F2C_GameFinish data)
    {
        // Leftover windows are closed the same way as on a room status change.
        CloseOnRoundChange();        
    }

    // 战斗阶段开始
    private void OnBattleStartCallback(F2C_BattleStart data)
    {
        // Leftover windows are closed when the battle begins.
        CloseOnRoundChange();
    }

    // 战斗阶段
    private void OnBattleRoundCallback(F2C_BattleRound data)
    {
    }

    // 战斗阶段结束
    private void OnBattleFinishCallback(F2C_BattleFinish data)
    {
    }

    // 玩家信息
    private void OnSelfInfoCallback(F2C_SelfInfo data)
    {
        // Only Guids not already in HandCardDic are added, so existing entries keep their old
        // CardInfo and cards absent from this message are not removed.
        HandCardMax = data.MaxHandCardCount;
        foreach (var card in data.Cards)
        {
            if(!HandCardDic.ContainsKey(card.Guid))
            {
                HandCardDic.Add(card.Guid, card);
            }
        }
        // Rebuilding the hand from the dictionary also sorts it and clears the selection.
        SetHandCard(HandCardDic.Values.ToList());
        SetPlayerHealth(data.Health, data.MaxHealth);
    }

    // 更改最大手牌数量
    private void OnMaxHandCardChange(F2C_MaxHandCardChange data)
    {
        HandCardMax = data.MaxHandCardCount;
    }

    // 牌库变化
    private void OnCardChangeCallback(F2C_CardChange data)
    {
        // Writes "left/stack" into the first TextMeshPro under the pool button.
        CardPoolBtn.GetComponentInChildren<TextMeshProUGUI>().text = string.Format("{0}/{1}", data.CardLeft, data.StackCount);

        // Unlike OnSelfInfoCallback, the hand is replaced entirely by the message's card list; a
        // duplicated Guid keeps the last CardInfo.
        HandCardDic.Clear();
        foreach(var card in data.Cards)
        {
            if (HandCardDic.ContainsKey(card.Guid))
            {
                HandCardDic[card.Guid] = card;
            }
            else
            {
                HandCardDic.Add(card.Guid, card);
            }
        }

        // A change that arrives during an earlier animation stops that coroutine, and the new run
        // starts by disabling the pad again.
        if (ChangeCardLive != null)
        {
            StopCoroutine(ChangeCardLive);
            ChangeCardLive = null;
        }
        // A copy of the current selection is passed so the coroutine can tell played cards from
        // discarded ones after SelectedList has been cleared.
        ChangeCardLive = StartCoroutine(ChangeCardRun(data.OutCards, data.AddCards, new List<long>(SelectedList)));

        // Buttons are re-evaluated at once with the new hand size, before the animation has
        // redrawn the slots.
        CheckBtnState();
    }

    // 牌型
    private void OnCardModelCallback(F2C_CardModelInfo data)
    {        
        // The server's card-type info triggers a fresh preview from the current selection; the
        // message content is not read.
        ShowSelectCardCalc();
    }

    // 选牌
    private void OnCardSelectCallback(F2C_CardSelect data)
    {
        // Integer division keeps the digits above the fifth, so 400123 / 100000 = 4 opens the
        // packet window, while 312000 gives 3 and opens the card window.
        if(data.SourceConfigID/100000 == 4)
        {
            MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GamePacketSelectWindow, (GameObject go)=> 
            {
                go.GetComponent<GamePacketSelectWindow>().SetInfo(data);
            });
        }
        else
        {
            MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameCardSelectWindow, (GameObject go) =>
            {
                go.GetComponent<GameCardSelectWindow>().SetInfo(data);
            });
        }
    }

    /// <summary>
    /// Effect-target selection reuses the card select window with the target message.
    /// </summary>
    private void OnEffectTargetCardSelectCallback(F2C_EffectTargetCardSelect data)
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameCardSelectWindow, (GameObject go) =>
        {
            go.GetComponent<GameCardSelectWindow>().SetInfo(data);
        });
    }

    // 牌池变化
    private void OnCardPoolChangeCallback(F2C_CardPoolChange data)
    {
        // Only the fields change here; Update redraws the text on the next frame.
        CardPoolCurrent = data.Current;
        CardPoolTotal = data.Total;
    }

    // 牌池详情
    private void OnCardPoolInfoCallback(F2C_CardPoolInfo data)
    {
        // The pool window opens only when this reply arrives, after OnCardPoolBtnClick sends its
        // request.
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameCardPoolWindow, (GameObject go)=>
        {
            go.GetComponent<GameCardPoolWindow>().SetInfo(data);
        });
    }

    // 增益减益选择
    private void OnBuffInfoCallback(F2C_BuffInfo data)
    {
        // Opens the buff choice window with the offered options.
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameBuffSelectWindow, (GameObject go) =>
        {
            go.GetComponent<GameBuffSelectWindow>().SetInfo(data);
        });
    }

    // buff改变
    private void OnNotifyBuffListCallback(F2C_NotifyBuffList data)
    {
        Log.Net("[F2C_NotifyBuffList] 当前BUFF数量：" + data.Buffs.Count.ToString());
        // A non-empty list redraws both the buff and debuff rows; an empty list hides both
        // containers.
        if (data.Buffs.Count > 0)
        {
            BuffContent.gameObject.SetActive(true);
            GameObject obj;
            // All existing slots are hidden and their listeners removed first, so a slot only
            // shows again if its icon loads in this pass.
            for (int i = 0; i < BuffItemList.Count; i++)
            {
                BuffItemList[i].gameObject.SetActive(false);
                BuffItemList[i].GetComponent<Button>().onClick.RemoveAllListeners();
            }

            // Buffs whose config EffectDebuffTypes is 1 go to the buff row, those with 2 go to the
            // debuff row below, and other values are shown in neither.
            var buffList = data.Buffs.Where((Proto.BuffInfo x) => { return MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(x.BuffId).EffectDebuffTypes == 1; }).ToList();
            for (int i = 0; i < buffList.Count; i++)
            {
                var index = i;
                // When there are more buffs than slots, a new slot is cloned from the template
                // under the same parent and kept for later.
                if (index >= BuffItemList.Count)
                {
                    obj = Instantiate(BuffItemList[0].gameObject, BuffContent);
                    BuffItemList.Add(obj.gameObject);
                }
                var conf = MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(buffList[index].BuffId);
                // A missing config skips the entry, leaving its slot hidden and a gap in that
                // index.
                if (conf == null)
                {
                    Log.Error("BuffID:{0}  配置获取不到", buffList[index].BuffId);
                    continue;
                }
                // These row icons are chosen by the config's BuffType, while the stage buff slots
                // use the config Id.
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Icon/Buff/buff_icon_{0}.png", conf.BuffType), (Sprite sp) =>
                {
                    if (sp == null)
                    {
                        Log.Error("BuffID:{0}  图片 buff_icon_{1}.png 加载失败", buffList[index].BuffId, conf.BuffType);
                        return;
                    }

                    BuffItemList[index].SetActive(true);
                    BuffItemList[index].transform.Find("Icon").GetComponent<Image>().color = Color.white;
                    BuffItemList[index].transform.Find("Icon").GetComponent<Image>().sprite = sp;
                    BuffItemList[index].GetComponent<Button>().onClick.AddListener(() =>
                    {
                        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameBuffDetailWindow, (GameObject o) =>
                        {
                            o.GetComponent<GameBuffDetailWindow>().SetInfo(buffList[index]);
                        });
                    });
                    LayoutRebuilder.ForceRebuildLayoutImmediate(Control.Find("BuffControl").GetComponent<RectTransform>());
                });
                // The lock marker is set at once, before the icon finishes loading.
                BuffItemList[index].transform.Find("Lock").gameObject.SetActive(buffList[index].bShowBlock == 1);
            }

            DebuffContent.gameObject.SetActive(true);
            for (int i = 0; i < DebuffItemList.Count; i++)
            {
                DebuffItemList[i].gameObject.SetActive(false);
                DebuffItemList[i].GetComponent<Button>().onClick.RemoveAllListeners();
            }

            // Same redraw for the debuff row, filtered by EffectDebuffTypes 2.
            var debuffList = data.Buffs.Where((Proto.BuffInfo x) => { return MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(x.BuffId).EffectDebuffTypes == 2; }).ToList();
            for (int i = 0; i < debuffList.Count; i++)
            {
                var index = i;
                if (index >= DebuffItemList.Count)
                {
                    obj = Instantiate(DebuffItemList[0].gameObject, DebuffContent);
                    DebuffItemList.Add(obj.gameObject);
                }
                var conf = MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(debuffList[index].BuffId);
                if (conf == null)
                {
                    Log.Error("BuffID:{0}  配置获取不到", debuffList[index].BuffId);
                    continue;
                }
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Icon/Buff/buff_icon_{0}.png", conf.BuffType), (Sprite sp) =>
                {
                    if (sp == null)
                    {
                        Log.Error("BuffID:{0}  图片 buff_icon_{1}.png 加载失败", debuffList[index].BuffId, conf.BuffType);
                        return;
                    }

                    DebuffItemList[index].SetActive(true);
                    DebuffItemList[index].transform.Find("Icon").GetComponent<Image>().color = Color.white;
                    DebuffItemList[index].transform.Find("Icon").GetComponent<Image>().sprite = sp;
                    DebuffItemList[index].GetComponent<Button>().onClick.AddListener(() =>
                    {
                        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameBuffDetailWindow, (GameObject o) =>
                        {
                            o.GetComponent<GameBuffDetailWindow>().SetInfo(debuffList[index]);
                        });
                    });
                    LayoutRebuilder.ForceRebuildLayoutImmediate(Control.Find("BuffControl").GetComponent<RectTransform>());
                });
                DebuffItemList[index].transform.Find("Lock").gameObject.SetActive(debuffList[index].bShowBlock == 1);
            }
        }
        else
        {
            // With no buffs, every slot and both containers are hidden and the layout is rebuilt
            // so the area collapses.
            for (int i = 0; i < BuffItemList.Count; i++)
            {
                BuffItemList[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < DebuffItemList.Count; i++)
            {
                DebuffItemList[i].gameObject.SetActive(false);
            }
            BuffContent.gameObject.SetActive(false);
            DebuffContent.gameObject.SetActive(false);

            LayoutRebuilder.ForceRebuildLayoutImmediate(Control.Find("BuffControl").GetComponent<RectTransform>());
        }
    }

    // BUFF被效果触发
    private void OnBuffEffectedCallback(F2C_BuffEffected data)
    {
        // For each triggered Guid, a highlight effect is placed on the slot that shows that buff.
        if (data.Guid.Count > 0)
        {
            for (var i = 0; i < data.Guid.Count; ++i)
            {
                var guid = data.Guid[i];
                var buff = MgrSingleton<DataMgr>.Instance.GameBuffList.FirstOrDefault(x => x.Guid == guid);
                if (buff == null)
                {
                    Log.Error("BUFF not found, guid = {0}", guid);
                    continue;
                }

                var config = MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(buff.BuffId);
                if (config == null)
                {
                    Log.Error("BuffID:{0}  config not found", buff.BuffId);
                    continue;
                }
                // A config type of 2 means the debuff row; any other value uses the buff row.
                var itemList = config.EffectDebuffTypes == 2 ? DebuffItemList : BuffItemList;
                // The slot index is rebuilt the same way the rows were filled: the buff's position
                // among held buffs of the same type in GameBuffList order.
                var sameTypeBuffList = MgrSingleton<DataMgr>.Instance.GameBuffList.Where(x =>
                    {
                        var c = MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(x.BuffId);
                        return c != null && c.EffectDebuffTypes == config.EffectDebuffTypes;
                    }).ToList();
                // For example, with GameBuffList [A buff, B debuff, C buff] and C triggered, the
                // same-type list is [A, C], so C uses BuffItemList[1].
                var index = sameTypeBuffList.FindIndex((Proto.BuffInfo x) => { return x.Guid == guid; });

                // The effect is instantiated under the slot with zero local offset and unit scale,
                // so it follows that slot's position.
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<GameObject>("effect.ui", "Assets/Effect/UI/Game/buff_highlight.prefab", (GameObject o) =>
                {
                    if (index >= 0 && index < itemList.Count)
                    {
                        var effect = Instantiate(o, itemList[index].transform);
                        effect.transform.localPosition = Vector3.zero;
                        effect.transform.localScale = Vector3.one;
                        effect.GetComponent<ParticleHelper>().Play(true);
                    }
                    else
                    {
                        // When the index does not match a slot, the error log lists every held
                        // BuffId and the triggered Guid.
                        Log.Error("index = {0}   itemList.Count = {1}", index, itemList.Count);
                        string temp = "当前拥有的BUFF：[";
                        for(int i=0;i< MgrSingleton<DataMgr>.Instance.GameBuffList.Count;i++)
                        {
                            temp += MgrSingleton<DataMgr>.Instance.GameBuffList[i].BuffId.ToString();
                            temp += ",";
                        }
                        temp += "]";
                        temp += "服务器通知触发的BUFF:[" + guid.ToString() + "]";
                        Log.Error(temp);
                    }
                });
            }
        }
    }

    // BUFF被移除
    private void OnBuffRemovedCallback(F2C_BuffRemoved data)
    {
        // The rows are redrawn from DataMgr.GameBuffList rather than from the message, so
        // DataMgr's list is expected to reflect the removal already; the steps match
        // OnNotifyBuffListCallback.
        var buffList = MgrSingleton<DataMgr>.Instance.GameBuffList;
        Log.Net("[F2C_BuffRemoved] current buff count: " + buffList.Count.ToString());

        if (buffList.Count > 0)
        {
            BuffContent.gameObject.SetActive(true);
            GameObject obj;
            for (int i = 0; i < BuffItemList.Count; i++)
            {
                BuffItemList[i].gameObject.SetActive(false);
                BuffItemList[i].GetComponent<Button>().onClick.RemoveAllListeners();
            }

            // Type 1 goes to the buff row, as in the notify handler.
            var temp = buffList.Where((Proto.BuffInfo x) => { return MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(x.BuffId).EffectDebuffTypes == 1; }).ToList();
            for (int i = 0; i < temp.Count; i++)
            {
                var index = i;
                if (index >= BuffItemList.Count)
                {
                    obj = Instantiate(BuffItemList[0].gameObject, BuffContent);
                    BuffItemList.Add(obj.gameObject);
                }                
                var conf = MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(temp[index].BuffId);
                if(conf == null)
                {
                    Log.Error("BuffID:{0}  config not found", temp[index].BuffId);
                    continue;
                }
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Icon/Buff/buff_icon_{0}.png", conf.BuffType), (Sprite sp) =>
                {
                    if(sp == null)
                    {
                        Log.Error("BuffID:{0}  sprite buff_icon_{1}.png load failed", temp[index].BuffId, conf.BuffType);
                        return;
                    }
                    
                    BuffItemList[index].SetActive(true);
                    BuffItemList[index].transform.Find("Icon").GetComponent<Image>().color = Color.white;
                    BuffItemList[index].transform.Find("Icon").GetComponent<Image>().sprite = sp;
                    BuffItemList[index].GetComponent<Button>().onClick.AddListener(() =>
                    {
                        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameBuffDetailWindow, (GameObject o) =>
                        {
                            o.GetComponent<GameBuffDetailWindow>().SetInfo(temp[index]);
                        });
                    });
                    LayoutRebuilder.ForceRebuildLayoutImmediate(Control.Find("BuffControl").GetComponent<RectTransform>());
                });
                BuffItemList[index].transform.Find("Lock").gameObject.SetActive(temp[index].bShowBlock == 1);
            }

            DebuffContent.gameObject.SetActive(true);
            for (int i = 0; i < DebuffItemList.Count; i++)
            {
                DebuffItemList[i].gameObject.SetActive(false);
                DebuffItemList[i].GetComponent<Button>().onClick.RemoveAllListeners();
            }

            // Type 2 goes to the debuff row.
            var temp2 = buffList.Where((Proto.BuffInfo x) => { return MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(x.BuffId).EffectDebuffTypes == 2; }).ToList();
            for (int i = 0; i < temp2.Count; i++)
            {
                var index = i;
                if (index >= DebuffItemList.Count)
                {
                    obj = Instantiate(DebuffItemList[0].gameObject, DebuffContent);
                    DebuffItemList.Add(obj.gameObject);
                }
                var conf = MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(temp2[index].BuffId);
                if (conf == null)
                {
                    Log.Error("BuffID:{0}  config not found", temp2[index].BuffId);
                    continue;
                }
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Icon/Buff/buff_icon_{0}.png", conf.BuffType), (Sprite sp) =>
                {
                    if (sp == null)
                    {
                        Log.Error("BuffID:{0}  sprite buff_icon_{1}.png load failed", temp2[index].BuffId, conf.BuffType);
                        return;
                    }

                    DebuffItemList[index].SetActive(true);
                    DebuffItemList[index].transform.Find("Icon").GetComponent<Image>().color = Color.white;
                    DebuffItemList[index].transform.Find("Icon").GetComponent<Image>().sprite = sp;
                    DebuffItemList[index].GetComponent<Button>().onClick.AddListener(() =>
                    {
                        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameBuffDetailWindow, (GameObject o) =>
                        {
                            o.GetComponent<GameBuffDetailWindow>().SetInfo(temp2[index]);
                        });
                    });
                    LayoutRebuilder.ForceRebuildLayoutImmediate(Control.Find("BuffControl").GetComponent<RectTransform>());
                });
                DebuffItemList[index].transform.Find("Lock").gameObject.SetActive(temp2[index].bShowBlock == 1);
            }
        }
        else
        {
            for (int i = 0; i < BuffItemList.Count; i++)
            {
                BuffItemList[i].gameObject.SetActive(false);
            }
            for (int i = 0; i < DebuffItemList.Count; i++)
            {
                DebuffItemList[i].gameObject.SetActive(false);
            }
            BuffContent.gameObject.SetActive(false);
            DebuffContent.gameObject.SetActive(false);

            LayoutRebuilder.ForceRebuildLayoutImmediate(Control.Find("BuffControl").GetComponent<RectTransform>());
        }
    }

    // 关卡选择
    private void OnLevelRouteInfoCallback(F2C_LevelRouteInfo data)
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameLevelRouteWindow, (GameObject go) =>
        {
            go.GetComponent<GameLevelRouteWindow>().SetInfo(data);
        });
    }

    // 关卡获得buff
    private void OnLevelRouteSelectCallback(F2C_LevelRouteSelect data)
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameLevelRouteBuffResultWindow, (GameObject go)=>
        {
            go.GetComponent<GameLevelRouteBuffResultWindow>().SetInfo(data);
        });
    }

    /// <summary>
    /// Money changes only affect whether the action buttons can be afforded.
    /// </summary>
    private void OnGameMoneyModify(long money)
    {
        CheckBtnState();
    }

    /// <summary>
    /// Health changes redraw the health markers from the current value.
    /// </summary>
    private void OnHealthModify(F2C_HealthChange data)
    {
        SetPlayerHealth(data.CurrentHealth, data.MaxHealth);
    }

    /// <summary>
    /// Cost changes redraw the cost badges and the enabled state.
    /// </summary>
    private void OnGameConsumeModify(F2C_ConsumeChange data)
    {
        CheckBtnState();
    }

    /// <summary>
    /// Remaining-use counts update the button labels, and the same message carries the show/hide
    /// flags that room sync also applies.
    /// </summary>
    private void OnGameOperateCountModify(F2C_OperateCountChange data)
    {
        CheckBtnState();
        UseCardBtn.gameObject.SetActive(data.PutButton == 0);
        GetCardBtn.gameObject.SetActive(data.DrawButton == 0);
        DestroyCardBtn.gameObject.SetActive(data.DiscardButton == 0);
        StoreBtn.gameObject.SetActive(data.StoreButton == 0);
        IsCanSurrender = data.SurrenderButton == 0 ? true : false;
    }

    /// <summary>
    /// Card type levels change the level and score shown in the preview.
    /// </summary>
    private void OnGameCardLevelModify(Dictionary<int, int> dictionary)
    {
        ShowSelectCardCalc();
    }

    /// <summary>
    /// Collects team entries in the order of the ranked id list, taking the first GameTeamData
    /// entry whose GameTeamId matches; ids with no match are skipped.
    /// </summary>
    private void OnGameRankModify(List<int> list)
    {        
        List<GameTeamInfo> teamData = new List<GameTeamInfo>();
        for (var i = 0; i < list.Count; ++i)
        {
            for (var j = 0; j < MgrSingleton<DataMgr>.Instance.GameTeamData.Count; ++j)
            {
                if (list[i] == MgrSingleton<DataMgr>.Instance.GameTeamData[j].GameTeamId)
                {
                    teamData.Add(MgrSingleton<DataMgr>.Instance.GameTeamData[j]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Sends only a request; the window is opened by OnCardPoolInfoCallback when the reply comes
    /// back.
    /// </summary>
    private void OnCardPoolBtnClick()
    {
        if (IsBattleing)
        {
            return;
        }

        C2F_CardPoolInfo req = new C2F_CardPoolInfo();
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_CardPoolInfo, req);
    }

    private void OnCardLevelBtnClick()
    {
        if (IsBattleing)
        {
            return;
        }

        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameCardLevelWindow, null);
    }

    private void OnHelpBtnClick()
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameHelpPanel, null);
    }

    private void OnBagBtnClick()
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameBagWindow, null);
    }

    /// <summary>
    /// Play checks, in order, that cards are selected, that there is enough money and that uses
    /// remain, before sending the selected Guids.
    /// </summary>
    private void OnUseCardBtnClick()
    {
        if (IsBattleing)    
        {
            return;
        }
        EActionCheckResult result = CheckUseCard();
        if (result != EActionCheckResult.OK)
        {
            PopActionCheckResult(result);
            return;
        }

        C2F_PlayCard req = new C2F_PlayCard();
        // The request is given SelectedList itself.
        req.CardGuids = SelectedList;
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_PlayCard, req);
    }

    private void OnGetCardBtnClick()
    {
        if (IsBattleing)
        {
            return;
        }
        // Draw needs no selection; it checks hand size first, then money and remaining uses.
        EActionCheckResult result = CheckDrawCard();
        if (result != EActionCheckResult.OK)
        {
            PopActionCheckResult(result);
            return;
        }

        C2F_DrawCard req = new C2F_DrawCard();
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_DrawCard, req);
    }

    private void OnDestroyCardBtnClick()
    {
        if (IsBattleing)
        {
            return;
        }
        // Discard runs the same checks as play, using the discard cost and discard count.
        EActionCheckResult result = CheckDiscardCard();
        if (result != EActionCheckResult.OK)
        {
            PopActionCheckResult(result);
            return;
        }

        C2F_DiscardCard req = new C2F_DiscardCard();
        req.CardGuids = SelectedList;
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_DiscardCard, req);
    }

    private void OnReadyBtnClick()
    {
        if (IsBattleing)
        {
            return;
        }

        // Ready is sent without any client-side check.
        C2F_BattleReady req = new C2F_BattleReady();
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_BattleReady, req);
    }

    private void OnStoreBtnClick()
    {
        if (IsBattleing)
        {
            return;
        }
        // Rebuilding the hand clears the current selection before the store opens.
        SetHandCard(HandCardDic.Values.ToList());
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameStoreWindow, null);
    }

    /// <summary>
    /// The first card under the pointer sets the drag mode: an unselected card starts a selecting
    /// drag and a selected one starts a deselecting drag.
    /// </summary>
    private void OnCardPadDragStart(BaseEventData data)
    {
        if(IsBattleing)
        {
            return;
        }
        GameCardItem temp = GetRaycastCard();
        if(temp != null)
        {
            IsSelecting = true;
            IsSelectUp = !SelectedList.Contains(temp.GetInfo().Guid);
            // A selecting drag only marks the start card while fewer than 5 cards are selected.
            temp.SetSelectState(IsSelectUp && (SelectedList.Count < 5));
        }
    }

    private void OnCardPadDrag(BaseEventData data)
    {
        if(IsBattleing)
        {
            return;
        }
        if (IsSelecting)
        {            
            // During the drag each card passed over is set to the mode chosen at drag start, up to
            // the 5-card cap in select mode.
            if (IsSelectUp)
            {
                if(SelectedList.Count<5)
                {
                    GetRaycastCard()?.SetSelectState(true);
                }
            }
            else
            {                
                GetRaycastCard()?.SetSelectState(false);
            }
        }
    }

    private void OnCardPadDragEnd(BaseEventData data)
    {
        // Not blocked by IsBattleing, so a drag that began before battle still ends cleanly.
        IsSelecting = false;
    }

    /// <summary>
    /// Pointer-down toggles the nearest card, but only when no drag is active; selecting is refused
    /// once 5 cards are selected.
    /// </summary>
    private void OnCardPadClick(BaseEventData data)
    {
        if (IsBattleing)
        {
            return;
        }
        if (!IsSelecting)
        {
            GameCardItem temp = GetRaycastCard();
            temp?.SetSelectState(!SelectedList.Contains(temp.GetInfo().Guid)&&(SelectedList.Count < 5));
        }
    }

    /// <summary>
    /// Toggles between Num and Sign, saves the choice under the same key read in Awake, relabels
    /// the button and re-sorts the hand.
    /// </summary>
    private void OnSortBtnClick()
    {
        if(CardSortType == ECardSortType.Num)
        {
            LocalSetting.SaveUserInt("CARD_SORT_TYPE", (int)ECardSortType.Sign);
            CardSortType = ECardSortType.Sign;
            HandCardSortBtn.GetComponent<ButtonHelper>().SetDesc(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(2000093));
        }
        else
        {
            LocalSetting.SaveUserInt("CARD_SORT_TYPE", (int)ECardSortType.Num);
            CardSortType = ECardSortType.Num;
            HandCardSortBtn.GetComponent<ButtonHelper>().SetDesc(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(2000092));
        }
        SetHandCard(HandCardDic.Values.ToList());
    }

    private void OnTabKeyClick(System.Object[] args)
    {
    }

    #endregion

    #region Common

    /// <summary>
    /// Returns the SurrenderButton flag from the latest room sync or operate-count message (true
    /// when it was 0).
    /// </summary>
    public bool GetIsCanSurrender()
    {
        return IsCanSurrender;
    }

    #endregion

    #region Local

    /// <summary>
    /// Animation for a hand change: removed cards play "Use" if they were in the selection snapshot
    /// and "Remove" otherwise, then the hand is rebuilt and added cards play "Insert"; each phase
    /// that runs waits 0.5 s and the pad stays off until the end.
    /// </summary>
    IEnumerator ChangeCardRun(List<CardInfo> outList, List<CardInfo> addList, List<long> handList = null)
    {
        HandCardPad.SetActive(false);
        if (outList != null && outList.Count>0)
        {            
            foreach(var cardInfo in outList)
            {
                var temp = HandCardItemList.Find((GameCardItem x) => { return (x.gameObject.activeInHierarchy) && (x.GetInfo() != null) && (x.GetInfo().Guid == cardInfo.Guid); });
                if(temp != null)
                {
                    // handList is the selection copied when the change arrived, which separates
                    // played cards from discarded ones.
                    if(handList.FindIndex((long x) => { return x == cardInfo.Guid; }) > -1)
                    {
                        temp.PlayAnimation("Use");
                    }
                    else
                    {
                        temp.PlayAnimation("Remove");
                    }
                }
            }
            // The wait only happens when something left the hand, so an add-only change moves
            // straight to the rebuild.
            yield return new WaitForSeconds(0.5f);
        }

        // Clears the snapshot copy and resets every slot's selection mark before the slots are
        // reassigned.
        handList.Clear();
        foreach (GameCardItem playCard in HandCardItemList)
        {
            playCard.SetSelectState(false);
        }

        // HandCardDic was already updated by the handler, so the rebuild shows the new hand; the
        // added cards must be in their slots before the lookup below can find them.
        SetHandCard(HandCardDic.Values.ToList());

        if (addList != null && addList.Count>0)
        {            
            foreach (var cardInfo in addList)
            {
                var temp = HandCardItemList.Find((GameCardItem x) => { return (x.gameObject.activeInHierarchy) && (x.GetInfo() != null) && (x.GetInfo().Guid == cardInfo.Guid); });
                if (temp != null)
                {
                    temp.PlayAnimation("Insert");
                }
            }
            yield return new WaitForSeconds(0.5f);
        }
        HandCardPad.SetActive(true);
        // Cleared so the next change does not try to stop a finished coroutine.
        ChangeCardLive = null;
    }

    /// <summary>
    /// Hides every marker, then shows the first currentHP; for example 3 turns on slots 0 to 2.
    /// </summary>
    private void SetPlayerHealth(int currentHP, int maxHP)
    {
        for (int i=0;i< PlayerHPList.Count;i++)
        {
            PlayerHPList[i].SetActive(false);
        }
        for (int i = 0; i < currentHP; i++)
        {
            PlayerHPList[i].SetActive(true);
        }
    }

    /// <summary>
    /// Lays out the hand: clears all selection, sorts a copy of the cards by the chosen mode,
    /// assigns the cards to slots in order, updates the count text and recomputes spacing.
    /// </summary>
    private void SetHandCard(List<CardInfo> cards)
    {
        foreach (GameCardItem playCard in HandCardItemList)
        {
            playCard.SetSelectState(false);
        }

        SelectedList.Clear();

        List<CardInfo> tempCards = new List<CardInfo>();
        // Sorting a copy leaves the caller's list unchanged.
        tempCards.AddRange(cards);
        if (CardSortType == ECardSortType.Num)
        {
            tempCards.Sort(CardUtility.CardCompareByNum);
        }
        else if (CardSortType == ECardSortType.Sign)
        {
            tempCards.Sort(CardUtility.CardCompareBySign);
        }

        // Slots past the card count are hidden; cards past the slot count are not shown, although
        // the count text still includes them.
        for (int i = 0; i < HandCardItemList.Count; i++)
        {
            if(i<tempCards.Count)
            {
                HandCardItemList[i].gameObject.SetActive(true);
                HandCardItemList[i].SetInfo(tempCards[i]);
            }
            else
            {
                HandCardItemList[i].gameObject.SetActive(false);
            }
        }

        // Shows the card count against the maximum, for example "7/8".
        HandCardCount.text = string.Format("{0}/{1}", tempCards.Count, HandCardMax);

        ResizeHandCardContent();
    }

    /// <summary>
    /// Fits the visible cards into the hand's width: spacing stays 0 while they fit side by side,
    /// and becomes negative to overlap them once they do not.
    /// </summary>
    private void ResizeHandCardContent()
    {
        HorizontalLayoutGroup temp = HandCardContent.GetComponent<HorizontalLayoutGroup>();
        int count = 0;
        var width = HandCardItemList[0].GetComponent<RectTransform>().rect.width;
        for (int i=0;i< HandCardItemList.Count;i++)
        {
            if(HandCardItemList[i].gameObject.activeInHierarchy)
            {
                count++;
            }
        }

        if(count <= HandCard.GetComponent<RectTransform>().rect.width/width)
        {
            temp.spacing = 0;
        }
        else
        {
            // For example, a hand 1000 wide with cards 150 wide: 6 cards fit (6 <= 6.67) and get
            // spacing 0, while 8 cards get (1000 - 1200) / 7 ≈ -28.6 so the row still spans 1000.
            temp.spacing = (HandCard.GetComponent<RectTransform>().rect.width- count * width) / (count - 1);
        }
    }

    /// <summary>
    /// Appends a new entry for the event type to the trigger, so calling this twice with the same
    /// type adds a second callback.
    /// </summary>
    private void AddEventTrigger(EventTrigger trigger, EventTriggerType eventType, UnityEngine.Events.UnityAction<BaseEventData> callback)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventType;
        entry.callback.AddListener(callback);
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// Returns the visible card whose centre, projected through the UI camera, is nearest the
    /// pointer, or null when no card is visible; a tie keeps the earlier card in slot order.
    /// </summary>
    private GameCardItem GetRaycastCard()
    {
        Vector3 mousePosition = Vector3.zero;
        if ((Application.platform == RuntimePlatform.WindowsEditor) ||
            (Application.platform == RuntimePlatform.OSXEditor) ||
            (Application.platform == RuntimePlatform.WindowsPlayer))
        {
            // The pointer is moved by half the layout spacing, scaled by the screen ratio; with
            // negative spacing this moves it right, toward the centre of the visible part of an
            // overlapped card.
            mousePosition = Input.mousePosition + Vector3.left * HandCardContent.GetComponent<HorizontalLayoutGroup>().spacing / 2 * Environment.GetScreenRatioY();
        }
        else
        {
            mousePosition = Input.GetTouch(0).position + Vector2.left * HandCardContent.GetComponent<HorizontalLayoutGroup>().spacing / 2 * Environment.GetScreenRatioY();
        }

        GameCardItem card = null;
        // Only active slots are considered, so hidden slots are never returned.
        List<GameCardItem> raycastList = HandCardItemList.FindAll((GameCardItem item) => { return item.gameObject.activeInHierarchy; });
        if (raycastList.Count > 0)
        {
            for (int i = 0; i < raycastList.Count; i++)
            {
                if (card == null)
                {
                    card = raycastList[i];
                }
                else
                {
                    // Distances are compared in screen pixels, since the card positions are
                    // projected with the UI camera.
                    if (Vector2.Distance(mousePosition, UICam.WorldToScreenPoint(raycastList[i].transform.position)) < Vector2.Distance(mousePosition, UICam.WorldToScreenPoint(card.transform.position)))
                    {
                        card = raycastList[i];
                    }
                }
            }
        }
        return card;
    }

    /// <summary>
    /// Adds the Guid and refreshes the preview; returns false, changing nothing, for a null card,
    /// an already selected card, or when 5 are selected.
    /// </summary>
    public bool AddSelectCard(CardInfo info)
    {
        if ((info == null)||(SelectedList.Contains(info.Guid))||(SelectedList.Count>=5))
        {
            return false;
        }

        SelectedList.Add(info.Guid);

        ShowSelectCardCalc();
        return true;
    }

    /// <summary>
    /// Removes the Guid and refreshes the preview; returns false for a null or unselected card.
    /// </summary>
    public bool RemoveSelectCard(CardInfo info)
    {
        if ((info == null)||(!SelectedList.Contains(info.Guid)))
        {
            return false;
        }

        SelectedList.Remove(info.Guid);

        ShowSelectCardCalc();
        return true;
    }

    /// <summary>
    /// Builds the preview from the selected cards: CardUtility finds the card type and the cards
    /// that score, and the type's level picks the base chip and multiplier; every path ends in
    /// CheckBtnState.
    /// </summary>
    private void ShowSelectCardCalc()
    {
        if (SelectedList.Count > 0)
        {
            List<CardInfo> temp = HandCardDic.Values.ToList().Where((CardInfo c) => { return SelectedList.Contains(c.Guid); }).ToList();
            List<CardInfo> tempPokerInfoList = new List<CardInfo>();
            // The second output lists the cards that count toward the score; only those add chip
            // below.
            ECardCalType calType = CardUtility.CheckCardCalType(temp, out tempPokerInfoList);
            if (calType != ECardCalType.None)
            {
                // GameCardLevel is indexed by the card-type value, so each type has its own level.
                int level = MgrSingleton<DataMgr>.Instance.GameCardLevel[(int)calType];
                PokerScoreConfig cardScoreConfig = MgrSingleton<ConfigMgr>.Instance.GetCardScoreConfig((int)calType, level);
                // The display name's config id is type * 100 + level; for example type 3 at level
                // 2 gives 302.
                UnitConfig unitConfig = MgrSingleton<ConfigMgr>.Instance.GetUnitConfig((int)calType * 100 + level);

                long chip = cardScoreConfig.Chip;
                for(int i=0;i< tempPokerInfoList.Count;i++)
                {
                    // Each scoring card adds its card config's first effect parameter to the chip;
                    // for example base 30 plus cards worth 10 and 5 gives 45.
                    chip += MgrSingleton<ConfigMgr>.Instance.GetCardConfig(HandCardDic[tempPokerInfoList[i].Guid].CardId).EffectParams[0][0];
                }
                long multy = cardScoreConfig.Mulpty;

                Preview.gameObject.GetComponent<CanvasGroup>().alpha = 1;
                // The name is followed by the level and the suffix 级, for example "…2级".
                PreviewName.text = string.Format(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(unitConfig.Name) + "{0}级", level);
                PreviewChip.text = StringHelper.NumberToString(chip, 2);
                PreviewMulpty.text = StringHelper.NumberToString(multy, 2);
            }
            else
            {
                Preview.gameObject.GetComponent<CanvasGroup>().alpha = 0;
            }
        }
        else
        {
            Preview.gameObject.GetComponent<CanvasGroup>().alpha = 0;
        }
        // Button states depend on the selection count, so they are refreshed after every preview
        // change.
        CheckBtnState();
    }

    //获取消耗折扣
    private int GetConsumeOffset()
    {
        DataMgr dataMgr = MgrSingleton<DataMgr>.Instance;
        // The discount applies only while the player holds this buff; its config's first parameter
        // is returned, otherwise 0.
        if (dataMgr.GameHasBuff(new List<int>() { BuffIdConsumeOffset }))
        {
            return MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(BuffIdConsumeOffset).EffectParams[0][0];
        }
        return 0;
    }

    //获取出牌额外消耗
    private int GetPutCardExtraOffset()
    {
        DataMgr dataMgr = MgrSingleton<DataMgr>.Instance;
        if (dataMgr.GameHasBuff(new List<int>() { BuffIdPutCardExtra }))
        {
            // The extra cost scales with the selection: for example a parameter of 1 with 4 cards
            // selected gives 4.
            return MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(BuffIdPutCardExtra).EffectParams[0][0] * SelectedList.Count;
        }
        return 0;
    }

    /// <summary>
    /// Checks in order: no selection, then money, then remaining play uses; the first failure is
    /// returned.
    /// </summary>
    private EActionCheckResult CheckUseCard()
    {
        if (SelectedList.Count <= 0)
        {
            return EActionCheckResult.NoSelection;
        }
        else
        {
            // When bPutCardCover is 0 the cost is the base play cost plus the per-card extra,
            // otherwise PutCardCover replaces both; for example 3 + 4 = 7.
            int consume = MgrSingleton<DataMgr>.Instance.GameConsume.bPutCardCover == 0? MgrSingleton<DataMgr>.Instance.GameConsume.PutCard + GetPutCardExtraOffset(): MgrSingleton<DataMgr>.Instance.GameConsume.PutCardCover;
            // The discount is subtracted from the money, not from the cost: with money 10,
            // discount 2 and cost 7, 8 >= 7 passes.
            if(MgrSingleton<DataMgr>.Instance.GameMoney - GetConsumeOffset()< consume)
            {
                return EActionCheckResult.NotEnoughMoney;
            }
            else if(MgrSingleton<DataMgr>.Instance.GameOperateCount.CardFrequency == 0)
            {
                return EActionCheckResult.NoFrequency;
            }
        }
        return EActionCheckResult.OK;
    }

    private EActionCheckResult CheckDrawCard()
    {
        // The hand counts as full once HandCardDic holds HandCardMax cards or more, for example 8
        // of 8.
        if(HandCardDic.Keys.Count >= HandCardMax)
        {
            return EActionCheckResult.HandFull;
        }
        else
        {
            // The draw cost uses the same override rule without a per-card extra.
            int consume = MgrSingleton<DataMgr>.Instance.GameConsume.bDrawCardCover == 0 ? MgrSingleton<DataMgr>.Instance.GameConsume.DrawCard : MgrSingleton<DataMgr>.Instance.GameConsume.DrawCardCover;
            if (MgrSingleton<DataMgr>.Instance.GameMoney - GetConsumeOffset() < consume)
            {
                return EActionCheckResult.NotEnoughMoney;
            }
            else if(MgrSingleton<DataMgr>.Instance.GameOperateCount.DrawFrequency == 0)
            {
                return EActionCheckResult.NoFrequency;
            }
        }
        return EActionCheckResult.OK;
    }

    private EActionCheckResult CheckDiscardCard()
    {
        if (SelectedList.Count <= 0)
        {
            return EActionCheckResult.NoSelection;
        }
        else
        {
            // The discard cost follows the same override rule as draw.
            int consume = MgrSingleton<DataMgr>.Instance.GameConsume.bDiscardCover == 0 ? MgrSingleton<DataMgr>.Instance.GameConsume.Discard : MgrSingleton<DataMgr>.Instance.GameConsume.DiscardCover;
            if (MgrSingleton<DataMgr>.Instance.GameMoney - GetConsumeOffset() < consume)
            {
                return EActionCheckResult.NotEnoughMoney;
            }
            else if(MgrSingleton<DataMgr>.Instance.GameOperateCount.DiscardFrequency == 0)
            {
                return EActionCheckResult.NoFrequency;
            }
        }
        return EActionCheckResult.OK;
    }

    private void PopActionCheckResult(EActionCheckResult result)
    {
        // One message line per failure; OK has no case and shows nothing.
        switch(result)
        {
            case EActionCheckResult.NotEnoughMoney:
                MgrSingleton<UIMgr>.Instance.PopLine("金币不足");
                break;
            case EActionCheckResult.NoFrequency:
                MgrSingleton<UIMgr>.Instance.PopLine("剩余操作次数不足");
                break;
            case EActionCheckResult.NoSelection:
                MgrSingleton<UIMgr>.Instance.PopLine("未选择卡牌");
                break;
            case EActionCheckResult.HandFull:
                MgrSingleton<UIMgr>.Instance.PopLine(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(2000081));
                break;
        }
    }

    /// <summary>
    /// For each of draw, play and discard: the button state follows the matching Check result, the
    /// cost badge shows only for a cost above 0, and the label adds the remaining count when above
    /// 0.
    /// </summary>
    private void CheckBtnState()
    {
        int drawCardConsume = MgrSingleton<DataMgr>.Instance.GameConsume.bDrawCardCover == 0 ? MgrSingleton<DataMgr>.Instance.GameConsume.DrawCard : MgrSingleton<DataMgr>.Instance.GameConsume.DrawCardCover;
        GetCardBtn.GetComponent<ButtonHelper>().SetState(CheckDrawCard() == EActionCheckResult.OK?ButtonHelper.EButtonState.Normal: ButtonHelper.EButtonState.Disable);
        GetCardBtn.transform.Find("Img/Consume").gameObject.SetActive(drawCardConsume>0);
        GetCardBtn.transform.Find("Img/Consume/Text").GetComponent<TextMeshProUGUI>().text = drawCardConsume.ToString();
        // For example DrawFrequency 3 gives "抽牌(3)", and 0 gives just "抽牌".
        GetCardBtn.transform.Find("Img/Text").GetComponent<TextMeshProUGUI>().text = MgrSingleton<DataMgr>.Instance.GameOperateCount.DrawFrequency > 0 ? string.Format("抽牌({0})", MgrSingleton<DataMgr>.Instance.GameOperateCount.DrawFrequency) : "抽牌";

        // The play cost shown includes the per-card extra for the current selection, so the badge
        // changes as cards are picked; the money discount is not taken off the shown number.
        int putCardConsume = MgrSingleton<DataMgr>.Instance.GameConsume.bPutCardCover == 0 ? MgrSingleton<DataMgr>.Instance.GameConsume.PutCard + GetPutCardExtraOffset() : MgrSingleton<DataMgr>.Instance.GameConsume.PutCardCover;
        UseCardBtn.GetComponent<ButtonHelper>().SetState(CheckUseCard() == EActionCheckResult.OK ? ButtonHelper.EButtonState.Normal : ButtonHelper.EButtonState.Disable);
        UseCardBtn.transform.Find("Img/Consume").gameObject.SetActive(putCardConsume > 0);
        UseCardBtn.transform.Find("Img/Consume/Text").GetComponent<TextMeshProUGUI>().text = putCardConsume.ToString();
        UseCardBtn.transform.Find("Img/Text").GetComponent<TextMeshProUGUI>().text = MgrSingleton<DataMgr>.Instance.GameOperateCount.CardFrequency > 0 ? string.Format("出牌({0})", MgrSingleton<DataMgr>.Instance.GameOperateCount.CardFrequency) : "出牌";

        int discardCardomsume = MgrSingleton<DataMgr>.Instance.GameConsume.bDiscardCover == 0 ? MgrSingleton<DataMgr>.Instance.GameConsume.Discard : MgrSingleton<DataMgr>.Instance.GameConsume.DiscardCover;
        DestroyCardBtn.GetComponent<ButtonHelper>().SetState(CheckDiscardCard() == EActionCheckResult.OK ? ButtonHelper.EButtonState.Normal : ButtonHelper.EButtonState.Disable);
        DestroyCardBtn.transform.Find("Img/Consume").gameObject.SetActive(discardCardomsume > 0);
        DestroyCardBtn.transform.Find("Img/Consume/Text").GetComponent<TextMeshProUGUI>().text = discardCardomsume.ToString();
        DestroyCardBtn.transform.Find("Img/Text").GetComponent<TextMeshProUGUI>().text = MgrSingleton<DataMgr>.Instance.GameOperateCount.DiscardFrequency > 0 ? string.Format("弃牌({0})", MgrSingleton<DataMgr>.Instance.GameOperateCount.DiscardFrequency) : "弃牌";
    }

    /// <summary>
    /// Blur hides the stage panel through its CanvasGroup alpha and hides the action buttons and
    /// hand controls; clearing it shows them all again.
    /// </summary>
    private void SetSceneGlassBlur(bool isBlur)
    {
        StageInfo.gameObject.GetComponent<CanvasGroup>().alpha = (isBlur ? 0 : 1);

        CardLevelBtn.gameObject.SetActive(!isBlur);
        CardPoolBtn.gameObject.SetActive(!isBlur);
        StoreBtn.gameObject.SetActive(!isBlur);
        UseCardBtn.gameObject.SetActive(!isBlur);
        GetCardBtn.gameObject.SetActive(!isBlur);
        DestroyCardBtn.gameObject.SetActive(!isBlur);
        ReadyBtn.gameObject.SetActive(!isBlur);
        HandCardCount.gameObject.SetActive(!isBlur);
        HandCardSortBtn.gameObject.SetActive(!isBlur);
    }

    /// <summary>
    /// Closes a fixed set of game popups; each round, battle or game change calls it so no window
    /// from the previous state stays open.
    /// </summary>
    private void CloseOnRoundChange()
    {
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.GameMonsterWindow);
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.GameStoreWindow);
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.GameCardLevelWindow);
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.GameCardSelectWindow);
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.GameBoxWindow);
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.GameCardPoolWindow);
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.GameBuffSelectWindow);
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.GameBuffDetailWindow);
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.GameHeroWindow);
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.GamePacketSelectWindow);
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.ItemDetailWindow);
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.SimpleDetailWindow);
        MgrSingleton<UIMgr>.Instance.CloseUI(EUI.CheatCardDetailWindow);
    }

    #endregion
}
