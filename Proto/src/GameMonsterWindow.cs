/*
 * Popup panel for one monster. SetInfo looks up the unit config for the localized name, loads the
 * icon asynchronously and places the frame next to the canvas pointer position. The destroy button
 * sends a C2F_MonsterDestory request with the monster's guid to the fight server and closes the
 * window. Esc calls OnEscKeyClick, and the root button closes the window. Listeners are added in
 * OnEnable and removed in OnDisable, so each opening registers them once. SetInfo must run before
 * the destroy button is pressed, because the handler reads Info.
 */
using Proto;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Event = Proto.Event;

public class GameMonsterWindow : BaseUI
{
    private Transform Frame;
    private TextMeshProUGUI Name;
    private Image Icon;
    private Transform BuffContent;
    private Button DestroyBtn;
    private Button CloseBtn;

    private MonsterInfo Info;
    private List<GameObject> BuffItemList = new List<GameObject>();

    private void Awake()
    {
        Frame = transform.Find("Frame");
        Name = Frame.Find("Name").GetComponent<TextMeshProUGUI>();
        Icon = Frame.Find("Icon").GetComponent<Image>();
        BuffContent = Frame.Find("Scroll/View/Content");
        DestroyBtn = Frame.Find("DestroyBtn").GetComponent<Button>();
        // This Button sits on the window's root object rather than inside Frame.
        CloseBtn = GetComponent<Button>();
    }

    private void OnEnable()
    {
        DestroyBtn.onClick.AddListener(OnDestroyBtnClick);
        CloseBtn.onClick.AddListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnDisable()
    {
        DestroyBtn.onClick.RemoveListener(OnDestroyBtnClick);
        CloseBtn.onClick.RemoveListener(Close);
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    public void SetInfo(MonsterInfo info)
    {
        Info = info;
        Name.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetUnitConfig(Info.ConfigId).Name);
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
            string.Format("Assets/UI/Sprite2/Icon/Monster/mo_icon_{0}.png",
                MgrSingleton<ConfigMgr>.Instance.GetUnitConfig(Info.ConfigId).ResId), s =>
                {
                    Icon.sprite = s;
                    Icon.color = Color.white;
                });
        
        // Rebuilds the layout immediately so that the size read below matches the current content.
        LayoutRebuilder.ForceRebuildLayoutImmediate(Frame.transform as RectTransform);
        Frame.localPosition = MgrSingleton<UIMgr>.Instance.GetPosOnCanvas();
        //设置遮挡位置
        Vector2 size = Frame.GetComponent<RectTransform>().sizeDelta;
        if (Frame.localPosition.x > 0)
        {
            Frame.localPosition += Vector3.left * size.x / 2;
        }
        else
        {
            Frame.localPosition += Vector3.right * size.x / 2;
        }
        if(Frame.localPosition.y<0)
        {
            Frame.localPosition += Vector3.up * size.y / 2;
        }
        else
        {
            Frame.localPosition += Vector3.down * size.y / 2;
        }
    }

    private void OnDestroyBtnClick()
    {
        C2F_MonsterDestory reqData = new C2F_MonsterDestory();
        // Info comes from the last SetInfo call. Without one, this line throws.
        reqData.MonsterGuid = Info.MonsterGuid;
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_MonsterDestory, reqData);
        Close();
    }
}
