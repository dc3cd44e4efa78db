/*
 * Builds a selectable list of bag container types, with a detail panel and an equip action for the
 * selected one. Each time the window is enabled, OnEnable rebuilds one entry per bag config by
 * cloning the first child of Content. It matches each config against the player's owned containers
 * and preselects the equipped one. Selecting an entry fills the name, size, grid preview, image,
 * remaining-count text and equip button from config and owned data. Pressing equip sends a request
 * keyed by the selected config ID. Later container changes pushed by DataMgr update the matching
 * entry's badge and, if that entry is selected, the detail panel.
 */
using System.Collections.Generic;
using System.Linq;
using Proto;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BagSelectWindow : BaseUI
{
    private Transform Content;
    private TextMeshProUGUI Name;
    private TextMeshProUGUI Size;
    private ContainerHelper Container;
    private Image ShowImg;
    private TextMeshProUGUI Count;
    private GameObject EquipState;
    private ButtonHelper EquipBtn;
    private Button CloseBtn;

    private ToggleGroup ContentToggleGroup;

    /// <summary>
    /// Parallel to SafeBoxGuidList: entry i of both lists belongs to bag config i. The guid entry
    /// is empty when the player owns no container of that config.
    /// </summary>
    private List<GameObject> SafeBoxItemList = new List<GameObject>();
    private List<string> SafeBoxGuidList = new List<string>();
    /// <summary>
    /// -1 means no entry is selected. OnEnable resets it and sets it only for an equipped
    /// container.
    /// </summary>
    private int CurrentSelectIndex = -1;
    private int CurrentSelectID;
    private string CurrentSelectGuid = "";

    private void Awake()
    {
        Content = transform.Find("Frame/Scroll/View/Content");
        Name = transform.Find("Frame/Name/Text").GetComponent<TextMeshProUGUI>();
        Size = transform.Find("Frame/Size").GetComponent<TextMeshProUGUI>();
        Container = transform.Find("Frame/Container").GetComponent<ContainerHelper>();
        ShowImg = transform.Find("Frame/ShowImg").GetComponent<Image>();
        Count = transform.Find("Frame/Count").GetComponent<TextMeshProUGUI>();
        EquipState = transform.Find("Frame/EquipState").gameObject;
        EquipBtn = transform.Find("Frame/EquipBtn").GetComponent<ButtonHelper>();
        CloseBtn = transform.Find("Frame/CloseBtn").GetComponent<Button>();

        ContentToggleGroup = Content.GetComponent<ToggleGroup>();
    }

    private void OnEnable()
    {
        // Switch-off is allowed while rebuilding so the group accepts having no toggle on.
        // OnBoxItemSelect disables it once an entry is picked, so the selection cannot be cleared
        // by clicking the entry again.
        ContentToggleGroup.allowSwitchOff = true;
        // Entries from the previous opening are destroyed and all selection state is reset, so
        // each enable starts from the current config and container data.
        foreach (var old in SafeBoxItemList)
        {
            if (old != null)
            {
                Destroy(old);
            }
        }
        SafeBoxItemList.Clear();
        SafeBoxGuidList.Clear();
        CurrentSelectIndex = -1;
        CurrentSelectID = 0;
        CurrentSelectGuid = "";
        var confs = MgrSingleton<ConfigMgr>.Instance.GetContainerConfigsByType((int)EContainerType.Bag);
        for (int i = 0; i < confs.Count; i++)
        {
            var index = i;
            // The first child of Content serves as the template. Clones are appended after it, so
            // index 0 still refers to the template on later rebuilds.
            GameObject go = Instantiate(Content.GetChild(0).gameObject, Content);
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Bag/bag_icon_{confs[index].Id}.png", sp =>
            {
                if (sp != null)
                {
                    go.transform.Find("Icon").GetComponent<Image>().sprite = sp;
                    go.transform.Find("Icon").GetComponent<Image>().color = Color.white;
                }
            });
            // Only the first owned container with this config ID is used for the entry; any others
            // sharing the config are ignored here.
            var cd = MgrSingleton<DataMgr>.Instance.ContainerDic.Values.Where(x => x.ConfigId == confs[index].Id)
                .ToList();
            if (cd.Count > 0)
            {
                // Count badge rule, shared with OnContainerDataChange: -1 and 0 hide the badge,
                // and a positive count is written into it. For example, 3 shows "3" and 0 shows
                // nothing.
                if (cd[0].Count == -1)
                {
                    go.transform.Find("Count").gameObject.SetActive(false);
                }
                else if (cd[0].Count > 0)
                {
                    go.transform.Find("Count/Text").GetComponent<TextMeshProUGUI>().text = cd[0].Count.ToString();
                    go.transform.Find("Count").gameObject.SetActive(true);
                }
                else
                {
                    go.transform.Find("Count").gameObject.SetActive(false);
                }
            }
            else
            {
                go.transform.Find("Count").gameObject.SetActive(false);
            }

            go.SetActive(true);
            SafeBoxItemList.Add(go);
            if (cd.Count > 0)
            {
                // If several owned containers report IsEquipped == 1, the last one in config order
                // becomes the preselection.
                if (cd[0].IsEquipped == 1)
                {
                    CurrentSelectIndex = index;
                    CurrentSelectID = cd[0].ConfigId;
                    CurrentSelectGuid = cd[0].Guid;
                }

                // Init receives index, config ID and guid in that order, and OnBoxItemSelect reads
                // them back as paras[0], paras[1] and paras[2].
                SafeBoxItemList[index].GetComponent<ToggleHelper>()
                    .Init(OnBoxItemSelect, index, cd[0].ConfigId, cd[0].Guid);
                SafeBoxGuidList.Add(cd[0].Guid);
            }
            else
            {
                SafeBoxItemList[index].GetComponent<ToggleHelper>()
                    .Init(OnBoxItemSelect, index, confs[index].Id, "");
                SafeBoxGuidList.Add("");
            }
        }

        // If an entry is equipped, its toggle is switched on. Otherwise nothing is selected, and
        // the equip state and button stay hidden until the user picks an entry.
        if (CurrentSelectIndex >= 0)
        {
            SafeBoxItemList[CurrentSelectIndex].GetComponent<Toggle>().isOn = true;
        }
        else
        {
            EquipState.SetActive(false);
            EquipBtn.gameObject.SetActive(false);
        }

        // Callbacks are set again on every enable and cleared in OnDisable, so they are not
        // registered twice.
        EquipBtn.SetNormalClickCallback(OnEquipBtnNormalClick);
        EquipBtn.SetGrayClickCallback(OnEquipBtnGrayClick);
        CloseBtn.onClick.AddListener(Close);

        MgrSingleton<HotKeyMgr>.Instance.AddHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
        MgrSingleton<DataMgr>.Instance.AddContainerAction(OnContainerDataChange);
    }

    private void OnDisable()
    {
        EquipBtn.ClearClickCallback();
        CloseBtn.onClick.RemoveListener(Close);

        MgrSingleton<HotKeyMgr>.Instance.RemoveHotKeyAction(HotKeyMgr.HotKeyType.Esc, OnEscKeyClick);
        MgrSingleton<DataMgr>.Instance.RemoveContainerAction(OnContainerDataChange);
    }

    private void OnEquipBtnNormalClick(params object[] paras)
    {
        C2L_ContainerEquip req = new C2L_ContainerEquip
        {
            ConfigId = CurrentSelectID,
        };
        // Only the config ID is sent. The window changes nothing itself and updates through
        // OnContainerDataChange when DataMgr reports the new data.
        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_ContainerEquip, req);
    }

    private void OnEquipBtnGrayClick(params object[] paras)
    {
        MgrSingleton<UIMgr>.Instance.PopMessage("当前背包剩余次数不足,无法装备");
    }

    private void OnContainerDataChange(string guid, ContainerDetail data)
    {
        // Maps the changed container back to its entry by guid. Containers that were not owned
        // when the list was built give -1 and are ignored.
        var idx = SafeBoxGuidList.IndexOf(guid);
        if (idx < 0 || idx >= SafeBoxItemList.Count)
        {
            return;
        }

        var go = SafeBoxItemList[idx];
        if (go == null)
        {
            return;
        }

        if (data.Count == -1)
        {
            go.transform.Find("Count").gameObject.SetActive(false);
        }
        else if (data.Count > 0)
        {
            go.transform.Find("Count/Text").GetComponent<TextMeshProUGUI>().text = data.Count.ToString();
            go.transform.Find("Count").gameObject.SetActive(true);
        }
        else
        {
            go.transform.Find("Count").gameObject.SetActive(false);
        }

        // The detail panel is refreshed only when the change concerns the selected container,
        // using the same rules as OnBoxItemSelect.
        if (guid == CurrentSelectGuid)
        {
            EquipState.SetActive(data.IsEquipped == 1);
            EquipBtn.gameObject.SetActive(data.IsEquipped != 1);
            var count = data.Count;
            if (count == -1)
            {
                Count.text = $"剩余次数: <color=#FDE8C2>无限</color>";
                EquipBtn.SetState(ButtonHelper.EButtonState.Normal);
            }
            else
            {
                Count.text = $"剩余次数: <color=#FDE8C2>{count}</color>";
                // A positive count gives Normal, which sends the equip request. A count of 0 gives
                // Gray, whose click callback only shows a message.
                EquipBtn.SetState(count > 0
                    ? ButtonHelper.EButtonState.Normal
                    : ButtonHelper.EButtonState.Gray);
            }
        }
    }

    private void OnBoxItemSelect(bool isOn, params object[] paras)
    {
        if (isOn)
        {
            // After the first real selection, the group no longer allows all toggles to be off.
            ContentToggleGroup.allowSwitchOff = false;
            CurrentSelectIndex = (int)paras[0];
            CurrentSelectID = (int)paras[1];
            CurrentSelectGuid = (string)paras[2];
            // The config is looked up again by ID among the bag configs, because the toggle
            // carries only the ID.
            var config = MgrSingleton<ConfigMgr>.Instance.GetContainerConfigsByType((int)EContainerType.Bag)
                .Find(x => x.Id == CurrentSelectID);
            Name.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(config.Name);
            Size.text = $"容量: <color=#FDE8C2>{config.Width}*{config.Height}</color>";
            // The preview grid is fixed at 5 by 7, with one filled rectangle from (0,0) to the
            // last column and row. For example, a 3 by 4 bag gives Vector4(0, 0, 2, 3).
            Container.SetFakeInfo(5, 7, new List<Vector4>
            {
                new Vector4(0, 0, config.Width - 1, config.Height - 1)
            });
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                $"Assets/UI/Sprite2/Bag/bag_show_{config.Id}.png",
                sp =>
                {
                    if (sp != null)
                    {
                        ShowImg.sprite = sp;
                        ShowImg.color = Color.white;
                    }
                });
            // An unowned config (empty guid) or a guid no longer in ContainerDic clears the count
            // text and hides both the equip state and the button.
            if (!string.IsNullOrEmpty(CurrentSelectGuid) &&
                MgrSingleton<DataMgr>.Instance.ContainerDic.ContainsKey(CurrentSelectGuid))
            {
                var data = MgrSingleton<DataMgr>.Instance.ContainerDic[CurrentSelectGuid];
                EquipState.SetActive(data.IsEquipped == 1);
                EquipBtn.gameObject.SetActive(data.IsEquipped != 1);
                var count = data.Count;
                if (count == -1)
                {
                    Count.text = $"剩余次数: <color=#FDE8C2>无限</color>";
                    EquipBtn.SetState(ButtonHelper.EButtonState.Normal);
                }
                else
                {
                    Count.text = $"剩余次数: <color=#FDE8C2>{count}</color>";
                    EquipBtn.SetState(count > 0
                        ? ButtonHelper.EButtonState.Normal
                        : ButtonHelper.EButtonState.Gray);
                }
            }
            else
            {
                Count.text = "";
                EquipState.SetActive(false);
                EquipBtn.gameObject.SetActive(false);
                EquipBtn.SetState(ButtonHelper.EButtonState.Gray);
            }
        }
    }
}
