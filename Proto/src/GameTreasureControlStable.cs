/*
 * Treasure-mode control panel; all its behavior comes from GameControlStableBase.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Proto;

public class GameTreasureControlStable : GameControlStableBase
{
    
}
