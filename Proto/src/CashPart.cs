/*
 * Shows one currency amount and its icon, chosen by the MoneyType set on the component. Awake
 * finds the child parts, and Start loads the icon and writes the initial amount. While enabled,
 * the display re-reads the amount whenever the player's Cash attribute changes.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CashPart : MonoBehaviour
{
    private UITriggerHelper TriggerHelper;
    private Image Icon;
    private TextMeshProUGUI Value;

    public DataMgr.EMoneyType MoneyType;

    private void Awake()
    {
        TriggerHelper = gameObject.GetComponent<UITriggerHelper>();
        Icon = transform.Find("Icon").GetComponent<Image>();
        Value = transform.Find("Value").GetComponent<TextMeshProUGUI>();
    }

    private void Start()
    {
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
            $"Assets/UI/Sprite2/Common/com_icon_money_{(int)MoneyType}.png", (sp) =>
            {
                if (sp != null)
                {
                    Icon.sprite = sp;
                    Icon.color = Color.white;
                }
            });
        // MoneyType's integer value indexes PlayerData.Cash. If the list is too short, the text
        // keeps whatever the prefab had.
        if (MgrSingleton<DataMgr>.Instance.PlayerData.Cash.Count > (int)MoneyType)
        {
            Value.text = MgrSingleton<DataMgr>.Instance.PlayerData.Cash[(int)MoneyType].ToString();
        }
        // Any other money type leaves TriggerHelper.TextID unchanged.
        switch (MoneyType)
        {
            case DataMgr.EMoneyType.Cash:
                TriggerHelper.TextID = 1000016;
                break;
            case DataMgr.EMoneyType.Money:
                TriggerHelper.TextID = 1000015;
                break;
        }
    }

    private void OnEnable()
    {
        // Both currency types listen to the Cash attribute. The handler ignores the passed value
        // and re-reads its own slot.
        MgrSingleton<DataMgr>.Instance.AddPlayerAttrLongAction(ERoleLongAttribute.Cash, OnCashChange);

        TriggerHelper.AddEvent(UITriggerHelper.EEventType.Click, TriggerClick);
    }

    private void OnDisable()
    {
        MgrSingleton<DataMgr>.Instance.RemovePlayerAttrLongAction(ERoleLongAttribute.Cash, OnCashChange);

        TriggerHelper.RemoveEvent(UITriggerHelper.EEventType.Click, TriggerClick);
    }

    private void OnCashChange(object value)
    {
        // The same length guard as in Start, so a type without a slot never throws here.
        if (MgrSingleton<DataMgr>.Instance.PlayerData.Cash.Count <= (int)MoneyType)
        {
            return;
        }
        Value.text = MgrSingleton<DataMgr>.Instance.PlayerData.Cash[(int)MoneyType].ToString();
    }

    private void TriggerClick(params object[] obj)
    {
    }
}
