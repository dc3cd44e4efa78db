/*
 * Message label whose text is driven from outside. Init stores an id, an action and its arguments,
 * and Update calls that action every frame with this instance, so the action can call SetTopping
 * to refresh the text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ToppingMessage : BaseUI
{
    private Text Content;
    private int StrID;
    private Action<ToppingMessage, int, object[]> RunAction;
    private object[] Paras;

    private void Awake()
    {
        Content = transform.Find("Content").GetComponent<Text>();
    }

    private void Update()
    {
        if(RunAction != null)
        {
            RunAction(this, StrID, Paras);
        }
    }

    public void Init(int id, Action<ToppingMessage, int, object[]> action, params object[] paras)
    {
        StrID = id;
        RunAction = action;
        Paras = paras;
    }

    public void SetTopping(int id)
    {
        // Resolves the id to text through ConfigMgr.
        SetTopping(MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(id));
    }

    public void SetTopping(string str)
    {
        Content.text = str;
    }
}
