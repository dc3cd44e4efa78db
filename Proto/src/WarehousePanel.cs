/*
 * A hub panel whose two buttons open the props panel or the cheat-card panel, plus a close button.
 * Awake finds the widgets once. Click callbacks and an Esc hotkey action are attached in OnEnable
 * and removed in OnDisable, so the buttons and the hotkey act only while the panel is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarehousePanel : BaseUI
{
    ButtonHelper PropsBtn;
    ButtonHelper CheatBtn;
    private Button CloseBtn;

    void Awake()
    {
        PropsBtn = transform.Find("Main/PropsBtn").GetComponent<ButtonHelper>();
        CheatBtn = transform.Find("Main/CheatBtn").GetComponent<ButtonHelper>();
        CloseBtn = transform.Find("Main/CloseBtn").GetComponent<Button>();
    }

    private void OnEnable()
    {
        PropsBtn.SetNormalClickCallback(OnPropsBtnClick);
        CheatBtn.SetNormalClickCallback(OnCheatBtnClick);
        CloseBtn.onClick.AddListener(Close);

        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnDisable()
    {
        PropsBtn.ClearClickCallback();
        CheatBtn.ClearClickCallback();
        CloseBtn.onClick.RemoveListener(Close);

        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnPropsBtnClick(object[] obj)
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.PropsPanel);
    }

    private void OnCheatBtnClick(object[] obj)
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.CheatCardPanel);
    }
}
