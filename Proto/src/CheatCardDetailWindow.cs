/*
 * Shows a popup beside a point on the canvas with a cheat card's preview, name, appearance type,
 * description and up to three extra-effect lines. It also has equip, build and sale buttons, and
 * each one closes the popup. SetInfo fills everything from a CheatDetail and must run before any
 * button is clicked, because the handlers read the stored CheatData. SetBtnState then picks which
 * buttons are visible. Button listeners and the Esc hotkey are added in OnEnable and removed in
 * OnDisable, so they exist only while the window is active.
 */
using Proto;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CheatCardDetailWindow : BaseUI
{
    /// <summary>
    /// These visibility flags for the three action buttons start true and are replaced by
    /// SetBtnState, which also applies them to the buttons.
    /// </summary>
    private bool ShowEquipBtn = true;
    private bool ShowBuildBtn = true;
    private bool ShowSaleBtn = true;

    // 界面根节点
    private Transform Frame;
    // 作弊牌
    private CheatCardItem Card;
    // 名称
    private Text Name;
    // 外观
    private Text Type;
    // 描述
    private Text Desc;
    // 属性内容
    private Transform AttrContent;
    // 属性列表
    private List<GameObject> AttrList;
    // 按钮列表根节点
    private Transform Btns;
    // 装备按钮
    private Button EquipBtn;
    // 生产按钮
    private Button BuildBtn;
    // 出售按钮
    private Button SaleBtn;
    // 关闭按钮
    private Button CloseBtn;

    // 作弊牌详情
    private CheatDetail CheatData;

    /// <summary>
    /// Caches the child widgets by fixed names under Frame; if a child is missing, Find returns
    /// null and the following GetComponent call throws. Every pre-built attribute row is hidden
    /// here, so the number of children under AttrContent caps how many effect lines can appear.
    /// </summary>
    private void Awake()
    {
        Frame = transform.Find("Frame");
        Card = Frame.Find("CheatCard").GetComponent<CheatCardItem>();
        Name = Frame.Find("Name").GetComponent<Text>();
        Type = Frame.Find("Type").GetComponent<Text>();
        Desc = Frame.Find("Desc").GetComponent<Text>();
        AttrContent = Frame.Find("AttrContent");
        AttrList = new List<GameObject>();
        for (int i = 0; i < AttrContent.childCount; i++)
        {
            AttrList.Add(AttrContent.GetChild(i).gameObject);
            AttrList[i].SetActive(false);
        }
        Btns = Frame.Find("Btns");
        EquipBtn = Btns.Find("EquipBtn").GetComponent<Button>();
        BuildBtn = Btns.Find("BuildBtn").GetComponent<Button>();
        SaleBtn = Btns.Find("SaleBtn").GetComponent<Button>();
        // The close action is bound to a Button on the window root itself, not to a child under
        // Frame.
        CloseBtn = GetComponent<Button>();
    }

    private void OnEnable()
    {
        EquipBtn.onClick.AddListener(OnEquipBtnClick);
        BuildBtn.onClick.AddListener(OnBuildBtnClick);
        SaleBtn.onClick.AddListener(OnSaleBtnClick);
        CloseBtn.onClick.AddListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnDisable()
    {
        EquipBtn.onClick.RemoveListener(OnEquipBtnClick);
        BuildBtn.onClick.RemoveListener(OnBuildBtnClick);
        SaleBtn.onClick.RemoveListener(OnSaleBtnClick);
        CloseBtn.onClick.RemoveListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    /// <summary>
    /// 作弊牌详情页
    /// </summary>
    /// <param name="data">作弊牌详情</param>
    public void SetInfo(CheatDetail data)
    {
        // SetInfo can be called from an OpenUI callback before Unity has run Awake. A null Frame
        // means the cached references are not filled yet, so Awake is run by hand first.
        if (Frame == null)
            Awake();

        CheatData = data;

        var cardConfig = MgrSingleton<ConfigMgr>.Instance.GetCheatCardConfig(CheatData.CardId);
        Card.SetCheatInfo(CheatData);
        Card.SetClickType(ECheatItemClickType.None);
        Name.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(cardConfig.Name);
        Type.text = $"{cardConfig.AppearanceType}";
        Desc.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(cardConfig.Description);
        // Rows left from a previously shown card are hidden first, so only the current card's
        // effects stay visible.
        for (int i = 0; i < AttrList.Count; i++)
        {
            AttrList[i].SetActive(false);
        }

        // Only indexes 0 to 2 map to effect slots; for any higher index the switch leaves exParam
        // at 0 and the row is skipped. An effect id of 0 or less, or one with no attribute config,
        // also leaves its row hidden.
        for (int i = 0; i < CheatData.EffectMax; i++)
        {
            // The icon lambda runs after the loop has moved on. It captures this per-iteration
            // copy because the loop variable i is shared by all iterations and would hold a later
            // value by then.
            int index = i;
            var exParam = 0;
            var paramList = new List<float>();
            switch (i)
            {
                case 0:
                    exParam = CheatData.ExEffectConfId1;
                    paramList = CheatData.ExEffectParams1;
                    break;
                case 1:
                    exParam = CheatData.ExEffectConfId2;
                    paramList = CheatData.ExEffectParams2;
                    break;
                case 2:
                    exParam = CheatData.ExEffectConfId3;
                    paramList = CheatData.ExEffectParams3;
                    break;
            }
            if (exParam > 0)
            {
                var effectConfig = MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(exParam);
                if (effectConfig != null)
                {
                    AttrList[i].SetActive(true);
                    // The icon arrives asynchronously and is applied only if loading succeeded; on
                    // failure the row stays visible with whatever icon image it already had.
                    MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite/Icon/CardIcon/cheat_icon_attr_{exParam}.png", sprite =>
                    {
                        if (sprite != null)
                        {
                            AttrList[index].transform.Find("Icon").GetComponent<Image>().sprite = sprite;
                            AttrList[index].transform.Find("Icon").GetComponent<Image>().color = Color.white;
                        }
                    });
                    // The description template is filled from this slot's own parameter list.
                    AttrList[i].transform.Find("Desc").GetComponent<Text>().text = 
                        MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(effectConfig.Description, paramList, 2);
                }
            }
        }

        /// 布局会在下一帧再做，获取不了大小，需要强制刷新布局
        LayoutRebuilder.ForceRebuildLayoutImmediate(Frame as RectTransform);

        /// 锚点在中心
        /// 位置 > 0，Left（物体在右侧，往左偏）
        /// 位置 < 0，Right（物体在左侧，往右偏）
        /// 位置 < 0，Up（物体在下方，往上偏）
        /// 位置 > 0，Down（物体在上方，往下偏）
        Frame.localPosition = MgrSingleton<UIMgr>.Instance.GetPosOnCanvas();
        // sizeDelta is read after the forced layout rebuild, so it matches the newly filled text.
        // The frame is then shifted by half its size toward the canvas center on each axis.
        // Example: point (300, -200) with size (400, 600) gives (300 - 200, -200 + 300) = (100,
        // 100). An x of exactly 0 takes the right branch and a y of exactly 0 the down branch.
        var sizeDelta = Frame.GetComponent<RectTransform>().sizeDelta;
        if (Frame.localPosition.x > 0)
        {
            Frame.localPosition += Vector3.left * sizeDelta.x / 2;
        }
        else
        {
            Frame.localPosition += Vector3.right * sizeDelta.x / 2;
        }
        if (Frame.localPosition.y < 0)
        {
            Frame.localPosition += Vector3.up * sizeDelta.y / 2;
        }
        else
        {
            Frame.localPosition += Vector3.down * sizeDelta.y / 2;
        }
    }

    /// <summary>
    /// 设置信息窗口位置
    /// </summary>
    /// <param name="pos"></param>
    public void SetPos(Vector3 pos)
    {
        // This replaces the position computed in SetInfo, so it only takes effect when called
        // after SetInfo.
        Frame.localPosition = pos;
    }

    /// <summary>
    /// 设置按钮显示状态
    /// </summary>
    /// <param name="showEquip"></param>
    /// <param name="showBuild"></param>
    /// <param name="showSale"></param>
    public void SetBtnState(bool showEquip, bool showBuild, bool showSale)
    {
        ShowEquipBtn = showEquip;
        ShowBuildBtn = showBuild;
        ShowSaleBtn = showSale;

        // Uses the buttons cached in Awake, so it needs Awake to have run, either through Unity or
        // through SetInfo.
        EquipBtn.gameObject.SetActive(ShowEquipBtn);
        BuildBtn.gameObject.SetActive(ShowBuildBtn);
        SaleBtn.gameObject.SetActive(ShowSaleBtn);
    }

    /// <summary>
    /// 装备按钮点击
    /// </summary>
    private void OnEquipBtnClick()
    {
        //装备作弊牌
        var req = new C2L_CheatEquipChange();
        // Sends an equip-change request for this card's Guid with Flag 0 over the gate connection,
        // then closes at once without waiting for a reply.
        req.Guid = CheatData.Guid;
        req.Flag = 0;
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_CheatEquipChange, req);

        Close();
    }

    /// <summary>
    /// 出售按钮点击
    /// </summary>
    private void OnSaleBtnClick()
    {
        // Sale sends no request; it only closes the window.
        Close();
    }

    /// <summary>
    /// 生产按钮点击
    /// </summary>
    private void OnBuildBtnClick()
    {
        // The build panel gets the card data through the OpenUI callback, and this window closes
        // right after asking for the panel.
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.CheatCardBuildPanel, (GameObject go) =>
        {
            go.GetComponent<CheatCardBuildPanel>().SetData(CheatData);
        });
        Close();
    }
}
