/*
 * Builds the game and mode picker from DataMgr.MatchModelData and turns the chosen mode into a
 * team-create request. Awake groups match IDs by thousand into games, then clones one hidden game
 * toggle per group with its mode toggles nested inside. Choosing a mode records CurrentGame and
 * CurrentModel, moves the highlight and sets the select button to Normal. A click on the select
 * button checks the mode's entry-item requirement and any save in another mode, then either
 * prompts the player or sends the create request. The network handlers are active only while the
 * panel is enabled, and a team-info reply with members hides the panel.
 */
using Proto;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MatchPanel : BaseUI
{
    #region 
    private Transform GameGroup;
    private GameObject GameToggle;
    private Dictionary<int, GameObject> GameToggleDic = new Dictionary<int, GameObject>();
    private ToggleGroup ModelGroup;
    private Transform ModelContent;
    private GameObject ModelToggle;
    private Dictionary<int, GameObject> ModelToggleDic = new Dictionary<int, GameObject>();
    private ButtonHelper SelectBtn;
    private int CurrentGame;
    private int CurrentModel;
    /// <summary>
    /// Maps a game ID to its modes, each keyed by MatchId. Within a game, a MatchId appears only
    /// once.
    /// </summary>
    private Dictionary<int, Dictionary<int, MatchModelInfo>> Info = new Dictionary<int, Dictionary<int, MatchModelInfo>>();
    #endregion
    
    private void Awake()
    {
        for (int i = 0; i < MgrSingleton<DataMgr>.Instance.MatchModelData.Count; i++)
        {
            // Integer division rounds down to the thousand, so MatchId 2003 becomes game 2000, and
            // 2001 and 2003 share one game toggle.
            int gameId = MgrSingleton<DataMgr>.Instance.MatchModelData[i].MatchId/1000 * 1000;
            if (!Info.ContainsKey(gameId))
            {
                //添加游戏
                Info.Add(gameId, new Dictionary<int, MatchModelInfo>());
                Info[gameId].Add(MgrSingleton<DataMgr>.Instance.MatchModelData[i].MatchId, MgrSingleton<DataMgr>.Instance.MatchModelData[i]);
            }
            else
            {
                if (!Info[gameId].ContainsKey(MgrSingleton<DataMgr>.Instance.MatchModelData[i].MatchId))
                {
                    Info[gameId].Add(MgrSingleton<DataMgr>.Instance.MatchModelData[i].MatchId, MgrSingleton<DataMgr>.Instance.MatchModelData[i]);
                }
                else
                {
                    // A repeated MatchId keeps its first entry. The repeat is logged and skipped.
                    Log.Error("重复的MatchId:"+ MgrSingleton<DataMgr>.Instance.MatchModelData[i].MatchId.ToString());
                }
            }
        }
        GameGroup = transform.Find("Main/GameGroup");
        ModelGroup = transform.Find("Main/ModelGroup").GetComponent<ToggleGroup>();

        GameToggle = GameGroup.Find("GameToggle").gameObject;
        // The template stays inactive and is used only as the source for clones. Each clone is
        // switched on after its sprite request and dictionary entry are in place.
        GameToggle.SetActive(false);
        foreach (var gameInfo in Info)
        {
            if (gameInfo.Value.Count == 0)
            {
                Log.Error("游戏[{0}]没有玩法模式", MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(gameInfo.Value.First().Value.MatchId).GameName));
                continue;
            }
            GameObject gameObj = Instantiate(GameToggle, GameGroup);
            gameObj.transform.Find("Select").gameObject.SetActive(false);
            GameToggleDic.Add(gameInfo.Key, gameObj);
            // The game background is chosen by game ID and assigned whenever the async load
            // completes.
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", string.Format("Assets/UI/Sprite/Hall/hall_model_bg_{0}.png", gameInfo.Key), (sp) =>
            {
                gameObj.GetComponent<Image>().sprite = sp;
            });
            gameObj.SetActive(true);

            // These fields are overwritten for each game, so after Awake they point at the last
            // game's content and template.
            ModelContent = gameObj.transform.Find("ModelContent");
            ModelToggle = ModelContent.Find("ModelToggle").gameObject;
            ModelToggle.SetActive(false);
            foreach (var model in gameInfo.Value.ToList())
            {
                GameObject modelObj = Instantiate(ModelToggle, ModelContent);
                ModelToggleDic.Add(model.Key, modelObj);
                modelObj.SetActive(true);
                modelObj.transform.Find("ModelName").GetComponent<Text>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(model.Value.MatchId).PatternName);
                // Save details appear only on the mode whose key equals the player's saved model,
                // together with the saved level.
                if (MgrSingleton<DataMgr>.Instance.SaveModel == model.Key)
                {
                    modelObj.transform.Find("SaveInfo").gameObject.SetActive(true);
                    modelObj.transform.Find("SaveInfo/SaveLevel").GetComponent<Text>().text = MgrSingleton<DataMgr>.Instance.SaveLevel.ToString();
                }
                else
                {
                    modelObj.transform.Find("SaveInfo").gameObject.SetActive(false);
                }
                modelObj.transform.Find("Select/SelectText").GetComponent<Text>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(model.Value.MatchId).PatternName);
                // The mode key is the toggle's argument. OnModelToggleChange derives the game from
                // it.
                modelObj.GetComponent<ToggleHelper>().Init(OnModelToggleChange, model.Key);
            }
            gameObj.transform.Find("GameName").GetComponent<Text>().text = MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(gameInfo.Value.First().Value.MatchId).GameName);
        }
        SelectBtn = transform.Find("Main/SelectBtn").GetComponent<ButtonHelper>();
    }
    private void OnEnable()
    {
        MgrSingleton<NetMgr>.Instance.L2C_TeamCreate_Callback += OnTeamCreateCallback;
        MgrSingleton<NetMgr>.Instance.L2C_TeamInfo_Callback += OnTeamInfoCallback;
        // Both click states call the same handler. The boolean argument tells OnSelectBtnClick
        // whether the click came in the gray state (true) or the normal state (false).
        SelectBtn.SetGrayClickCallback(OnSelectBtnClick, true);
        SelectBtn.SetNormalClickCallback(OnSelectBtnClick, false);
    }
    private void OnDisable()
    {
        MgrSingleton<NetMgr>.Instance.L2C_TeamCreate_Callback -= OnTeamCreateCallback;
        MgrSingleton<NetMgr>.Instance.L2C_TeamInfo_Callback -= OnTeamInfoCallback;
        SelectBtn.ClearClickCallback();
    }
    private void OnTeamCreateCallback(L2C_TeamCreate data)
    {
        // Only failures are handled here. On success, the panel stays open until the team-info
        // reply arrives.
        if(data.Error != 0)
        {
            Log.NetError("创建房间失败：[{0}]{1}", data.Error, data.Message);
            MgrSingleton<UIMgr>.Instance.PopMessage("创建房间失败");
            return;
        }
    }
    private void OnTeamInfoCallback(L2C_TeamInfo data)
    {
        // The match model is stored before the member check, so even an empty reply updates
        // RoomData.MatchModel. In that case the panel stays open.
        MgrSingleton<DataMgr>.Instance.RoomData.MatchModel = data.MatchModel;
        if (data.Members.Count == 0)
        {
            Log.Error("房间成员为空");
            return;
        }
        Hide();
    }
    private void OnModelToggleChange(bool isShow, object[] args)
    {
        // An off notification is ignored, including the one that can follow setting the previous
        // toggle's isOn to false below.
        if (isShow)
        {
            int modelId = (int)args[0];
            int gameId = modelId / 1000 * 1000;
            if (CurrentGame != gameId)
            {
                // A value of 0 means nothing has been selected yet, so there is no earlier
                // highlight to clear.
                if (CurrentGame != 0)
                    GameToggleDic[CurrentGame].transform.Find("Select").gameObject.SetActive(false);
                CurrentGame = gameId;
                GameToggleDic[CurrentGame].transform.Find("Select").gameObject.SetActive(true);
            }
            if (CurrentModel != modelId)
            {
                if (CurrentModel != 0)
                {
                    ModelToggleDic[CurrentModel].GetComponent<Toggle>().isOn = false;
                    ModelToggleDic[CurrentModel].transform.Find("Select").gameObject.SetActive(false);
                }
                CurrentModel = modelId;
                ModelToggleDic[CurrentModel].GetComponent<Toggle>().isOn = true;
                ModelToggleDic[CurrentModel].transform.Find("Select").gameObject.SetActive(true);
            }
            SelectBtn.SetState(ButtonHelper.EButtonState.Normal);
            // After the first choice, the group can no longer return to having no mode selected.
            ModelGroup.allowSwitchOff = false;
        }
    }
    private void OnSelectBtnClick(object[] args)
    {
        if ((bool)args[0])
        {
            MgrSingleton<UIMgr>.Instance.PopLine("未选择游戏模式");
        }
        else
        {
            // Both IDs must be non-zero, which happens only after at least one mode has been
            // chosen.
            if (CurrentGame != 0 && CurrentModel != 0)
            {
                MatchModelConfig config = MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(CurrentModel);
                //检查是否集齐牌匣
                if (config.EnterItem.Length > 0)
                {
                    bool hasCollect = false;
                    // Each row of EnterItem names an item set through its first two values. The
                    // requirement is met as soon as any one row has every item owned at least
                    // once. For example, a row listing 3 items with 2 owned gives count 2, not 3,
                    // so the next row is tried. A row that yields no items counts as met.
                    for (int i = 0; i < config.EnterItem.Length; i++)
                    {
                        List<int> collects = MgrSingleton<ConfigMgr>.Instance.GetItemConfigByType(config.EnterItem[i][0], config.EnterItem[i][1]).Select(s => s.Id).ToList();
                        int count = 0;
                        for (int j = 0; j < collects.Count; j++)
                        {
                            if (MgrSingleton<DataMgr>.Instance.GetItemCount(collects[j]) > 0)
                                count++;
                        }
                        if (count == collects.Count)
                        {
                            hasCollect = true;
                            break;
                        }
                    }
                    if (hasCollect)
                    {
                        //判断是否有存档
                        if (MgrSingleton<DataMgr>.Instance.SaveModel != 0 && MgrSingleton<DataMgr>.Instance.SaveModel != CurrentModel)
                        {
                            MgrSingleton<UIMgr>.Instance.PopMessage(string.Format("当前在[{0}-{1}]中有存档，是否放弃存档？", MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(MgrSingleton<DataMgr>.Instance.SaveModel).GameName), MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(MgrSingleton<DataMgr>.Instance.SaveModel).PatternName)), PopWindow.EWindowSize.Small, PopWindow.EBtnType.DOUBLE, null, () =>
                            {
                                Log.Info("放弃存档");
                                C2L_DiscardSave discard = new C2L_DiscardSave();
                                MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_DiscardSave, discard);
                            }, "放弃", null, "取消");
                        }
                        else
                        {
                            //创建房间
                            Log.Info("创建房间：{0}-{1}", config.GameName, config.PatternName);
                            C2L_TeamCreate send = new C2L_TeamCreate();
                            send.MatchModel = CurrentModel;
                            MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_TeamCreate, send);
                        }
                    }
                    else
                    {
                        // Shown when no row of the entry requirement is fully owned. No create
                        // request is sent.
                        MgrSingleton<UIMgr>.Instance.PopMessage("所选等级牌匣未集齐，是否进入牌匣查看？", PopWindow.EWindowSize.Small, PopWindow.EBtnType.DOUBLE, null, () =>
                        {
                        }, "前往", null, "关闭");
                    }
                }
                else
                {
                    //判断是否有存档
                    if (MgrSingleton<DataMgr>.Instance.SaveModel != 0 && MgrSingleton<DataMgr>.Instance.SaveModel != CurrentModel)
                    {
                        MgrSingleton<UIMgr>.Instance.PopMessage(string.Format("当前在[{0}-{1}]中有存档，是否放弃存档？", MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(MgrSingleton<DataMgr>.Instance.SaveModel).GameName), MgrSingleton<ConfigMgr>.Instance.GetStringByConfig(MgrSingleton<ConfigMgr>.Instance.GetMatchModelConfig(MgrSingleton<DataMgr>.Instance.SaveModel).PatternName)), PopWindow.EWindowSize.Small, PopWindow.EBtnType.DOUBLE, null, () =>
                        {
                            Log.Info("放弃存档");
                            C2L_DiscardSave discard = new C2L_DiscardSave();
                            MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_DiscardSave, discard);
                        }, "放弃", null, "取消");
                    }
                    else
                    {
                        //创建房间
                        Log.Info("创建房间：{0}-{1}", config.GameName, config.PatternName);
                        C2L_TeamCreate send = new C2L_TeamCreate();
                        // The request carries only the model ID. The game is implied by its
                        // thousands.
                        send.MatchModel = CurrentModel;
                        MgrSingleton<NetMgr>.Instance.GateSend(OuterMessage.C2L_TeamCreate, send);
                    }
                }
            }
        }
    }
}
