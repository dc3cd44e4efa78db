/*
 * Tower-mode normal background; all its behavior comes from GameNormalBackgroundBase.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTowerNormalBackground : GameNormalBackgroundBase
{
    
}
