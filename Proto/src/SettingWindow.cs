/*
 * Small menu whose buttons open the settings or feedback panel, ask to surrender, or ask to quit.
 * Listeners and the Esc hot key are added in OnEnable and removed in OnDisable, so they are live
 * only while the window is shown. Surrender and quit only open a confirmation through
 * UIMgr.PopMessage with PopWindow options; the real action runs in the OK callback.
 */
using Proto;
using UnityEngine;
using UnityEngine.UI;

public class SettingWindow : BaseUI
{
    private Transform Frame;
    private Button SettingBtn;
    private Button FeedbackBtn;
    private Button SurrenderBtn;
    private Button QuitGameBtn;
    private Button CloseBtn;

    private void Awake()
    {
        Frame = transform.Find("Frame");
        SettingBtn = Frame.Find("SettingBtn").GetComponent<Button>();
        FeedbackBtn = Frame.Find("FeedbackBtn").GetComponent<Button>();
        SurrenderBtn = Frame.Find("SurrenderBtn").GetComponent<Button>();
        // Visibility is set once in Awake from the scene at that moment: the button is shown only
        // in the Game scene.
        SurrenderBtn.gameObject.SetActive(MgrSingleton<SceneMgr>.Instance.GetCurrentScene() == EScene.Game);
        QuitGameBtn = Frame.Find("QuitGameBtn").GetComponent<Button>();
        CloseBtn = Frame.Find("CloseBtn").GetComponent<Button>();
    }

    private void OnEnable()
    {
        SettingBtn.onClick.AddListener(OnSettingBtnClick);
        FeedbackBtn.onClick.AddListener(OnFeedbackBtnClick);
        SurrenderBtn.onClick.AddListener(OnSurrenderBtnClick);
        QuitGameBtn.onClick.AddListener(OnQuitGameBtnClick);
        CloseBtn.onClick.AddListener(Close);

        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnDisable()
    {
        SettingBtn.onClick.RemoveListener(OnSettingBtnClick);
        FeedbackBtn.onClick.RemoveListener(OnFeedbackBtnClick);
        SurrenderBtn.onClick.RemoveListener(OnSurrenderBtnClick);
        QuitGameBtn.onClick.RemoveListener(OnQuitGameBtnClick);
        CloseBtn.onClick.RemoveListener(Close);

        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnSettingBtnClick()
    {
        // The new panel is opened before this menu closes.
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.SettingPanel, null);
        Close();
    }

    private void OnFeedbackBtnClick()
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.FeedbackPanel, null);
        Close();
    }

    private void OnSurrenderBtnClick()
    {
        // A GameModel of 0 does nothing. Values from 1000 to 1999 (quotient 1, e.g. 1003/1000) get
        // the plain question; any other value, e.g. 2001, gets the warning that the bag will be
        // emptied.
        if(MgrSingleton<DataMgr>.Instance.GameModel != 0)
        {
            if(MgrSingleton<DataMgr>.Instance.GameModel / 1000 == 1)
            {
                MgrSingleton<UIMgr>.Instance.PopMessage("确认是否投降？", PopWindow.EWindowSize.Small, PopWindow.EBtnType.DOUBLE, null, OnSurrederOK, null, null, null, "提示");
            }
            else
            {
                MgrSingleton<UIMgr>.Instance.PopMessage("投降后背包物品将被清空，确认是否投降？", PopWindow.EWindowSize.Small, PopWindow.EBtnType.DOUBLE, null, OnSurrederOK, null, null, null, "提示");
            };
        }
    }

    private void OnSurrederOK()
    {
        C2F_Surrender msg = new C2F_Surrender();
        // The request goes out on the fight connection, and the menu closes without waiting for a
        // reply.
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_Surrender, msg);
        Close();
    }
    
    private void OnQuitGameBtnClick()
    {
        MgrSingleton<UIMgr>.Instance.PopMessage("是否退出游戏？", PopWindow.EWindowSize.Small, PopWindow.EBtnType.DOUBLE, null, () =>
        {
            Application.Quit();
        }, null, null, null, "提示");
    }
}
