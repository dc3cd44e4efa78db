/*
 * A lottery panel with two purchase buttons. On enable it subscribes to the two network replies
 * and requests info for lottery type 1. The info reply binds OneBtn to the first detail and
 * TeenBtn to the second, each with its type, index, state and price. The lottery reply opens the
 * result panel. OnDisable removes the subscriptions and the button callbacks.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 奇趣商店
/// </summary>
public class ShopCurioPanel : BaseUI
{
    private ButtonHelper OneBtn;
    private ButtonHelper TeenBtn;
    private Button CloseBtn;

    private void Awake()
    {
        OneBtn = transform.Find("Main/OneBtn").GetComponent<ButtonHelper>();
        TeenBtn = transform.Find("Main/TeenBtn").GetComponent<ButtonHelper>();
        CloseBtn = transform.Find("Main/CloseBtn").GetComponent<Button>();
    }

    private void OnEnable()
    {
        CloseBtn.onClick.AddListener(Close);
        HotKeyMgr.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);

        // The subscriptions are made before the request is sent, so the reply finds its handler
        // attached.
        NetMgr.Instance.L2C_LotteryInfo_Callback += OnLotteryInfoCallback;
        NetMgr.Instance.L2C_Lottery_Callback += OnLotteryCallback;

        Proto.C2L_LotteryInfo info = new Proto.C2L_LotteryInfo();
        info.LotteryType = 1;
        NetMgr.Instance.GateSend(Proto.OuterMessage.C2L_LotteryInfo, info);
    }

    private void OnDisable()
    {
        OneBtn.ClearClickCallback();
        TeenBtn.ClearClickCallback();

        CloseBtn.onClick.RemoveListener(Close);
        HotKeyMgr.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);

        NetMgr.Instance.L2C_LotteryInfo_Callback -= OnLotteryInfoCallback;
        NetMgr.Instance.L2C_Lottery_Callback -= OnLotteryCallback;
    }

    private void OnLotteryBtnClick(object[] paras)
    {
        Proto.C2L_Lottery info = new Proto.C2L_Lottery();
        // paras carries the lottery type and detail index bound by SetNormalClickCallback in
        // OnLotteryInfoCallback.
        info.LotteryType = (int)paras[0];
        info.LotteryIndex = (int)paras[1];
        NetMgr.Instance.GateSend(Proto.OuterMessage.C2L_Lottery, info);
    }

    private void OnLotteryBtnGrayClick(object[] paras)
    {
        UIMgr.Instance.PopLine("抽奖次数不足");
    }

    private void OnLotteryInfoCallback(Proto.L2C_LotteryInfo info)
    {
        // A detail with Count above zero gives a normal button. Zero gives gray, so clicks show
        // the not-enough-draws message. The price line uses a TMP sprite tag indexed by MoneyType.
        if (info.Details.Count > 0)
        {
            OneBtn.SetNormalClickCallback(OnLotteryBtnClick, info.LotteryType, info.Details[0].Index);
            OneBtn.SetGrayClickCallback(OnLotteryBtnGrayClick);
            OneBtn.SetState(info.Details[0].Count > 0 ? ButtonHelper.EButtonState.Normal : ButtonHelper.EButtonState.Gray);
            OneBtn.transform.Find("Price").GetComponent<TextMeshProUGUI>().text = $"<sprite={info.Details[0].MoneyType}> {info.Details[0].Price}";
        }
        else
        {
            // Without a matching detail, only the gray callback is set and the price is blanked.
            OneBtn.SetGrayClickCallback(OnLotteryBtnGrayClick);
            OneBtn.SetState(ButtonHelper.EButtonState.Gray);
            OneBtn.transform.Find("Price").GetComponent<TextMeshProUGUI>().text = "";
        }

        if (info.Details.Count > 1)
        {
            TeenBtn.SetNormalClickCallback(OnLotteryBtnClick, info.LotteryType, info.Details[1].Index);
            TeenBtn.SetGrayClickCallback(OnLotteryBtnGrayClick);
            TeenBtn.SetState(info.Details[1].Count > 0 ? ButtonHelper.EButtonState.Normal : ButtonHelper.EButtonState.Gray);
            TeenBtn.transform.Find("Price").GetComponent<TextMeshProUGUI>().text = $"<sprite={info.Details[1].MoneyType}> {info.Details[1].Price}";
        }
        else
        {
            TeenBtn.SetGrayClickCallback(OnLotteryBtnGrayClick);
            TeenBtn.SetState(ButtonHelper.EButtonState.Gray);
            TeenBtn.transform.Find("Price").GetComponent<TextMeshProUGUI>().text = "";
        }
    }

    private void OnLotteryCallback(Proto.L2C_Lottery info)
    {
        // The result panel receives the reply only after it opens, through the open callback.
        UIMgr.Instance.OpenUI(EUI.ShopLotteryResultPanel, (go) =>
        {
            go.GetComponent<ShopLotteryResultPanel>().SetInfo(info);
        });
    }
}
