/*
 * Reports its initialization finished on Awake and does nothing else.
 */
using UnityEngine;

public class TalkMgr : MgrSingleton<TalkMgr>
{
    private void Awake()
    {
        GameFrame.Instance.MgrInitFinished();
        FinishInit();
    }
}
