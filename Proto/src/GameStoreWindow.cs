/*
 * Runs the in-game card store window: four rows of GameStoreItem slots, a list of card level rows,
 * a refresh button and closing. Start asks the fight server for store data. Each F2C_StoreInfo
 * passed to OnStoreInfoModify fills the rows by index and redraws the level list. CheckFreshBtn
 * sets the refresh cost and gray state at start, after store data and after consume changes.
 * Listeners are added in OnEnable and removed in OnDisable, so only an enabled window gets
 * updates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MessagePack;
using Proto;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameStoreWindow : BaseUI
{
    /// <summary>
    /// Each list holds the GameStoreItem of every child under its row, in hierarchy order; slot i
    /// shows entry i of the matching Cards list.
    /// </summary>
    private List<GameStoreItem> CardList1 = new List<GameStoreItem>();
    private List<GameStoreItem> CardList2 = new List<GameStoreItem>();
    private List<GameStoreItem> CardList3 = new List<GameStoreItem>();
    private List<GameStoreItem> CardList4 = new List<GameStoreItem>();
    /// <summary>
    /// Child objects of CardLevel/Content, filled from the top with the highest level key first.
    /// </summary>
    private List<GameObject> CardLevelList = new List<GameObject>();

    private Transform CardContent1;
    private Transform CardContent2;
    private Transform CardContent3;
    private Transform CardContent4;
    private Button FreshBtn;
    private Button CloseBtn;

    private Transform CardLevel;

    private void Awake()
    {
        CardContent1 = transform.Find("Main/CardContent1");
        for (int i = 0; i < CardContent1.childCount; i++)
        {
            CardList1.Add(CardContent1.GetChild(i).GetComponent<GameStoreItem>());
        }

        CardContent2 = transform.Find("Main/CardContent2");
        for (int i = 0; i < CardContent2.childCount; i++)
        {
            CardList2.Add(CardContent2.GetChild(i).GetComponent<GameStoreItem>());
        }

        CardContent3 = transform.Find("Main/CardContent3");
        for (int i = 0; i < CardContent3.childCount; i++)
        {
            CardList3.Add(CardContent3.GetChild(i).GetComponent<GameStoreItem>());
        }

        CardContent4 = transform.Find("Main/CardContent4");
        for (int i = 0; i < CardContent4.childCount; i++)
        {
            CardList4.Add(CardContent4.GetChild(i).GetComponent<GameStoreItem>());
        }

        FreshBtn = transform.Find("Main/FreshBtn").GetComponent<Button>();

        // A Button on the window root itself; clicking it closes the window.
        CloseBtn = GetComponent<Button>();

        CardLevel = transform.Find("CardLevel/Content");
        for (int i = 0; i < CardLevel.childCount; i++)
        {
            CardLevelList.Add(CardLevel.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// CheckFreshBtn runs before any store data arrives, so the refresh cost shows from the start.
    /// Store data comes in through the action registered in OnEnable, which Unity calls before
    /// Start.
    /// </summary>
    private void Start()
    {
        CheckFreshBtn();

        C2F_StoreInfo proto = new C2F_StoreInfo();
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_StoreInfo, proto);
    }

    private void OnEnable()
    {
        MgrSingleton<DataMgr>.Instance.AddGameStoreAction(OnStoreInfoModify);

        MgrSingleton<DataMgr>.Instance.AddGameConsumeAction(OnGameConsumeModify);

        FreshBtn.GetComponent<ButtonHelper>().SetGrayClickCallback(OnFreshBtnGrayClick);
        FreshBtn.GetComponent<ButtonHelper>().SetNormalClickCallback(OnFreshBtnNormalClick);

        CloseBtn.onClick.AddListener(Close);

        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnDisable()
    {
        MgrSingleton<DataMgr>.Instance.RemoveGameStoreAction(OnStoreInfoModify);

        MgrSingleton<DataMgr>.Instance.RemoveGameConsumeAction(OnGameConsumeModify);

        FreshBtn.GetComponent<ButtonHelper>().ClearClickCallback();

        CloseBtn.onClick.RemoveListener(Close);

        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    /// <summary>
    /// Each row is filled by index. When the server sends fewer cards than the row has slots, the
    /// extra slots get null and hide: 2 cards for 4 slots hide slots 2 and 3. Cards beyond the slot
    /// count are not shown.
    /// </summary>
    private void OnStoreInfoModify(F2C_StoreInfo info)
    {
        var cardList1 = info.Cards1;
        for (int i = 0; i < CardList1.Count; i++)
        {
            if (cardList1.Count > i)
            {
                CardList1[i].SetInfo(cardList1[i]);
            }
            else
            {
                CardList1[i].SetInfo(null);
            }
        }

        var cardList2 = info.Cards2;
        for (int i = 0; i < CardList2.Count; i++)
        {
            if (cardList2.Count > i)
            {
                CardList2[i].SetInfo(cardList2[i]);
            }
            else
            {
                CardList2[i].SetInfo(null);
            }
        }

        var cardList3 = info.Cards3;
        for (int i = 0; i < CardList3.Count; i++)
        {
            if (cardList3.Count > i)
            {
                CardList3[i].SetInfo(cardList3[i]);
            }
            else
            {
                CardList3[i].SetInfo(null);
            }
        }

        var cardList4 = info.Cards4;
        for (int i = 0; i < CardList4.Count; i++)
        {
            if (cardList4.Count > i)
            {
                CardList4[i].SetInfo(cardList4[i]);
            }
            else
            {
                CardList4[i].SetInfo(null);
            }
        }
        
        // Keys are sorted in descending order, so keys 3, 1 and 7 fill the rows as 7, 3, 1. Rows
        // past the key count are hidden, and keys past the row count are left out.
        List<int> keyList = MgrSingleton<DataMgr>.Instance.GameCardLevel.Keys.ToList();
        keyList.Sort();
        keyList.Reverse();
        for (int i = 0; i < CardLevelList.Count; i++)
        {
            if (i < keyList.Count)
            {
                // The config is looked up by the key together with that key's current level in
                // GameCardLevel.
                var conf = MgrSingleton<ConfigMgr>.Instance
                    .GetCardScoreConfig(keyList[i], MgrSingleton<DataMgr>.Instance.GameCardLevel[keyList[i]]);
                CardLevelList[i].gameObject.SetActive(true);
                CardLevelList[i].transform.Find("Name").GetComponent<TextMeshProUGUI>().text =
                    MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(conf.Name);
                CardLevelList[i].transform.Find("Level").GetComponent<TextMeshProUGUI>().text =
                    conf.Level.ToString();
            }
            else
            {
                CardLevelList[i].gameObject.SetActive(false);
            }
        }

        // New store data can change the refresh cost, so the button is rechecked after every
        // update.
        CheckFreshBtn();
    }

    /// <summary>
    /// The payload is not read; CheckFreshBtn takes the current consume values straight from
    /// DataMgr.
    /// </summary>
    private void OnGameConsumeModify(F2C_ConsumeChange data)
    {
        CheckFreshBtn();
    }

    private void OnFreshBtnGrayClick(object[] args)
    {
        MgrSingleton<UIMgr>.Instance.PopLine("金币不足");
    }

    /// <summary>
    /// Sends an empty refresh request; the window changes only when new store data reaches
    /// OnStoreInfoModify.
    /// </summary>
    private void OnFreshBtnNormalClick(object[] args)
    {
        C2F_RefreshStore proto = new C2F_RefreshStore();
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_RefreshStore, proto);
    }

    /// <summary>
    /// Greys the refresh button when its cost is above money minus buff 20050's first parameter,
    /// then writes the cost into its label. Equal values stay Normal: cost 50, money 60 and
    /// parameter 10 give 50 &gt; 50, which is false.
    /// </summary>
    private void CheckFreshBtn()
    {
        int offPrice = 0;
        if (MgrSingleton<DataMgr>.Instance.GameHasBuff(new List<int> {20050}))
        {
            offPrice = MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(20050).EffectParams[0][0];
        }

        if (MgrSingleton<DataMgr>.Instance.GameConsume.StoreConsume >
            MgrSingleton<DataMgr>.Instance.GameMoney - offPrice)
        {
            FreshBtn.GetComponent<ButtonHelper>().SetState(ButtonHelper.EButtonState.Gray);
        }
        else
        {
            FreshBtn.GetComponent<ButtonHelper>().SetState(ButtonHelper.EButtonState.Normal);
        }

        FreshBtn.GetComponent<ButtonHelper>().SetDesc($"<sprite=9> {MgrSingleton<DataMgr>.Instance.GameConsume.StoreConsume}");
    }
}
