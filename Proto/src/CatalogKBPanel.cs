/*
 * Shows a paged catalog of cards of one config type, using the fixed pools of card toggles and
 * page toggles already present under the prefab. The config list is loaded and sorted in OnEnable,
 * and Start, which runs after the first OnEnable, sets up the page toggles and selects page 0.
 * Selecting a page fills the card slots with that page's slice and then selects the first slot.
 * Selecting a card shows its large image, name and description.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Random = UnityEngine.Random;
using Spine.Unity;
using Proto;

public class CatalogKBPanel : BaseUI
{
    private Transform ShowRoot;
    private Transform ShowCard;
    private TextMeshProUGUI ShowName;
    private TextMeshProUGUI ShowDesc;
    private Transform Frame;
    private Transform Content;
    private Transform PageContent;
    private Button CloseBtn;

    /// <summary>
    /// The slot count is fixed by the prefab's children; slots beyond the current page's cards are
    /// hidden.
    /// </summary>
    private List<ToggleHelper> CardList = new();
    private List<ToggleHelper> PageList = new();

    private List<PokerConfig> ConfigList = new();
    /// <summary>
    /// Cards for the current page only, indexed the same way as CardList.
    /// </summary>
    private List<PokerConfig> TempConfList = new();

    private int PageNum;
    private const int CardType = 4; // 卡面
    /// <summary>
    /// Cards per page. Example: 60 configs make 3 pages holding 28, 28 and 4 cards.
    /// </summary>
    private const int PageCardCount = 28;

    private void Awake()
    {
        ShowRoot = transform.Find("Main/Show");
        ShowCard = ShowRoot.Find("Card");
        ShowName = ShowRoot.Find("Name").GetComponent<TextMeshProUGUI>();
        ShowDesc = ShowRoot.Find("Desc").GetComponent<TextMeshProUGUI>();
        Frame = transform.Find("Main/Frame");
        Content = Frame.Find("Content");
        for (var i = 0; i < Content.childCount; ++i)
        {
            CardList.Add(Content.GetChild(i).GetComponent<ToggleHelper>());
        }
        PageContent = Frame.Find("PageContent");
        for (var i = 0; i < PageContent.childCount; ++i)
        {
            PageList.Add(PageContent.GetChild(i).GetComponent<ToggleHelper>());
        }
        CloseBtn = transform.Find("Main/CloseBtn").GetComponent<Button>();
    }

    private void OnEnable()
    {
        // Reloaded and sorted by Id on every enable; it stays null if the config lookup returns
        // null.
        ConfigList = MgrSingleton<ConfigMgr>.Instance.GetCardConfigByType(CardType, 0)?.OrderBy(x => x.Id).ToList();
        CloseBtn.onClick.AddListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnDisable()
    {
        CloseBtn.onClick.RemoveListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void Start()
    {
        // A null list gives 0 pages; a partial page still counts as one page.
        var pageCount = ConfigList == null ? 0 : Mathf.CeilToInt(ConfigList.Count / (float)PageCardCount);

        for (int i = 0; i < PageList.Count; ++i)
        {
            var index = i;
            // Page toggles beyond the page count are hidden, and the page count is also capped by
            // how many page toggles the prefab has.
            var flag = index < pageCount;
            PageList[index].gameObject.SetActive(flag);
            if (flag)
            {
                PageList[index].Init(OnPageSelect, index);
            }
        }

        if (pageCount > 0)
        {
            // Setting isOn alone does not fire the event when the toggle is already on, so the
            // callbacks are also invoked directly to make sure page 0 is shown.
            PageList[0].GetComponent<Toggle>().isOn = true;
            PageList[0].GetComponent<Toggle>().onValueChanged.Invoke(true);
            PageList[0].GetComponent<ToggleHelper>().OnToggle(true);
        }
    }

    private void OnCardSelect(bool isOn, params object[] paras)
    {
        if (isOn)
        {
            // paras[1] is the card id, because RefreshContentCard passes the transform first and
            // then the id.
            var id = (int)paras[1];

            ShowCard.gameObject.SetActive(true);
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_{id}.png", sp =>
            {
                if (sp != null)
                {
                    ShowCard.GetComponent<Image>().sprite = sp;
                    ShowCard.GetComponent<Image>().color = Color.white;
                    return;
                }
                ShowCard.GetComponent<Image>().color = Color.clear;
                Log.Error("加载卡牌图片失败:" + $"Assets/UI/Sprite2/Card/card_{id}.png");
            });
            // The effect and face overlays are hidden on the large card.
            ShowCard.Find("Effect").GetComponent<Image>().color = Color.clear;
            ShowCard.Find("Face").GetComponent<Image>().color = Color.clear;

            var conf = MgrSingleton<ConfigMgr>.Instance.GetCardConfig(id);
            ShowName.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(conf.Name);
            ShowDesc.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(conf.Desc);
        }
    }

    private void OnPageSelect(bool isOn, params object[] paras)
    {
        if (isOn)
        {
            PageNum = (int)paras[0];
            RefreshContentCard();
        }
    }

    private void RefreshContentCard()
    {
        if (ConfigList == null)
        {
            return;
        }
        // Example: PageNum 2 with 60 cards skips 56 and takes the last 4.
        TempConfList = ConfigList.Skip(PageNum * PageCardCount).Take(PageCardCount).ToList();
        for (int i = 0; i < CardList.Count; ++i)
        {
            var flag = i < TempConfList.Count;
            CardList[i].gameObject.SetActive(flag);
            if (flag)
            {
                var trans = CardList[i].transform;
                var conf = TempConfList[i];
                var cardImg = trans.GetComponent<Image>();
                cardImg.color = Color.white;
                // If the load fails, the slot keeps whatever sprite it had before.
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_{conf.Id}.png", sp =>
                {
                    if (sp != null)
                    {
                        cardImg.sprite = sp;
                    }
                });
                var effect = trans.Find("Effect").GetComponent<Image>();
                effect.sprite = null;
                effect.color = Color.clear;
                var face = trans.Find("Face").GetComponent<Image>();
                face.sprite = null;
                face.color = Color.clear;

                // Rebinds the slot so its selection callback receives this card's id.
                CardList[i].Init(OnCardSelect, trans, conf.Id);
            }
        }

        // Selecting the first slot fills the large card view for the new page.
        CardList[0].GetComponent<Toggle>().isOn = true;
        CardList[0].GetComponent<Toggle>().onValueChanged.Invoke(true);
        CardList[0].GetComponent<ToggleHelper>().OnToggle(true);
    }
}
