/*
 * Shows the chest tasks the server offers for a boss and lets the player pick one, skip, or hide
 * the panel. SetInfo draws the list, either when called directly or through the box-task-info
 * network callback. It reuses the rows already placed under TaskContent and clones the first row
 * when the server sends more tasks than there are rows. Network callbacks and button listeners are
 * attached in OnEnable and removed in OnDisable, so they only react while the window is active.
 * Choosing a task or skipping sends C2F_BoxTaskSelect; a successful reply swaps the task page for
 * the tips page, and any room action other than Lobby closes the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GameBoxWindow : BaseUI
{
    /// <summary>
    /// Shown in place of TipsPage when tasks exist; its CanvasGroup alpha also holds the state of
    /// the hide toggle.
    /// </summary>
    private GameObject TaskPage;
    // BOSS皮肤名称
    private TMPro.TextMeshProUGUI TaskTitle;
    private Transform TaskContent;
    /// <summary>
    /// Pool of task rows. Index 0 is the template for clones, so TaskContent needs at least one
    /// child before a task list can be drawn.
    /// </summary>
    private List<GameObject> TaskItemList;
    private Button SkipBtn;
    // 提示文本
    private GameObject TipsPage;
    // 隐藏显示按钮
    private Button HideBtn;

    /// <summary>
    /// Last message passed to SetInfo; only its BossId is read here, to fill the title.
    /// </summary>
    private Proto.F2C_BoxTaskInfo Info;
    
    private void Awake()
    {
        TaskPage = transform.Find("TaskPage").gameObject;
        TaskTitle = TaskPage.transform.Find("Title").GetComponent<TMPro.TextMeshProUGUI>();
        TaskContent = TaskPage.transform.Find("TaskContent");
        TaskItemList = new List<GameObject>();
        // Collects the existing rows in child order, so row i matches task i.
        for (var i = 0; i < TaskContent.childCount; i++)
        {
            TaskItemList.Add(TaskContent.GetChild(i).gameObject);
        }

        SkipBtn = TaskPage.transform.Find("SkipBtn").gameObject.GetComponent<Button>();
        TipsPage = transform.Find("TipsPage").gameObject;
        HideBtn = transform.Find("HideBtn").GetComponent<Button>();
    }

    void OnEnable()
    {
        // Every handler added here is removed in OnDisable, so a hidden window neither redraws nor
        // closes itself on network messages.
        MgrSingleton<NetMgr>.Instance.F2C_RoomStatueSync_Callback += OnRoomStatueSyncCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BoxTaskInfo_Callback += OnBoxTaskInfoCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BoxTaskSelect_Callback += OnBoxTaskSelectCallback;
        SkipBtn.onClick.AddListener(OnSkipBtnClick);
        HideBtn.onClick.AddListener(OnHideBtnClick);
    }
    void OnDisable()
    {
        MgrSingleton<NetMgr>.Instance.F2C_RoomStatueSync_Callback -= OnRoomStatueSyncCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BoxTaskInfo_Callback -= OnBoxTaskInfoCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BoxTaskSelect_Callback -= OnBoxTaskSelectCallback;
        SkipBtn.onClick.RemoveListener(OnSkipBtnClick);
        HideBtn.onClick.RemoveListener(OnHideBtnClick);
    }
    
    /// <summary>
    /// Redraws from scratch on each call: every pooled row is hidden, then one row per task is
    /// shown and filled. Rows past the task count stay hidden and the pool never shrinks. An empty
    /// task list shows the tips page instead.
    /// </summary>
    public void SetInfo(Proto.F2C_BoxTaskInfo info)
    {
        Info = info;
        // Debug
        Log.Info("宝箱任务数量：" + info.Tasks.Count);
        // 用任务列表去渲染Tasks
        TaskTitle.text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetHeroSkinConfig(Info.BossId).Name);
        // Forces the layout now so the title's RectTransform fits the new text at once rather than
        // on the next layout pass.
        LayoutRebuilder.ForceRebuildLayoutImmediate(TaskTitle.GetComponent<RectTransform>());
        // 先隐藏所有任务
        for (var i = 0; i < TaskItemList.Count; i++)
        {
            TaskItemList[i].SetActive(false);
        }
        // 然后显示列表中的任务
        if (info.Tasks.Count > 0)
        {
            TaskPage.SetActive(true);
            TipsPage.SetActive(false);
            for (int i = 0; i < info.Tasks.Count; i++)
            {
                // 如果列表中少于Info的条数，就直接复制一条
                if (i >= TaskItemList.Count)
                {
                    // 此时通过克隆原模板TaskItemList[0]产生一条记录
                    GameObject go = UnityEngine.Object.Instantiate(TaskItemList[0].gameObject,TaskContent);
                    // The clone is parented to TaskContent and kept in the pool, so later calls
                    // reuse it.
                    TaskItemList.Add(go);
                }
                
                // Captured per iteration so the asynchronous sprite callbacks below write into
                // this row and not into a later one.
                GameObject child = TaskItemList[i].gameObject;
                child.SetActive(true);
                var conf = MgrSingleton<ConfigMgr>.Instance.GetBoxConfig(info.Tasks[i].BoxConfigId);
                // Difficulty picks the label: 300 or more takes the first branch, 200 to 299 the
                // second, anything lower the last; for example 250 gets the second label. The same
                // Difficulty value is put into the sprite file names below.
                string qualityName = "";
                // A copy of ItemPreview goes into the icon's click arguments; OnBoxIconClick casts
                // args[1] back to List<int>, which this value is.
                IList<int> itemList = new List<int>(conf.ItemPreview);
                // 根据难度显示不同的品质名称
                if (conf.Difficulty >= 300)
                {
                    qualityName = "<color=#FFC4CF>高级</color>";
                }
                else if (conf.Difficulty >= 200)
                {
                    qualityName = "<color=#79D1FF>中级</color>";
                }
                else
                {
                    qualityName = "<color=#5FF5C5>低级</color>";
                }
                child.transform.Find("QualityName/Text").gameObject.GetComponent<TMPro.TextMeshProUGUI>().text =  qualityName;
                // Each sprite load is asynchronous. Its callback touches the row only if the
                // sprite was found, and sets the colour to white so the image shows.
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                    $"Assets/UI/Sprite2/Game/chest_tx_{conf.Difficulty}.png",
                    (sp) =>
                    {
                        if (sp != null)
                        {
                            child.transform.Find("Img").GetComponent<Image>().sprite = sp;
                            child.transform.Find("Img").GetComponent<Image>().color = Color.white;
                        }
                    });
                // Uses the box config's BossId, not Info.BossId; for example BossId 5 at
                // difficulty 200 loads chest_5_200.png.
                int configId1 = conf.BossId;
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                    $"Assets/UI/Sprite2/Game/chest_{configId1}_{conf.Difficulty}.png",
                    (sp) =>
                    {
                        // The drop-detail click is wired only inside this callback, so if the icon
                        // sprite is missing this call leaves the icon without a click handler.
                        if (sp != null)
                        {
                            // 先显示图片
                            child.transform.Find("Icon").GetComponent<Image>().sprite = sp;
                            child.transform.Find("Icon").GetComponent<Image>().color = Color.white;
                            // 再加载宝箱掉落物详情
                            child.transform.Find("Icon").GetComponent<ButtonHelper>().SetNormalClickCallback(OnBoxIconClick, qualityName, itemList);
                        }
                    });
                // 然后渲染Transform_QualityName
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                    $"Assets/UI/Sprite2/Game/chest_tab_{conf.Difficulty}.png",
                    (sp) =>
                    {
                        if (sp != null)
                        {
                            child.transform.Find("QualityName").GetComponent<Image>().sprite = sp;
                            child.transform.Find("QualityName").GetComponent<Image>().color = Color.white;
                        }

                    });
                child.transform.Find("Desc").gameObject.GetComponent<TMPro.TextMeshProUGUI>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetBoxConditionConfig(info.Tasks[i].BoxCondId).ConditionDescription);
                // Passes BoxCondId then BoxConfigId; OnTaskItemBtnNormalClick reads them back in
                // that order as args[0] and args[1].
                child.transform.Find("SelectBtn").gameObject.GetComponent<ButtonHelper>().SetNormalClickCallback(OnTaskItemBtnNormalClick, info.Tasks[i].BoxCondId, info.Tasks[i].BoxConfigId);
                LayoutRebuilder.ForceRebuildLayoutImmediate(child.transform as RectTransform);
            }
        }
        else
        {
            // No tasks: only the tips page is shown.
            TaskPage.SetActive(false);
            TipsPage.SetActive(true);
        }
    }
    
    private void OnRoomStatueSyncCallback(Proto.F2C_RoomStatueSync data)
    {
        // Any room action other than Lobby closes the window.
        if (data.Action != (int)ERoomAction.Lobby)
        {
            Close();
        }
    }
    private void OnBoxTaskInfoCallback(Proto.F2C_BoxTaskInfo data)
    {
        SetInfo(data);
    }
    private void OnBoxTaskSelectCallback(Proto.F2C_BoxTaskSelect data)
    {
        // On error the failure is only logged; both pages stay as they were.
        if (data.Error != (int)Proto.ErrorCode.Success)
        {
            Log.Error("完成条件失败：" + data.Message);
            return;
        }

        TaskPage.SetActive(false);
        TipsPage.SetActive(true);
    }
    /// <summary>
    /// 遗弃条件
    /// </summary>
    private void OnSkipBtnClick()
    {
        // Skipping sends ConfigId 0 and leaves BoxConfigId unset.
        Proto.C2F_BoxTaskSelect req = new Proto.C2F_BoxTaskSelect() { ConfigId = 0 };
        MgrSingleton<NetMgr>.Instance.FightSend(Proto.OuterMessage.C2F_BoxTaskSelect, req);
    }
    /// <summary>
    /// 点击宝箱内容
    /// </summary>
    private void OnBoxIconClick(object[] args)
    {
        // The arguments arrive in the order given to SetNormalClickCallback in SetInfo: the label
        // string first, then the item list.
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.DropDetailWindow, obj =>
        {
            string qualityName = (string)args[0];
            var itemList = (List<int>)args[1];
            obj.GetComponent<DropDetailWindow>().SetInfo(qualityName, itemList); // 传入宝箱的难度和掉落物
        });
    }
    /// <summary>
    /// 点击隐藏按钮
    /// </summary>
    private void OnHideBtnClick()
    {
        // An alpha below 0.1 counts as hidden, so this click shows the pages again: task page
        // opaque and clickable, tips page opaque, and a dark backdrop at 0.8 alpha. The other
        // branch hides both pages, disables clicks on the task page and clears the backdrop. Both
        // pages need a CanvasGroup and this object needs an Image.
        if (TaskPage.GetComponent<CanvasGroup>().alpha < 0.1f)
        {
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                "Assets/UI/Sprite2/Game/game_btn_yc.png",
                (sp) =>
                {
                    if (sp != null)
                    {
                        // The button's first child takes the icon for the state just entered; the
                        // swap happens whenever the sprite finishes loading.
                        HideBtn.transform.GetChild(0).GetComponent<Image>().sprite = sp;
                    }

                });
            TaskPage.GetComponent<CanvasGroup>().alpha = 1;
            TaskPage.GetComponent<CanvasGroup>().interactable = true;
            TipsPage.GetComponent<CanvasGroup>().alpha = 1;
            gameObject.GetComponent<Image>().color = new Color(0,0,0,0.8f);
        }
        else
        {
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite",
                "Assets/UI/Sprite2/Game/game_btn_ck.png",
                (sp) =>
                {
                    if (sp != null)
                    {
                        HideBtn.transform.GetChild(0).GetComponent<Image>().sprite = sp;
                    }

                });
            TaskPage.GetComponent<CanvasGroup>().alpha = 0;
            TaskPage.GetComponent<CanvasGroup>().interactable = false;
            TipsPage.GetComponent<CanvasGroup>().alpha = 0;
            gameObject.GetComponent<Image>().color = Color.clear;
        }
    }
        
    
    /// <summary>
    /// 完成条件回调
    /// </summary>
    private void OnTaskItemBtnNormalClick(object[] args)
    {
        Proto.C2F_BoxTaskSelect req = new Proto.C2F_BoxTaskSelect() {ConfigId = (int)args[0], BoxConfigId = (int)args[1]};
        MgrSingleton<NetMgr>.Instance.FightSend(Proto.OuterMessage.C2F_BoxTaskSelect, req);
    }
    /// <summary>
    /// Shows a short popup line instead of sending any request.
    /// </summary>
    private void OnTaskItemBtnGrayClick(object[] args)
    {
        MgrSingleton<UIMgr>.Instance.PopLine("条件无法达成");
    }
}
