/*
 * Pages through the type-3 card configs in a catalog grid and shows the chosen card in a larger
 * view. Awake gathers the fixed card slots and page toggles from the prefab, and OnEnable loads
 * the configs and sorts them by Id. Start shows one page toggle per 28 configs and selects the
 * first page. Selecting a page fills the slots for that page and selects its first card. Selecting
 * a card loads its image, name and description into the show area.
 */
using System.Collections.Generic;
using System.Linq;
using Proto;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CatalogFZPanel : BaseUI
{
    private Transform ShowRoot;
    private Transform ShowCard;
    private TextMeshProUGUI ShowName;
    private TextMeshProUGUI ShowDesc;
    private Transform Frame;
    private Transform Content;
    private Transform PageContent;
    private Button CloseBtn;

    private const int CardType = 3;
    private List<ToggleHelper> CardList = new List<ToggleHelper>();
    private List<ToggleHelper> PageList = new List<ToggleHelper>();
    /// <summary>
    /// Cards per page. Take limits each page to this many configs, so any slots past it are hidden.
    /// </summary>
    private const int PageCardCount = 28;
    private int PageNum = 0;

    private List<PokerConfig> ConfigList = new List<PokerConfig>();
    private List<PokerConfig> TempConfList = new List<PokerConfig>();

    private void Awake()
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
        // Reloaded on every enable, while the page toggles are built only once, in Start.
        ConfigList = MgrSingleton<ConfigMgr>.Instance.GetCardConfigByType(CardType);
        if (ConfigList != null)
        {
            // Sorting by Id keeps each card's page and slot position the same across openings.
            ConfigList = ConfigList.OrderBy(x => x.Id).ToList();
        }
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
        // The page count rounds up: 60 configs give 60/28 = 2.14, so 3 pages; 56 give exactly 2;
        // none give 0. Page toggles beyond the count are hidden.
        int count = (ConfigList == null) ? 0 : Mathf.CeilToInt(ConfigList.Count / (float)PageCardCount);
        for (int i = 0; i < PageList.Count; i++)
        {
            var pageNum = i;
            var show = i < count;
            PageList[i].gameObject.SetActive(show);
            if (show)
            {
                PageList[i].Init(OnPageSelect, pageNum);
            }
        }

        if (count > 0)
        {
            // The toggle is set on, and its onValueChanged and ToggleHelper.OnToggle are also
            // called directly, so page 0 is filled even if the toggle was already on.
            PageList[0].GetComponent<Toggle>().isOn = true;
            PageList[0].GetComponent<Toggle>().onValueChanged.Invoke(true);
            PageList[0].GetComponent<ToggleHelper>().OnToggle(true);
        }
    }

    private void OnCardSelect(bool isOn, params object[] paras)
    {
        if (isOn)
        {
            // paras[1] is the config Id passed as the second argument to Init in
            // RefreshContentCard; paras[0] is the slot transform.
            var cardID = (int)paras[1];
            ShowCard.gameObject.SetActive(true);
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_{cardID}.png",
                (sp) =>
                {
                    if (sp != null)
                    {
                        ShowCard.GetComponent<Image>().sprite = sp;
                        ShowCard.GetComponent<Image>().color = Color.white;
                    }
                    else
                    {
                        // On a failed load, the show image is made transparent and the path is
                        // logged as an error.
                        ShowCard.GetComponent<Image>().color = Color.clear;
                        Log.Error($"加载卡牌图片失败:{$"Assets/UI/Sprite2/Card/card_{cardID}.png"}");
                    }
                });
            // The Effect and Face overlays on the show card are hidden, so only the base card
            // sprite is displayed.
            ShowCard.Find("Effect").GetComponent<Image>().color = Color.clear;
            ShowCard.Find("Face").GetComponent<Image>().color = Color.clear;
            var config = MgrSingleton<ConfigMgr>.Instance.GetCardConfig(cardID);
            ShowName.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(config.Name);
            ShowDesc.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(config.Desc);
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
        // Takes this page's slice. For example, page 2 of 60 configs skips 56 and takes the
        // remaining 4, so slots 0 to 3 are shown and the rest hidden.
        TempConfList = ConfigList.Skip(PageNum * PageCardCount).Take(PageCardCount).ToList();
        for (int i = 0; i < CardList.Count; i++)
        {
            var show = i < TempConfList.Count;
            CardList[i].gameObject.SetActive(show);
            if (show)
            {
                var img = CardList[i].transform;
                var conf = TempConfList[i];

                // 卡牌图片
                Image cardImg = img.GetComponent<Image>();
                // The color is set before the async load finishes, so the slot shows its previous
                // sprite until the new one arrives. A failed load leaves the old sprite in place.
                cardImg.color = Color.white;
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_{conf.Id}.png",
                    (sp) =>
                    {
                        if (sp != null)
                        {
                            cardImg.sprite = sp;
                        }
                    });

                Image effect = img.Find("Effect").GetComponent<Image>();
                effect.sprite = null;
                effect.color = Color.clear;

                Image face = img.Find("Face").GetComponent<Image>();
                face.sprite = null;
                face.color = Color.clear;

                // The slot transform and config Id become paras[0] and paras[1] for OnCardSelect.
                CardList[i].Init(OnCardSelect, img, conf.Id);
            }
        }

        // Slot 0 is selected after every page change, which refreshes the show area with the
        // page's first card.
        CardList[0].GetComponent<Toggle>().isOn = true;
        CardList[0].GetComponent<Toggle>().onValueChanged.Invoke(true);
        CardList[0].GetComponent<ToggleHelper>().OnToggle(true);
    }
}
