/*
 * Fills the shared settlement panel with treasure round results, covering pack, safe and award
 * contents, and with final results.
 */
using Proto;
using UnityEngine;
using UnityEngine.UI;

public class GameTreasureSelttlementPanel : GameSelttlementPanelBase
{
    public void SetRoundInfo(F2C_RoundSelttlement info)
    {
        if (info == null)
        {
            Log.Error("F2C_RoundSelttlementTower is null");
            return;
        }

        RoundGroup.gameObject.SetActive(true);
        // Pack and safe contents are read from DataMgr's container dictionary by the current
        // game's container guids; the third button is enabled only when ExitPointId is nonzero.
        SetPackDetail(MgrSingleton<DataMgr>.Instance.ContainerDic[
            MgrSingleton<DataMgr>.Instance.GamePackContainerGuid]);
        SetSafeDetail(MgrSingleton<DataMgr>.Instance.ContainerDic[
            MgrSingleton<DataMgr>.Instance.GameSafeContainerGuid]);
        SetAwardDetail(info.Awards);
        SetBtnState(true, true, info.ExitPointId != 0);

        StartCoroutine(RunRoundAlpha());
    }

    public void SetFinalInfo(F2C_Selttlement info)
    {
        if (info == null)
        {
            Log.Error("F2C_SelttlementTower is null");
            return;
        }

        StartCoroutine(RunFinalAlpha());
        SetTreasureFinalInfo(info);
    }
}
