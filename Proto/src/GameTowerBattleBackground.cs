/*
 * Supplies each player's battle scene sprite by asking the open tower normal background window to
 * load it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTowerBattleBackground : GameBattleBackgroundBase
{
    protected override Sprite GetPlayerBattleScene(long roleID)
    {
        return MgrSingleton<UIMgr>.Instance.GetUI<GameTowerNormalBackground>(EUI.GameTowerNormalBackground)
            .LoadPlayerBattleScene(roleID);
    }
}
