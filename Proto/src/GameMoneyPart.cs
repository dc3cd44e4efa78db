/*
 * Displays the in-game money and keeps it current while enabled from two sources: DataMgr money
 * changes and the fight server's self-info message. Both sources, as well as SetMoney, go through
 * OnGameMoneyModify, which stores the value that GetMoney returns and updates the label.
 */
using Proto;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameMoneyPart : MonoBehaviour
{
    private Button TipsBtn;
    private TextMeshProUGUI Value;
    private long Money;
    private System.Action TipsAct;
    private void Awake()
    {
        TipsBtn = GetComponent<Button>();
        Value = transform.Find("Value").GetComponent<TextMeshProUGUI>();
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
        MgrSingleton<NetMgr>.Instance.F2C_SelfInfo_Callback += OnSelfInfoCallback;
        MgrSingleton<DataMgr>.Instance.AddGameMoneyAction(OnGameMoneyModify);
        // The label shows DataMgr's value here but Money is not set. GetMoney therefore returns
        // the last value delivered through an update or SetMoney.
        Value.text = MgrSingleton<DataMgr>.Instance.GameMoney.ToString();
    }

    private void OnDisable()
    {
        MgrSingleton<NetMgr>.Instance.F2C_SelfInfo_Callback -= OnSelfInfoCallback;
        MgrSingleton<DataMgr>.Instance.RemoveGameMoneyAction(OnGameMoneyModify);
    }

    private void OnSelfInfoCallback(F2C_SelfInfo data)
    {
        OnGameMoneyModify(data.Money);
    }

    private void OnGameMoneyModify(long money)
    {
        Money = money;
        Value.text = Money.ToString();
    }

    private void OnClickTips()
    {
        if (TipsAct != null)
        {
            TipsAct();
        }
    }

    /// <summary>
    /// The int is widened to long before it is stored.
    /// </summary>
    public void SetMoney(int money)
    {
        OnGameMoneyModify(money);
    }

    public long GetMoney()
    {
        return Money;
    }
}
