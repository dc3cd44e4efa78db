/*
 * Supplies each player's battle scene sprite by asking the open treasure normal background window
 * to load it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTreasureBattleBackground : GameBattleBackgroundBase
{
    protected override Sprite GetPlayerBattleScene(long roleID)
    {
        return MgrSingleton<UIMgr>.Instance.GetUI<GameTreasureNormalBackground>(EUI.GameTreasureNormalBackground)
            .LoadPlayerBattleScene(roleID);
    }
}
