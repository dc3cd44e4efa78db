/*
 * Drives a battle backdrop view that mirrors fight-server messages, which arrive as NetMgr events.
 * It shows a hero panel on each side, six monster slots per side and a background sprite, with the
 * local player's side always placed in the left column. Awake caches the child transforms and
 * subscribes to the events, Start fills the slot lists and notifies GameScene, and OnDestroy
 * unsubscribes. OnBattleStartCallback sets IsTeamA, and the monster-change handler later reads it
 * to map server member A or B to a column. A battle-finish message starts a coroutine that plays
 * the hero attack and then sends C2F_BattleEnd, while settlement messages either request the next
 * stage or open a settlement panel.
 */
using Proto;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base backdrop view. The only overridable hook is GetPlayerBattleScene, which returns null here,
/// so the background sprite is cleared unless a subclass returns a sprite.
/// </summary>
public class GameBattleBackgroundBase : BaseUI
{
    /// <summary>
    /// Its Image component receives the sprite in SetScene. If the child has no Image, that call
    /// throws.
    /// </summary>
    Transform Background;

    /// <summary>
    /// Holds the GameHeroItem for the local player's hero. The right-hand content holds the
    /// opponent, drawn either as a player or as a boss.
    /// </summary>
    Transform LeftHeroContent;
    Transform RightHeroContent;

    Transform LeftMonsterContent;
    /// <summary>
    /// Slot i shows the i-th monster of the local side. These slots are also searched by
    /// MonsterGuid in the round and monster-change handlers.
    /// </summary>
    private List<GameMonsterItem> LeftMonsterList;
    Transform RightMonsterContent;
    List<GameMonsterItem> RightMonsterList;

    /// <summary>
    /// Holds every pairing from the last battle-start message. MyBattleInfo is the first pairing
    /// whose member A or B has the local GameTeamID.
    /// </summary>
    private List<BattleStartInfo> AllBattleInfo;
    BattleStartInfo MyBattleInfo;
    /// <summary>
    /// True when the local team is member A of MyBattleInfo. It keeps its last value across
    /// messages and is false before any battle start, so until then AMonsters are matched against
    /// the right column.
    /// </summary>
    private bool IsTeamA;
    /// <summary>
    /// Called with the local RoleId when the room sync action is 7. A null result clears the
    /// background sprite.
    /// </summary>
    protected virtual Sprite GetPlayerBattleScene(long roleID)
	{
        return null;
    }
        
    [SerializeField]  List<Sprite> BattleSceneSprites = new List<Sprite>();
    /// <summary>
    /// Runs before Start, so listeners can fire while the slot lists are still empty. The loops in
    /// the handlers then simply do nothing.
    /// </summary>
    private void Awake()
	{
        // transform.Find searches direct children by name and returns null when none matches.
        // Later calls on these fields would then throw.
        Background = transform.Find("Background");
        LeftHeroContent = transform.Find("LeftHeroContent");
        RightHeroContent = transform.Find("RightHeroContent");

        LeftMonsterContent = transform.Find("LeftMonsterContent");
        LeftMonsterList = new List<GameMonsterItem>();
        RightMonsterContent = transform.Find("RightMonsterContent");
        RightMonsterList = new List<GameMonsterItem>();

        // Paired with ClearListener in OnDestroy. Each += needs a matching -=, or the NetMgr
        // singleton keeps calling handlers on a destroyed object.
        AddListener();
    }

    private void Start()
    {
        // 设置在最下一层
        transform.localPosition = Vector3.up * 10000;

        // The slot lookup expects children named MosterItem_0 through MosterItem_5. Because the
        // list starts empty, list index i matches name suffix i, and a missing child throws.
        LeftMonsterList = new List<GameMonsterItem>();
        for (int i = 0; i < 6; i++)
        {
            LeftMonsterList.Add((LeftMonsterContent.Find("MosterItem_" + i)).gameObject.GetComponent<GameMonsterItem>());
            // A null info empties the slot. The second argument is false for left-column slots and
            // true for right-column slots.
            LeftMonsterList[i].SetInfo(null, false);
        }
        for (int i = 0; i < 6; i++)
        {
            RightMonsterList.Add((RightMonsterContent.Find("MosterItem_" + i)).gameObject.GetComponent<GameMonsterItem>());
            RightMonsterList[i].SetInfo(null, true);
        }

        // 待命画面加载完成
        MgrSingleton<SceneMgr>.Instance.GetSceneScript<GameScene>().GameBattleBackgroundLoadFinish();

        // Earlier siblings draw first in Unity UI, so every other sibling renders over the
        // backdrop.
        transform.SetAsFirstSibling();
    }

    /// <summary>
    /// Unsubscribes before clearing state, so no network handler can run against the nulled
    /// contents or emptied lists.
    /// </summary>
    private void OnDestroy()
    {
        ClearListener();

        LeftMonsterContent = null;
        RightMonsterContent = null;
        LeftMonsterList.Clear();
        RightMonsterList.Clear();

        Background = null;

        // Stops a running result playback so that it cannot later send C2F_BattleEnd.
        if (StepReadyLive != null)
        {
            StopCoroutine(StepReadyLive);
        }
    }

    /// <summary>
    /// Subscribes eleven handlers. The same eleven must stay mirrored in ClearListener.
    /// </summary>
    private void AddListener()
    {
        MgrSingleton<NetMgr>.Instance.F2C_RoomStatueSync_Callback += OnRoomStatueSyncCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleStart_Callback += OnBattleStartCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleRound_Callback += OnBattleRoundCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleFinish_Callback += OnBattleFinishCallback;
        MgrSingleton<NetMgr>.Instance.F2C_RoundSelttlement_Callback += OnRoundSelttlementCallback;
        MgrSingleton<NetMgr>.Instance.F2C_RoundSelttlementTower_Callback += OnRoundSelttlementTowerCallback;
        MgrSingleton<NetMgr>.Instance.F2C_Selttlement_Callback += OnSelttlementCallback;
        MgrSingleton<NetMgr>.Instance.F2C_SelttlementTower_Callback += OnSelttlementTowerCallback;
        MgrSingleton<NetMgr>.Instance.F2C_MonsterInfoChange_Callback += OnMonsterInfoChangeCallback;
        MgrSingleton<NetMgr>.Instance.F2C_ExitGame_Callback += OnExitGameCallback;
        MgrSingleton<NetMgr>.Instance.F2C_GameFinish_Callback += OnGameFinishCallback;
    }


    private void ClearListener()
    {
        MgrSingleton<NetMgr>.Instance.F2C_RoomStatueSync_Callback -= OnRoomStatueSyncCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleStart_Callback -= OnBattleStartCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleRound_Callback -= OnBattleRoundCallback;
        MgrSingleton<NetMgr>.Instance.F2C_BattleFinish_Callback -= OnBattleFinishCallback;
        MgrSingleton<NetMgr>.Instance.F2C_RoundSelttlement_Callback -= OnRoundSelttlementCallback;
        MgrSingleton<NetMgr>.Instance.F2C_RoundSelttlementTower_Callback -= OnRoundSelttlementTowerCallback;
        MgrSingleton<NetMgr>.Instance.F2C_Selttlement_Callback -= OnSelttlementCallback;
        MgrSingleton<NetMgr>.Instance.F2C_SelttlementTower_Callback -= OnSelttlementTowerCallback;
        MgrSingleton<NetMgr>.Instance.F2C_MonsterInfoChange_Callback -= OnMonsterInfoChangeCallback;
        MgrSingleton<NetMgr>.Instance.F2C_ExitGame_Callback -= OnExitGameCallback;
        MgrSingleton<NetMgr>.Instance.F2C_GameFinish_Callback -= OnGameFinishCallback;
    }
    /// <summary>
    /// Action 7 moves the view to the origin and sets the scene sprite. Any other action closes the
    /// settlement panel chosen by the mode's thousands digit, moves the view off-screen and empties
    /// all slots.
    /// </summary>
    private void OnRoomStatueSyncCallback(F2C_RoomStatueSync data)
    {
        // 开始或回复数据时重新布置
        if (data.Action == 7)
        {
            transform.localPosition = Vector3.zero;

            // 不是BOSS,显示自己的场景  Boss显示Boss的场景
            SetScene(GetPlayerBattleScene(MgrSingleton<DataMgr>.Instance.PlayerData.RoleId));
        }
        else
        {
            // The thousands digit of the game model picks the panel. For example, 1005 / 1000 = 1
            // closes the tower panel, 2003 gives 2 and closes the treasure panel, and 3001 closes
            // neither.
            switch (MgrSingleton<DataMgr>.Instance.GameModel / 1000)
            {
                case 1:
                    MgrSingleton<UIMgr>.Instance.CloseUI(EUI.GameTowerSelttlementPanel, false, 0);
                    break;
                case 2:
                    MgrSingleton<UIMgr>.Instance.CloseUI(EUI.GameTreasureSelttlementPanel, false, 0);
                    break;
            }

            // 设置在最下一层
            transform.localPosition = Vector3.up * 10000;

            // Emptying the slots keeps stale monster guids from matching later round or
            // monster-change messages.
            for (int i = 0; i < LeftMonsterList.Count; i++)
            {
                LeftMonsterList[i].SetInfo(null, true);
            }
            for (int i = 0; i < RightMonsterList.Count; i++)
            {
                RightMonsterList[i].SetInfo(null, true);
            }
        }
    }

    /// <summary>
    /// Picks the local pairing and lays out heroes and monsters, with the local side on the left.
    /// </summary>
    private void OnBattleStartCallback(F2C_BattleStart data)
    {
        // 找到自己需要的对战路数信息
        AllBattleInfo = data.BattleInfo;
        MyBattleInfo = AllBattleInfo.Find(x => x.MemberA.GameTeamId == MgrSingleton<DataMgr>.Instance.GameTeamID || x.MemberB.GameTeamId == MgrSingleton<DataMgr>.Instance.GameTeamID);
        // When the local team is in no pairing, the method returns. The previous layout and
        // IsTeamA stay as they were.
        if (MyBattleInfo == null)
        {
            return;
        }

        // 根据自己的路数信息设置英雄和怪物
        List<MonsterInfo> SelfMonster = new List<MonsterInfo>();
        List<MonsterInfo> OtherMonster = new List<MonsterInfo>();
        // When the local team is B, member B's hero and monsters go to the left column and member
        // A's go to the right.
        IsTeamA = MyBattleInfo.MemberA.GameTeamId == MgrSingleton<DataMgr>.Instance.GameTeamID;
        // 如果都不是BOSS
        if (MyBattleInfo.MemberA.IsBoss == 0 && MyBattleInfo.MemberB.IsBoss == 0)
        {
            // In this branch neither member is a boss, so both heroes come from GetGamePlayerInfo,
            // and only the right panel gets the extra true flag.
            if (IsTeamA)
            {
                // 设置怪物
                SelfMonster = MyBattleInfo.MemberA.Monsters;

                // 设置英雄
                LeftHeroContent.GetComponent<GameHeroItem>().SetInfo(MgrSingleton<DataMgr>.Instance.GetGamePlayerInfo(MyBattleInfo.MemberA.RoleId));

                // 设置怪物
                OtherMonster = MyBattleInfo.MemberB.Monsters;

                // 设置英雄
                RightHeroContent.GetComponent<GameHeroItem>().SetInfo(MgrSingleton<DataMgr>.Instance.GetGamePlayerInfo(MyBattleInfo.MemberB.RoleId), true);
            }
            else
            {
                // 设置怪物
                SelfMonster = MyBattleInfo.MemberB.Monsters;

                // 设置英雄
                LeftHeroContent.GetComponent<GameHeroItem>().SetInfo(MgrSingleton<DataMgr>.Instance.GetGamePlayerInfo(MyBattleInfo.MemberB.RoleId));

                // 设置怪物
                OtherMonster = MyBattleInfo.MemberA.Monsters;

                // 设置英雄
                RightHeroContent.GetComponent<GameHeroItem>().SetInfo(MgrSingleton<DataMgr>.Instance.GetGamePlayerInfo(MyBattleInfo.MemberA.RoleId), true);
            }
        }
        else
        {
            // This branch is taken when either member is a boss. The opponent column is still
            // drawn with SetBossInfo using the hero skin config looked up by the opponent's RoleId
            // cast to int. The tint is white when RoomStatu.IsBoss is 1 and grey (0.3, 0.3, 0.3)
            // otherwise.
            if (IsTeamA)
            {
                // 设置怪物
                SelfMonster = MyBattleInfo.MemberA.Monsters;

                // 设置英雄
                LeftHeroContent.GetComponent<GameHeroItem>().SetInfo(MgrSingleton<DataMgr>.Instance.GetGamePlayerInfo(MyBattleInfo.MemberA.RoleId));

                // 设置怪物
                OtherMonster = MyBattleInfo.MemberB.Monsters;

                // 设置英雄
                RightHeroContent.GetComponent<GameHeroItem>().SetBossInfo(MgrSingleton<ConfigMgr>.Instance.GetHeroSkinConfig((int)MyBattleInfo.MemberB.RoleId), MgrSingleton<DataMgr>.Instance.RoomStatu.IsBoss == 1 ? Color.white : new Color(0.3f, 0.3f, 0.3f, 1), true);
            }
            else
            {
                // 设置怪物
                SelfMonster = MyBattleInfo.MemberB.Monsters;

                // 设置英雄
                LeftHeroContent.GetComponent<GameHeroItem>().SetInfo(MgrSingleton<DataMgr>.Instance.GetGamePlayerInfo(MyBattleInfo.MemberB.RoleId));

                // 设置怪物
                OtherMonster = MyBattleInfo.MemberA.Monsters;

                // 设置英雄
                RightHeroContent.GetComponent<GameHeroItem>().SetBossInfo(MgrSingleton<ConfigMgr>.Instance.GetHeroSkinConfig((int)MyBattleInfo.MemberA.RoleId), MgrSingleton<DataMgr>.Instance.RoomStatu.IsBoss == 1 ? Color.white : new Color(0.3f, 0.3f, 0.3f, 1), true);
            }
        }

        // Slot i takes monster i, and slots past the end of the list are emptied. For example,
        // four monsters fill slots 0–3 and clear slots 4–5. Monsters beyond the sixth have no slot
        // and are not shown.
        for (int i = 0; i < LeftMonsterList.Count; i++)
        {
            if (SelfMonster.Count > i)
            {
                LeftMonsterList[i].SetInfo(SelfMonster[i], false);
            }
            else
            {
                LeftMonsterList[i].SetInfo(null, false);
            }
        }
        for (int i = 0; i < RightMonsterList.Count; i++)
        {
            if (OtherMonster.Count > i)
            {
                RightMonsterList[i].SetInfo(OtherMonster[i], true);
            }
            else
            {
                RightMonsterList[i].SetInfo(null, true);
            }
        }
    }
    
    /// <summary>
    /// Rejects the round when either monster info is missing or has guid 0. It logs an error and
    /// drops the message.
    /// </summary>
    private void OnBattleRoundCallback(F2C_BattleRound data)
    {
        if (data.AttackMonster == null)
        {
            Log.Error("[F2C_BattleRound] Error: AttackMonster is null");
            return;
        }
        if (data.DefeneMonster == null)
        {
            Log.Error("[F2C_BattleRound] Error: DefeneMonster is null");
            return;
        }
        if (data.AttackMonster.MonsterGuid == 0)
        {
            Log.Error("[F2C_BattleRound] Error: AttackMonster is null");
            return;
        }
        if (data.DefeneMonster.MonsterGuid == 0)
        {
            Log.Error("[F2C_BattleRound] Error: DefeneMonster is null");
            return;
        }

        // 对位怪物
        GameMonsterItem AttackMonster = null;
        MonsterInfo AttackInfo = data.AttackMonster;
        GameMonsterItem DefeneMonster = null;
        MonsterInfo DefeneInfo = data.DefeneMonster;
        // Each column scan stops at its first guid match, whether that match is the attacker or
        // the defender. The right-column scan runs afterwards and can fill in whichever one is
        // still null.
        for (int i = 0; i < LeftMonsterList.Count; i++)
        {
            if (LeftMonsterList[i].GetInfo() != null)
            {
                if (LeftMonsterList[i].GetInfo().MonsterGuid == data.AttackMonster.MonsterGuid)
                {
                    AttackMonster = LeftMonsterList[i];
                    break;
                }
                else if (LeftMonsterList[i].GetInfo().MonsterGuid == data.DefeneMonster.MonsterGuid)
                {
                    DefeneMonster = LeftMonsterList[i];
                    break;
                }
            }
        }
        for (int i = 0; i < RightMonsterList.Count; i++)
        {
            if (RightMonsterList[i].GetInfo() != null)
            {
                if (RightMonsterList[i].GetInfo().MonsterGuid == data.AttackMonster.MonsterGuid)
                {
                    AttackMonster = RightMonsterList[i];
                    break;
                }
                else if (RightMonsterList[i].GetInfo().MonsterGuid == data.DefeneMonster.MonsterGuid)
                {
                    DefeneMonster = RightMonsterList[i];
                    break;
                }
            }
        }

        // The animation plays only when both monsters sit in displayed slots, so rounds from other
        // pairings are ignored. The attacker's model runs the attack and receives the defender
        // slot together with the new defender info.
        if (AttackMonster != null && DefeneMonster != null)
        {
            AttackMonster.GetModel().GetComponent<GameMonsterBase>().Attack(DefeneMonster, DefeneInfo);
        }
    }

    /// <summary>
    /// Skips playback unless the local player is one of the two members and that member's IsImage
    /// is not 1.
    /// </summary>
    private void OnBattleFinishCallback(F2C_BattleFinish data)
    {                
        // 允许播放的前提是,对战双方有一方位自己,并且两个人的形象都没有被拍下来
        if ((data.MemberA.RoleId != MgrSingleton<DataMgr>.Instance.PlayerData.RoleId && data.MemberB.RoleId != MgrSingleton<DataMgr>.Instance.PlayerData.RoleId)
            || ((data.MemberA.RoleId == MgrSingleton<DataMgr>.Instance.PlayerData.RoleId && data.MemberA.IsImage == 1)
            || (data.MemberB.RoleId == MgrSingleton<DataMgr>.Instance.PlayerData.RoleId && data.MemberB.IsImage == 1)))
        {
            return;
        }

        // Only one playback runs at a time. A playback already in progress is stopped before it
        // reaches its own C2F_BattleEnd send.
        if (StepReadyLive != null)
        {
            StopCoroutine(StepReadyLive);
        }
        StepReadyLive = StartCoroutine(StepReadyRun(data));
    }

    /// <summary>
    /// An ExitPointId of 0 immediately sends an empty C2F_NextStage. Any other value opens the
    /// treasure settlement panel and passes the round data to it in the open callback.
    /// </summary>
    private void OnRoundSelttlementCallback(F2C_RoundSelttlement data)
    {
        if (data.ExitPointId == 0)  // 代表没有传送
        {
            C2F_NextStage send = new C2F_NextStage();
            MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_NextStage, send);
        }
        else
        {
            MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameTreasureSelttlementPanel, o =>
            {
                o.GetComponent<GameTreasureSelttlementPanel>().SetRoundInfo(data);
            });
        }
    }

    /// <summary>
    /// Requests the next stage at once and opens no panel.
    /// </summary>
    private void OnRoundSelttlementTowerCallback(F2C_RoundSelttlementTower data)
    {
        C2F_NextStage send = new C2F_NextStage();
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_NextStage, send);
    }

    /// <summary>
    /// Opens the treasure settlement panel with the final data. OnRoomStatueSyncCallback closes it
    /// again when the game model's thousands digit is 2.
    /// </summary>
    private void OnSelttlementCallback(F2C_Selttlement data)
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameTreasureSelttlementPanel, o =>
        {
            o.GetComponent<GameTreasureSelttlementPanel>().SetFinalInfo(data);
        });
    }

    /// <summary>
    /// Opens the tower settlement panel with the final data. The room sync handler closes it when
    /// the game model's thousands digit is 1.
    /// </summary>
    private void OnSelttlementTowerCallback(F2C_SelttlementTower data)
    {
        MgrSingleton<UIMgr>.Instance.OpenUI(EUI.GameTowerSelttlementPanel, o =>
        {
            o.GetComponent<GameTowerSelttlementPanel>().SetFinalInfo(data);
        });
    }

    /// <summary>
    /// Only monsters already placed in a slot are updated; unknown guids are ignored. AMonsters are
    /// matched only against member A's column and BMonsters only against member B's.
    /// </summary>
    private void OnMonsterInfoChangeCallback(F2C_MonsterInfoChange data)
    {
        for (int i = 0; i < data.AMonsters.Count; i++)
        {
            // IsTeamA maps member A to a column. For example, when the local team is B, IsTeamA is
            // false, so AMonsters are searched in RightMonsterList.
            GameMonsterItem temp = (IsTeamA ? LeftMonsterList : RightMonsterList).Find(m => m.GetInfo() != null && m.GetInfo().MonsterGuid == data.AMonsters[i].MonsterGuid);
            if (temp != null)
            {
                temp.SetInfo(data.AMonsters[i]);
            }
        }

        for (int i = 0; i < data.BMonsters.Count; i++)
        {
            GameMonsterItem temp = (IsTeamA ? RightMonsterList : LeftMonsterList).Find(m => m.GetInfo() != null && m.GetInfo().MonsterGuid == data.BMonsters[i].MonsterGuid);
            if (temp != null)
            {
                temp.SetInfo(data.BMonsters[i]);
            }
        }
    }

    private void OnExitGameCallback(F2C_ExitGame data)
    {
  
    }

    /// <summary>
    /// Stops any pending playback, so no C2F_BattleEnd follows the end of the game. The
    /// StepReadyLive field is not reset here.
    /// </summary>
    private void OnGameFinishCallback(F2C_GameFinish data)
    {
        if (StepReadyLive != null)
        {
            StopCoroutine(StepReadyLive);
        }
    }
        

    /// <summary>
    /// Holds the handle of the running StepReadyRun. The coroutine sets it to null itself only when
    /// it reaches its end.
    /// </summary>
    Coroutine StepReadyLive;
    /// <summary>
    /// Waits 2 s, shows the result popup, plays the winner's hero attack on the loser's panel and
    /// sets a death flag. It then waits 5 s if a death was flagged or 2 s otherwise, sends
    /// C2F_BattleEnd and clears the handle, giving a total of 4 s or 7 s.
    /// </summary>
    private IEnumerator StepReadyRun(F2C_BattleFinish data)
    {
        yield return new WaitForSeconds(2);

        bool isLeftRoleDead = false;
        bool isRightRoleDead = false;

        // 如果都不是BOSS
        if (data.MemberA.IsBoss == 0 && data.MemberB.IsBoss == 0)
        {
            // WinRoleId 0 shows only the draw popup. No attack plays and no death flag is set, so
            // the second wait is 2 s.
            if (data.WinRoleId == 0)
            {
                MgrSingleton<UIMgr>.Instance.PopLine("平局");
            }
            else if (data.WinRoleId == MgrSingleton<DataMgr>.Instance.PlayerData.RoleId)
            {
                if (data.MemberA.RoleId == MgrSingleton<DataMgr>.Instance.PlayerData.RoleId && data.MemberA.IsImage == 0)
                {
                    MgrSingleton<UIMgr>.Instance.PopLine(string.Format("胜利({0})", data.MemberA.WinCount));
                    // The loser dies when the drop is at least its team's CurrentHealth. For
                    // example, DropB 30 against health 25 flags a death and the wait becomes 5 s,
                    // while health 40 keeps the wait at 2 s. SetTemp receives the drop before the
                    // attack starts.
                    isRightRoleDead = data.DropB >= MgrSingleton<DataMgr>.Instance.GetGameTeamInfo(data.MemberB.GameTeamId).CurrentHealth;

                    RightHeroContent.GetComponent<GameHeroItem>().SetTemp(data.DropB);
                    LeftHeroContent.GetComponent<GameHeroItem>().GetModel().GetComponent<GameHeroBase>().Attack(RightHeroContent.GetComponent<GameHeroItem>(), false, isRightRoleDead);
                }
                else if (data.MemberB.RoleId == MgrSingleton<DataMgr>.Instance.PlayerData.RoleId && data.MemberB.IsImage == 0)
                {
                    MgrSingleton<UIMgr>.Instance.PopLine(string.Format("胜利({0})", data.MemberB.WinCount));
                    isLeftRoleDead = data.DropA >= MgrSingleton<DataMgr>.Instance.GetGameTeamInfo(data.MemberA.GameTeamId).CurrentHealth;

                    RightHeroContent.GetComponent<GameHeroItem>().SetTemp(data.DropA);
                    LeftHeroContent.GetComponent<GameHeroItem>().GetModel().GetComponent<GameHeroBase>().Attack(RightHeroContent.GetComponent<GameHeroItem>(), false, isLeftRoleDead);
                }
            }
            else
            {
                // The local player lost, so the right hero attacks the left panel, and the loss
                // count is shown.
                if (data.MemberA.RoleId == MgrSingleton<DataMgr>.Instance.PlayerData.RoleId && data.MemberA.IsImage == 0)
                {
                    MgrSingleton<UIMgr>.Instance.PopLine(string.Format("失败({0})", data.MemberA.LoseCount));
                    isLeftRoleDead = data.DropA >= MgrSingleton<DataMgr>.Instance.GetGameTeamInfo(data.MemberA.GameTeamId).CurrentHealth;

                    LeftHeroContent.GetComponent<GameHeroItem>().SetTemp(data.DropA);
                    RightHeroContent.GetComponent<GameHeroItem>().GetModel().GetComponent<GameHeroBase>().Attack(LeftHeroContent.GetComponent<GameHeroItem>(), false, isLeftRoleDead);
                }
                else if (data.MemberB.RoleId == MgrSingleton<DataMgr>.Instance.PlayerData.RoleId && data.MemberB.IsImage == 0)
                {
                    MgrSingleton<UIMgr>.Instance.PopLine(string.Format("失败({0})", data.MemberB.LoseCount));
                    isRightRoleDead = data.DropB >= MgrSingleton<DataMgr>.Instance.GetGameTeamInfo(data.MemberB.GameTeamId).CurrentHealth;

                    LeftHeroContent.GetComponent<GameHeroItem>().SetTemp(data.DropB);
                    RightHeroContent.GetComponent<GameHeroItem>().GetModel().GetComponent<GameHeroBase>().Attack(LeftHeroContent.GetComponent<GameHeroItem>(), false, isRightRoleDead);
                }
            }
        }
        else
        {
            // Boss fights have no draw check, so a WinRoleId of 0 falls into the loss path. A win
            // always flags the opponent dead and passes true as the second Attack argument.
            if (data.WinRoleId == MgrSingleton<DataMgr>.Instance.PlayerData.RoleId)
            {
                if (data.MemberA.RoleId == MgrSingleton<DataMgr>.Instance.PlayerData.RoleId && data.MemberA.IsImage == 0)
                {
                    MgrSingleton<UIMgr>.Instance.PopLine(string.Format("胜利({0})", data.MemberA.WinCount));
                    isRightRoleDead = true;

                    RightHeroContent.GetComponent<GameHeroItem>().SetTemp(-100);
                    LeftHeroContent.GetComponent<GameHeroItem>().GetModel().GetComponent<GameHeroBase>().Attack(RightHeroContent.GetComponent<GameHeroItem>(), true, isRightRoleDead);
                }
                else if (data.MemberB.RoleId == MgrSingleton<DataMgr>.Instance.PlayerData.RoleId && data.MemberB.IsImage == 0)
                {
                    MgrSingleton<UIMgr>.Instance.PopLine(string.Format("胜利({0})", data.MemberB.WinCount));
                    isLeftRoleDead = true;

                    RightHeroContent.GetComponent<GameHeroItem>().SetTemp(-100);
                    LeftHeroContent.GetComponent<GameHeroItem>().GetModel().GetComponent<GameHeroBase>().Attack(RightHeroContent.GetComponent<GameHeroItem>(), true, isLeftRoleDead);
                }
            }
            else
            {
                // On a loss to a boss, the right model's GameBossBase drives the attack, and the
                // local side is flagged dead regardless of the drop.
                if (data.MemberA.RoleId == MgrSingleton<DataMgr>.Instance.PlayerData.RoleId && data.MemberA.IsImage == 0)
                {
                    MgrSingleton<UIMgr>.Instance.PopLine(string.Format("失败({0})", data.MemberA.LoseCount));
                    isLeftRoleDead = true;

                    LeftHeroContent.GetComponent<GameHeroItem>().SetTemp(data.DropA);
                    RightHeroContent.GetComponent<GameHeroItem>().GetModel().GetComponent<GameBossBase>().Attack(LeftHeroContent.GetComponent<GameHeroItem>(), false, isLeftRoleDead);
                }
                else if (data.MemberB.RoleId == MgrSingleton<DataMgr>.Instance.PlayerData.RoleId && data.MemberB.IsImage == 0)
                {
                    MgrSingleton<UIMgr>.Instance.PopLine(string.Format("失败({0})", data.MemberB.LoseCount));
                    isRightRoleDead = true;

                    LeftHeroContent.GetComponent<GameHeroItem>().SetTemp(data.DropB);
                    RightHeroContent.GetComponent<GameHeroItem>().GetModel().GetComponent<GameBossBase>().Attack(LeftHeroContent.GetComponent<GameHeroItem>(), false, isRightRoleDead);
                }
            }
        }

        // Either death flag selects the longer wait. For example, a non-lethal player win gives 2
        // s, while beating a boss gives 5 s.
        bool IsAttackPerform = false;
        if (isLeftRoleDead || isRightRoleDead)
        {
            IsAttackPerform = true;
        }
        else
        {
            IsAttackPerform = false;
        }
        WaitForSeconds wait = new WaitForSeconds(IsAttackPerform ? 5 : 2);
        yield return wait;

        // This send is reached only if the coroutine was not stopped by a newer battle finish, a
        // game finish or OnDestroy.
        C2F_BattleEnd send = new C2F_BattleEnd();
        MgrSingleton<NetMgr>.Instance.FightSend(OuterMessage.C2F_BattleEnd, send);

        StepReadyLive = null;
    }

    /// <summary>
    /// A null sprite, such as the base GetPlayerBattleScene result, clears the Background image.
    /// </summary>
    private void SetScene(Sprite sprit)
    {
        Background.GetComponent<Image>().sprite = sprit;
    }
}
