/*
 * Drives the room panel: it fills player slots from the current team, lets the leader start or
 * cancel matchmaking, and lets the player choose a hero and skin. Handlers are added on enable and
 * removed on disable; they tie DataMgr room and team changes and NetMgr gate responses to UI
 * updates. Each request is sent with GateSend, and the panel changes only when the matching L2C
 * callback arrives. IsMatching and the MatchStartTime room attribute decide which match button is
 * visible and whether a coroutine shows the elapsed match time each second. On match success it
 * disconnects from the gate and connects to the fight address with the returned token.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Proto;
using Button = UnityEngine.UI.Button;

/// <summary>
/// Every UI reference is resolved by fixed child paths in Awake, so renaming or moving those
/// children breaks the panel; Init fills the room name and player slots.
/// </summary>
public class RoomPanelBase : BaseUI
{
    private List<int> RuleList = new List<int>();

    private Text RoomName;

    private GameObject MatchState;
    private Text MatchStateValue;
    private Button MatchStartBtn;
    private Button MatchCancelBtn;
    private Button OpenSelectBtn;
    private Button BackBtn;
    private Dropdown EnterRule;

    private GameObject HeroSelect;
    private Transform HeroContent;
    /// <summary>
    /// Child 0 of the hero content is both the clone template and the first visible hero entry.
    /// </summary>
    private GameObject HeroItem;
    private Image HeroSkillIcon;
    private Text HeroSkillName;
    private Text HeroSkillDesc;
    private Transform HeroSkinContent;
    private GameObject HeroSkinItem;
    private Button HeroSelectBtn;
    private Button HeroHideBtn;

    //匹配倒计时
    private Coroutine MatchTimeLive;
    /// <summary>
    /// Slots are taken in child order under Main/PlayerInfo, so slot i shows team member i.
    /// </summary>
    private List<RoomPlayer> PlayerList;

    /// <summary>
    /// Hero whose skins are listed; compared by reference in OnHeroItemSelect and by HeroId when
    /// the hero list is refreshed.
    /// </summary>
    private HeroInfo CurrentSelectHero;
    /// <summary>
    /// Skin id sent by the select button; set from the chosen hero's CurrentSkin or from a skin
    /// toggle.
    /// </summary>
    private int CurrentSelectSkin;
    /// <summary>
    /// True from the match start callback until a cancel, a success or OnDisable resets it.
    /// </summary>
    private bool IsMatching;

    void Awake()
    {
        RoomName = transform.Find("Main/RoomInfo/RoomName").GetComponent<Text>();
        MatchState = transform.Find("Main/MatchState").gameObject;
        MatchStateValue = MatchState.transform.Find("Value").GetComponent<Text>();
        MatchStartBtn = transform.Find("Main/MatchStartBtn").GetComponent<Button>();
        MatchCancelBtn = transform.Find("Main/MatchCancelBtn").GetComponent<Button>();
        OpenSelectBtn = transform.Find("Main/OpenSelectBtn").GetComponent<Button>();
        BackBtn = transform.Find("BackBtn").GetComponent<Button>();
        EnterRule = transform.Find("Main/EnterRule").GetComponent<Dropdown>();

        HeroSelect = transform.Find("Main/HeroSelect").gameObject;
        HeroContent = HeroSelect.transform.Find("Frame/Hero/View/Content");
        HeroItem = HeroContent.GetChild(0).gameObject;
        HeroSkillIcon = HeroSelect.transform.Find("Frame/HeroSkill/Icon").GetComponent<Image>();
        HeroSkillName = HeroSelect.transform.Find("Frame/HeroSkill/Name").GetComponent<Text>();
        HeroSkillDesc = HeroSelect.transform.Find("Frame/HeroSkill/Desc").GetComponent<Text>();
        HeroSkinContent = HeroSelect.transform.Find("Frame/HeroSkin/View/Content");
        // Like HeroItem, the first skin child is both template and first entry.
        HeroSkinItem = HeroSkinContent.GetChild(0).gameObject;
        HeroSelectBtn = HeroSelect.transform.Find("Frame/SelectBtn").GetComponent<Button>();
        HeroHideBtn = HeroSelect.transform.Find("HideBtn").GetComponent<Button>();

        PlayerList = new List<RoomPlayer>();
        for (int i = 0; i < transform.Find("Main/PlayerInfo").childCount; i++)
        {
            PlayerList.Add(transform.Find("Main/PlayerInfo").GetChild(i).GetComponent<RoomPlayer>());
        }
    }

    void Start()
    {

    }

    void OnEnable()
    {
        // Adding here and removing in OnDisable keeps a single registration of each handler across
        // repeated enables.
        AddListener();
    }

    void OnDisable()
    {
        ClearListener();

        // The timer coroutine belongs to this panel; IsMatching is reset so the next Init shows
        // the start button again.
        if (MatchTimeLive != null)
        {
            StopCoroutine(MatchTimeLive);
        }

        IsMatching = false;
    }

    void OnDestroy()
    {
        RoomName = null;
        MatchState = null;
        MatchStartBtn = null;
        MatchCancelBtn = null;
        BackBtn = null;

        PlayerList.Clear();
        PlayerList = null;

        // A team still being set when the panel is destroyed means the player never confirmed
        // leaving, so a quit request is sent.
        if (MgrSingleton<DataMgr>.Instance.RoomData.Team != null)
        {
            C2L_TeamQuit dto = new C2L_TeamQuit();
            MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_TeamQuit, dto);
        }
    }

    private void AddListener()
    {
        //匹配时间
        MgrSingleton<DataMgr>.Instance.AddRoomAttrLongAction(ERoomLongAttribute.MatchStartTime, OnMatchStartTimeChange);

        //房间
        MgrSingleton<DataMgr>.Instance.AddTeamAction(OnTeamInfoModify);

        EnterRule.onValueChanged.AddListener(OnEnterRuleChange);
        // ButtonHelper routes clicks by state: Normal sends the match request, Gray only shows a
        // hint.
        MatchStartBtn.GetComponent<ButtonHelper>().SetNormalClickCallback(OnMatchStartBtnNormalClick);
        MatchStartBtn.GetComponent<ButtonHelper>().SetGrayClickCallback(OnMatchStartBtnGrayClick);
        MatchCancelBtn.onClick.AddListener(OnMatchCancelBtnClick);
        OpenSelectBtn.onClick.AddListener(OnOpenSelectBtnClick);
        BackBtn.onClick.AddListener(OnBackBtnClick);

        HeroSelectBtn.onClick.AddListener(OnHeroSelectBtnClick);
        HeroHideBtn.onClick.AddListener(OnHeroHideBtnClick);

        MgrSingleton<NetMgr>.Instance.L2C_MatchStart_Callback += OnMatchStartCallback;
        MgrSingleton<NetMgr>.Instance.L2C_MatchCancel_Callback += OnMatchCancelCallback;
        MgrSingleton<NetMgr>.Instance.L2C_MatchSuccess_Callback += OnMatchSuccessCallback;

        //退出房间的消息通知
        MgrSingleton<NetMgr>.Instance.L2C_TeamQuit_Callback += OnRoomQuitCallback;

        MgrSingleton<NetMgr>.Instance.L2C_HeroList_Callback += OnHeroListCallback;
        MgrSingleton<NetMgr>.Instance.L2C_SelectSkin_Callback += OnSkinSelectCallback;
    }

    private void ClearListener()
    {
        //匹配时间
        MgrSingleton<DataMgr>.Instance.RemoveRoomAttrLongAction(ERoomLongAttribute.MatchStartTime, OnMatchStartTimeChange);

        //房间
        MgrSingleton<DataMgr>.Instance.RemoveTeamAction(OnTeamInfoModify);

        EnterRule.onValueChanged.RemoveListener(OnEnterRuleChange);
        // One call clears both the normal and gray callbacks set in AddListener.
        MatchStartBtn.GetComponent<ButtonHelper>().ClearClickCallback();
        MatchCancelBtn.onClick.RemoveListener(OnMatchCancelBtnClick);
        OpenSelectBtn.onClick.RemoveListener(OnOpenSelectBtnClick);
        BackBtn.onClick.RemoveListener(OnBackBtnClick);

        HeroSelectBtn.onClick.RemoveListener(OnHeroSelectBtnClick);
        HeroHideBtn.onClick.RemoveListener(OnHeroHideBtnClick);

        MgrSingleton<NetMgr>.Instance.L2C_MatchStart_Callback -= OnMatchStartCallback;
        MgrSingleton<NetMgr>.Instance.L2C_MatchCancel_Callback -= OnMatchCancelCallback;
        MgrSingleton<NetMgr>.Instance.L2C_MatchSuccess_Callback -= OnMatchSuccessCallback;

        //退出房间的消息通知
        MgrSingleton<NetMgr>.Instance.L2C_TeamQuit_Callback -= OnRoomQuitCallback;

        MgrSingleton<NetMgr>.Instance.L2C_HeroList_Callback -= OnHeroListCallback;
        MgrSingleton<NetMgr>.Instance.L2C_SelectSkin_Callback -= OnSkinSelectCallback;
    }

    //其他界面调用
    public void Init(int cardType = -1)
    {
        // Room name and slot count come from the config of the room's match model.
        MatchModelConfig matchModelConfig = MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(MgrSingleton<DataMgr>.Instance.RoomData.MatchModel);

        RoomName.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(matchModelConfig.PatternName);
        MatchStateValue.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(2000022);
        MatchStartBtn.gameObject.SetActive(!IsMatching);
        MatchCancelBtn.gameObject.SetActive(IsMatching);

        for (int i = 0; i < PlayerList.Count; i++)
        {
            // Only the first MaxMemberNum slots stay visible; with 5 slots and MaxMemberNum 3,
            // slots 0 to 2 are shown.
            PlayerList[i].gameObject.SetActive(i < matchModelConfig.MaxMemberNum);
        }

        FreshPlayer();
    }

    private void FreshPlayer()
    {
        // Stays true only while a team exists and every shown member has a skin above zero.
        bool canStart = true;

        if (MgrSingleton<DataMgr>.Instance.RoomData.Team != null && MgrSingleton<DataMgr>.Instance.RoomData.Team.Members.Count > 0)
        {
            List<TeamMemberInfo> memberList = MgrSingleton<DataMgr>.Instance.RoomData.Team.Members;
            for (int i = 0; i < memberList.Count; i++)
            {
                // Members whose slot Init hid are neither shown nor checked for a skin.
                if (PlayerList[i].gameObject.activeInHierarchy)
                {
                    PlayerList[i].SetInfo(memberList[i]);

                    if (memberList[i].CurrentSkin <= 0)
                    {
                        canStart = false;
                    }
                }
            }
        }
        else
        {
            // With no team or no members, every visible slot is cleared and starting is blocked.
            for (int i = 0; i < PlayerList.Count; i++)
            {
                if (PlayerList[i].gameObject.activeInHierarchy)
                {
                    PlayerList[i].SetInfo(null);
                    canStart = false;
                }
            }
        }

        // If Team is null, canStart is already false, so LeaderId is never read; only the leader
        // gets a clickable start button.
        if (canStart && MgrSingleton<DataMgr>.Instance.PlayerData.RoleId == MgrSingleton<DataMgr>.Instance.RoomData.Team.LeaderId)
        {
            MatchStartBtn.GetComponent<ButtonHelper>().SetState(ButtonHelper.EButtonState.Normal);
        }
        else
        {
            MatchStartBtn.GetComponent<ButtonHelper>().SetState(ButtonHelper.EButtonState.Gray);
        }

        // Cancel is shown on a team refresh only while matching.
        MatchCancelBtn.gameObject.SetActive(IsMatching);
    }

    private void OnMatchStartTimeChange(long time)
    {
        // A positive value is a match start timestamp; any running timer is stopped first so only
        // one coroutine updates the text.
        if (time > 0)
        {
            //开始匹配
            if (MatchTimeLive != null)
            {
                StopCoroutine(MatchTimeLive);
                MatchTimeLive = null;
            }

            MatchTimeLive = StartCoroutine(RoomTimeRun());
        }
        else
        {
            if (MatchTimeLive != null)
            {
                StopCoroutine(MatchTimeLive);
                MatchTimeLive = null;
            }

            MatchStateValue.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(2000022);
        }
    }
    private IEnumerator RoomTimeRun()
    {
        // Elapsed seconds since MatchStartTime by gate server time, split into minutes and
        // seconds; 125 seconds gives "02" and "05".
        long tempSec = TimeUtility.GetTimeDistance(MgrSingleton<DataMgr>.Instance.RoomData.MatchStartTime, MgrSingleton<NetMgr>.Instance.GetGateServerTime(), ETimeUnit.Second);
        MatchStateValue.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(2000021, (tempSec / 60).ToString("00"), (tempSec % 60).ToString("00"));
        // One wait object is reused each tick, and real time keeps the count running regardless of
        // Time.timeScale.
        WaitForSecondsRealtime wait = new WaitForSecondsRealtime(1);
        // Loops until stopped by OnMatchStartTimeChange or OnDisable; the first update happens
        // before the first wait.
        while (true)
        {
            tempSec = TimeUtility.GetTimeDistance(MgrSingleton<DataMgr>.Instance.RoomData.MatchStartTime, MgrSingleton<NetMgr>.Instance.GetGateServerTime(), ETimeUnit.Second);
            MatchStateValue.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(2000021, (tempSec / 60).ToString("00"), (tempSec % 60).ToString("00"));
            yield return wait;
        }
    }

    private void OnMatchStartCallback(L2C_MatchStart data)
    {
        // The server time becomes the MatchStartTime that RoomTimeRun measures from.
        MgrSingleton<DataMgr>.Instance.ModifyRoomAttrLong(ERoomLongAttribute.MatchStartTime, data.ServerTime);
        IsMatching = true;

        MatchStartBtn.gameObject.SetActive(!IsMatching);
        MatchCancelBtn.gameObject.SetActive(IsMatching);

        // While matching, slot buttons, the rule dropdown and the hero picker are locked.
        SetBtnState(false);
    }
    private void OnMatchCancelCallback(L2C_MatchCancel data)
    {
        // -1 clears the start time and unlocks the controls the start callback locked.
        MgrSingleton<DataMgr>.Instance.ModifyRoomAttrLong(ERoomLongAttribute.MatchStartTime, -1);
        IsMatching = false;

        MatchStartBtn.gameObject.SetActive(!IsMatching);
        MatchCancelBtn.gameObject.SetActive(IsMatching);

        SetBtnState(true);
    }

    private void OnMatchSuccessCallback(L2C_MatchSuccess data)
    {
        MgrSingleton<DataMgr>.Instance.ModifyRoomAttrLong(ERoomLongAttribute.MatchStartTime, -1);
        IsMatching = false;
        // Both buttons are hidden because the panel is handing off to the fight connection.
        MatchStartBtn.gameObject.SetActive(IsMatching);
        MatchCancelBtn.gameObject.SetActive(IsMatching);

        // The gate connection is dropped before the fight connection is opened with the
        // server-given address and token.
        MgrSingleton<NetMgr>.Instance.DisconnectGate();
        MgrSingleton<NetMgr>.Instance.ConnectFight(data.Address, data.Token);
    }

    private void OnTeamInfoModify(L2C_TeamInfo data)
    {
        FreshPlayer();
    }

    /// <summary>
    /// Back only sends the request; the panel closes when the server confirms the quit here.
    /// </summary>
    private void OnRoomQuitCallback(L2C_TeamQuit data)
    {
        //退出房间
        Close();
    }


    private void OnHeroListCallback(L2C_HeroList data)
    {
        // All pooled entries are hidden first so entries beyond the new list length stay hidden.
        for (int i = 0; i < HeroContent.childCount; i++)
        {
            HeroContent.GetChild(i).gameObject.SetActive(false);
        }
        // Sorted by HeroId descending, then entries with HeroId 0 or no current skin are dropped;
        // ids 3, 7, 0 become 7, 3.
        List<HeroInfo> heroList = data.Heros.OrderByDescending(x => x.HeroId).ToList();
        heroList.RemoveAll(h => h.HeroId == 0 || h.CurrentSkin == 0);
        for (int i = 0; i < heroList.Count; i++)
        {
            GameObject go;
            // When the pool is short, the template is cloned; the clone becomes the last child, so
            // GetChild(i) returns it.
            if (i >= HeroContent.childCount)
            {
                go = GameObject.Instantiate(HeroItem, HeroContent);
            }
            go = HeroContent.GetChild(i).gameObject;
            go.SetActive(true);

            // go is declared per iteration, so each async sprite callback writes into its own
            // entry.
            int index = i;
            go.GetComponent<ToggleHelper>().Init(OnHeroItemSelect, heroList[index]);
            // Events are cleared before adding so reused entries do not stack hover handlers.
            go.GetComponent<UITriggerHelper>().RemoveAllEvent();
            go.GetComponent<UITriggerHelper>().AddEvent(UITriggerHelper.EEventType.Enter, OnHeroItemEnter, go);
            go.GetComponent<UITriggerHelper>().AddEvent(UITriggerHelper.EEventType.Exit, OnHeroItemExit, go);
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite/Hero/hero_icon_{heroList[index].HeroId}.png", (sp) =>
            {
                go.transform.Find("Image").GetComponent<Image>().sprite = sp;
            });
        }

        // The previously chosen hero is found by HeroId; FindIndex gives -1 when it is gone, which
        // falls back to the first entry.
        int selectIndex = 0;
        if (CurrentSelectHero != null)
        {
            selectIndex = heroList.FindIndex(h => h.HeroId == CurrentSelectHero.HeroId);
        }
        if (selectIndex < 0)
        {
            selectIndex = 0;
        }
        // The toggle is set without firing onValueChanged, then ToggleHelper.OnToggle(true) is
        // called directly.
        HeroContent.GetChild(selectIndex).GetComponent<Toggle>().SetIsOnWithoutNotify(true);
        HeroContent.GetChild(selectIndex).GetComponent<ToggleHelper>().OnToggle(true);

        int skinindex = 0;
        // The previous skin is looked up in the current hero's skins; when it is missing, the
        // first skin entry is chosen.
        if (CurrentSelectSkin > 0)
        {
            skinindex = CurrentSelectHero.HeroSkins.FindIndex(s => s == CurrentSelectSkin);
        }
        if (skinindex < 0)
        {
            skinindex = 0;
        }
        HeroSkinContent.GetChild(skinindex).GetComponent<Toggle>().SetIsOnWithoutNotify(true);
        HeroSkinContent.GetChild(skinindex).GetComponent<ToggleHelper>().OnToggle(true);
    }

    private void OnSkinSelectCallback(L2C_SelectSkin data)
    {
        // On error the picker stays open and nothing changes locally.
        if (data.Error != (int)EErrorCode.Success)
        {
            Log.NetError("[L2C_SelectSkin] Error Code:[{0}]  Msg:[{1}]", data.Error, data.Message);
            return;
        }

        // A successful skin selection closes the picker; the team refresh then updates slots and
        // the start button.
        HeroSelect.SetActive(false);
    }

    private void OnMatchStartBtnNormalClick(object[] args)
    {
        //发送开始匹配请求
        C2L_MatchStart dto = new C2L_MatchStart();
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_MatchStart, dto);
    }

    private void OnMatchStartBtnGrayClick(object[] args)
    {
        // The gray state means FreshPlayer found no team, a member without a skin, or a player who
        // is not the leader.
        MgrSingleton<UIMgr>.Instance.PopLine("需要选择英雄后才可以开始匹配");
    }

    private void OnMatchCancelBtnClick()
    {
        //发送取消匹配请求
        C2L_MatchCancel dto = new C2L_MatchCancel();
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_MatchCancel, dto);
    }

    private void OnOpenSelectBtnClick()
    {
        ShowHeroSelect();
    }

    private void OnEnterRuleChange(int index)
    {

    }

    private void OnBackBtnClick()
    {
        C2L_TeamQuit dto = new C2L_TeamQuit();
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_TeamQuit, dto);
    }
    void OnMaskBtnClick()
    {
        MgrSingleton<UIMgr>.Instance.PopLine("退出房间后才可进入其他界面");
    }

    private void OnHeroSelectBtnClick()
    {
        C2L_SelectSkin dto = new C2L_SelectSkin();
        // Sends whatever skin id is current; 0 if no hero or skin has been chosen yet.
        dto.SkinId = CurrentSelectSkin;
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_SelectSkin, dto);
    }

    private void OnHeroHideBtnClick()
    {
        HeroSelect.SetActive(false);
    }

    private void OnHeroItemSelect(bool isSelected, object[] args)
    {
        if (isSelected)
        {
            // Selecting the same HeroInfo instance again returns early, so the skin list is not
            // rebuilt.
            if (CurrentSelectHero == args[0] as HeroInfo)
            {
                return;
            }
            CurrentSelectHero = args[0] as HeroInfo;

            // Skill icon, name and description come from the buff config of the hero's first
            // SkillId; with no skills the panel is left as it was.
            if (MgrSingleton<ConfigMgr>.Instance.GetHeroConfig(CurrentSelectHero.HeroId).SkillId.Length > 0)
            {
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite/Icon/BuffIcon/buff_icon_{MgrSingleton<ConfigMgr>.Instance.GetHeroConfig(CurrentSelectHero.HeroId).SkillId[0]}.png", (sp) =>
                {
                    // A failed load keeps the previous icon.
                    if (sp != null)
                    {
                        HeroSkillIcon.sprite = sp;
                        HeroSkillIcon.color = Color.white;
                    }
                });

                HeroSkillName.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(MgrSingleton<ConfigMgr>.Instance.GetHeroConfig(CurrentSelectHero.HeroId).SkillId[0]).Name);
                HeroSkillDesc.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(MgrSingleton<ConfigMgr>.Instance.GetHeroConfig(CurrentSelectHero.HeroId).SkillId[0]).Description);
            }
            
            // Skin entries use the same pooling as the hero list: hide all, reuse or clone, then
            // show the needed count.
            for (int i = 0; i < HeroSkinContent.childCount; i++)
            {
                HeroSkinContent.GetChild(i).gameObject.SetActive(false);
            }
            for (int i = 0; i < CurrentSelectHero.HeroSkins.Count; i++)
            {
                GameObject go;
                if (i >= HeroSkinContent.childCount)
                {
                    go = GameObject.Instantiate(HeroSkinItem, HeroSkinContent);
                }
                go = HeroSkinContent.GetChild(i).gameObject;
                go.SetActive(true);

                int index = i;
                go.GetComponent<ToggleHelper>().Init(OnHeroSkinItemSelect, CurrentSelectHero.HeroSkins[index]);
                go.transform.Find("Name").GetComponent<Text>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetHeroSkinConfig(CurrentSelectHero.HeroSkins[index]).Name);
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite/Hero/hero_skin_{CurrentSelectHero.HeroSkins[index]}.png", (sp) =>
                {
                    go.transform.Find("Image").GetComponent<Image>().sprite = sp;
                });
            }

            // Highlights the hero's current skin; with skins 101 and 102 and CurrentSkin 102 the
            // index is 1, and a missing skin gives 0.
            int skinindex = CurrentSelectHero.HeroSkins.FindIndex(index => index == CurrentSelectHero.CurrentSkin);
            if (skinindex < 0)
            {
                skinindex = 0;
            }
            // The pending choice resets to the hero's current skin, so switching heroes discards
            // an earlier skin pick.
            CurrentSelectSkin = CurrentSelectHero.CurrentSkin;
            HeroSkinContent.GetChild(skinindex).GetComponent<Toggle>().SetIsOnWithoutNotify(true);
            HeroSkinContent.GetChild(skinindex).GetComponent<ToggleHelper>().OnToggle(true);
        }
    }

    /// <summary>
    /// The hovered entry arrives as args[0] because AddEvent was given that entry's GameObject.
    /// </summary>
    private void OnHeroItemEnter(object[] obj)
    {
        ((GameObject)obj[0]).transform.Find("Selecting").gameObject.SetActive(true);
    }

    private void OnHeroItemExit(object[] obj)
    {
        ((GameObject)obj[0]).transform.Find("Selecting").gameObject.SetActive(false);
    }

    /// <summary>
    /// args[0] is the skin id passed to ToggleHelper.Init when the skin entry was filled.
    /// </summary>
    private void OnHeroSkinItemSelect(bool isSelected, object[] args)
    {
        if (isSelected)
        {
            CurrentSelectSkin = (int)args[0];
        }
    }

    /// <summary>
    /// The picker opens at once; its content is filled when the L2C_HeroList response arrives.
    /// </summary>
    public void ShowHeroSelect()
    {
        HeroSelect.SetActive(true);
        C2L_HeroList dto = new C2L_HeroList();
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_HeroList, dto);
    }

    /// <summary>
    /// Called with false on match start and true on match cancel; it only touches visible slots.
    /// </summary>
    private void SetBtnState(bool isOpen)
    {
        for (int i = 0; i < PlayerList.Count; i++)
        {
            if (PlayerList[i].gameObject.activeInHierarchy)
            {
                PlayerList[i].SetBtnState(isOpen);
            }
        }
        // Disabling the Dropdown component stops rule changes while matching.
        EnterRule.enabled = isOpen;
        OpenSelectBtn.gameObject.SetActive(isOpen);
        if (!isOpen)
        {
            // The picker is closed on lock so a skin cannot be sent during matching.
            HeroSelect.SetActive(false);
        }
    }
}
