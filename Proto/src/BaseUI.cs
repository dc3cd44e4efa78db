/*
 * Base panel behaviour that stores the UIData passed to Init and shows or hides the panel by
 * moving it rather than deactivating it. On close it runs a one-shot close callback, then hands
 * itself to UIMgr.
 */
using System;
using UnityEngine;

public class BaseUI : MonoBehaviour
{
    private UIData Data;
    
    private Action<GameObject> OnOpenAct;
    public Action<GameObject> OnCloseAct;

    public void Init(UIData data)
    {
        Data = data;
    }

    public void Show()
    {
        transform.localPosition = Vector2.zero;
    }
    
    public void Hide()
    {
        // The panel is moved 10000 units to the left of its parent's origin, so it stays active
        // but is off-screen.
        transform.localPosition = Vector2.left * 10000;
    }

    public void Close()
    {
        // The callback is cleared after it runs, so it fires at most once. Init must have run
        // first, because Data.UI is read here.
        OnCloseAct?.Invoke(gameObject);
        OnCloseAct = null;
        MgrSingleton<UIMgr>.Instance.CloseUI(Data.UI, gameObject);
    }

    private void OnDestroy()
    {
        Data = null;
        OnCloseAct = null;
    }

    public UIData GetData()
    {
        return Data;
    }

    public void OnEscKeyClick(object[] obj)
    {
        Close();
    }
}
