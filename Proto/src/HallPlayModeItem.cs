/*
 * Drives one hall tile for a group of match modes. SetInfo takes the mode IDs and loads the tile's
 * image and title from the first mode. It creates one sub-mode toggle per mode that has a config
 * and selects the first toggle. Selecting a toggle sets CurrentMode. Clicking the tile checks the
 * entry item requirements and then asks the server to create a team for CurrentMode.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class HallPlayModeItem : MonoBehaviour
{
    private List<int> ModeList = new List<int>();

    private Image ModelImg;     // 玩法图片
    private Image Title;        // 玩法标题

    private Transform SubModeContent;   // 子玩法列表父节点
    private GameObject SubModeItem;     // 子玩法对象

    private int CurrentMode;    // 当前选中的玩法

    private void Awake()
    {
        ModelImg = transform.Find("ModeImg").GetComponent<Image>();
        Title = transform.Find("Title").GetComponent<Image>();

        SubModeContent = transform.Find("SubModeContent");
        SubModeItem = transform.Find("SubModeItem").gameObject;
    }

    private void OnEnable()
    {
        GetComponent<Button>().onClick.AddListener(OnModeBtnClick);
    }

    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveListener(OnModeBtnClick);
    }

    /// <summary>
    /// 设置玩法信息
    /// </summary>
    /// <param name="modes">玩法列表</param>
    public void SetInfo(List<int> modes)
    {
        // An empty list leaves the tile unchanged. The list object is kept as it is, not copied.
        if (modes.Count == 0) return;

        ModeList = modes;
        var model = MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(modes[0]);

        // 设置玩法图片
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite/Hall/hall_model_bg_{model.Id / 1000 * 1000}.png", (Sprite sp) =>
        {
            ModelImg.GetComponent<Image>().sprite = sp;
        });

        // 设置玩法标题
        MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite/Hall/hall_model_title_{model.Id / 1000 * 1000}.png", (Sprite sp) =>
        {
            Title.GetComponent<Image>().sprite = sp;
        });

        // 创建子玩法按钮
        for (int i = 0; i < ModeList.Count; i++)
        {
            model = MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(ModeList[i]);
            if (model != null)
            {
                // Each sub-mode is a copy of the template object placed under SubModeContent. The
                // toggle's bound parameter is the mode ID, which OnSubModeItemSelect reads back as
                // args[0].
                var go = GameObject.Instantiate(SubModeItem, SubModeContent);
                go.SetActive(true);
                go.GetComponent<ToggleHelper>().Init(OnSubModeItemSelect, ModeList[i]);

                // 设置子玩法背景
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite/Hall/hall_model_sub_{model.Id}.png", (Sprite sp) =>
                {
                    // go is declared inside the loop body, so each callback writes to its own
                    // copy. The asset path is built before the call, so later changes to model do
                    // not affect it.
                    go.transform.Find("Background").GetComponent<Image>().sprite = sp;
                });

                // 设置子玩法选中背景
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite/Hall/hall_model_sub_{model.Id}_1.png", (Sprite sp) =>
                {
                    go.transform.Find("Background/Checkmark").GetComponent<Image>().sprite = sp;
                });
            }
        }

        if (SubModeContent.childCount > 0)
        {
            SubModeContent.GetChild(0).gameObject.GetComponent<Toggle>().isOn = true;
            CurrentMode = ModeList[0];
        }
    }

    private void OnSubModeItemSelect(bool isOn, object[] args)
    {
        if (isOn)
            CurrentMode = (int)args[0];
    }

    private void OnModeBtnClick()
    {
        var model = MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(CurrentMode);

        bool canEnter = false;
        if (model.EnterItem.Length > 0)
        {
            for (int i = 0; i < model.EnterItem.Length; i++)
            {
                // Each EnterItem entry is a pair passed to GetItemConfigByType, which returns a
                // set of item configs. A set counts as met when the player holds at least one of
                // every item in it. An empty set is met at once, because 0 equals its count.
                var itemConf = MgrSingleton<ConfigMgr>.Instance.GetItemConfigByType(model.EnterItem[i][0], model.EnterItem[i][1]);
                var itemIds = itemConf.Select(s => s.Id).ToList();
                int c = 0;
                for (int j = 0; j < itemIds.Count; j++)
                {
                    if (MgrSingleton<DataMgr>.Instance.GetItemCount(itemIds[j]) > 0)
                        c++;
                }

                // 符合其中一套装备即可
                if (c == itemIds.Count)
                {
                    canEnter = true;
                    break;
                }
            }

            if (model.EnterPower > 0)
                canEnter = true;
        }
        else
        {
            if (model.EnterPower > 0)
                canEnter = true;
            else
                canEnter = true;
        }

        if (canEnter)
        {
            Log.Info("创建房间：{0}-{1}", model.GameName, model.PatternName);
            // The team request carries only the selected mode ID.
            Proto.C2L_TeamCreate msg = new();
            msg.MatchModel = CurrentMode;
            MgrSingleton<NetMgr>.Instance.GateSend(Proto.OuterMessage.C2L_TeamCreate, msg);
        }
    }
}
