/*
 * Routes key presses to callbacks. Each HotKeyType keeps a list of registered actions with the
 * newest at index 0, and on a frame with a key press Update calls only that first action, passing
 * the arguments stored for it. A newly registered handler therefore shadows earlier ones until it
 * is removed, and then the previous one fires again. Awake installs a default Esc handler that
 * opens the settings window, so it runs whenever nothing newer is registered for Esc.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HotKeyMgr : MgrSingleton<HotKeyMgr>
{
    // 注意：这里做框架修改，如果热键后续优先级需要修改，请清楚逻辑后再修改
    private Dictionary<HotKeyType, List<Action<object[]>>> HotKeyActDic = new Dictionary<HotKeyType, List<Action<object[]>>>();
    /// <summary>
    /// Arguments are keyed by the delegate alone, so one action registered under two keys shares a
    /// single argument array, and registering it again replaces that array.
    /// </summary>
    private Dictionary<Action<object[]>, object[]> ActParaDic = new Dictionary<Action<object[]>, object[]>();

    // 当没有监听切伤时，绑定默认esc预设
    void Awake()
    {
        AddHotKeyAction(HotKeyType.Esc, OnEscBaseClick);
        MgrSingleton<GameFrame>.Instance.MgrInitFinished ();
        FinishInit();
    }
    // 清理数据
    void OnDestroy()
    {
        RemoveHotKeyAction(HotKeyType.Esc, OnEscBaseClick);
    }

    // 按键监听实现
    void Update()
    {
        if (Input.anyKeyDown)
        {
            // 监听逻辑 

            // esc
            if (Input.GetKeyDown(KeyCode.Escape) && HasHotKeyAction(HotKeyType.Esc))
            {
                // Only the front handler fires. For example, once the default and then a panel's
                // handler are added, Esc calls the panel's handler and the default stays idle.
                HotKeyActDic[HotKeyType.Esc][0](ActParaDic[HotKeyActDic[HotKeyType.Esc][0]]);
            }

            // tab
            if (Input.GetKeyDown(KeyCode.Tab) && HasHotKeyAction(HotKeyType.Tab))
            {
                HotKeyActDic[HotKeyType.Tab][0](ActParaDic[HotKeyActDic[HotKeyType.Tab][0]]);
            }

            // 确认
            if (Input.GetKeyDown(KeyCode.Return) && HasHotKeyAction(HotKeyType.Return))
            {
                HotKeyActDic[HotKeyType.Return][0](ActParaDic[HotKeyActDic[HotKeyType.Return][0]]);
            }
            if (Input.GetKeyDown(KeyCode.KeypadEnter) && HasHotKeyAction(HotKeyType.Enter))
            {
                HotKeyActDic[HotKeyType.Enter][0](ActParaDic[HotKeyActDic[HotKeyType.Enter][0]]);
            }

            // F1
            if (Input.GetKeyDown(KeyCode.F1) && HasHotKeyAction(HotKeyType.F1))
            {
                HotKeyActDic[HotKeyType.F1][0](ActParaDic[HotKeyActDic[HotKeyType.F1][0]]);
            }
        }
    }

    private bool HasHotKeyAction(HotKeyType key)
    {
        // This also requires stored arguments for the front action, so a key whose front action
        // has lost its arguments does nothing when pressed.
        return HotKeyActDic.TryGetValue(key, out List<Action<object[]>> actions) && actions.Count > 0 && ActParaDic.ContainsKey(actions[0]);
    }

    public void AddHotKeyAction(HotKeyType key, Action<object[]> action, params object[] paras)
    {
        // 如果未相应热键，则初始化
        if (!HotKeyActDic.ContainsKey(key))
        {
            HotKeyActDic.Add(key, new List<Action<object[]>>());
        }
        // 先插入在首个~~
        HotKeyActDic[key].Insert(0, action);
        // 储存参数
        if (!ActParaDic.ContainsKey(action))
        {
            ActParaDic.Add(action, paras);
        }
        else
        {
            ActParaDic[action] = paras;
        }
    }

    public void RemoveHotKeyAction(HotKeyType key, Action<object[]> action)
    {
        // 未添加该key监听
        if (!HotKeyActDic.ContainsKey(key))
        {
            return;
        }
        // 移除监听
        HotKeyActDic[key].Remove(action);
        // 清理参数
        if (ActParaDic.ContainsKey(action))
           ActParaDic.Remove(action);
    }

    /// <summary>
    ///  热键预存操作定义Esc
    /// </summary>
    /// <param name="paras"></param>
    private void OnEscBaseClick(object[] paras)
    {
        // 默认用于打开系统界面
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.SettingWindow, null);
    }

    // 内置枚举，仅仅作为内部排序，顺序不代表任何热键顺序
    public enum HotKeyType
    {
        None = 0,
        Esc = 1000,       
        Tab = 1001,       
        Return = 1002,
        Enter = 1003,

        F1 = 1101,
    }
}
