/*
 * Fills the shared settlement panel with tower round results and final results.
 */
using Proto;
using UnityEngine;
using UnityEngine.UI;

public class GameTowerSelttlementPanel : GameSelttlementPanelBase
{
    public void SetRoundInfo(F2C_RoundSelttlementTower info)
    {
        if (info == null)
        {
            Log.Error("F2C_RoundSelttlementTower is null");
            return;
        }

        // The round view shows a win or loss title and the floor reached from BeatLevel, e.g.
        // BeatLevel 5 gives 第5层, and then fades in; the third button flag is false here.
        transform.Find("Round/Title").GetComponent<Text>().text = info.IsWin == 1 ? "挑战成功" : "挑战失败";
        transform.Find("Round/Stage").GetComponent<Text>().text = $"第{info.BeatLevel}层";
        SetBtnState(true, true, false);

        StartCoroutine(RunRoundAlpha());
    }

    public void SetFinalInfo(F2C_SelttlementTower info)
    {
        if (info == null)
        {
            Log.Error("F2C_SelttlementTower is null");
            return;
        }

        StartCoroutine(RunFinalAlpha());
        SetTowerFinalInfo(info);
    }
}
