/*
 * Offers a list of buffs from F2C_BuffInfo, one row per buff id, and sends C2F_BuffSelect when a
 * row's button is clicked. Rows are pooled: the first child of Frame is the template, clones are
 * added as needed, and unused rows are hidden. A successful select reply hides the list and the
 * title and shows the tips page. Any room action other than Start closes the window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameBuffSelectWindow : BaseUI
{
    private GameObject Title;
    
    private Transform Content;

    /// <summary>
    /// Pool of buff rows; index 0 is the template that SetInfo clones.
    /// </summary>
    private List<GameObject> ItemList = new List<GameObject>();

    private GameObject TipsPage;
    private Text Tips;
    
    private void Awake()
    {
        Title = transform.Find("Title").gameObject;
        Content = transform.Find("Frame");
        ItemList = new List<GameObject>();
        ItemList.Add(Content.GetChild(0).gameObject);
        TipsPage = transform.Find("TipsPage").gameObject;
        Tips = TipsPage.transform.Find("Tips").gameObject.GetComponent<Text>();
    }

    void OnEnable()
    {
        MgrSingleton<NetMgr>.Instance.F2C_RoomStatueSync_Callback += OnRoomStatueSyncCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BuffSelect_Callback += OnBuffSelectCallback;
    }

    void OnDisable()
    {
        MgrSingleton<NetMgr>.Instance.F2C_RoomStatueSync_Callback -= OnRoomStatueSyncCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BuffSelect_Callback -= OnBuffSelectCallback;
    }

    public void SetInfo(Proto.F2C_BuffInfo info)
    {
        // Each call shows the list and hides the tips page before filling rows.
        Content.gameObject.SetActive(true);
        TipsPage.SetActive(false);
        for (int i = 0; i < info.Buffs.Count; i++)
        {
            // A for-loop variable is shared by every closure made in the loop, so this
            // per-iteration copy keeps each sprite callback and click handler on its own row and
            // buff.
            int count = i;
            if (i >= ItemList.Count)
            {
                GameObject newObj = UnityEngine.Object.Instantiate(ItemList[0].gameObject, Content);
                ItemList.Add(newObj);
            }
            
            ItemList[count].SetActive(true);
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                $"Assets/UI/Sprite/Icon/BuffIcon/buff_icon_{info.Buffs[i]}.png",
                (sp) =>
                {
                    if (sp != null)
                    {
                        ItemList[count].transform.Find("Icon").GetComponent<Image>().sprite = sp;
                        ItemList[count].transform.Find("Icon").GetComponent<Image>().color = Color.white;
                    }
                });
            ItemList[count].transform.Find("Name").GetComponent<Text>().text =
                MgrSingleton<ConfigMgr>.Instance.GetStringByConfig( MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(info.Buffs[i]).Name);
            ItemList[count].transform.Find("Desc").GetComponent<Text>().text =
                MgrSingleton<ConfigMgr>.Instance.GetStringByConfig( MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(info.Buffs[i]).PreDescription);
            // Clears earlier handlers so a reused row does not also send the buff id from an
            // earlier call.
            ItemList[count].transform.Find("SelectBtn").GetComponent<Button>().onClick.RemoveAllListeners();
            ItemList[count].transform.Find("SelectBtn").GetComponent<Button>().onClick.AddListener(() =>
            {
                Proto.C2F_BuffSelect req = new Proto.C2F_BuffSelect();
                // Reads the buff id from the message captured when the row was filled, at click
                // time.
                req.BuffId = info.Buffs[count];
                MgrSingleton<NetMgr>.Instance.FightSend(Proto.OuterMessage.C2F_BuffSelect, req);
            });
        }
        // Hides rows left over from a longer earlier list; for example 2 buffs after a pool of 3
        // hides row 2.
        for (int i = info.Buffs.Count; i < ItemList.Count; i++)
        {
            ItemList[i].SetActive(false);
        }
    }

    private void OnBuffSelectCallback(Proto.F2C_BuffSelect data)
    {
        // On error only a log line is written, and the list stays open.
        if (data.Error != (int)Proto.ErrorCode.Success)
        {
            Log.Error("[F2C_BuffSelect] Error:["+data.Error+"]"+data.Message);
            return;
        }

        Content.gameObject.SetActive(false);
        Title.gameObject.SetActive(false);
        TipsPage.SetActive(true);
    }

    void OnRoomStatueSyncCallback(Proto.F2C_RoomStatueSync data)
    {
        if (data.Action != (int)ERoomAction.Start)
        {
            Close();
        }
    }
}
