/*
 * Lets the player pick cards for either a card-select request (F2C_CardSelect) or an effect-target
 * request (F2C_EffectTargetCardSelect), then sends the picked Guids back through NetMgr.FightSend.
 * Each SetInfo overload stores its message and sets SelectType. It then sorts the offered cards by
 * the user's CARD_SORT_TYPE setting, fills the title and description from the source card config,
 * and fills one item per card. Items come from the template first child of Frame/Content. Card
 * clicks toggle Guids in SelectCardList, up to SelectLimit. OK sends that list, Cancel sends an
 * empty one, and both then close the window.
 */
using System.Collections.Generic;
using Proto;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameCardSelectWindow : BaseUI
{
    private TextMeshProUGUI Title;
    private TextMeshProUGUI Desc;
    private Transform Content;
    private GameObject CardItem;
    private Button OkBtn;
    private Button CancelBtn;
    private TextMeshProUGUI Count;

    /// <summary>
    /// This is the highest number of Guids OnCardClick accepts. A SelectMaxCount of 0 becomes 999.
    /// </summary>
    private int SelectLimit;
    private F2C_CardSelect CardInfo;
    private F2C_EffectTargetCardSelect EffectInfo;
    /// <summary>
    /// Index 0 is the template item from the scene. Later entries are clones made by SetInfo and
    /// kept for reuse.
    /// </summary>
    List<GameObject> ItemList = new List<GameObject>();
    /// <summary>
    /// Guids of picked cards, in click order. On OK this same list object becomes the message
    /// payload.
    /// </summary>
    List<long> SelectCardList = new List<long>();
    //0:卡牌选择1:特效选择
    private int SelectType = 0;

    private void Awake()
    {
        Title = transform.Find("Frame/Title").GetComponent<TextMeshProUGUI>();
        Desc = transform.Find("Frame/Desc").GetComponent<TextMeshProUGUI>();
        Content = transform.Find("Frame/Content");
        CardItem = Content.GetChild(0).gameObject;
        ItemList.Add(CardItem);
        OkBtn = transform.Find("Frame/Btns/OKBtn").GetComponent<Button>();
        CancelBtn = transform.Find("Frame/Btns/CancelBtn").GetComponent<Button>();
        Count = transform.Find("Frame/Count").GetComponent<TextMeshProUGUI>();
    }

    private void OnEnable()
    {
        OkBtn.onClick.AddListener(OnOkBtnClick);
        CancelBtn.onClick.AddListener(OnCancelBtnClick);
    }

    private void OnDisable()
    {
        OkBtn.onClick.RemoveListener(OnOkBtnClick);
        CancelBtn.onClick.RemoveListener(OnCancelBtnClick);
    }

    public void SetInfo(F2C_CardSelect info)
    {
        CardInfo = info;
        // Setting 0 orders cards by number, and any other value orders them by sign. The sort is
        // in place, so item i always shows SelectCards[i].
        if (LocalSetting.GetUserInt("CARD_SORT_TYPE", 0) == 0)
        {
            CardInfo.SelectCards.Sort(CardUtility.CardCompareByNum);
        }
        else
        {
            CardInfo.SelectCards.Sort(CardUtility.CardCompareBySign);
        }
        // SelectType 0 makes OK and Cancel reply with C2F_CardSelect, keyed by SourceCardGuid.
        SelectType = 0;
        Title.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetCardConfig(info.SourceConfigID).Name);
        Desc.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetCardConfig(info.SourceConfigID).Desc);
        SelectLimit = info.SelectMaxCount;
        // A max of 0 is treated as unlimited: SelectLimit becomes 999 and the counter label is
        // hidden.
        if (SelectLimit == 0)
        {
            SelectLimit = 999;
            Count.gameObject.SetActive(false);
        }
        else
        {
            Count.gameObject.SetActive(true);
            // Config string 8040103 is formatted with the picked count and the limit.
            Count.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(8040103, SelectCardList.Count, SelectLimit);
        }
        for (int i = 0; i < CardInfo.SelectCards.Count; i++)
        {
            int listIndex = i;
            // The template is cloned only when there are more cards than items.
            if (listIndex >= ItemList.Count)
            {
                GameObject go = GameObject.Instantiate(CardItem, Content);
                ItemList.Add(go);
            }
            ItemList[listIndex].SetActive(true);
            ItemList[listIndex].GetComponent<GameCardItem>().SetInfo(CardInfo.SelectCards[listIndex], false);
            // OnCardClick reads args[0] as the item GameObject and args[1] as the Guid, matching
            // the two values passed here.
            ItemList[listIndex].GetComponent<ButtonHelper>().SetNormalClickCallback(OnCardClick, ItemList[listIndex].gameObject, CardInfo.SelectCards[listIndex].Guid);
        }
        // This runs after the items are activated because the resize counts active items.
        ResizeHandCardContent();
    }
    //特效选择
    public void SetInfo(F2C_EffectTargetCardSelect info)
    {
        EffectInfo = info;
        if (LocalSetting.GetUserInt("CARD_SORT_TYPE", 0) == 0)
        {
            EffectInfo.SelectCards.Sort(CardUtility.CardCompareByNum);
        }
        else
        {
            EffectInfo.SelectCards.Sort(CardUtility.CardCompareBySign);
        }
        // SelectType 1 sends OK and Cancel replies as C2F_EffectTargetCardSelect, keyed by
        // EffectGuid.
        SelectType = 1;


        Title.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetCardConfig(info.SourceConfigID).Name);
        Desc.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetCardConfig(info.SourceConfigID).Desc);
        SelectLimit = info.SelectMaxCount;
        if (SelectLimit == 0)
        {
            SelectLimit = 999;
            Count.gameObject.SetActive(false);
        }
        else
        {
            Count.gameObject.SetActive(true);
            Count.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(8040103, SelectCardList.Count, SelectLimit);
        }
        for (int i = 0; i < EffectInfo.SelectCards.Count; i++)
        {
            int listIndex = i;
            if (listIndex >= ItemList.Count)
            {
                GameObject go = GameObject.Instantiate(CardItem, Content);
                ItemList.Add(go);
            }
            ItemList[listIndex].SetActive(true);
            ItemList[listIndex].GetComponent<GameCardItem>().SetInfo(EffectInfo.SelectCards[listIndex], false);
            ItemList[listIndex].GetComponent<ButtonHelper>().SetNormalClickCallback(OnCardClick, ItemList[listIndex].gameObject, EffectInfo.SelectCards[listIndex].Guid);
        }
        ResizeHandCardContent();
    }

    private void OnOkBtnClick()
    {
        if (SelectType == 0)
        {
            C2F_CardSelect msg = new C2F_CardSelect();
            msg.SourceCardGuid = CardInfo.SourceCardGuid;
            // The message gets SelectCardList itself, not a copy.
            msg.CardGuid = SelectCardList;
            MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_CardSelect, msg);
        }
        else if (SelectType == 1)
        {
            C2F_EffectTargetCardSelect msg = new C2F_EffectTargetCardSelect();
            msg.EffectGuid = EffectInfo.EffectGuid;
            msg.CardGuids = SelectCardList;
            MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_EffectTargetCardSelect, msg);
        }
        Close();
    }

    private void OnCancelBtnClick()
    {
        if (SelectType == 0)
        {
            C2F_CardSelect msg = new C2F_CardSelect();
            msg.SourceCardGuid = CardInfo.SourceCardGuid;
            // Cancel still answers the server, but with an empty Guid list.
            msg.CardGuid = new List<long>();
            MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_CardSelect, msg);
        }
        else if (SelectType == 1)
        {
            C2F_EffectTargetCardSelect msg = new C2F_EffectTargetCardSelect();
            msg.EffectGuid = EffectInfo.EffectGuid;
            msg.CardGuids = new List<long>();
            MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_EffectTargetCardSelect, msg);
        }
        Close();
    }

    private void OnCardClick(object[] args)
    {
        if (!SelectCardList.Contains((long)args[1]))
        {
            // At the limit, clicks on unpicked cards do nothing; e.g. with a limit of 2 and two
            // cards picked, a third card stays unmarked until one is removed.
            if (SelectCardList.Count < SelectLimit)
            {
                SelectCardList.Add((long)args[1]);
                Count.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(8040103, SelectCardList.Count, SelectLimit);
                ((GameObject)args[0]).transform.Find("Select").gameObject.SetActive(true);
            }
        }
        else if (SelectCardList.Contains((long)args[1]))
        {
            // A second click on a picked card removes its Guid, updates the counter and hides its
            // Select marker.
            SelectCardList.Remove((long)args[1]);
            Count.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(8040103, SelectCardList.Count, SelectLimit);
            ((GameObject)args[0]).transform.Find("Select").gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Fits the active cards into 800 units of width. If they fit side by side, the spacing is 0;
    /// otherwise it turns negative so the items overlap. E.g. with a width of 100 and 10 cards, 10
    /// &gt; 8, so spacing = (800-1000)/9 ≈ -22.2.
    /// </summary>
    private void ResizeHandCardContent()
    {
        HorizontalLayoutGroup layoutGroup = Content.GetComponent<HorizontalLayoutGroup>();
        int cardCount = 0;
        // The template's width is used for every item.
        float cardWidth = ItemList[0].GetComponent<RectTransform>().rect.width;
        for (int i = 0; i < ItemList.Count; i++)
        {
            if (ItemList[i].gameObject.activeInHierarchy)
            {
                cardCount++;
            }
        }
        if (cardCount <= 800 / cardWidth)
        {
            layoutGroup.spacing = 0;
        }
        else
        {
            layoutGroup.spacing = (800 - cardCount * cardWidth) / (cardCount - 1);
        }
    }
}
