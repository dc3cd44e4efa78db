/*
 * Shows a paged catalogue of card effects: a grid of toggle slots lists one page of effect-show
 * configs at a time, and selecting a slot fills a larger preview with that card's effect image,
 * name and description. Awake caches the slot toggles and page-tab toggles from the prefab.
 * OnEnable loads the config list and hooks the close button and Esc key. Start runs after the
 * first OnEnable, so the list is already loaded; it shows one tab per page and selects the first.
 * Selecting a tab stores its index in PageNum and rebuilds the grid, which then selects the grid's
 * first slot.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CatalogZQPanel : BaseUI
{

    #region 私有属性
    /// <summary>
    /// 展示区域
    /// </summary>
    private Transform ShowRoot;
    /// <summary>
    /// 展示的卡牌
    /// </summary>
    private Transform ShowCard;
    /// <summary>
    /// 展示卡牌名称
    /// </summary>
    private TextMeshProUGUI ShowName;
    /// <summary>
    /// 展示卡牌描述
    /// </summary>
    private TextMeshProUGUI ShowDesc;
    /// <summary>
    /// 整个目录预制
    /// </summary>
    private Transform Frame;
    /// <summary>
    /// 卡牌显示的区域
    /// </summary>
    private Transform Content;
    /// <summary>
    /// 卡牌显示
    /// </summary>
    private List<ToggleHelper> CardList = new List<ToggleHelper>();
    /// <summary>
    /// 页签显示
    /// </summary>
    private Transform PageContent;
    /// <summary>
    /// 页签
    /// </summary>
    private List<ToggleHelper> PageList = new List<ToggleHelper>();
    /// <summary>
    /// 关闭按钮
    /// </summary>
    private Button CloseBtn;

    /// <summary>
    /// 配置列表
    /// </summary>
    private List<Proto.PokerEffectShowConfig> ConfigList = new List<Proto.PokerEffectShowConfig>();
    /// <summary>
    /// 临时配置
    /// </summary>
    private List<Proto.PokerEffectShowConfig> TempConfList = new List<Proto.PokerEffectShowConfig>();
    /// <summary>
    /// 每页卡牌数量
    /// </summary>
    private const int PageCardCount = 28;
    /// <summary>
    /// Zero-based index of the page on show, set from the selected tab; RefreshContentCard skips
    /// PageNum × PageCardCount configs before taking a page.
    /// </summary>
    private int PageNum = 0;
    #endregion


    #region Unity 生命周期
    private void Awake()
    {
        //整体框架
        Frame = transform.Find("Main/Frame");
        //显示区域
        ShowRoot = transform.Find("Main/Show");
        //显示卡牌
        ShowCard = ShowRoot.Find("Card");
        //显示名称
        ShowName = ShowRoot.Find("Name").GetComponent<TextMeshProUGUI>();
        //显示描述
        ShowDesc = ShowRoot.Find("Desc").GetComponent<TextMeshProUGUI>();
        //卡牌Content 
        Content = Frame.Find("Content");
        // Every child of Content is taken as a card slot in sibling order, so the slot count also
        // caps how many configs a page can actually show.
        for (int i = 0; i < Content.childCount; i++)
        {
            CardList.Add(Content.GetChild(i).GetComponent<ToggleHelper>());
        }
        

        //页签
        PageContent = Frame.Find("PageContent");
        // Tabs are taken in sibling order too, so tab i stands for page i.
        for (int i = 0; i < PageContent.childCount; i++)
        {
            PageList.Add(PageContent.GetChild(i).GetComponent<ToggleHelper>());
        }
        

        //关闭按钮
        CloseBtn = transform.Find("Main/CloseBtn").GetComponent<Button>();
    }
    private void OnEnable()
    {
        //加载配置
        ConfigList = MgrSingleton<ConfigMgr>.Instance.GetCardEffectShowConfigList();
        // The close and Esc registrations made here are undone in OnDisable, keeping adds and
        // removes paired across repeated opens.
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
        //获取总页数
        int AllPage = ConfigList == null ? 0 : Mathf.CeilToInt((ConfigList.Count / (float)PageCardCount));
        //页签显示
        for (int i = 0; i < PageList.Count; i++)
        {
            int x = i;
            // Tabs past the page count are hidden and left unregistered, and pages beyond the
            // number of tabs get no tab at all.
            bool on = x < AllPage;
            PageList[x].gameObject.SetActive(on);
            //只有有效的页签才需要注册
            if (on)
            {
                // The index given here is what OnPageSelect reads back from paras[0] as the page
                // number.
                PageList[x].Init(OnPageSelect, x);
            }
        }
        //初始状态选中首页
        if (AllPage > 0)
        {
            // The first tab is switched on through both the Toggle and its ToggleHelper so that
            // page 0 is selected when the panel opens; with no pages nothing is selected.
            PageList[0].GetComponent<Toggle>().isOn = true;
            PageList[0].GetComponent<Toggle>().onValueChanged.Invoke(true);
            PageList[0].GetComponent<ToggleHelper>().OnToggle(true);
        }
    }
    #endregion

    #region 回调函数
    private void OnCardSelect(bool isOn, params object[] paras)
    {
        if (isOn)
        {
            // paras[0] is the config Id that RefreshContentCard passed to this slot's Init.
            int CardId = (int)paras[0];
            //显示选中的卡牌
            ShowCard.gameObject.SetActive(true);
            // The sprite arrives asynchronously; if it is null the effect image is made
            // transparent and the path is logged, while the name and description below are set
            // straight away.
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_effect_{CardId}.png", (sp =>
            {
                if (sp != null)
                {
                    ShowCard.Find("Effect").GetComponent<Image>().sprite = sp;
                    ShowCard.Find("Effect").GetComponent<Image>().color = Color.white;
                }
                else
                {
                    ShowCard.Find("Effect").GetComponent<Image>().color = Color.clear;
                    Log.Error("加载卡牌图片失败:" + $"Assets/UI/Sprite2/Card/card_effect_{CardId}.png");
                }
            }));
            // The face layer is hidden so only the effect art shows in the preview.
            ShowCard.Find("Face").GetComponent<Image>().color = Color.clear;
            var conf = MgrSingleton<ConfigMgr>.Instance.GetCardEffectShowConfig(CardId);
            ShowName.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(conf.Name);
            ShowDesc.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(conf.Desc);
        }
    }

    private void OnPageSelect(bool isOn, params object[] paras)
    {
        if(isOn)
        {
            // Only the switch-on event changes the page; switch-off events are ignored.
            PageNum = (int)paras[0];
            RefreshContentCard();
        }
    }
    #endregion

    #region 刷新函数
    private void RefreshContentCard()
    {
        //处理空配置
        if (ConfigList == null)
            return;
        //计算当前页的卡牌
        TempConfList = ConfigList.Skip(PageNum * PageCardCount).Take(PageCardCount).ToList();

        for (int i = 0; i < CardList.Count; i++)
        {
            // Slots beyond this page's config count are hidden; on the last page of the example
            // only the first 4 stay visible.
            bool on = i < TempConfList.Count;
            CardList[i].gameObject.SetActive(on);
            //前面有效的卡牌处理数据
            if (on)
            {
                Transform UIRootTrans = CardList[i].transform;
                var conf = TempConfList[i];
                UIRootTrans.GetComponent<Image>().color = Color.white;
                //处理Effect牌面
                Image EffectImg = UIRootTrans.Find("Effect").GetComponent<Image>();
                // If this sprite comes back null, the slot's effect image is left as it was.
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Card/card_effect_{conf.Id}.png", (sp =>
                {
                    if (sp != null)
                    {
                        EffectImg.sprite = sp;
                        EffectImg.color = Color.white;
                    }
                }));
                //处理Face,正面统一清空
                Image FaceImg = UIRootTrans.Find("Face").GetComponent<Image>();
                // Face images are always cleared here, so grid slots show only effect art.
                FaceImg.sprite = null;
                FaceImg.color = Color.clear;
                // Registers OnCardSelect with this config's Id, which OnCardSelect reads as
                // paras[0].
                CardList[i].Init(OnCardSelect, conf.Id);
            }
        }
        // After each page change the first slot is switched on, so the preview shows the first
        // card of the new page.
        CardList[0].GetComponent<Toggle>().isOn = true;
        CardList[0].GetComponent<Toggle>().onValueChanged.Invoke(true);
        CardList[0].GetComponent<ToggleHelper>().OnToggle(true);
    }
    #endregion
}
