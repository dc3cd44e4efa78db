/*
 * Lists the configs of card type 5 as pages of 28 card slots, with a preview of the selected card.
 * Awake caches the preview widgets and the slot and page toggles. OnEnable loads the configs and
 * sorts them by Id. Start, run by Unity after the first OnEnable, enables one page toggle per page
 * and selects page 0. A page selection fills the slots and selects slot 0, and a slot selection
 * fills the name, description and art of the preview, so each selection flows from page to slot to
 * preview.
 */
using System.Collections.Generic;
using System.Linq;
using Proto;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CatalogMSPanel : BaseUI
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
    /// Slot toggles in Content's child order; index i shows entry i of the page slice.
    /// </summary>
    private List<ToggleHelper> CardList = new List<ToggleHelper>();
    /// <summary>
    /// Page toggles in PageContent's child order; index i selects page i.
    /// </summary>
    private List<ToggleHelper> PageList = new List<ToggleHelper>();
    private List<PokerConfig> ConfigList = new List<PokerConfig>();

    /// <summary>
    /// Type value passed to GetCardConfigByType; it decides which configs are listed.
    /// </summary>
    private const int CardType = 5;
    /// <summary>
    /// Slice size shared by the page count in Start and by the Skip/Take in RefreshContentCard.
    /// </summary>
    private const int PageCardCount = 28;
    private int PageNum = 0;
    private List<PokerConfig> TempConfList = new List<PokerConfig>();

    void Awake()
    {
        ShowRoot = transform.Find("Main/Show");
        ShowCard = ShowRoot.Find("Card");
        ShowName = ShowRoot.Find("Name").GetComponent<TextMeshProUGUI>();
        ShowDesc = ShowRoot.Find("Desc").GetComponent<TextMeshProUGUI>();
        Frame = transform.Find("Main/Frame");
        Content = Frame.Find("Content");
        for (int i = 0; i < Content.childCount; i++)
        {
            CardList.Add(Content.GetChild(i).GetComponent<ToggleHelper>());
        }
        PageContent = Frame.Find("PageContent");
        for (int i = 0; i < PageContent.childCount; i++)
        {
            PageList.Add(PageContent.GetChild(i).GetComponent<ToggleHelper>());
        }
        CloseBtn = transform.Find("Main/CloseBtn").GetComponent<Button>();
    }

    private void OnEnable()
    {
        // Fetched again on every enable and ordered by Id, so page contents keep a stable order;
        // when the result is null, no page toggle is shown.
        ConfigList = MgrSingleton<ConfigMgr>.Instance.GetCardConfigByType(CardType);
        if (ConfigList != null)
        {
            ConfigList = ConfigList.OrderBy(x => x.Id).ToList();
        }
        CloseBtn.onClick.AddListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    void OnDisable()
    {
        CloseBtn.onClick.RemoveListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    void Start()
    {
        // Rounded up so a partial last page still gets a toggle: 29 configs give 29 / 28 = 1.04,
        // so 2 pages.
        int allPageNum = ConfigList == null ? 0 : Mathf.CeilToInt(ConfigList.Count / (float)PageCardCount);
        for (int i = 0; i < PageList.Count; i++)
        {
            int idx = i;
            bool isOn = idx < allPageNum;
            PageList[idx].gameObject.SetActive(isOn);
            if (isOn)
            {
                PageList[idx].Init(OnPageSelect, idx);
            }
        }
        if (allPageNum > 0)
        {
            // Assigning isOn raises no event when the toggle is already on, so onValueChanged is
            // invoked and the helper's OnToggle is called directly to bring up page 0.
            PageList[0].GetComponent<Toggle>().isOn = true;
            PageList[0].GetComponent<Toggle>().onValueChanged.Invoke(true);
            PageList[0].GetComponent<ToggleHelper>().OnToggle(true);
        }
    }

    private void OnCardSelect(bool isOn, object[] paras)
    {
        if (isOn)
        {
            Transform card = (Transform)paras[0];
            int cardId = (int)paras[1];
            ShowCard.gameObject.SetActive(true);
            // The preview becomes white only after the sprite for this Id loads; if none loads, it
            // is made clear and the failed path is logged.
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Card/card_{0}.png", cardId), sp =>
            {
                if (sp != null)
                {
                    ShowCard.GetComponent<Image>().sprite = sp;
                    ShowCard.GetComponent<Image>().color = Color.white;
                }
                else
                {
                    ShowCard.GetComponent<Image>().color = Color.clear;
                    Log.Error("加载卡牌图片失败:" + string.Format("Assets/UI/Sprite2/Card/card_{0}.png", cardId));
                }
            });
            // The preview's Effect and Face overlays are cleared so only the card art shows.
            ShowCard.Find("Effect").GetComponent<Image>().color = Color.clear;
            ShowCard.Find("Face").GetComponent<Image>().color = Color.clear;
            // The config's Name and Desc are keys that GetStringByConfig resolves into the
            // displayed text.
            PokerConfig cardConfig = MgrSingleton<ConfigMgr>.Instance.GetCardConfig(cardId);
            ShowName.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(cardConfig.Name);
            ShowDesc.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(cardConfig.Desc);
        }
    }

    private void OnPageSelect(bool isOn, object[] paras)
    {
        if (isOn)
        {
            // Index that Start gave this page toggle through Init.
            PageNum = (int)paras[0];
            RefreshContentCard();
        }
    }

    private void RefreshContentCard()
    {
        if (ConfigList == null) return;
        // Example: with 30 configs, page 1 skips 28 and takes 2, leaving slots 2 and above
        // inactive.
        TempConfList = ConfigList.Skip(PageNum * PageCardCount).Take(PageCardCount).ToList();
        for (int i = 0; i < CardList.Count; i++)
        {
            bool isOn = i < TempConfList.Count;
            CardList[i].gameObject.SetActive(isOn);
            if (isOn)
            {
                Transform card = CardList[i].transform;
                PokerConfig cardConfig = TempConfList[i];
                Image cardImg = card.GetComponent<Image>();
                cardImg.color = Color.white;
                // Each iteration captures its own cardImg, so a late callback still updates the
                // right slot.
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Card/card_{0}.png", cardConfig.Id), sp =>
                {
                    if (sp != null)
                    {
                        cardImg.sprite = sp;
                    }
                });
                // Slot overlays are cleared because the same slots are refilled on each page
                // change.
                Image cardEffectImg = card.Find("Effect").GetComponent<Image>();
                cardEffectImg.sprite = null;
                cardEffectImg.color = Color.clear;
                Image cardFaceImg = card.Find("Face").GetComponent<Image>();
                cardFaceImg.sprite = null;
                cardFaceImg.color = Color.clear;
                // Hands OnCardSelect the slot Transform as paras[0] and the card Id as paras[1].
                CardList[i].Init(OnCardSelect, card, cardConfig.Id);
            }
        }
        // Selects slot 0 with the same three steps used for page 0, so the preview follows the new
        // page.
        CardList[0].GetComponent<Toggle>().isOn = true;
        CardList[0].GetComponent<Toggle>().onValueChanged.Invoke(true);
        CardList[0].GetComponent<ToggleHelper>().OnToggle(true);
    }
}
