using System.Linq;
using UnityEngine;

public class FuncMgr : MgrSingleton<FuncMgr>
{
    void Awake()
    {
        MgrSingleton<GameFrame>.Instance.MgrInitFinished ();
        FinishInit();
    }

    /// <summary>
    /// Props, CheatCard, Setting and TradePlace open a panel; FastBuy opens the quick buy for the
    /// pairs (item id, count) in intParas. Contact, ShopCenter and any other ID return without
    /// doing anything.
    /// </summary>
    public void OpenFuncPage(EFuncID funcID, int secFuncID, int[] intParas, float[] floatParas, string[] stringParas)
    {
        switch (funcID)
        {
            case EFuncID.Props: MgrSingleton<UIMgr>.Instance.OpenUI(EUI.PropsPanel, null); break;
            case EFuncID.CheatCard: MgrSingleton<UIMgr>.Instance.OpenUI(EUI.CheatCardPanel, null); break;
            case EFuncID.Setting: MgrSingleton<UIMgr>.Instance.OpenUI(EUI.SettingWindow, null); break;
            case EFuncID.TradePlace: MgrSingleton<UIMgr>.Instance.OpenUI(EUI.TradePlacePanel, null); break;
            case EFuncID.FastBuy: MgrSingleton<UIMgr>.Instance.OpenUI(EUI.FastBuyWindow, go => go.GetComponent<FastBuyWindow>().SetInfo(
                Enumerable.Range(0, intParas.Length / 2).Select(i => new Proto.BatchItemInfo { ItemId = intParas[2 * i], Count = intParas[2 * i + 1] }).ToList())); break;
            case EFuncID.Contact:
                break;
            case EFuncID.ShopCenter:
                break;
        }
    }
}
