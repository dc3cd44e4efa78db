/*
 * Shows the items won in a lottery as icons with their names. Start waits 0.1 s and then until
 * SetInfo has supplied the result, so SetInfo can be called before or after the panel starts; it
 * then clones the first child of Content once per item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Proto;
using UnityEngine;
using UnityEngine.UI;

public class ShopLotteryResultPanel : BaseUI
{
    // 组件
    private Transform Content;
    private GameObject ItemObj;
    private Button CloseBtn;

    // 变量
    private L2C_Lottery Info;

    private void Awake()
    {
        // 获取组件
        Content = transform.Find("Content");
        ItemObj = Content.GetChild(0).gameObject;
        CloseBtn = transform.Find("CloseBtn").GetComponent<Button>();
    }

    private void OnEnable()
    {
        // 绑定事件
        CloseBtn.onClick.AddListener(Close);

        // 注册快捷键
        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    private void OnDisable()
    {
        // 解绑事件
        CloseBtn.onClick.RemoveListener(Close);

        // 注销快捷键
        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
    }

    /// <summary>
    /// Runs once per panel instance, so the icons are built a single time and a later SetInfo call
    /// neither adds nor changes rows.
    /// </summary>
    private IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);
        yield return new WaitUntil(() => Info != null);

        for (int i = 0; i < Info.Items.Count; i++)
        {
            GameObject item = Instantiate(ItemObj, Content);
            item.SetActive(true);
            item.GetComponent<ItemIcon>().SetInfo(Info.Items[i].ItemId, Info.Items[i].Count);
            item.GetComponent<ItemIcon>().SetClickType(EItemIconClickType.OnlyDetail);
            // The displayed name comes from the item config looked up by ItemId.
            item.transform.Find("Name").GetComponent<TMPro.TextMeshProUGUI>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetItemConfigByID(Info.Items[i].ItemId).Name);
        }
    }

    //============================================================================================================
    // 接口方法
    //============================================================================================================

    public void SetInfo(L2C_Lottery info)
    {
        Info = info;
    }
}
