/*
 * Drives the battle background panel: it loads scene sprites for every player, shows the local
 * hero, the skill button and six monster slots, and reacts to fight messages from the server.
 * Awake caches child references, wires drag and click handlers onto the monster pad and subscribes
 * to NetMgr events. Start waits for Awake and for team data, loads sprites one at a time, fills
 * the UI and then reports to GameScene that loading is finished. Room-state sync sets music,
 * visibility, the mask and whether dragging is allowed. Dropping a dragged monster on another slot
 * sends a position request; the server's monster-change message redraws the slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Proto;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameNormalBackgroundBase : BaseUI
{
    /// <summary>
    /// Scene card sprites keyed by scene id, filled in Start; SetScene and LoadPlayerScene index it
    /// directly, so an id that was never loaded throws KeyNotFoundException.
    /// </summary>
    private Dictionary<long, Sprite> SceneDic = new Dictionary<long, Sprite>();
    private Dictionary<long, Sprite> BattleSceneDic = new Dictionary<long, Sprite>();
    /// <summary>
    /// Role id to skin id for each player; Dictionary.Add throws if two players share a role id.
    /// </summary>
    private Dictionary<long, int> HeroDic = new Dictionary<long, int>();

    //卡牌
    private Dictionary<long, CardInfo> HandCardDic = new Dictionary<long, CardInfo>();
    private List<long> SelectedList = new List<long>();
    private bool IsSelectUp = true;

    private Transform Background;
    private Transform HeroContent;
    private ButtonHelper SkillBtn;
    private Image SkillIcon;
    private Text SkillCount;
    private Image SkillProgress;
    private Image SkillStep;
    private Transform MonsterContent;
    private GameObject MonsterPad;
    /// <summary>
    /// Six slot items found in Awake; slot i has the name suffix "_i", which the drag-end handler
    /// parses to get the position index it sends.
    /// </summary>
    private List<GameMonsterItem> MonsterItemList;

    private GameObject MaskPad;

    private GameMonsterItem SelectedMonster;
    private GameObject TempModel;
    private bool IsSelecting;
    private Camera UICam;

    /// <summary>
    /// Last room action from the server: 3 lets the pad take drags, 7 moves the panel out of view,
    /// 9 shows the mask.
    /// </summary>
    private byte CurrentAction;

    /// <summary>
    /// Set at the end of Awake; Start's first wait blocks on it before it uses any cached
    /// reference.
    /// </summary>
    private bool AwakeFinish;

    private int CurrentSceneID = 0;

    /// <summary>
    /// Largest distance, in MonsterContent local units, from a slot's rectangle that still counts
    /// as a hit; GetMonsterAt compares squared values.
    /// </summary>
    private const float MonsterSnapPadding = 40f;

    private void Awake()
    {
        Background = transform.Find("Background");
        MaskPad = transform.Find("Mask").gameObject;

        HeroContent = transform.Find("HeroContent");
        SkillBtn = HeroContent.Find("SkillBtn").GetComponent<ButtonHelper>();
        SkillIcon = HeroContent.Find("SkillBtn/Icon").GetComponent<Image>();
        SkillCount = HeroContent.Find("SkillBtn/Count").GetComponent<Text>();
        SkillProgress = HeroContent.Find("SkillBtn/Progress").GetComponent<Image>();
        SkillStep = HeroContent.Find("SkillBtn/Progress/Step").GetComponent<Image>();
        SkillBtn.gameObject.SetActive(false);
        
        //初始化怪物对象
        MonsterContent = transform.Find("Monster/MonsterContent");
        MonsterItemList = new List<GameMonsterItem>();
        // Expects children named MosterItem_0 to MosterItem_5; a missing one makes Find return
        // null and the .gameObject access throw.
        for (int i = 0; i < 6; i++)
        {
            MonsterItemList.Add(MonsterContent.Find("MosterItem_" + i.ToString()).gameObject.GetComponent<GameMonsterItem>());
        }

        //初始化拖拽事件
        MonsterPad = transform.Find("Monster/Pad").gameObject;
        // Begin drag, drag and end drag form one sequence that shares SelectedMonster, TempModel
        // and IsSelecting; click uses the same hit test.
        AddEventTrigger(MonsterPad.GetComponent<EventTrigger>(), EventTriggerType.BeginDrag, OnMonsterPadDragStart);
        AddEventTrigger(MonsterPad.GetComponent<EventTrigger>(), EventTriggerType.Drag, OnMonsterPadDrag);
        AddEventTrigger(MonsterPad.GetComponent<EventTrigger>(), EventTriggerType.EndDrag, OnMonsterPadDragEnd);
        AddEventTrigger(MonsterPad.GetComponent<EventTrigger>(), EventTriggerType.PointerClick, OnMonsterPadClick);

        //获取UI摄像机
        UICam = MgrSingleton<CameraMgr>.Instance.GetCamera(ECamType.UI);

        //添加监听
        AddListener();

        AwakeFinish = true;
    }

    private IEnumerator Start()
    {
        yield return new WaitUntil(() =>
        {
            return AwakeFinish;
        });

        yield return new WaitUntil(() =>
        {
            return MgrSingleton<DataMgr>.Instance.GameTeamData != null;
        });

        //加载图片
        bool isLoaded = false;
        // One WaitUntil serves every load: isLoaded is reset to false before each request, and the
        // coroutine resumes only after that request's callback sets it, so the sprites load one
        // after another. If a callback never runs, Start never finishes.
        WaitUntil wait = new WaitUntil(() => 
        {
            return isLoaded;
        });
        List<PlayerInfo> playerList = MgrSingleton<DataMgr>.Instance.GetAllGamePlayerInfo();
        SceneDic = new Dictionary<long, Sprite>();
        BattleSceneDic = new Dictionary<long, Sprite>();

        for (int i = 0; i < playerList.Count; i++)
        {
            long id = playerList[i].SceneId;
            // Players who share a scene id load each sprite once, and the check also keeps the Add
            // in the callback from meeting a duplicate key.
            if (!SceneDic.ContainsKey(id))
            {
                isLoaded = false;
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Scene/scene_card_{id}.png", (s) =>
                {
                    SceneDic.Add(id, s);
                    isLoaded = true;
                });
                yield return wait;
            }

            if (!BattleSceneDic.ContainsKey(id))
            {
                isLoaded = false;
                MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite2/Scene/scene_fight_{id}.png", (s) =>
                {
                    BattleSceneDic.Add(id, s);
                    isLoaded = true;
                });
                yield return wait;
            }

            HeroDic.Add(playerList[i].RoleId, playerList[i].SkinId);
        }

        yield return new WaitForSeconds(0.1f);
        // SetScene indexes SceneDic, so the local player's scene id must be among the ids loaded
        // above.
        SetScene(MgrSingleton<DataMgr>.Instance.GamePlayerInfo.SceneId);

        //初始化头像信息
        HeroContent.GetComponent<GameHeroItem>().SetInfo(MgrSingleton<DataMgr>.Instance.GetGamePlayerInfo(MgrSingleton<DataMgr>.Instance.GamePlayerInfo.RoleId), false, true);

        //技能相关
        int[] skills = MgrSingleton<ConfigMgr>.Instance.GetHeroConfigBySkinID(MgrSingleton<DataMgr>.Instance.GetGamePlayerInfo(MgrSingleton<DataMgr>.Instance.GamePlayerInfo.RoleId).SkinId).SkillId;
        // An empty skill array or a first id of 0 means there is no skill, and the button stays
        // hidden.
        if (skills.Length == 0 || skills[0] == 0)
        {
            SkillBtn.gameObject.SetActive(false);
        }
        else
        {
            SkillBtn.gameObject.SetActive(true);
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", "Assets/UI/Sprite/Icon/SkillIcon/skill_icon_" + skills[0].ToString() + ".png", (s) =>
            {
                SkillIcon.sprite = s;
            });
        }


        //初始化卡片信息
        PlayerInfo selfPlayerInfo = MgrSingleton<DataMgr>.Instance.GetGamePlayerInfo(MgrSingleton<DataMgr>.Instance.PlayerData.RoleId);        
        // Slot i shows the local player's monster i; slots past the list, or with a null entry,
        // get null with a true flag.
        for(int i = 0; i < MonsterItemList.Count; i++)
        {
            if(selfPlayerInfo.Monsters.Count > i && selfPlayerInfo.Monsters[i] != null)
            {
                MonsterItemList[i].SetInfo(selfPlayerInfo.Monsters[i], false);
            }
            else
            {
                MonsterItemList[i].SetInfo(null, true);
            }
        }
        
        MgrSingleton<SceneMgr>.Instance.GetSceneScript<GameScene>().GameNormalBackgroundLoadFinish();

        // Moving the panel to the first sibling makes Unity UI draw it under every later sibling
        // in the same parent.
        transform.SetAsFirstSibling();
    }

    private void OnDestroy()
    {
        // Removes the handlers so the NetMgr singleton stops calling into this destroyed object.
        ClearListener();
    }

    private void AddListener()
    {
        MgrSingleton<NetMgr>.Instance.F2C_RoomStatueSync_Callback += OnRoomStatueSyncCallback;
        MgrSingleton<NetMgr>.Instance.F2C_GameFinish_Callback += OnGameFinishCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleStart_Callback += OnBattleStartCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleRound_Callback += OnBattleRoundCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleFinish_Callback += OnBattleFinishCallback;
        MgrSingleton<NetMgr>.Instance.F2C_MonsterChange_Callback += OnMonsterChangeCallback;
        MgrSingleton<NetMgr>.Instance.F2C_SkillInfo_Callback += OnSkillInfoCallback;
        MgrSingleton<NetMgr>.Instance.F2C_UseSkill_Callback += OnUseSkillCallback;
        MgrSingleton<NetMgr>.Instance.F2C_PositionInfo_Callback += OnPositionInfoCallback;
    }

    /// <summary>
    /// Must remove exactly the handlers AddListener added.
    /// </summary>
    private void ClearListener()
    {
        MgrSingleton<NetMgr>.Instance.F2C_RoomStatueSync_Callback -= OnRoomStatueSyncCallback;
        MgrSingleton<NetMgr>.Instance.F2C_GameFinish_Callback -= OnGameFinishCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleStart_Callback -= OnBattleStartCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleRound_Callback -= OnBattleRoundCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleFinish_Callback -= OnBattleFinishCallback;
        MgrSingleton<NetMgr>.Instance.F2C_MonsterChange_Callback -= OnMonsterChangeCallback;
        MgrSingleton<NetMgr>.Instance.F2C_SkillInfo_Callback -= OnSkillInfoCallback;
        MgrSingleton<NetMgr>.Instance.F2C_UseSkill_Callback -= OnUseSkillCallback;
        MgrSingleton<NetMgr>.Instance.F2C_PositionInfo_Callback -= OnPositionInfoCallback;
    }

    private void OnRoomStatueSyncCallback(F2C_RoomStatueSync data)
    {
        //背景音乐
        if (data.IsBoss == 0)
        {
            //普通
            if(data.Action == 7)
            {
                //结算
                MgrSingleton<SoundMgr>.Instance.PlayBGM(ESound.game_tower_normal_fight_end, 0);
            }
            else
            {
                //战斗
                MgrSingleton<SoundMgr>.Instance.PlayBGM(ESound.game_tower_normal_bth, 0);
            }
        }
        else
        {
            //Boss
            if (data.Action == 7)
            {
                //结算
                MgrSingleton<SoundMgr>.Instance.PlayBGM(ESound.game_tower_boss_fight_end, 0);
            }
            else
            {
                //战斗
                MgrSingleton<SoundMgr>.Instance.PlayBGM(ESound.game_tower_boss_bth, 0);
            }
        }

        // Music is chosen above from the boss flag and whether the action is 7; the stored action
        // then drives visibility and the pad.
        CurrentAction = data.Action;
        if (CurrentAction == 7)
        {
            // The panel is moved far off screen instead of deactivated, so its GameObject and its
            // event handlers stay live during action 7.
            transform.localPosition = Vector3.up * 10000;
        }
        else
        {
            transform.localPosition = Vector3.zero;


            //阵型遮罩
            if(CurrentAction == 9)
            {
                MaskPad.SetActive(true);
            }
            else
            {
                MaskPad.SetActive(false);
            }
        }


        //服务器进入下一个状态，关闭手牌选择界面(选牌行为)
        if(CurrentAction == 3)
        {
            // Only action 3 turns the pad on. For any other action, a drag in progress is
            // cancelled: the copy is destroyed and the original model shown again, so a slot is
            // not left without its model when the pad is turned off mid-drag.
            MonsterPad.SetActive(true);
        }
        else
        {
            if (IsSelecting)
            {
                IsSelecting = false;
                IsSelectUp = true;

                MonsterPad.SetActive(false);

                if (TempModel != null)
                {

                    GameObject.Destroy(TempModel);
                    TempModel = null;
                }

                if(SelectedMonster != null)
                {
                    //显示原始的Model
                    SelectedMonster.ShowModel(true);
                    SelectedMonster = null;
                }                
            }
        }
    }

    private void OnGameFinishCallback(F2C_GameFinish data)
    {
    }

    private void OnBattleStartCallback(F2C_BattleStart data)
    {
    }

    private void OnBattleRoundCallback(F2C_BattleRound data)
    {
    }

    private void OnBattleFinishCallback(F2C_BattleFinish data)
    {
    }

    private void OnMonsterChangeCallback(F2C_MonsterChange data)
    {
        // Redraws all six slots by index from the server list; slots past its count are cleared
        // with a false flag.
        for (int i = 0; i < MonsterItemList.Count; i++)
        {
            if (data.Monsters.Count > i)
            {
                MonsterItemList[i].SetInfo(data.Monsters[i], false);
            }
            else
            {
                MonsterItemList[i].SetInfo(null, false);
            }
        }
    }

    private void OnSkillInfoCallback(F2C_SkillInfo data)
    {
        // The icon loads only if the Image has no sprite yet, since Start may already have set it
        // from the hero config.
        if (SkillBtn.transform.Find("Icon").gameObject.GetComponent<Image>().sprite == null)
        {
            MgrSingleton<ResMgr>.Instance.LoadAssetAsync<Sprite>("ui.sprite", $"Assets/UI/Sprite/Icon/SkillIcon/skill_icon_{data.SkillId}.png", (sp) =>
            {
                if (sp != null)
                {
                    SkillBtn.transform.Find("Icon").gameObject.GetComponent<Image>().sprite = sp;
                    SkillBtn.transform.Find("Icon").gameObject.GetComponent<Image>().color = Color.white;
                }
            });
        }

        SkillCount.text = $"{data.UseCountLeft}/{data.UseCountTotal}";
        // Fill is the elapsed share of the cooldown: total 10 and 4 left give 6/10 = 0.6; 0 left
        // gives 1.
        SkillStep.fillAmount = (float)(data.CoolDownTotal - data.CoolDownLeft) / (float)data.CoolDownTotal;
        
        // Callbacks are set anew for each message so the gray-click handler always gets this
        // message's counts.
        SkillBtn.ClearClickCallback();
        SkillBtn.SetNormalClickCallback(OnSkillBtnNormalClick, data.SkillId);
        SkillBtn.SetGrayClickCallback(OnSkillBtnGrayClick, data);
        // Normal only with uses left and no cooldown: 2 uses left with cooldown 3 gives Gray, 0
        // uses left with cooldown 0 also gives Gray.
        SkillBtn.SetState((data.UseCountLeft != 0 && data.CoolDownLeft == 0) ? ButtonHelper.EButtonState.Normal : ButtonHelper.EButtonState.Gray);
    }

    private void OnUseSkillCallback(F2C_UseSkill data)
    {
        if(data.Error != 0)
        {
            Log.Error("技能使用失败：" + data.Message);
        }
    }

    private void OnPositionInfoCallback(F2C_PositionInfo data)
    {
        // Status 1 at index i shows the lock on slot i.
        for(int i = 0; i < data.Statue.Count; i++)
        {
            MonsterItemList[i].transform.Find("Ring/Lock").gameObject.SetActive(data.Statue[i] == 1);
        }
    }

    private void OnMonsterPadDragStart(BaseEventData data)
    {
        PointerEventData pData = data as PointerEventData;
        // Drag starts only on a slot whose monster has a nonzero config id and guid; a copy of its
        // model, parented to the pad, follows the pointer while the original is hidden.
        SelectedMonster = GetMonsterAt(pData.position);

        if (SelectedMonster != null && SelectedMonster.GetInfo() != null && SelectedMonster.GetInfo().ConfigId != 0 && SelectedMonster.GetInfo().MonsterGuid != 0)
        {
            IsSelecting = true;
            TempModel = GameObject.Instantiate(SelectedMonster.GetModel(), MonsterPad.transform);
            SelectedMonster.ShowModel(false);
        }
    }

    private void OnMonsterPadDrag(BaseEventData data)
    {
        if (IsSelecting)
        {
            if (TempModel != null)
            {
                PointerEventData pData = data as PointerEventData;
                // Converts the pointer through the UI camera and keeps the copy's own z, so only x
                // and y follow the pointer.
                Vector3 pos = UICam.ScreenToWorldPoint(pData.position);
                TempModel.transform.position = new Vector3(pos.x, pos.y, TempModel.transform.position.z);
            }
        }
    }

    private void OnMonsterPadDragEnd(BaseEventData data)
    {
        if (IsSelecting)
        {
            if (SelectedMonster != null)
            {
                PointerEventData pData = data as PointerEventData;
                MonsterInfo mInfo = SelectedMonster.GetInfo();
                GameMonsterItem targetMonster = GetMonsterAt(pData.position);
                MonsterInfo targetInfo = targetMonster == null ? null : targetMonster.GetInfo();

                // A request is sent when the drop lands on an empty slot or on one holding a
                // different monster; dropping on its own slot or outside every slot shows the
                // original model again. After a send, this handler does not show the original
                // model again.
                if (mInfo != null && targetMonster != null && (targetInfo == null || mInfo.MonsterGuid != targetInfo.MonsterGuid))
                {
                    // The index is the text after '_' in the object name, so "MosterItem_4" gives
                    // 4.
                    int originIndex = int.Parse(SelectedMonster.name.Split('_')[1]);
                    int targetIndex = int.Parse(targetMonster.name.Split('_')[1]);

                    C2F_MonsterSetPosition data1 = new C2F_MonsterSetPosition();
                    data1.MonsterGuid = mInfo.MonsterGuid;
                    data1.PositionIndex = targetIndex;
                    MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_MonsterSetPosition, data1);
                }
                else
                {
                    //显示原始的Model
                    SelectedMonster.ShowModel(true);
                }

                if (TempModel != null)
                {
                    GameObject.Destroy(TempModel);
                    TempModel = null;
                }
                targetMonster = null;
                SelectedMonster = null;
            }           
        }
        // Reset on every drag end, including drags that never started a selection.
        IsSelecting = false;
    }

    private void OnMonsterPadClick(BaseEventData data)
    {
        // Clicks are ignored during a drag; a valid slot opens the monster window with its info,
        // and SelectedMonster is cleared only once the window callback runs.
        if (!IsSelecting)
        {
            PointerEventData pData = data as PointerEventData;
            SelectedMonster = GetMonsterAt(pData.position);
            if (SelectedMonster != null && SelectedMonster.GetInfo() != null && SelectedMonster.GetInfo().ConfigId != 0 && SelectedMonster.GetInfo().MonsterGuid != 0)
            {
                MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameMonsterWindow, (o) =>
                {
                    o.GetComponent<GameMonsterWindow>().SetInfo(SelectedMonster.GetInfo());
                    SelectedMonster = null;
                });                
            }
        }
    }

    private void OnSkillBtnNormalClick(object[] obj)
    {
        int skillId = (int)obj[0];
        C2F_UseSkill data = new C2F_UseSkill();
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_UseSkill, data);
    }

    /// <summary>
    /// Tells the player why the skill is blocked; cooldown is checked first, so with both cooldown
    /// and no uses left only the cooldown message shows.
    /// </summary>
    private void OnSkillBtnGrayClick(object[] obj)
    {
        F2C_SkillInfo fData = (F2C_SkillInfo)obj[0];
        if (fData.CoolDownLeft > 0)
        {
            MgrSingleton<UIMgr>.Instance.PopLine("技能尚未冷却");
        }
        else if (fData.UseCountLeft == 0)
        {
            MgrSingleton<UIMgr>.Instance.PopLine("技能已无使用次数");
        }
    }

    /// <summary>
    /// Looks up the player's scene id and returns the cached card sprite; throws if that id was not
    /// loaded in Start.
    /// </summary>
    public Sprite LoadPlayerScene(long roleID)
    {
        PlayerInfo info = MgrSingleton<DataMgr>.Instance.GetGamePlayerInfo(roleID);
        return SceneDic[info.SceneId];
    }

    /// <summary>
    /// Same lookup for the battle sprite cached in BattleSceneDic.
    /// </summary>
    public Sprite LoadPlayerBattleScene(long roleID)
    {
        PlayerInfo info = MgrSingleton<DataMgr>.Instance.GetGamePlayerInfo(roleID);
        return BattleSceneDic[info.SceneId];
    }

    private void AddEventTrigger(EventTrigger trigger, EventTriggerType eventType, UnityAction<BaseEventData> callback)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = eventType;
        entry.callback.AddListener(callback);
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// Returns the nearest slot to a screen point, or null if the point can't be mapped into
    /// MonsterContent or lies over 40 units from every slot. Each slot's rectangle is taken as
    /// centred on its localPosition, which holds for direct children with a centre pivot. Example:
    /// slot at (100,0), size 80x80, point (150,20): offset (50,20), half size (40,40), dx 10, dy 0,
    /// distance squared 100 &lt; 1600, a hit. Point (190,0): dx 50, 2500 ≥ 1600, no hit.
    /// </summary>
    private GameMonsterItem GetMonsterAt(Vector2 screenPos)
    {
        Vector2 localPoint;
        if (!RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)MonsterContent, screenPos, UICam, out localPoint))
        {
            return null;
        }

        GameMonsterItem closest = null;
        float minDist = MonsterSnapPadding * MonsterSnapPadding;

        for (int i = 0; i < MonsterItemList.Count; i++)
        {
            GameMonsterItem item = MonsterItemList[i];
            if (item == null) continue;

            RectTransform itemRect = (RectTransform)item.transform;

            // 计算点到该区域的距离（如果在内部，距离为0）
            Vector2 offset = localPoint - (Vector2)itemRect.localPosition;

            // 计算半宽和半高
            Vector2 halfSize = itemRect.rect.size * 0.5f;

            // Inside the rectangle both parts clamp to 0, so any point over a slot counts as
            // distance 0.
            float dx = Mathf.Max(0f, Mathf.Abs(offset.x) - halfSize.x);
            float dy = Mathf.Max(0f, Mathf.Abs(offset.y) - halfSize.y);
            float distSqr = dx * dx + dy * dy;

            // 如果点在矩形内，dx和dy都是0，distSqr=0
            // 如果点在矩形外，计算到边缘的最短距离
            if (distSqr < minDist)
            {
                minDist = distSqr;
                closest = item;
            }
        }

        return closest;
    }

    /// <summary>
    /// Stores the id and sets the background; SceneDic must already hold sceneID or the indexer
    /// throws.
    /// </summary>
    private void SetScene(int sceneID)
    {
        CurrentSceneID = sceneID;
        Background.GetComponent<Image>().sprite = SceneDic[sceneID];
    }
}
