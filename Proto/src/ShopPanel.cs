/*
 * Shop hub panel that, while enabled, routes the goods and curio buttons to their own sub-panels
 * through UIMgr and lets the close button or the Esc hotkey close it; Awake resolves the three
 * buttons under Main once, and the enable/disable pair adds and removes the wiring.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店面板
/// </summary>
public class ShopPanel : BaseUI
{
    private ButtonHelper GoodsBtn;
    private ButtonHelper CurioBtn;
    private Button CloseBtn;

    private void Awake()
    {
        GoodsBtn = transform.Find("Main/GoodsBtn").GetComponent<ButtonHelper>();
        CurioBtn = transform.Find("Main/CurioBtn").GetComponent<ButtonHelper>();
        CloseBtn = transform.Find("Main/CloseBtn").GetComponent<Button>();
    }

    private void OnEnable()
    {
        GoodsBtn.SetNormalClickCallback(OnGoodsBtnClick);
        CurioBtn.SetNormalClickCallback(OnCurioBtnClick);
        CloseBtn.onClick.AddListener(Close);

        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnDisable()
    {
        // Removing here what OnEnable added stops the Close listener from piling up across enable
        // cycles and withdraws the Esc action while the panel is inactive.
        GoodsBtn.ClearClickCallback();
        CurioBtn.ClearClickCallback();
        CloseBtn.onClick.RemoveListener(Close);

        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    /// <summary>
    /// 货物按钮点击
    /// </summary>
    private void OnGoodsBtnClick(object[] obj)
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.ShopGoodsPanel, null);
    }

    /// <summary>
    /// 便民点击
    /// </summary>
    private void OnCurioBtnClick(object[] obj)
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.ShopCurioPanel, null);
    }
}
