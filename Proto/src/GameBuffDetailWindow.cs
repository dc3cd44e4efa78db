/*
 * Popup for a single buff that shows its configured name, icon and description, places the frame
 * next to a canvas position taken from UIMgr, and can offer a delete button. SetInfo fills the
 * popup. OnEnable and OnDisable pair up the delete, close, Esc hotkey and buff-list notification
 * handlers. Clicking the root Button closes the popup, and so do deleting and any incoming
 * buff-list notification.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class GameBuffDetailWindow : BaseUI
{
    private Transform Frame;
    
    private TextMeshProUGUI Name;

    private Image Icon;
    
    private TextMeshProUGUI Desc;

    private Button DestroyBtn;

    private Button CloseBtn;

    private Proto.BuffInfo Info;

    private void Awake()
    {
        Frame = transform.Find("Frame");
        Name = Frame.Find("Top/Name").GetComponent<TextMeshProUGUI>();
        Icon = Frame.Find("Top/Icon").GetComponent<Image>();
        Desc = Frame.Find("Desc").GetComponent<TextMeshProUGUI>();
        DestroyBtn = Frame.Find("DestroyBtn").GetComponent<Button>();
        CloseBtn = GetComponent<Button>();
    }

    void OnEnable()
    {
        MgrSingleton<NetMgr>.Instance.F2C_NotifyBuffList_Callback += OnNotifyBuffListCallback;
        DestroyBtn.onClick.AddListener(OnDestroyBtnClick);
        CloseBtn.onClick.AddListener(Close);
        
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    void OnDisable()
    {
        MgrSingleton<NetMgr>.Instance.F2C_NotifyBuffList_Callback -= OnNotifyBuffListCallback;
        DestroyBtn.onClick.RemoveListener(OnDestroyBtnClick);
        CloseBtn.onClick.RemoveListener(Close);
        
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    /// <summary>
    /// When isShow is true the delete button is always hidden; otherwise it shows only when
    /// bCanDelete equals 1.
    /// </summary>
    public void SetInfo(Proto.BuffInfo info, bool isShow = false)
    {
        Info = info;
        if (isShow)
        {
            DestroyBtn.gameObject.SetActive(false);
        }
        else
        {
            DestroyBtn.gameObject.SetActive(info.bCanDelete==1);
        }

        var config = MgrSingleton<ConfigMgr>.Instance.GetBuffConfig(Info.BuffId);
        // A missing config is logged and the popup closes before any text is filled.
        if (config == null)
        {
            Log.Error("未找到BUFF配置:" + Info.BuffId);
            Close();
            return;
        }

        Name.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(config.Name);
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Icon/Buff/buff_icon_{Info.BuffId}.png", s =>
        {
            Icon.sprite = s;
            Icon.color = Color.white;
        });
        // The description is filled with the buff's ExParams; the trailing 2 is passed through
        // unchanged.
        Desc.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(config.Description, info.ExParams, 2);
        
        // Rebuilding first makes sizeDelta reflect the new text before the offsets below use it.
        LayoutRebuilder.ForceRebuildLayoutImmediate(Frame as RectTransform);
        Frame.localPosition = MgrSingleton<UIMgr>.Instance.GetPosOnCanvas();
        var size = Frame.GetComponent<RectTransform>().sizeDelta;
        // Moves the frame by half its size toward zero on each axis. For example, at x 300 with
        // width 400 it moves to x 100, and at y -200 with height 300 it moves to y -50.
        if (Frame.localPosition.x > 0)
        {
            Frame.localPosition += Vector3.left * size.x/2;
        }
        else
        {
            Frame.localPosition += Vector3.right * size.x/2;
        }
        if (Frame.localPosition.y < 0)
        {
            Frame.localPosition += Vector3.up * size.y/2;
        }
        else
        {
            Frame.localPosition += Vector3.down * size.y/2;
        }
    }

    private void OnDestroyBtnClick()
    {
        Proto.C2F_DeleteBuff req = new Proto.C2F_DeleteBuff();
        // The server learns which buff to remove from the Guid alone. The popup closes at once,
        // without waiting for a reply.
        req.Guid = Info.Guid;
        MgrSingleton<NetMgr>.Instance.FightSend(Proto.OuterMessage.C2F_DeleteBuff, req);
        Close();
    }

    void OnNotifyBuffListCallback(Proto.F2C_NotifyBuffList list)
    {
        Close();
    }
}
