/*
 * Builds a card-pick window from a server card-select message. SetInfo sorts the offered cards,
 * titles the window from the source card's config description and fills a pool of item views.
 * Cancel replies with an empty choice and then closes the window.
 */
using Proto;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GamePacketSelectWindow : BaseUI
{
    private TextMeshProUGUI Title;
    private Transform Content;
    private GameObject CardItem;
    private List<GameObject> ItemList = new List<GameObject>();
    private Button CancelBtn;
    /// <summary>
    /// Kept from SetInfo so that the cancel reply can echo SourceCardGuid. SetInfo must therefore
    /// run before cancel can be clicked.
    /// </summary>
    private F2C_CardSelect CardInfo;

    void Awake()
    {
        Title = transform.Find("Frame/Title").GetComponent<TextMeshProUGUI>();
        Content = transform.Find("Frame/Content");
        CardItem = Content.GetChild(0).gameObject;
        CancelBtn = transform.Find("Frame/CancelBtn").GetComponent<Button>();
    }

    void OnEnable()
    {
        CancelBtn.onClick.AddListener(OnCancelBtnClick);
    }

    void OnDisable() 
    { 
        CancelBtn.onClick.RemoveListener(OnCancelBtnClick);
    }

    public void SetInfo(F2C_CardSelect info)
    {
        CardInfo = info;

        // Sorts the message's own list in place, so the on-screen order follows
        // CardUtility.CardCompareByNum.
        CardInfo.SelectCards.Sort(CardUtility.CardCompareByNum);
        Title.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetCardConfig(info.SourceConfigID).Desc);

        // The views are pooled clones of template child 0. With 3 cards on a first call, 3 clones
        // are made. A later call with 1 card reuses clone 0, and the loop below hides clones 1 and
        // 2.
        for (int i = 0; i < info.SelectCards.Count; ++i)
        {
            int index = i;
            if (index >= ItemList.Count)
            {
                GameObject go = Object.Instantiate(CardItem, Content);
                ItemList.Add(go);
            }

            ItemList[index].SetActive(true);
            ItemList[i].GetComponent<GamePacketSelectItem>().SetInfo(info.SelectCards[i], CardInfo.SourceCardGuid);
        }

        for (int i = info.SelectCards.Count; i < ItemList.Count; ++i)
        {
            ItemList[i].SetActive(false);
        }
    }

    void OnCancelBtnClick()
    {
        // The cancel reply sends an empty CardGuid list for the same source card.
        C2F_CardSelect packet = new C2F_CardSelect();
        packet.SourceCardGuid = CardInfo.SourceCardGuid;
        packet.CardGuid = new List<long>();
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_CardSelect, packet);
        Close();
    }
}
