/*
 * Menu panel whose buttons open the catalog panels through UIMgr, one EUI value per button. The CP
 * button opens no panel and shows the text "功能暂未开放" through PopLine instead. Listeners and the Esc
 * hotkey are attached in OnEnable and removed in OnDisable, so they exist only while the panel is
 * enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CatalogPanel : BaseUI
{
    private Button MSBtn;
    private Button MFBtn;
    private Button FZBtn;
    private Button ZQBtn;
    private Button HeroBtn;
    private Button KBBtn;
    private Button CPBtn;
    private Button CloseBtn;

    void Awake()
    {
        // Each button is looked up by a fixed child path under Main.
        MSBtn = transform.Find("Main/MSBtn").GetComponent<Button>();
        MFBtn = transform.Find("Main/MFBtn").GetComponent<Button>();
        FZBtn = transform.Find("Main/FZBtn").GetComponent<Button>();
        ZQBtn = transform.Find("Main/ZQBtn").GetComponent<Button>();
        HeroBtn = transform.Find("Main/HeroBtn").GetComponent<Button>();
        KBBtn = transform.Find("Main/KBBtn").GetComponent<Button>();
        CPBtn = transform.Find("Main/CPBtn").GetComponent<Button>();
        CloseBtn = transform.Find("Main/CloseBtn").GetComponent<Button>();
    }

    private void OnEnable()
    {
        // Added here and removed in OnDisable as a pair, so enabling the panel again does not
        // stack duplicate listeners.
        MSBtn.onClick.AddListener(OnMSBtnClick);
        MFBtn.onClick.AddListener(OnMFBtnClick);
        FZBtn.onClick.AddListener(OnFZBtnClick);
        ZQBtn.onClick.AddListener(OnZQBtnClick);
        HeroBtn.onClick.AddListener(OnHeroBtnClick);
        KBBtn.onClick.AddListener(OnKBBtnClick);
        CPBtn.onClick.AddListener(OnCPBtnClick);
        CloseBtn.onClick.AddListener(Close);
        // While enabled, Esc calls the inherited OnEscKeyClick.
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    void OnDisable()
    {
        // Removes exactly the delegates added in OnEnable, so a disabled panel stops reacting to
        // clicks and to Esc.
        MSBtn.onClick.RemoveListener(OnMSBtnClick);
        MFBtn.onClick.RemoveListener(OnMFBtnClick);
        FZBtn.onClick.RemoveListener(OnFZBtnClick);
        ZQBtn.onClick.RemoveListener(OnZQBtnClick);
        HeroBtn.onClick.RemoveListener(OnHeroBtnClick);
        KBBtn.onClick.RemoveListener(OnKBBtnClick);
        CPBtn.onClick.RemoveListener(OnCPBtnClick);
        CloseBtn.onClick.RemoveListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnMSBtnClick()
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.CatalogMSPanel);
    }

    private void OnMFBtnClick()
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.CatalogMFPanel);
    }

    private void OnFZBtnClick()
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.CatalogFZPanel);
    }

    private void OnZQBtnClick()
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.CatalogZQPanel);
    }

    private void OnHeroBtnClick()
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.CatalogHeroPanel);
    }

    private void OnKBBtnClick()
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.CatalogKBPanel);
    }

    private void OnCPBtnClick()
    {
        // The CP button opens no panel and only shows this message through PopLine.
        MgrSingleton<UIMgr>.Instance.PopLine("功能暂未开放");
    }

}
