/*
 * Shows a card pool received as F2C_CardPoolInfo: every card sorted by sign, plus counts per point
 * value and per suit. The first child of Main/CardContent is the item template. SetInfo clones it
 * when there are more cards than items and hides any extra items, so items are reused across
 * calls. The point and suit labels are the text components under Main/PointCount and
 * Main/SignCount, gathered in Awake. The close-button and Esc bindings are added in OnEnable and
 * removed in OnDisable, so they stay paired.
 */
using System.Linq;
using System.Collections.Generic;
using Proto;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameCardPoolWindow : BaseUI
{
    private Transform CardContent;
    private Transform PointContent;
    private Transform SignContent;
    private Button CloseBtn;

    List<GameCardItem> CardList = new List<GameCardItem>();
    List<TextMeshProUGUI> PointCountList = new List<TextMeshProUGUI>();
    List<TextMeshProUGUI> SignCountList = new List<TextMeshProUGUI>();

    private void Awake()
    {
        CardContent = transform.Find("Main/CardContent");
        CardList.Add(CardContent.GetChild(0).GetComponent<GameCardItem>());

        PointContent = transform.Find("Main/PointCount");
        for (int i = 0; i < PointContent.childCount; i++)
        {
            PointCountList.Add(PointContent.GetChild(i).GetComponentInChildren<TextMeshProUGUI>(true));
        }
        SignContent = transform.Find("Main/SignCount");
        for (int i = 0; i < SignContent.childCount; i++)
        {
            SignCountList.Add(SignContent.GetChild(i).GetComponentInChildren<TextMeshProUGUI>(true));
        }
        CloseBtn = GetComponent<Button>();
    }

    private void OnEnable()
    {
        CloseBtn.onClick.AddListener(OnCloseBtnClick);
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnDisable()
    {
        CloseBtn.onClick.RemoveListener(OnCloseBtnClick);
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    public void SetInfo(F2C_CardPoolInfo info)
    {
        List<CardInfo> cardList = info.Cards;
        // List.Sort works in place, so the list held by info is reordered as well.
        cardList.Sort(CardUtility.CardCompareBySign);
        for (int i = 0; i < cardList.Count; i++)
        {
            if (i > CardList.Count - 1)
            {
                GameObject go = GameObject.Instantiate(CardList[0].gameObject, CardContent);
                CardList.Add(go.GetComponent<GameCardItem>());
            }
            CardList[i].gameObject.SetActive(true);
            // The second argument is true when this card's Guid is in RemovedCardGuids.
            CardList[i].SetInfo(cardList[i], info.RemovedCardGuids.Contains(cardList[i].Guid));
        }
        for (int i = cardList.Count; i < CardList.Count; i++)
        {
            CardList[i].gameObject.SetActive(false);
        }

        // The counts skip cards with bShowBack equal to 1 or CardId 0. Working on a copy leaves
        // info.Cards unchanged.
        List<CardInfo> noShowTeyiCardList = new List<CardInfo>(cardList);
        noShowTeyiCardList.RemoveAll(c => c.bShowBack == 1 || c.CardId == 0);
        // Label 0 counts Point 14, and label i counts Point i+1, so the 13 labels cover points 14,
        // 2, 3 … 13; e.g. label 1 counts Point 2. PointCountList needs at least 13 entries.
        for (int i = 0; i < 13; i++)
        {
            if (i == 0)
            {
                int count = noShowTeyiCardList.Count(c => MgrSingleton<ConfigMgr>.Instance.GetCardConfig(c.CardId).Point == 14);
                PointCountList[i].text = count.ToString();
            }
            else
            {
                int count = noShowTeyiCardList.Count(c => MgrSingleton<ConfigMgr>.Instance.GetCardConfig(c.CardId).Point == i + 1);
                PointCountList[i].text = count.ToString();
            }
        }
        // Label i counts Suits 4-i, so labels 0 to 3 show suits 4, 3, 2 and 1.
        for (int i = 0; i < 4; i++)
        {
            int count = noShowTeyiCardList.Count(c => MgrSingleton<ConfigMgr>.Instance.GetCardConfig(c.CardId).Suits == 4 - i);
            SignCountList[i].text = count.ToString();
        }
    }

    private void OnCloseBtnClick()
    {
        Close();
    }
}
