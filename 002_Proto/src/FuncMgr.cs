using UnityEngine;

public class FuncMgr : MgrSingleton<FuncMgr>
{
    void Awake()
    {
        MgrSingleton<GameFrame>.Instance.MgrInitFinished ();
        FinishInit();
    }

    /// <summary>
    /// Only Props, CheatCard and Setting open a panel. Contact, ShopCenter and any other ID return
    /// without doing anything.
    /// </summary>
    public void OpenFuncPage(EFuncID funcID, int secFuncID, int[] intParas, float[] floatParas, string[] stringParas)
    {
        switch (funcID)
        {
            case EFuncID.Props: MgrSingleton<UIMgr>.Instance.OpenUI(EUI.PropsPanel, null); break;
            case EFuncID.CheatCard: MgrSingleton<UIMgr>.Instance.OpenUI(EUI.CheatCardPanel, null); break;
            case EFuncID.Setting: MgrSingleton<UIMgr>.Instance.OpenUI(EUI.SettingWindow, null); break;
            case EFuncID.Contact:
                break;
            case EFuncID.ShopCenter:
                break;
        }
    }
}
