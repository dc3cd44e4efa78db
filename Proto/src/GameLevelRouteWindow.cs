/*
 * Lets the player pick one of up to three level routes offered by the fight server, then sends the
 * choice and closes once the server confirms it. SetInfo resets all three route panels and their
 * contract icons, then fills each panel named by a route's RouteIndex. It shows the boss image and
 * name, the reward money and buff-pool icons, and binds the panel's choice button to that index. A
 * click sends the choice through FightSend. The reply, subscribed only while enabled, closes the
 * window on success or logs the error and leaves it open.
 */
using Proto;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameLevelRouteWindow : BaseUI
{
    private Transform Route1;
    private Transform Route2;
    private Transform Route3;

    private void Awake()
    {
        Route1 = transform.Find("Content/1");
        Route2 = transform.Find("Content/2");
        Route3 = transform.Find("Content/3");
    }

    private void OnEnable()
    {
        MgrSingleton<NetMgr>.Instance.F2C_LevelRouteSelect_Callback += OnLevelRouteSelectCallback;
    }

    private void OnDisable()
    {
        MgrSingleton<NetMgr>.Instance.F2C_LevelRouteSelect_Callback -= OnLevelRouteSelectCallback;
    }
    
    public void SetInfo(F2C_LevelRouteInfo info)
    {
        // The reset runs first so panels and contract slots from an earlier call do not linger
        // when the new info has fewer routes or pools.
        Transform[] routeList = new Transform[] { Route1, Route2, Route3 };
        for (int i = 0; i < routeList.Length; i++)
        {
            routeList[i].gameObject.SetActive(false);
            Transform content = routeList[i].Find("Contract/Content");
            for (int j = 0; j < content.childCount; j++)
            {
                content.GetChild(j).gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < info.Routes.Count; i++)
        {
            Transform trans;
            int index = i;
            // The panel is chosen by RouteIndex, not by list position. A lone route with index 3
            // fills only Route3, and indices outside 1..3 are skipped.
            switch (info.Routes[index].RouteIndex)
            {
                case 1:
                    trans = Route1;
                    break;
                case 2:
                    trans = Route2;
                    break;
                case 3:
                    trans = Route3;
                    break;
                default:
                    continue;
            }
            trans.gameObject.SetActive(true);
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Game/choice_bg_boss_{0}.png", info.Routes[index].BossId), delegate (Sprite sp) 
            {
                if (sp != null)
                {
                    trans.Find("Img").GetComponent<Image>().sprite = sp;
                    trans.Find("Img").GetComponent<Image>().color = Color.white;
                }
            });
            HeroSkinConfig bossConfig = MgrSingleton<ConfigMgr>.Instance.GetHeroSkinConfig(info.Routes[index].BossId);
            if (bossConfig != null)
            {
                trans.Find("Name/Text").GetComponent<TextMeshProUGUI>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(bossConfig.Name);
                // Rebuilding the layout lets the route panel resize to the new name straight away.
                LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)trans);
            }
            // A TextMeshPro inline sprite tag is placed before the reward amount.
            trans.Find("Reward/Text").GetComponent<TextMeshProUGUI>().text = string.Format("<sprite=9> {0}", info.Routes[index].AwardMoney);
            Transform buffContent = trans.Find("Contract/Content");
            for (int j = 0; j < info.Routes[index].BuffPools.Count; j++)
            {
                int index2 = j;
                // Pools beyond the number of contract slots are ignored, e.g. five pools with four
                // slots show the first four.
                if (index2 >= buffContent.childCount)
                {
                    break;
                }
                // A pool id of 0 or less leaves its slot hidden, but the slot still keeps its
                // position, so later pools stay aligned with their own slots.
                if (info.Routes[index].BuffPools[index2].BuffPoolId > 0)
                {
                    buffContent.GetChild(index2).gameObject.SetActive(true);
                    MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite2/Game/choice_icon_{0}.png", info.Routes[index].BuffPools[index2].BuffPoolIcon), delegate (Sprite sp) 
                    {
                        if (sp != null)
                        {
                            buffContent.GetChild(index2).Find("Icon").GetComponent<Image>().sprite = sp;
                            buffContent.GetChild(index2).Find("Icon").GetComponent<Image>().color = Color.white;
                        }
                    });
                    // The slot's trigger helper gets the pool's description text id.
                    buffContent.GetChild(index2).GetComponent<UITriggerHelper>().TextID = MgrSingleton<ConfigMgr>.Instance.GetBuffPoolDesc(info.Routes[index].BuffPools[index2].BuffPoolId);
                }
            }
            // The route index passed here comes back as paras[0] in OnChoiceBtnClick.
            trans.Find("ChoiceBtn").GetComponent<ButtonHelper>().SetNormalClickCallback(OnChoiceBtnClick, info.Routes[index].RouteIndex);
        }
    }

    private void OnLevelRouteSelectCallback(F2C_LevelRouteSelect data)
    {
        // On a non-zero error the window stays open, so the player can choose again.
        if (data.Error != 0)
        {
            Log.Error(string.Format("[F2C_LevelRouteSelect] Error:[{0}]{1}", data.Error, data.Message));
            return;
        }
        Close();
    }

    private void OnChoiceBtnClick(object[] paras)
    {
        // The cast relies on the int that SetInfo boxed as the click parameter.
        int index = (int)paras[0];
        C2F_LevelRouteSelect req = new C2F_LevelRouteSelect();
        req.RouteIndex = index;
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_LevelRouteSelect, req);
    }
}
