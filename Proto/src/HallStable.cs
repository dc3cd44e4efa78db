/*
 * Runs the main hall screen: buttons that open the other panels or ask to quit, a paged
 * leaderboard, and the switch to a fight server when the server reports a reconnect. Awake finds
 * the UI nodes and registers every handler, and OnDestroy removes the same ones. Start sends a
 * fixed sequence: the logic-finish notice, then after 0.1 s the page-1 rank request, then, once
 * RoomData exists with a TeamID other than -1, the reconnect check. Rank replies are drawn only if
 * they match CurrentPage. Page 1 fills the three top slots and then the generic rows, while other
 * pages fill only the generic rows.
 */
using Proto;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HallStable : BaseUI
{
    #region
    private Transform Group;
    private ButtonHelper ModeBtn;
    private ButtonHelper WarehouseBtn;
    private ButtonHelper ShopBtn;
    private ButtonHelper CollectBtn;
    private ButtonHelper ExitBtn;
    /// <summary>
    /// Generic leaderboard rows, in child order. They exclude the three top slots. Awake rebuilds
    /// this list.
    /// </summary>
    private List<GameObject> RankObjs = new List<GameObject>();
    private Transform Rank;
    private Transform RankContent;
    private GameObject Rank_First;
    private GameObject Rank_Second;
    private GameObject Rank_Third;
    private GameObject RankSelf;
    /// <summary>
    /// The page whose rank reply will be drawn. It starts at 1 to match the request that Start
    /// sends.
    /// </summary>
    private int CurrentPage = 1;
    private Transform Pages;
    #endregion
    private void Awake()
    {
        Group = transform.Find("Main/Group");
        ModeBtn = Group.Find("ModeBtn").GetComponent<ButtonHelper>();
        WarehouseBtn = Group.Find("WarehouseBtn").GetComponent<ButtonHelper>();
        ShopBtn = Group.Find("ShopBtn").GetComponent<ButtonHelper>();
        CollectBtn = Group.Find("CollectBtn").GetComponent<ButtonHelper>();
        ExitBtn = Group.Find("ExitBtn").GetComponent<ButtonHelper>();

        Rank = transform.Find("Main/Rank");
        RankContent = Rank.Find("Frame/Content");
        Rank_First = RankContent.Find("First").gameObject;
        Rank_Second = RankContent.Find("Second").gameObject;
        Rank_Third = RankContent.Find("Third").gameObject;
        RankObjs = new List<GameObject>();
        // Starts at child index 3, so the first three children of the content node never become
        // generic rows. For example, 13 children give 10 rows.
        for (int i = 3; i < RankContent.childCount; i++)
        {
            RankObjs.Add(RankContent.GetChild(i).gameObject);
        }
        RankSelf = Rank.Find("Frame/Self").gameObject;
        Pages = Rank.Find("Frame/Pages");
        AddListener();
    }
    private void OnEnable()
    {
    }
    private IEnumerator Start()
    {
        WaitForSeconds wait = new WaitForSeconds(0.1f);
        C2L_PlayerIntoLogicFinish finish = new C2L_PlayerIntoLogicFinish();
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_PlayerIntoLogicFinish, finish);
        yield return wait;
        C2L_RankInfo info = new C2L_RankInfo();
        info.RankType = 1;
        info.Page = 1;
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_RankInfo, info);
        yield return wait;
        // Blocks the rest of the coroutine until room data has been filled with a real team ID.
        // Without this wait, the reconnect check would be sent before the room state it relies on
        // exists.
        yield return new WaitUntil(() => MgrSingleton<DataMgr>.Instance.RoomData != null && MgrSingleton<DataMgr>.Instance.RoomData.TeamID != -1);
        C2L_CheckReconnect teamTeamInfo = new C2L_CheckReconnect();
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_CheckReconnect, teamTeamInfo);
    }
    private void OnDestroy()
    {
        ClearListener();
    }
    private void AddListener()
    {
        MgrSingleton<DataMgr>.Instance.AddPlayerAttrStringAction(ERoleStringAttribute.RoleName, OnRoleNameChange);
        MgrSingleton<NetMgr>.Instance.L2C_CheckReconnect_Callback += OnCheckReconnectCallback;
        MgrSingleton<NetMgr>.Instance.L2C_SaveReconnect_Callback += OnSaveReconnectCallback;
        MgrSingleton<NetMgr>.Instance.L2C_ApplicationQuit_Callback += OnApplicationQuitCallback;
        MgrSingleton<NetMgr>.Instance.L2C_RankInfo_Callback += OnRankInfoCallback;
        MgrSingleton<NetMgr>.Instance.L2C_RankAward_Callback += OnRankAwardCallback;
        ModeBtn.SetNormalClickCallback(OnModeBtnClick);
        WarehouseBtn.SetNormalClickCallback(OnWarehouseBtnClick);
        ShopBtn.SetNormalClickCallback(OnShopBtnClick);
        CollectBtn.SetNormalClickCallback(OnCollectBtnClick);
        ExitBtn.SetNormalClickCallback(OnExitBtnClick);
        // The toggle at child i asks for page i + 1, so the third toggle requests page 3. The page
        // number is copied into a local variable so that each handler registration keeps its own
        // value.
        for (int i = 0; i < Pages.childCount; i++)
        {
            int page = i + 1;
            ToggleHelper toggleHelper = Pages.GetChild(i).GetComponent<ToggleHelper>();
            toggleHelper.Init(OnPageItemSelect, page);
        }
    }
    private void ClearListener()
    {
        MgrSingleton<DataMgr>.Instance.RemovePlayerAttrStringAction(ERoleStringAttribute.RoleName, OnRoleNameChange);
        MgrSingleton<NetMgr>.Instance.L2C_CheckReconnect_Callback -= OnCheckReconnectCallback;
        MgrSingleton<NetMgr>.Instance.L2C_SaveReconnect_Callback -= OnSaveReconnectCallback;
        MgrSingleton<NetMgr>.Instance.L2C_ApplicationQuit_Callback -= OnApplicationQuitCallback;
        MgrSingleton<NetMgr>.Instance.L2C_RankInfo_Callback -= OnRankInfoCallback;
        MgrSingleton<NetMgr>.Instance.L2C_RankAward_Callback -= OnRankAwardCallback;
        ModeBtn.ClearClickCallback();
        WarehouseBtn.ClearClickCallback();
        ShopBtn.ClearClickCallback();
        CollectBtn.ClearClickCallback();
        ExitBtn.ClearClickCallback();
        for (int i = 0; i < Pages.childCount; i++)
        {
            ToggleHelper toggleHelper = Pages.GetChild(i).GetComponent<ToggleHelper>();
            // Re-initialising with null detaches OnPageItemSelect from each toggle.
            toggleHelper.Init(null);
        }
    }
    private void OnRankInfoCallback(L2C_RankInfo data)
    {
        // Replies for any page other than the last one selected are dropped, so a late answer for
        // an earlier toggle cannot overwrite the current list.
        if (data.Page == CurrentPage)
        {
            if (data.Page == 1)
            {
                SetRankItem(Rank_First, data.Ranks.Count > 0 ? data.Ranks[0] : null, true);
                SetRankItem(Rank_Second, data.Ranks.Count > 1 ? data.Ranks[1] : null, true);
                SetRankItem(Rank_Third, data.Ranks.Count > 2 ? data.Ranks[2] : null, true);
                // Every generic row is hidden first, so rows left over from a longer earlier page
                // do not stay visible.
                for (int i = 0; i < RankObjs.Count; i++)
                {
                    SetRankItem(RankObjs[i], null);
                }
                // Entries after the third go into generic rows shifted down by three. With 5
                // entries, entries 3 and 4 land in rows 0 and 1.
                for (int i = 3; i < data.Ranks.Count; i++)
                {
                    SetRankItem(RankObjs[i - 3], data.Ranks[i]);
                }
            }
            else
            {
                SetRankItem(Rank_First, null, true);
                SetRankItem(Rank_Second, null, true);
                SetRankItem(Rank_Third, null, true);
                for (int i = 0; i < RankObjs.Count; i++)
                {
                    SetRankItem(RankObjs[i], null);
                }
                // On pages after the first, entry i goes straight into row i and the three top
                // slots stay hidden.
                for (int i = 0; i < data.Ranks.Count; i++)
                {
                    SetRankItem(RankObjs[i], data.Ranks[i]);
                }
            }
            // The player's own row is refreshed with every accepted reply. A null Self hides it.
            SetRankItem(RankSelf, data.Self);
        }
    }
    private void OnRankAwardCallback(L2C_RankAward data)
    {
    }
    #region 断线重连
    private void OnCheckReconnectCallback(L2C_CheckReconnect data)
    {
        // A non-zero error aborts the reconnect. A zero Token means there is no fight to rejoin.
        if (data.Error != 0)
        {
            Log.NetError("断线重连检查错误：[{0}]{1}", data.Error, data.Message);
            return;
        }
        if (data.Token == 0)
        {
            Log.Info("无需断线重连");
            return;
        }
        // The match model is stored before the gate connection is dropped, so it is already in
        // place when the fight connection is made with the given address and token.
        MgrSingleton<DataMgr>.Instance.RoomData.MatchModel = data.MatchModel;
        MgrSingleton<NetMgr>.Instance.DisconnectGate();
        MgrSingleton<NetMgr>.Instance.ConnectFight(data.Address, data.Token);
    }
    private void OnSaveReconnectCallback(L2C_SaveReconnect data)
    {
        if (data.Error != 0)
        {
            Log.NetError("存档重连检查错误：[{0}]{1}", data.Error, data.Message);
            return;
        }
        // Unlike the reconnect check, this path also needs a non-zero match model. If either the
        // model or the token is zero, nothing happens beyond the log.
        if (data.MatchModel == 0 || data.Token == 0)
        {
            Log.NetError("存档重连参数错误  模式：[{0}]  Token：[{1}]", data.MatchModel, data.Token);
            return;
        }
        MgrSingleton<DataMgr>.Instance.RoomData.MatchModel = data.MatchModel;
        MgrSingleton<NetMgr>.Instance.DisconnectGate();
        MgrSingleton<NetMgr>.Instance.ConnectFight(data.Address, data.Token);
    }
    #endregion
    private void OnRoleNameChange(string name)
    {
    }
    /// <summary>
    /// The game quits only after the server answers the quit request sent by the exit button. The
    /// trade and gate connections are closed before Application.Quit.
    /// </summary>
    private void OnApplicationQuitCallback(L2C_ApplicationQuit data)
    {
        Log.Net("收到服务器返回可以退出");
        MgrSingleton<NetMgr>.Instance.DisconnectTrade();
        MgrSingleton<NetMgr>.Instance.DisconnectGate();
        Application.Quit();
    }
    private void OnModeBtnClick(object[] obj)
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.ModeSelectPanel);
    }
    private void OnWarehouseBtnClick(object[] obj)
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.WarehousePanel);
    }
    private void OnShopBtnClick(object[] obj)
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.ShopPanel);
    }
    private void OnCollectBtnClick(object[] obj)
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.CatalogPanel);
    }
    private void OnExitBtnClick(object[] obj)
    {
        C2L_ApplicationQuit quit = new C2L_ApplicationQuit();
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_ApplicationQuit, quit);
    }
    private void OnAwardBtnClick(object[] obj)
    {
        int AwardConfigId = (int)obj[0];
    }
    /// <summary>
    /// Only the toggle being switched on triggers a request. The page comes from the argument given
    /// at Init, and CurrentPage is set before sending so the matching reply is accepted.
    /// </summary>
    private void OnPageItemSelect(bool isOn, object[] args)
    {
        if (isOn)
        {
            int page = (int)args[0];
            CurrentPage = page;
            C2L_RankInfo info = new C2L_RankInfo();
            info.RankType = 1;
            info.Page = page;
            MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_RankInfo, info);
        }
    }
    /// <summary>
    /// A null info hides the row. isSpecial skips the Rank text, which top slots do not set. A rank
    /// of 0 is shown as "--".
    /// </summary>
    private void SetRankItem(GameObject item, RankInfo info, bool isSpecial = false)
    {
        if (info != null)
        {
            item.SetActive(true);
            if (!isSpecial)
                item.transform.Find("Rank").GetComponent<TextMeshProUGUI>().text = info.Rank == 0 ? "--" : info.Rank.ToString();
            item.transform.Find("Img/Name").GetComponent<TextMeshProUGUI>().text = info.Name;
            // The flag loads asynchronously, and the callback writes to the item it captured. If
            // loading fails, the flag image turns fully transparent and the path is logged.
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Main/country_icon_{0}.png", info.Country), (sp) =>
            {
                if (sp != null)
                {
                    item.transform.Find("Flag").GetComponent<Image>().color = Color.white;
                    item.transform.Find("Flag").GetComponent<Image>().sprite = sp;
                }
                else
                {
                    item.transform.Find("Flag").GetComponent<Image>().color = Color.clear;
                    Log.Error("加载国旗图标失败：{0}", string.Format("Assets/UI/Sprite2/Main/country_icon_{0}.png", info.Country));
                }
            });
            item.transform.Find("Level").GetComponent<TextMeshProUGUI>().text = info.Param.ToString();
            // Only rows that have an AwardBtn child get a click handler, and it passes the entry's
            // AwardConfigId as the handler's first argument.
            if (item.transform.Find("AwardBtn") != null)
                item.transform.Find("AwardBtn").GetComponent<ButtonHelper>().SetNormalClickCallback(OnAwardBtnClick, info.AwardConfigId);
        }
        else
        {
            item.SetActive(false);
        }
    }
}
