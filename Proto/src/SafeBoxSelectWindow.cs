/*
 * A window that lists every container config of the safe type as a toggle, with a detail panel for
 * the selected one and an equip button. On each enable it clones the first child of Content once
 * per config. It fills each clone's icon and expiry label, and records the owned container's guid,
 * or "" when none is owned. SafeBoxItemList and SafeBoxGuidList are parallel to the config list,
 * so index i in either refers to confs[i]. Each toggle passes its index, config id and guid to
 * OnBoxItemSelect. Container change events refresh the matching row, and the detail panel too when
 * it shows that container. OnDisable destroys the clones and clears both lists, so the next enable
 * rebuilds everything.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 保险箱选择页
/// </summary>
public class SafeBoxSelectWindow : BaseUI
{
    private Transform Content;
    private TextMeshProUGUI Name;
    private TextMeshProUGUI Size;
    private ContainerHelper Container;
    private Image ShowImg;
    private TextMeshProUGUI Time;
    private GameObject EquipState;
    private ButtonHelper EquipBtn;
    private Button CloseBtn;

    private ToggleGroup ContentToggleGroup;

    private List<GameObject> SafeBoxItemList = new List<GameObject>();
    private List<string> SafeBoxGuidList = new List<string>();
    /// <summary>
    /// -1 means no row is selected. OnDisable resets it but leaves CurrentSelectID and
    /// CurrentSelectGuid unchanged.
    /// </summary>
    private int CurrentSelectIndex = -1;
    private int CurrentSelectID = 0;
    private string CurrentSelectGuid = "";

    private void Awake()
    {
        Content = transform.Find("Frame/Scroll/View/Content");
        Name = transform.Find("Frame/Name/Text").GetComponent<TextMeshProUGUI>();
        Size = transform.Find("Frame/Size").GetComponent<TextMeshProUGUI>();
        Container = transform.Find("Frame/Container").GetComponent<ContainerHelper>();
        ShowImg = transform.Find("Frame/ShowImg").GetComponent<Image>();
        Time = transform.Find("Frame/Time").GetComponent<TextMeshProUGUI>();
        EquipState = transform.Find("Frame/EquipState").gameObject;
        EquipBtn = transform.Find("Frame/EquipBtn").GetComponent<ButtonHelper>();
        CloseBtn = transform.Find("Frame/CloseBtn").GetComponent<Button>();

        ContentToggleGroup = Content.GetComponent<ToggleGroup>();
    }

    private void OnEnable()
    {
        // Switch-off is allowed while the rows are built, so no toggle is forced on.
        // OnBoxItemSelect turns it off once a row is chosen, which keeps one row always selected
        // after that.
        ContentToggleGroup.allowSwitchOff = true;

        List<Proto.ContainerConfig> confs = ConfigMgr.Instance.GetContainerConfigsByType((int)EContainerType.Safe);
        for (int i = 0; i < confs.Count; i++)
        {
            // A per-iteration copy, so the icon callback and the Linq filter use this row's config
            // and not the loop variable.
            int index = i;
            // Child 0 acts as the template. Clones are appended after it and activated only after
            // they are filled.
            GameObject go = GameObject.Instantiate(Content.GetChild(0).gameObject, Content);
            // The icon is replaced and tinted white only if the sprite loads. Otherwise the
            // template's look stays.
            ResMgr.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Bag/bag_icon_{confs[index].Id}.png", sp =>
            {
                if (sp != null)
                {
                    go.transform.Find("Icon").GetComponent<Image>().sprite = sp;
                    go.transform.Find("Icon").GetComponent<Image>().color = Color.white;
                }
            });
            // 判断是否解锁
            List<Proto.ContainerDetail> containers = DataMgr.Instance.ContainerDic.Values.Where(x => x.ConfigId == confs[index].Id).ToList();
            if (containers.Count > 0)
            {
                // -1 表示永久解锁
                if (containers[0].ExpireTime == -1)
                {
                    go.transform.Find("Time/Text").GetComponent<TextMeshProUGUI>().text = "永久";
                }
                // 未到期
                else if (containers[0].ExpireTime > NetMgr.Instance.GetGateServerTime())
                {
                    go.transform.Find("Time/Text").GetComponent<TextMeshProUGUI>().text =
                        TimeUtility.GetTimeText((TimeUtility.GetTimeDistance(NetMgr.Instance.GetGateServerTime(), containers[0].ExpireTime) * 1000), ETimeUnit.Day);
                }
                // 已过期
                else
                {
                    go.transform.Find("Time/Text").GetComponent<TextMeshProUGUI>().text = "已过期";
                }
                go.transform.Find("Time").gameObject.SetActive(true);
            }
            else
            {
                go.transform.Find("Time").gameObject.SetActive(false);
            }
            go.SetActive(true);
            SafeBoxItemList.Add(go);
            // The equipped container becomes the initial selection. If more than one is equipped,
            // the last one in config order wins, because each match overwrites the fields.
            if (containers.Count > 0)
            {
                // 当前装备的
                if (containers[0].IsEquipped == 1)
                {
                    CurrentSelectIndex = index;
                    CurrentSelectID = (int)containers[0].ConfigId;
                    CurrentSelectGuid = containers[0].Guid;
                }
                SafeBoxItemList[index].GetComponent<ToggleHelper>().Init(OnBoxItemSelect, new object[] { index, containers[0].ConfigId, containers[0].Guid });
                SafeBoxGuidList.Add(containers[0].Guid);
            }
            else
            {
                // Unowned rows carry the config id and an empty guid. OnBoxItemSelect then shows
                // them as locked, with the equip button hidden and gray.
                SafeBoxItemList[index].GetComponent<ToggleHelper>().Init(OnBoxItemSelect, new object[] { index, confs[index].Id, "" });
                SafeBoxGuidList.Add("");
            }
        }

        // The equipped row's toggle is switched on. With nothing equipped, the equip state and
        // button stay hidden until a row is picked.
        if (CurrentSelectIndex >= 0)
        {
            SafeBoxItemList[CurrentSelectIndex].GetComponent<Toggle>().isOn = true;
        }
        else
        {
            EquipState.SetActive(false);
            EquipBtn.gameObject.SetActive(false);
        }

        // 装备按钮
        EquipBtn.SetNormalClickCallback(OnEquipBtnNormalClick);
        EquipBtn.SetGrayClickCallback(OnEquipBtnGrayClick);
        CloseBtn.onClick.AddListener(Close);
        // Each registration made here is undone in OnDisable. That pairing keeps callbacks from
        // piling up across reopenings.
        HotKeyMgr.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);

        DataMgr.Instance.AddContainerAction(OnContainerDataChange);
    }

    private void OnDisable()
    {
        EquipBtn.ClearClickCallback();
        CloseBtn.onClick.RemoveListener(Close);
        HotKeyMgr.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);

        DataMgr.Instance.RemoveContainerAction(OnContainerDataChange);

        // The rows are destroyed and the lists cleared so that indexes match the freshly read
        // configs on the next enable.
        foreach (GameObject item in SafeBoxItemList)
        {
            GameObject.Destroy(item);
        }
        SafeBoxItemList.Clear();
        SafeBoxGuidList.Clear();
        CurrentSelectIndex = -1;
    }

    private void OnEquipBtnNormalClick(object[] paras)
    {
        Proto.C2L_ContainerEquip info = new Proto.C2L_ContainerEquip();
        info.ConfigId = CurrentSelectID;
        // The request names only the selected config id, not a container guid.
        NetMgr.Instance.GateSend(Proto.OuterMessage.C2L_ContainerEquip, info);
    }

    private void OnEquipBtnGrayClick(object[] paras)
    {
        UIMgr.Instance.PopMessage("当前保险箱未激活,请使用对应道具进行激活后再装备");
    }

    /// <summary>
    /// 背包数据变化
    /// </summary>
    private void OnContainerDataChange(string guid, Proto.ContainerDetail data)
    {
        // The guid is mapped to its row through the parallel list. A guid with no row is ignored.
        int index = SafeBoxGuidList.IndexOf(guid);
        if (index < 0 || index >= SafeBoxItemList.Count)
        {
            return;
        }

        GameObject targetGo = SafeBoxItemList[index];
        if (targetGo == null)
        {
            return;
        }

        // 更新时间
        // 永久
        if (data.ExpireTime == -1)
        {
            targetGo.transform.Find("Time/Text").GetComponent<TextMeshProUGUI>().text = "永久";
        }
        // 未到期
        else if (data.ExpireTime > NetMgr.Instance.GetGateServerTime())
        {
            targetGo.transform.Find("Time/Text").GetComponent<TextMeshProUGUI>().text =
                TimeUtility.GetTimeText((TimeUtility.GetTimeDistance(NetMgr.Instance.GetGateServerTime(), data.ExpireTime) * 1000), ETimeUnit.Day);
        }
        // 已过期
        else
        {
            targetGo.transform.Find("Time/Text").GetComponent<TextMeshProUGUI>().text = "已过期";
        }
        targetGo.transform.Find("Time").gameObject.SetActive(true);

        // 更新信息
        if (guid == CurrentSelectGuid)
        {
            // 当前是否装备
            EquipState.SetActive(data.IsEquipped == 1);
            EquipBtn.gameObject.SetActive(!(data.IsEquipped == 1));

            // -1 表示永久解锁
            if (data.ExpireTime == -1)
            {
                Time.text = $"有效期: <color=#FDE8C2>永久</color>";
                EquipBtn.SetState(ButtonHelper.EButtonState.Normal);
            }
            else
            {
                // The detail panel formats the remaining time with the minute unit, unlike the
                // list rows. The button goes gray once the server time reaches the expiry, which
                // routes clicks to the gray callback.
                Time.text = $"有效期: <color=#FDE8C2>{TimeUtility.GetTimeText((TimeUtility.GetTimeDistance(NetMgr.Instance.GetGateServerTime(), data.ExpireTime) * 1000), ETimeUnit.Minute)}</color>";
                EquipBtn.SetState(NetMgr.Instance.GetGateServerTime() < data.ExpireTime ? ButtonHelper.EButtonState.Normal : ButtonHelper.EButtonState.Gray);
            }
        }
    }

    private void OnBoxItemSelect(bool isOn, object[] paras)
    {
        // Only the row being switched on is handled. The row switched off is ignored.
        if (isOn)
        {
            ContentToggleGroup.allowSwitchOff = false;

            CurrentSelectIndex = (int)paras[0];
            CurrentSelectID = (int)paras[1];
            CurrentSelectGuid = (string)paras[2];
            Proto.ContainerConfig config = ConfigMgr.Instance.GetContainerConfigsByType((int)EContainerType.Safe).Find(x => x.Id == CurrentSelectID);
            Name.text = ConfigMgr.Instance.GetStringByConfig(config.Name);
            Size.text = $"容量: <color=#FDE8C2>{config.Width}*{config.Height}</color>";
            // The preview fills a rectangle from (0,0) to (Width-1, Height-1) in a 5 by 3 grid.
            // For example, a 3 by 2 config gives Vector4(0, 0, 2, 1).
            Container.SetFakeInfo(5, 3, new List<Vector4>() { new Vector4(0, 0, config.Width - 1, config.Height - 1) });
            ResMgr.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Bag/bag_show_{config.Id}.png", sp => { if (sp != null) { ShowImg.sprite = sp; ShowImg.color = Color.white; } });

            // An owned container shows its equip state and expiry. A locked config, one with an
            // empty guid or a guid no longer in ContainerDic, clears the time and hides the equip
            // widgets.
            if (!string.IsNullOrEmpty(CurrentSelectGuid) && DataMgr.Instance.ContainerDic.ContainsKey(CurrentSelectGuid))
            {
                Proto.ContainerDetail containers = DataMgr.Instance.ContainerDic[CurrentSelectGuid];
                // 当前是否装备
                EquipState.SetActive(containers.IsEquipped == 1);
                EquipBtn.gameObject.SetActive(!(containers.IsEquipped == 1));

                long time = containers.ExpireTime;
                // -1 表示永久解锁
                if (time == -1)
                {
                    Time.text = $"有效期: <color=#FDE8C2>永久</color>";
                    EquipBtn.SetState(ButtonHelper.EButtonState.Normal);
                }
                else
                {
                    Time.text = $"有效期: <color=#FDE8C2>{TimeUtility.GetTimeText((TimeUtility.GetTimeDistance(NetMgr.Instance.GetGateServerTime(), time) * 1000), ETimeUnit.Minute)}</color>";
                    EquipBtn.SetState(NetMgr.Instance.GetGateServerTime() < time ? ButtonHelper.EButtonState.Normal : ButtonHelper.EButtonState.Gray);
                }
            }
            else
            {
                Time.text = "";
                EquipState.SetActive(false);
                EquipBtn.gameObject.SetActive(false);
                EquipBtn.SetState(ButtonHelper.EButtonState.Gray);
            }
        }
    }
}
