/*
 * Holds the client's shared state (match modes, the player's role, containers and items, cheat
 * cards, the current room and team, in-game values and social lists) and tells registered
 * callbacks whenever a part of it changes. Each area keeps a private field and one or more
 * callback lists. A Modify method first writes the field and then calls every callback in the
 * matching list, so callbacks always read the new state. Init methods seed a value without calling
 * anyone. The Clean methods reset one area and drop its callbacks, so views must register again
 * after a reset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Proto;
using UnityEngine;

/// <summary>
/// One scene-level instance reached through MgrSingleton; every list and dictionary below is
/// created with the object, so callbacks can be added before any Init call.
/// </summary>
public class DataMgr : MgrSingleton<DataMgr>
{
        /// <summary>
        /// Unity calls this when the component loads. It reports to GameFrame that this manager has
        /// finished starting, then calls FinishInit; neither step depends on any data being loaded
        /// yet.
        /// </summary>
        private void Awake()
        {
                MgrSingleton<GameFrame>.Instance.MgrInitFinished();
                FinishInit();
        }

        #region 数据和数据变动行为

        /// <summary>
        /// SaveModel and SaveLevel are written only by the three-argument ModifyMatchModelData and
        /// are never reset by CleanPlayModeData.
        /// </summary>
        public int SaveModel;
        public int SaveLevel;

        /// <summary>
        /// Play-mode entries, looked up by MatchId. The three-argument ModifyMatchModelData
        /// replaces this reference with the caller's list.
        /// </summary>
        private List<Proto.MatchModelInfo> m_MatchModelData = new List<Proto.MatchModelInfo>();
        /// <summary>
        /// Listeners for play-mode changes. They receive either the full list or a one-element
        /// list, depending on which ModifyMatchModelData overload ran.
        /// </summary>
        private List<Action<List<Proto.MatchModelInfo>>> MatchModelDataActList = new List<Action<List<Proto.MatchModelInfo>>>();

        /// <summary>
        /// Clears the current list in place. If the list came from a caller through
        /// ModifyMatchModelData, that caller's list is emptied as well. All play-mode listeners are
        /// dropped, so views must register again.
        /// </summary>
        public void CleanPlayModeData()
        {
                m_MatchModelData.Clear();
                MatchModelDataActList.Clear();
        }

        public List<Proto.MatchModelInfo> MatchModelData { get { return m_MatchModelData; } }

        /// <summary>
        /// 添加玩法数据变动行为
        /// </summary>
        /// <param name="action"></param>
        public void AddMatchModelDataAction(Action<List<Proto.MatchModelInfo>> action)
        {
                // List.Contains compares delegates by target and method. Passing the same method
                // of the same object twice is therefore logged and ignored, not added a second
                // time.
                if (MatchModelDataActList.Contains(action))
                {
                        Log.Error("重复添加玩法数据监听");
                        return;
                }
                MatchModelDataActList.Add(action);
        }

        /// <summary>
        /// 移除玩法数据变动行为
        /// </summary>
        /// <param name="action"></param>
        public void RemoveMatchModelDataAction(Action<List<Proto.MatchModelInfo>> action)
        {
                // Removing a callback that was never added does nothing.
                if (MatchModelDataActList.Contains(action))
                {
                        MatchModelDataActList.Remove(action);
                }
        }

        /// <summary>
        /// 修改玩法数据
        /// </summary>
        /// <param name="data"></param>
        public void ModifyMatchModelData(List<Proto.MatchModelInfo> data, int saveModel, int saveLevel)
        {
                // Keeps the caller's list without copying it, so later changes the caller makes to
                // that list show up in MatchModelData.
                m_MatchModelData = data;
                SaveModel = saveModel;
                SaveLevel = saveLevel;
                // Listeners run after SaveModel and SaveLevel are assigned, so they read the new
                // values. m_MatchModelData now holds the caller's list itself, not a copy.
                for (int i = 0; i < MatchModelDataActList.Count; i++)
                {
                        // Count is read again on each pass, so a listener added during dispatch
                        // also runs in this same pass.
                        MatchModelDataActList[i](data);
                }
        }

        /// <summary>
        /// Replaces one entry in place, matched by MatchId. An entry with that MatchId must already
        /// exist; if none does, FindIndex returns -1 and the list indexer throws.
        /// </summary>
        public void ModifyMatchModelData(Proto.MatchModelInfo data)
        {
                int index = m_MatchModelData.FindIndex((_) => _.MatchId == data.MatchId);
                m_MatchModelData[index] = data;
                for (int i = 0; i < MatchModelDataActList.Count; i++)
                {
                        // Listeners get a new one-element list holding only the changed entry, not
                        // the whole collection. A handler used with both overloads therefore has
                        // to cope with either shape.
                        MatchModelDataActList[i](new List<Proto.MatchModelInfo>() { data });
                }
        }

        #region 玩家数据

        // 个人信息 *****************
        private RoleInfo m_PlayerData;

        /// <summary>
        /// Four callback tables, one for each attribute value type. Each is keyed by the attribute
        /// enum and holds a list of callbacks that run when that attribute is modified. A key gets
        /// its list only when the first callback for it is added.
        /// </summary>
        private Dictionary<ERoleStringAttribute, List<Action<string>>> PlayerAttrStringActDic = new Dictionary<ERoleStringAttribute, List<Action<string>>>();
        private Dictionary<ERoleLongAttribute, List<Action<object>>> PlayerAttrLongActDic = new Dictionary<ERoleLongAttribute, List<Action<object>>>();
        private Dictionary<ERoleIntAttribute, List<Action<int>>> PlayerAttrIntActDic = new Dictionary<ERoleIntAttribute, List<Action<int>>>();
        private Dictionary<ERoleByteAttribute, List<Action<byte>>> PlayerAttrByteActDic = new Dictionary<ERoleByteAttribute, List<Action<byte>>>();

        /// <summary>
        /// Sets the role to null and drops every attribute callback. Any ModifyPlayerAttr call that
        /// writes a role field will then throw until InitPlayerData runs again.
        /// </summary>
        public void CleanPlayerData()
        {
                Log.Info("清理玩家数据");

                m_PlayerData = null;

                PlayerAttrStringActDic.Clear();
                PlayerAttrLongActDic.Clear();
                PlayerAttrIntActDic.Clear();
                PlayerAttrByteActDic.Clear();
        }

        /// <summary>
        /// Returns null before InitPlayerData and after CleanPlayerData. InitGameData and
        /// ModifyTeam read RoleId through this property.
        /// </summary>
        public RoleInfo PlayerData { get { return m_PlayerData; } }

        // 初始化个人信息
        public void InitPlayerData(RoleInfo data)
        {
                // Stores the reference without copying it and notifies no one. Attribute listeners
                // hear only about later Modify calls.
                m_PlayerData = data;
        }

        // 增加个人信息string变动行为
        public void AddPlayerAttrStringAction(ERoleStringAttribute eAttr, Action<string> action)
        {
                // Creates the list for an attribute the first time a callback is added for it.
                // Unlike the single-list Add methods, this one does not check for duplicates, so
                // adding the same callback twice makes it run twice.
                if (!PlayerAttrStringActDic.ContainsKey(eAttr))
                        PlayerAttrStringActDic.Add(eAttr, new List<Action<string>>());

                PlayerAttrStringActDic[eAttr].Add(action);
        }

        // 移除个人信息string变动行为
        public void RemovePlayerAttrStringAction(ERoleStringAttribute eAttr, Action<string> action)
        {
                // Both lookups are checked first, so removing an unknown attribute or callback
                // does nothing.
                if (PlayerAttrStringActDic.ContainsKey(eAttr))
                {
                        if (PlayerAttrStringActDic[eAttr].Contains(action))
                                PlayerAttrStringActDic[eAttr].Remove(action);
                }
        }

        // 修改个人信息string
        public void ModifyPlayerAttrString(ERoleStringAttribute eAttr, string str)
        {
                // Only Channel, Platform and RoleName are written into the role. Other string
                // attributes are just passed on to listeners. The written cases need a role to be
                // set, or they throw.
                switch (eAttr)
                {
                        case ERoleStringAttribute.Channel:
                                m_PlayerData.Channel = str;
                                break;
                        case ERoleStringAttribute.Platform:
                                m_PlayerData.Platform = str;
                                break;
                        case ERoleStringAttribute.RoleName:
                                m_PlayerData.RoleName = str;
                                break;
                }

                // Listeners run after the field is written, so reading PlayerData inside a
                // callback shows the new value.
                if (PlayerAttrStringActDic.ContainsKey(eAttr))
                {
                        for (int i = 0; i < PlayerAttrStringActDic[eAttr].Count; i++)
                        {
                                PlayerAttrStringActDic[eAttr][i](str);
                        }
                }
        }

        // 增加个人信息long变动行为
        public void AddPlayerAttrLongAction(ERoleLongAttribute eAttr, Action<object> action)
        {
                // Long-attribute callbacks take object rather than long, because the Cash
                // attribute carries a List<long> through the same channel.
                if (!PlayerAttrLongActDic.ContainsKey(eAttr))
                        PlayerAttrLongActDic.Add(eAttr, new List<Action<object>>());

                PlayerAttrLongActDic[eAttr].Add(action);
        }

        // 移除个人信息long变动行为
        public void RemovePlayerAttrLongAction(ERoleLongAttribute eAttr, Action<object> action)
        {
                if (PlayerAttrLongActDic.ContainsKey(eAttr))
                {
                        if (PlayerAttrLongActDic[eAttr].Contains(action))
                                PlayerAttrLongActDic[eAttr].Remove(action);
                }
        }

        // 修改个人信息long
        public void ModifyPlayerAttrLong(ERoleLongAttribute eAttr, object value)
        {
                // The cast depends on the attribute. AccountID and RoleID unbox value as long, so
                // a boxed int throws InvalidCastException. Cash casts value to List<long> and
                // stores that list reference itself.
                switch (eAttr)
                {
                        case ERoleLongAttribute.AccountID:
                                m_PlayerData.AccountId = (long)value;
                                break;
                        case ERoleLongAttribute.RoleID:
                                m_PlayerData.RoleId = (long)value;
                                break;
                        case ERoleLongAttribute.Cash:
                                m_PlayerData.Cash = (List<long>)value;
                                break;
                }

                if (PlayerAttrLongActDic.ContainsKey(eAttr))
                {
                        for (int i = 0; i < PlayerAttrLongActDic[eAttr].Count; i++)
                        {
                                // Listeners get the same object that was passed in, so a Cash
                                // listener holds the very list now stored in the role.
                                PlayerAttrLongActDic[eAttr][i](value);
                        }
                }
        }

        // 增加个人信息int变动行为
        public void AddPlayerAttrIntAction(ERoleIntAttribute eAttr, Action<int> action)
        {
                if (!PlayerAttrIntActDic.ContainsKey(eAttr))
                        PlayerAttrIntActDic.Add(eAttr, new List<Action<int>>());

                PlayerAttrIntActDic[eAttr].Add(action);
        }

        // 移除个人信息int变动行为
        public void RemovePlayerAttrIntAction(ERoleIntAttribute eAttr, Action<int> action)
        {
                if (PlayerAttrIntActDic.ContainsKey(eAttr))
                {
                        if (PlayerAttrIntActDic[eAttr].Contains(action))
                                PlayerAttrIntActDic[eAttr].Remove(action);
                }
        }

        // 修改个人信息int
        public void ModifyPlayerAttrInt(ERoleIntAttribute eAttr, int value)
        {
                // No role field is written for int attributes; the value only goes to the
                // listeners registered for eAttr.
                if (PlayerAttrIntActDic.ContainsKey(eAttr))
                {
                        for (int i = 0; i < PlayerAttrIntActDic[eAttr].Count; i++)
                        {
                                PlayerAttrIntActDic[eAttr][i](value);
                        }
                }
        }

        // 增加个人信息byte变动行为
        public void AddPlayerAttrByteAction(ERoleByteAttribute eAttr, Action<byte> action)
        {
                if (!PlayerAttrByteActDic.ContainsKey(eAttr))
                        PlayerAttrByteActDic.Add(eAttr, new List<Action<byte>>());

                PlayerAttrByteActDic[eAttr].Add(action);
        }

        // 移除个人信息byte变动行为
        public void RemovePlayerAttrByteAction(ERoleByteAttribute eAttr, Action<byte> action)
        {
                if (PlayerAttrByteActDic.ContainsKey(eAttr))
                {
                        if (PlayerAttrByteActDic[eAttr].Contains(action))
                                PlayerAttrByteActDic[eAttr].Remove(action);
                }
        }

        // 修改个人信息byte
        public void ModifyPlayerAttrByte(ERoleByteAttribute eAttr, byte value)
        {
                // Only State and Rating are stored. The write goes through the PlayerData
                // property, which reads the same field and so also needs a role to be set.
                switch (eAttr)
                {
                        case ERoleByteAttribute.State:
                                PlayerData.State = value;
                                break;
                        case ERoleByteAttribute.Rating:
                                PlayerData.Rating = value;
                                break;
                }

                if (PlayerAttrByteActDic.ContainsKey(eAttr))
                {
                        for (int i = 0; i < PlayerAttrByteActDic[eAttr].Count; i++)
                        {
                                PlayerAttrByteActDic[eAttr][i](value);
                        }
                }
        }
        #endregion

        #region 容器
        /// <summary>
        /// Value type of ItemDataDic. It pairs one item with the container record that held it when
        /// the entry was last written.
        /// </summary>
        public class ItemData
        {
                public Proto.ContainerDetail Container;
                public Proto.ItemDetail Item;
        }

        /// <summary>
        /// Container listeners get the container guid and its detail. Add does not check for
        /// duplicates, so a callback added twice runs twice per change.
        /// </summary>
        private List<Action<string, Proto.ContainerDetail>> ContainerActList = new();
        /// <summary>
        /// Container records keyed by guid string. OperateContainer changes the Items list of these
        /// records in place.
        /// </summary>
        private Dictionary<string, Proto.ContainerDetail> m_ContainerDic = new();
        public Dictionary<string, Proto.ContainerDetail> ContainerDic => m_ContainerDic;

        /// <summary>
        /// Item lookup keyed by item Guid. It is rebuilt for one container at a time by
        /// SyncItemDataDic, and OperateContainer updates single entries in it.
        /// </summary>
        private Dictionary<string, ItemData> m_ItemDataDic = new();
        public Dictionary<string, ItemData> ItemDataDic => m_ItemDataDic;

        public void AddContainerAction(Action<string, Proto.ContainerDetail> action)
        {
                ContainerActList.Add(action);
        }

        public void RemoveContainerAction(Action<string, Proto.ContainerDetail> action)
        {
                if(ContainerActList.Contains(action))
                        ContainerActList.Remove(action);
        }

        /// <summary>
        /// Inserts or replaces the record and rebuilds its item entries before any listener runs. A
        /// listener that calls GetItemCount or GetItemCountByGUID therefore already sees the new
        /// contents.
        /// </summary>
        public void ModifyContainer(string Guid,Proto.ContainerDetail detail)
        {
                if(!m_ContainerDic.ContainsKey(Guid))
                        m_ContainerDic.Add(Guid,detail);
                else 
                        m_ContainerDic[Guid] = detail;

                SyncItemDataDic(Guid, detail);

                for (int i = 0; i < ContainerActList.Count; i++)
                {
                        ContainerActList[i](Guid, detail);
                }
        }

        /// <summary>
        /// Sends the stored record to every container listener again without changing anything. An
        /// unknown guid returns quietly with no log.
        /// </summary>
        public void BroadcastContainer(string guid)
        {
            if (!m_ContainerDic.ContainsKey(guid))
            {
                return;
            }

            var detail = m_ContainerDic[guid];
            for (int i = 0; i < ContainerActList.Count; i++)
            {
                ContainerActList[i](guid, detail);
            }
        }

        /// <summary>
        /// Moves one item between two stored containers and notifies listeners about both. Each
        /// lookup that fails logs an error and returns before anything changes, so a failed call
        /// leaves both containers untouched.
        /// </summary>
        public void OperateContainer(string originGuid,string targetGuid,string itemGuid, GridPosition grid)
        {
            if (!m_ContainerDic.ContainsKey(originGuid))
            {
                Log.Error("无法查找到容器[{0}]",originGuid);
                return;
            }
            
            if (!m_ContainerDic.ContainsKey(targetGuid))
            {
                Log.Error("无法查找到容器[{0}]",targetGuid);
                return;
            }

            var originData = m_ContainerDic[originGuid];
            var targetData = m_ContainerDic[targetGuid];
            // The item is found by its Guid in the origin's Items list. Only the first match is
            // moved.
            var item = originData.Items.Find(obj => obj.Guid == itemGuid);
            if (item == null)
            {
                Log.Error("容器[{0}]中无法查找到物品[{1}]",originGuid,itemGuid);
                return;
            }
            
            // Remove, then set the new grid, then Add. The same item object moves across, so other
            // code holding a reference to it sees the new Grid. If origin and target are the same
            // container, the item is just re-added at the end of the list and then sorted.
            originData.Items.Remove(item);
            item.Grid = grid;
            targetData.Items.Add(item);
            
            // Only the target list is sorted. Removing an item keeps the origin list in its
            // existing order.
            PropsUtility.SortPropsByGrid(targetData.Items);
            
            // Only the moved item's entry is rewritten, so it now points at the target. No full
            // SyncItemDataDic pass runs here.
            m_ItemDataDic[itemGuid] = new ItemData(){Container = targetData, Item = item};

            for (int i = 0; i < ContainerActList.Count; i++)
            {
                // Each listener is called twice in a row, first with the origin and then with the
                // target. When origin equals target, it gets the same container twice.
                ContainerActList[i](originGuid, ContainerDic[originGuid]);
                ContainerActList[i](targetGuid,ContainerDic[targetGuid]);
            }
        }
        
        /// <summary>
        /// A null detail, or a config that cannot be found, counts as not matching. Only a config
        /// whose Type equals 1 passes. GetItemCount and GetItemIDByType use this to decide which
        /// containers count.
        /// </summary>
        private bool IsWarehouseContainer(Proto.ContainerDetail detail)
        {
            if (detail == null) return false;
            var cfg = MgrSingleton<ConfigMgr>.Instance.GetContainerConfig(detail.ConfigId);
            return cfg != null && cfg.Type == 1;
        }

        /// <summary>
        /// Deletes every item entry that points at this container, then adds one entry for each
        /// item in the new detail. Keys are collected into a list first because a Dictionary cannot
        /// have entries removed while it is being enumerated.
        /// </summary>
        private void SyncItemDataDic(string containerGuid, Proto.ContainerDetail detail)
        {
            // The match uses the stored container's own Guid field, not the dictionary key passed
            // in. Old entries are found only when that field equals containerGuid.
            var removeKeyList = m_ItemDataDic
                .Where(x => x.Value.Container != null && x.Value.Container.Guid == containerGuid)
                .Select(x => x.Key).ToList();
            for (var i = 0; i < removeKeyList.Count; i++)
            {
                m_ItemDataDic.Remove(removeKeyList[i]);
            }

            // A null detail leaves the container with no item entries at all. ModifyContainer
            // would still store the null record under its key.
            if (detail == null) return;
            for (var i = 0; i < detail.Items.Count; i++)
            {
                var item = detail.Items[i];
                // The indexer set lets an item Guid that already points at another container be
                // moved over to this one, instead of throwing on a duplicate key.
                m_ItemDataDic[item.Guid] = new ItemData() { Container = detail, Item = item };
            }
        }

        /// <summary>
        /// Adds up Count over every item entry with this ItemId whose container passes
        /// IsWarehouseContainer. For example, stacks of 3 and 5 in such containers and a stack of 2
        /// elsewhere give 8. No match gives 0.
        /// </summary>
        public int GetItemCount(int itemId)
        {
                var itemDatas = m_ItemDataDic.Values.ToList().FindAll(x => x.Item.ItemId == itemId && IsWarehouseContainer(x.Container));
                int total = 0;
                for (int i = 0; i < itemDatas.Count; i++)
                {
                        total += itemDatas[i].Item.Count;
                }

                return total;
        }

        /// <summary>
        /// Returns the stack count for one item Guid, whatever container it is in, and 0 when the
        /// Guid is unknown.
        /// </summary>
        public int GetItemCountByGUID(string guid)
        {
                return m_ItemDataDic.TryGetValue(guid, out var itemData) ? itemData.Item.Count : 0;
        }

        /// <summary>
        /// Fetches the item configs for the type (subType -1 is passed through unchanged) and keeps
        /// the entries in containers that pass IsWarehouseContainer whose ItemId is among those
        /// configs. The result is a new list, but its ItemData objects are shared with ItemDataDic.
        /// </summary>
        public List<ItemData> GetItemIDByType(int type, int subType = -1)
        {
                var config = MgrSingleton<ConfigMgr>.Instance.GetItemConfigByType(type, subType);
                return m_ItemDataDic.Values.ToList().FindAll(x => IsWarehouseContainer(x.Container) && config.Exists(y => y.Id == x.Item.ItemId));
        }

        #endregion

        #region 作弊牌

        /// <summary>
        /// Cheat-card listeners always get a fresh list built from the dictionary values after each
        /// change.
        /// </summary>
        private List<Action<List<Proto.CheatDetail>>> CheatCardActList = new List<Action<List<Proto.CheatDetail>>>();
        /// <summary>
        /// Cheat cards keyed by their long Guid.
        /// </summary>
        private Dictionary<long, Proto.CheatDetail> m_CheatCardData = new Dictionary<long, Proto.CheatDetail>();
        public Dictionary<long, Proto.CheatDetail> CheatCardData { get { return m_CheatCardData; } }

        /// <summary>
        /// Callbacks for the equipped cheat-card skin id.
        /// </summary>
        private List<Action<int>> CheatSkinActList = new List<Action<int>>();

        // 初始化作弊牌数据
        public void InitCheatCardData(Proto.L2C_CheatBagList info)
        {
                // Clears the current cards before loading the full list, without notifying anyone.
                // Dictionary.Add throws ArgumentException if the message holds the same Guid
                // twice.
                CheatCardData.Clear();
                for (int i = 0; i < info.CheatInfos.Count; i++)
                {
                        CheatCardData.Add(info.CheatInfos[i].Guid, info.CheatInfos[i]);
                }
        }

        /// <summary>
        /// 添加作弊牌变动行为
        /// </summary>
        /// <param name="action"></param>
        public void AddCheatCardAction(Action<List<Proto.CheatDetail>> action)
        {
                // Duplicate registrations are logged and ignored, and delegates are compared by
                // target and method.
                if (CheatCardActList.Contains(action))
                {
                        Log.Error("重复添加作弊牌监听");
                        return;
                }
                CheatCardActList.Add(action);
        }

        /// <summary>
        /// 移除作弊牌变动行为
        /// </summary>
        /// <param name="action"></param>
        public void RemoveCheatCardAction(Action<List<Proto.CheatDetail>> action)
        {
                if (CheatCardActList.Contains(action))
                {
                        CheatCardActList.Remove(action);
                }
        }

        /// <summary>
        /// Applies a batch of changes. Each entry's bFlag picks what happens: 1 adds the card, 2
        /// overwrites it (the indexer set also inserts a missing key), 3 marks it for removal. Any
        /// other flag is skipped.
        /// </summary>
        public void ModifyCheatCardData(Proto.L2C_CheatBagChange info)
        {
                List<long> removeList = new List<long>();
                for (int i = 0; i < info.CheatInfos.Count; i++)
                {
                        if (info.CheatInfos[i].bFlag == 1)
                        {
                                // Add throws ArgumentException if the Guid is already stored. In
                                // that case the exception stops the batch before the removals run
                                // and before any listener is called.
                                m_CheatCardData.Add(info.CheatInfos[i].CardInfo.Guid, info.CheatInfos[i].CardInfo);
                        }
                        else if (info.CheatInfos[i].bFlag == 2)
                        {
                                m_CheatCardData[info.CheatInfos[i].CardInfo.Guid] = info.CheatInfos[i].CardInfo;
                        }
                        else if (info.CheatInfos[i].bFlag == 3)
                        {
                                removeList.Add(info.CheatInfos[i].CardInfo.Guid);
                        }
                }

                // Removals run only after every add and update in the batch. A card that is both
                // added and removed in the same message ends up removed.
                for (int i = 0; i < removeList.Count; i++)
                {
                        if (m_CheatCardData.ContainsKey(removeList[i]))
                                m_CheatCardData.Remove(removeList[i]);
                }

                for (int i = 0; i < CheatCardActList.Count; i++)
                {
                        // ToList is called for each listener, so every listener gets its own
                        // snapshot list.
                        CheatCardActList[i](m_CheatCardData.Values.ToList());
                }
        }

        /// <summary>
        /// Adds the card or overwrites it by Guid, then sends every listener a full snapshot of all
        /// cards.
        /// </summary>
        public void ModifyCheatCardData(Proto.CheatCardDetail info)
        {
                if (m_CheatCardData.ContainsKey(info.CardInfo.Guid))
                {
                        m_CheatCardData[info.CardInfo.Guid] = info.CardInfo;
                }
                else
                {
                        m_CheatCardData.Add(info.CardInfo.Guid, info.CardInfo);
                }

                for (int i = 0; i < CheatCardActList.Count; i++)
                {
                        CheatCardActList[i](m_CheatCardData.Values.ToList());
                }
        }

        /// <summary>
        /// Looks up a card by guid (the int widens to the dictionary's long key) and adds up one
        /// power term for each non-zero extra effect slot. Each term is (param × ParameterUnit −
        /// MinParams) ÷ (MaxParams − MinParams) × PowerValue, cast to int. Example: param 4, unit
        /// 2, min 0, max 8, power 30 gives 8 ÷ 8 × 30 = 30. An unknown guid returns 0.
        /// </summary>
        public int GetCheatPower(int guid)
        {
                int cheatPower = 0;
                if (m_CheatCardData.ContainsKey(guid))
                {
                        if (m_CheatCardData[guid].ExEffectConfId1 != 0)
                        {
                                var attrConfig1 = MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(m_CheatCardData[guid].ExEffectConfId1);
                                // Only the first element of each params list is used. A slot whose
                                // id is non-zero needs a params list that is not empty, and a
                                // config that can be found.
                                cheatPower += (int)(((m_CheatCardData[guid].ExEffectParams1[0] * attrConfig1.ParameterUnit - attrConfig1.MinParams) / (attrConfig1.MaxParams - attrConfig1.MinParams)) * attrConfig1.PowerValue);
                        }

                        if (m_CheatCardData[guid].ExEffectConfId2 != 0)
                        {
                                var attrConfig2 = MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(m_CheatCardData[guid].ExEffectConfId2);
                                cheatPower += (int)(((m_CheatCardData[guid].ExEffectParams2[0] * attrConfig2.ParameterUnit - attrConfig2.MinParams) / (attrConfig2.MaxParams - attrConfig2.MinParams)) * attrConfig2.PowerValue);
                        }

                // Although it is indented differently, this third slot is inside the ContainsKey
                // block, like the first two.
                if (m_CheatCardData[guid].ExEffectConfId3 != 0)
                {
                    var attrConfig3 = MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(m_CheatCardData[guid].ExEffectConfId3);
                    cheatPower += (int)(((m_CheatCardData[guid].ExEffectParams3[0] * attrConfig3.ParameterUnit - attrConfig3.MinParams) / (attrConfig3.MaxParams - attrConfig3.MinParams)) * attrConfig3.PowerValue);
                }
            }
                return cheatPower;
        }

        /// <summary>
        /// Uses the same three-slot formula as the guid overload, but on a detail passed in
        /// directly. That detail does not have to be stored in CheatCardData.
        /// </summary>
        public int GetCheatPower(Proto.CheatDetail detail)
        {
            int cheatPower = 0;
            if (detail.ExEffectConfId1 != 0)
            {
                var attrConfig1 = MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(detail.ExEffectConfId1);
                cheatPower += (int)(((detail.ExEffectParams1[0] * attrConfig1.ParameterUnit - attrConfig1.MinParams) / (attrConfig1.MaxParams - attrConfig1.MinParams)) * attrConfig1.PowerValue);
            }

            if (detail.ExEffectConfId2 != 0)
            {
                var attrConfig2 = MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(detail.ExEffectConfId2);
                cheatPower += (int)(((detail.ExEffectParams2[0] * attrConfig2.ParameterUnit - attrConfig2.MinParams) / (attrConfig2.MaxParams - attrConfig2.MinParams)) * attrConfig2.PowerValue);
            }

            if (detail.ExEffectConfId3 != 0)
            {
                var attrConfig3 = MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(detail.ExEffectConfId3);
                cheatPower += (int)(((detail.ExEffectParams3[0] * attrConfig3.ParameterUnit - attrConfig3.MinParams) / (attrConfig3.MaxParams - attrConfig3.MinParams)) * attrConfig3.PowerValue);
            }

            return cheatPower;
        }

        /// <summary>
        /// Adds up the power of every cheat entry on the match whose MatchId matches. A match with
        /// that id must exist in MatchModelData, because Find returns null and the loop would then
        /// throw.
        /// </summary>
        public int GetCheatPowerByMatch(int matchId)
        {
                var cheatPower = 0;
                var matchData = MatchModelData.Find((_) => _.MatchId == matchId);
                for (int i = 0; i < matchData.CheatInfo.Count; i++)
                {
                        if (matchData.CheatInfo[i].ExEffectConfId1 != 0)
                        {
                                var attrConfig1 = MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(matchData.CheatInfo[i].ExEffectConfId1);
                                // Unlike GetCheatPower, this form subtracts PowerMinValue in both
                                // the numerator and the divisor, and any term below zero is
                                // counted as 0. Example: param 1, unit 1, PowerMinValue 3, max 7
                                // gives a negative term, so nothing is added.
                                var attrPower1 = ((matchData.CheatInfo[i].ExEffectParams1[0] * attrConfig1.ParameterUnit - attrConfig1.PowerMinValue) / (attrConfig1.MaxParams - attrConfig1.PowerMinValue)) * attrConfig1.PowerValue;
                                cheatPower += (int)(attrPower1 > 0 ? attrPower1 : 0);

                        }

                        if (matchData.CheatInfo[i].ExEffectConfId2 != 0)
                        {
                                var attrConfig2 = MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(matchData.CheatInfo[i].ExEffectConfId2);
                                var attrPower2 = ((matchData.CheatInfo[i].ExEffectParams2[0] * attrConfig2.ParameterUnit - attrConfig2.PowerMinValue) / (attrConfig2.MaxParams - attrConfig2.PowerMinValue)) * attrConfig2.PowerValue;
                                cheatPower += (int)(attrPower2 > 0 ? attrPower2 : 0);
                        }

                        if (matchData.CheatInfo[i].ExEffectConfId3 != 0)
                        {
                                var attrConfig3 = MgrSingleton<ConfigMgr>.Instance.GetCheatAttrConfig(matchData.CheatInfo[i].ExEffectConfId3);
                                var attrPower3 = ((matchData.CheatInfo[i].ExEffectParams3[0] * attrConfig3.ParameterUnit - attrConfig3.PowerMinValue) / (attrConfig3.MaxParams - attrConfig3.PowerMinValue)) * attrConfig3.PowerValue;
                                cheatPower += (int)(attrPower3 > 0 ? attrPower3 : 0);
                        }
                }

                return cheatPower;
        }

        /// <summary>
        /// The equipped skin id starts at 0 and is set only by ModifyCheatSkin. No Clean method
        /// resets it.
        /// </summary>
        private int m_CheatEquipSkin;
        public int CheatEquipSkin { get { return m_CheatEquipSkin; } }

        public void AddCheatSkinAction(Action<int> action)
        {
                if (CheatSkinActList.Contains(action))
                {
                        Log.Error("重复添加作弊牌皮肤监听");
                        return;
                }
                CheatSkinActList.Add(action);
        }

        public void RemoveCheatSkinAction(Action<int> action)
        {
                if (CheatSkinActList.Contains(action))
                {
                        CheatSkinActList.Remove(action);
                }
        }

        /// <summary>
        /// Stores the new skin id, then passes it to each skin listener.
        /// </summary>
        public void ModifyCheatSkin(Proto.L2C_CheatCardSkinEquip info)
        {
                m_CheatEquipSkin = info.SkinId;

                for (int i = 0; i < CheatSkinActList.Count; i++)
                {
                        CheatSkinActList[i](m_CheatEquipSkin);
                }
        }
        #endregion

        #endregion

        #region 房间数据

        // 房间信息 *****************
        private RoomInfo m_RoomData;

        /// <summary>
        /// Room attribute callback tables, set up the same way as the player tables: keyed by
        /// attribute, with a list created on the first Add and no duplicate check.
        /// </summary>
        private Dictionary<ERoomStringAttribute, List<Action<string>>> RoomAttrStringActDic = new Dictionary<ERoomStringAttribute, List<Action<string>>>();
        private Dictionary<ERoomLongAttribute, List<Action<long>>> RoomAttrLongActDic = new Dictionary<ERoomLongAttribute, List<Action<long>>>();
        private Dictionary<ERoomIntAttribute, List<Action<int>>> RoomAttrIntActDic = new Dictionary<ERoomIntAttribute, List<Action<int>>>();
        private Dictionary<ERoomByteAttribute, List<Action<byte>>> RoomAttrByteActDic = new Dictionary<ERoomByteAttribute, List<Action<byte>>>();

        /// <summary>
        /// Also drops the team callbacks, since the team lives inside the room record. The next
        /// read of RoomData builds a fresh record with TeamID -1.
        /// </summary>
        public void CleanRoomData()
        {
                Log.Info("清理房间数据");

                m_RoomData = null;

                RoomAttrStringActDic.Clear();
                RoomAttrLongActDic.Clear();
                RoomAttrIntActDic.Clear();
                RoomAttrByteActDic.Clear();

                TeamActList.Clear();
        }

        /// <summary>
        /// Creates the room on first read, so this property never returns null. The Modify methods
        /// that write m_RoomData directly do not go through this creation, and ModifyTeam repeats
        /// it on its own.
        /// </summary>
        public RoomInfo RoomData
        {
                get
                {
                        if (m_RoomData == null)
                        {
                                m_RoomData = new RoomInfo();
                                m_RoomData.TeamID = -1;
                        }

                        return m_RoomData;
                }
        }

        // 初始化房间信息
        public void InitRoomData(RoomInfo data)
        {
                // Stores the reference with no notification. A null argument puts the room back
                // into its not-yet-created state.
                m_RoomData = data;
        }

        // 增加房间信息string变动行为
        public void AddRoomAttrStringAction(ERoomStringAttribute eAttr, Action<string> action)
        {
                if (!RoomAttrStringActDic.ContainsKey(eAttr))
                        RoomAttrStringActDic.Add(eAttr, new List<Action<string>>());

                RoomAttrStringActDic[eAttr].Add(action);
        }

        // 移除房间信息string变动行为
        public void RemoveRoomAttrStringAction(ERoomStringAttribute eAttr, Action<string> action)
        {
                if (RoomAttrStringActDic.ContainsKey(eAttr))
                {
                        if (RoomAttrStringActDic[eAttr].Contains(action))
                                RoomAttrStringActDic[eAttr].Remove(action);
                }
        }

        // 修改房间信息string
        public void ModifyRoomAttrString(ERoomStringAttribute eAttr, string str)
        {
                // Room string attributes are never stored. This only sends the value to any
                // listeners registered for eAttr.
                if (!RoomAttrStringActDic.ContainsKey(eAttr))
                        return;

                for (int i = 0; i < RoomAttrStringActDic[eAttr].Count; i++)
                {
                        RoomAttrStringActDic[eAttr][i](str);
                }
        }

        // 增加房间信息long变动行为
        public void AddRoomAttrLongAction(ERoomLongAttribute eAttr, Action<long> action)
        {
                if (!RoomAttrLongActDic.ContainsKey(eAttr))
                        RoomAttrLongActDic.Add(eAttr, new List<Action<long>>());

                RoomAttrLongActDic[eAttr].Add(action);
        }

        // 移除房间信息long变动行为
        public void RemoveRoomAttrLongAction(ERoomLongAttribute eAttr, Action<long> action)
        {
                if (RoomAttrLongActDic.ContainsKey(eAttr))
                {
                        if (RoomAttrLongActDic[eAttr].Contains(action))
                                RoomAttrLongActDic[eAttr].Remove(action);
                }
        }

        // 修改房间信息long
        public void ModifyRoomAttrLong(ERoomLongAttribute eAttr, long value)
        {
                // Writes straight into m_RoomData, so a room must already exist, whether from
                // reading RoomData, InitRoomData or ModifyTeam. Attributes other than these three
                // are only passed on to listeners.
                switch (eAttr)
                {
                        case ERoomLongAttribute.TeamID:
                                m_RoomData.TeamID = value;
                                break;
                        case ERoomLongAttribute.LeaderID:
                                m_RoomData.LeaderID = value;
                                break;
                        case ERoomLongAttribute.MatchStartTime:
                                m_RoomData.MatchStartTime = value;
                                break;
                }

                if (RoomAttrLongActDic.ContainsKey(eAttr))
                {
                        for (int i = 0; i < RoomAttrLongActDic[eAttr].Count; i++)
                        {
                                RoomAttrLongActDic[eAttr][i](value);
                        }
                }
        }

        // 增加房间信息int变动行为
        public void AddRoomAttrIntAction(ERoomIntAttribute eAttr, Action<int> action)
        {
                if (!RoomAttrIntActDic.ContainsKey(eAttr))
                        RoomAttrIntActDic.Add(eAttr, new List<Action<int>>());

                RoomAttrIntActDic[eAttr].Add(action);
        }

        // 移除房间信息int变动行为
        public void RemoveRoomAttrIntAction(ERoomIntAttribute eAttr, Action<int> action)
        {
                if (RoomAttrIntActDic.ContainsKey(eAttr))
                {
                        if (RoomAttrIntActDic[eAttr].Contains(action))
                                RoomAttrIntActDic[eAttr].Remove(action);
                }
        }

        // 修改房间信息int
        public void ModifyRoomAttrInt(ERoomIntAttribute eAttr, int value)
        {
                // Only MatchModel is stored; other int attributes are just passed on. The stored
                // case needs m_RoomData to be non-null.
                if (eAttr == ERoomIntAttribute.MatchModel)
                {
                        m_RoomData.MatchModel = value;
                }

                if (!RoomAttrIntActDic.ContainsKey(eAttr))
                        return;

                for (int i = 0; i < RoomAttrIntActDic[eAttr].Count; i++)
                {
                        RoomAttrIntActDic[eAttr][i](value);
                }
        }

        // 增加房间信息byte变动行为
        public void AddRoomAttrByteAction(ERoomByteAttribute eAttr, Action<byte> action)
        {
                if (!RoomAttrByteActDic.ContainsKey(eAttr))
                        RoomAttrByteActDic.Add(eAttr, new List<Action<byte>>());

                RoomAttrByteActDic[eAttr].Add(action);
        }

        // 移除房间信息byte变动行为
        public void RemoveRoomAttrByteAction(ERoomByteAttribute eAttr, Action<byte> action)
        {
                if (RoomAttrByteActDic.ContainsKey(eAttr))
                {
                        if (RoomAttrByteActDic[eAttr].Contains(action))
                                RoomAttrByteActDic[eAttr].Remove(action);
                }
        }

        // 修改房间信息byte
        public void ModifyRoomAttrByte(ERoomByteAttribute eAttr, byte value)
        {
                // Only State is stored, with the same need for a room to exist. The value is also
                // passed on for every attribute.
                if (eAttr == ERoomByteAttribute.State)
                {
                        m_RoomData.State = value;
                }

                if (!RoomAttrByteActDic.ContainsKey(eAttr))
                        return;

                for (int i = 0; i < RoomAttrByteActDic[eAttr].Count; i++)
                {
                        RoomAttrByteActDic[eAttr][i](value);
                }
        }

        /// <summary>
        /// Team listeners get the team object kept in the room, after the local player has been
        /// moved to index 0.
        /// </summary>
        private List<Action<Proto.L2C_TeamInfo>> TeamActList = new List<Action<Proto.L2C_TeamInfo>>();

        /// <summary>
        /// 添加房间玩家信息变动行为
        /// </summary>
        /// <param name="action"></param>
        public void AddTeamAction(Action<Proto.L2C_TeamInfo> action)
        {
                if (TeamActList.Contains(action))
                {
                        Log.Error("重复添加房间玩家信息监听");
                        return;
                }
                TeamActList.Add(action);
        }

        /// <summary>
        /// 移除房间玩家信息变动行为
        /// </summary>
        /// <param name="action"></param>
        public void RemoveTeamAction(Action<Proto.L2C_TeamInfo> action)
        {
                if (TeamActList.Contains(action))
                {
                        TeamActList.Remove(action);
                }
        }

        /// <summary>
        /// 修改房间数据
        /// </summary>
        /// <param name="info"></param>
        public void ModifyTeam(Proto.L2C_TeamInfo info)
        {
                // Same lazy creation as the RoomData getter, so a team message can arrive before
                // anything has read the room.
                if (m_RoomData == null)
                {
                        m_RoomData = new RoomInfo();
                        m_RoomData.TeamID = -1;
                }

                // A null info clears Team but leaves TeamID, MatchModel, LeaderID and State as
                // they were. Listeners then get null.
                m_RoomData.Team = info;
                if (info != null)
                {
                        m_RoomData.TeamID = info.TeamId;
                        m_RoomData.MatchModel = info.MatchModel;
                        m_RoomData.LeaderID = info.LeaderId;
                        m_RoomData.State = info.State;
                }

                //把玩家自己放在队伍的第一位
                if (info != null && info.Members.Count > 0)
                {
                        // The list being reordered is info.Members itself, so the caller's message
                        // object is changed too. The local player must be in the list, because
                        // First throws when no member has PlayerData.RoleId. It also needs
                        // PlayerData to be set.
                        var playerTeam = m_RoomData.Team.Members.First(p => p.roleInfo.RoleId.Equals(PlayerData.RoleId));
                        // FindIndex repeats the same search as First, so RemoveAt drops that entry
                        // and Insert puts it back at index 0. The other members keep their
                        // relative order.
                        m_RoomData.Team.Members.RemoveAt(m_RoomData.Team.Members.FindIndex(p=>p.roleInfo.RoleId.Equals(PlayerData.RoleId)));
                        m_RoomData.Team.Members.Insert(0, playerTeam);
                }

                for (int i = 0; i < TeamActList.Count; i++)
                {
                        TeamActList[i](m_RoomData.Team);
                }
        }
        #endregion

        #region 游戏数据

        // 游戏信息 *****************
        private int m_GameTeamID = -1;
        /// <summary>
        /// In-game state for one session. The team id and mode start at -1 and the player info at
        /// null until InitGameData finds the local player.
        /// </summary>
        private Proto.PlayerInfo m_GamePlayerInfo = null;
        private int m_GameModel = -1;

        /// <summary>
        /// m_IsFirstGame starts true, changes only through SetFirstGameState, and is left as it is
        /// by CleanGameData.
        /// </summary>
        private bool m_IsFirstGame = true;
        private List<Proto.GameTeamInfo> m_GameTeamData = new List<Proto.GameTeamInfo>();
        private List<Action<List<Proto.GameTeamInfo>>> GameTeamDataActList = new List<Action<List<Proto.GameTeamInfo>>>();

        /// <summary>
        /// Health listeners get the raw change message after the team's CurrentHealth has been
        /// updated.
        /// </summary>
        private List<Action<Proto.F2C_HealthChange>> GameHealthActList = new List<Action<Proto.F2C_HealthChange>>();

        private Proto.F2C_RoomStatueSync m_RoomStatu = null;
        private List<Action<Proto.F2C_RoomStatueSync>> RoomStatuActList = new List<Action<Proto.F2C_RoomStatueSync>>();

        /// <summary>
        /// m_GameMoney holds a single amount and is reset to 0 by CleanGameData.
        /// </summary>
        private long m_GameMoney = 0;
        public enum EMoneyType
        {
                Cash = 0,
                Money = 1,
                GameCoin = 9,
        }
        
        /// <summary>
        /// Money listeners get the new amount after it is stored.
        /// </summary>
        private List<Action<long>> GameMoneyActList = new List<Action<long>>();

        /// <summary>
        /// Each of these in-game values is null until its Init or Modify method runs, and is set
        /// back to null by CleanGameData.
        /// </summary>
        private Proto.F2C_ConsumeChange m_GameConsume = null;
        private List<Action<Proto.F2C_ConsumeChange>> GameConsumeActList = new List<Action<Proto.F2C_ConsumeChange>>();

        private Proto.F2C_OperateCountChange m_GameOperateCount = null;
        private List<Action<Proto.F2C_OperateCountChange>> GameOperateCountActList = new List<Action<Proto.F2C_OperateCountChange>>();

        private Proto.F2C_StoreInfo m_GameStore = null;
        private List<Action<Proto.F2C_StoreInfo>> GameStoreActList = new List<Action<Proto.F2C_StoreInfo>>();

        private Dictionary<int, int> m_GameCardLevel = null;
        private List<Action<Dictionary<int, int>>> GameCardLevelActList = new List<Action<Dictionary<int, int>>>();

        /// <summary>
        /// CleanGameData does not touch the buff and rank lists or their callbacks, so they outlive
        /// a game reset.
        /// </summary>
        private List<Proto.BuffInfo> m_GameBuffList = null;
        private List<Action<List<Proto.BuffInfo>>> GameBuffActList = new List<Action<List<Proto.BuffInfo>>>();

        private List<int> m_GameRankList = null;
        private List<Action<List<int>>> GameRankActList = new List<Action<List<int>>>();

        // 游戏内容器的guid
        public string GamePackContainerGuid = "";
        /// <summary>
        /// CleanGameData sets these guids to null rather than back to their starting value.
        /// </summary>
        public string GameSafeContainerGuid = "";
        public string GameTempContainerGuid = "";

        /// <summary>
        /// Puts most game fields back to their starting values and drops most game callbacks.
        /// m_IsFirstGame, the buff list, the rank list and their callbacks are left as they are.
        /// </summary>
        public void CleanGameData()
        {
                Log.Info("清理游戏数据");

                m_GameTeamID = -1;
                m_GamePlayerInfo = null;
                m_GameModel = -1;
                m_GameTeamData.Clear();
                GameTeamDataActList.Clear();

                GameHealthActList.Clear();

                m_RoomStatu = null;
                RoomStatuActList.Clear();

                m_GameMoney = 0;
                GameMoneyActList.Clear();

                m_GameConsume = null;
                GameConsumeActList.Clear();

                m_GameOperateCount = null;
                GameOperateCountActList.Clear();

                m_GameStore = null;
                GameStoreActList.Clear();

                m_GameCardLevel = null;
                GameCardLevelActList.Clear();

                GamePackContainerGuid = null;
                GameSafeContainerGuid = null;
                GameTempContainerGuid = null;
        }

        public int GameTeamID { get { return m_GameTeamID; } }
        public Proto.PlayerInfo GamePlayerInfo { get { return m_GamePlayerInfo; } }
        public int GameModel { get { return m_GameModel; } }
        public bool IsFirstGame { get { return m_IsFirstGame; } }

        public List<Proto.GameTeamInfo> GameTeamData { get { return m_GameTeamData; } }

        // 初始化游戏数据
        public void InitGameData(Proto.F2C_RoomInit data)
        {
                // Builds a new list rather than clearing the old one, so a list that listeners got
                // earlier through ModifyGameTeamData is left unchanged.
                m_GameTeamData = new List<Proto.GameTeamInfo>();
                foreach (var group in data.Members)
                {
                        foreach (var item in group.Members)
                        {
                                // Needs PlayerData to be set. If no member matches the local
                                // RoleId, m_GameTeamID and m_GamePlayerInfo keep their earlier
                                // values. If several match, the last one wins.
                                if (item.RoleId == PlayerData.RoleId)
                                {
                                        m_GameTeamID = group.GameTeamId;
                                        m_GamePlayerInfo = item;
                                }
                        }
                        // Every group is added in message order, whether or not it holds the local
                        // player.
                        m_GameTeamData.Add(group);
                }
                m_GameModel = data.GameModel;
        }


        /// <summary>
        /// 根据队伍的ID获取info
        /// </summary>
        /// <param name="gameTeamID"></param>
        /// <returns></returns>
        public Proto.GameTeamInfo GetGameTeamInfo(int gameTeamID)
        {
                // Linear search in list order. A miss logs an error and returns null, so callers
                // must check for null.
                for (int i = 0; i < m_GameTeamData.Count; i++)
                {
                        if (m_GameTeamData[i].GameTeamId == gameTeamID)
                                return m_GameTeamData[i];
                }

                Log.Error("GameTeamData中找不到匹配的GameTeamID：" + gameTeamID);
                return null;
        }

        /// <summary>
        /// 根据玩家的ID获取info
        /// </summary>
        /// <param name="roleID"></param>
        /// <returns></returns>
        public Proto.PlayerInfo GetGamePlayerInfo(long roleID)
        {
                // Searches teams and then members in order and returns the first player with this
                // RoleId. A miss logs and returns null.
                foreach (var team in m_GameTeamData)
                {
                        foreach (var player in team.Members)
                        {
                                if (player.RoleId == roleID)
                                        return player;
                        }
                }

                Log.Error("GameTeamData中找不到匹配的RoleID：" + roleID);
                return null;
        }

        public List<Proto.PlayerInfo> GetAllGamePlayerInfo()
        {
                // Flattens all teams into a new list, in team order and then member order within
                // each team.
                return m_GameTeamData.SelectMany(team => team.Members).ToList();
        }


        /// <summary>
        /// 添加玩家信息变动行为
        /// </summary>
        /// <param name="action"></param>
        public void AddGameTeamDataAction(Action<List<Proto.GameTeamInfo>> action)
        {
                // Duplicate registrations are logged and ignored, and delegates are compared by
                // target and method.
                if (GameTeamDataActList.Contains(action))
                {
                        Log.Error("重复添加回合状态监听");
                        return;
                }
                GameTeamDataActList.Add(action);
        }

        /// <summary>
        /// 移除玩家信息变动行为
        /// </summary>
        /// <param name="action"></param>
        public void RemoveGameTeamDataAction(Action<List<Proto.GameTeamInfo>> action)
        {
                if (GameTeamDataActList.Contains(action))
                {
                        GameTeamDataActList.Remove(action);
                }
        }

        /// <summary>
        /// 修改游戏队伍数据
        /// </summary>
        /// <param name="data"></param>
        public void ModifyGameTeamData(List<Proto.GameTeamInfo> data)
        {
                // Keeps the caller's list reference without copying it. Listeners, GetGameTeamInfo
                // and ModifyGameHealth then all work on that list.
                m_GameTeamData = data;

                for (int i = 0; i < GameTeamDataActList.Count; i++)
                {
                        GameTeamDataActList[i](m_GameTeamData);
                }
        }

        public void AddGameHealthDataAction(Action<Proto.F2C_HealthChange> action)
        {
                if (GameHealthActList.Contains(action))
                {
                        Log.Error("重复添加游戏玩家血量监听");
                        return;
                }
                GameHealthActList.Add(action);
        }

        public void RemoveGameHealthDataAction(Action<Proto.F2C_HealthChange> action)
        {
                if (GameHealthActList.Contains(action))
                {
                        GameHealthActList.Remove(action);
                }
        }

        public void ModifyGameHealth(Proto.F2C_HealthChange data)
        {
                // A team with the incoming GameTeamId must exist in the current team list, because
                // Find returns null otherwise and the assignment throws before any listener runs.
                m_GameTeamData.Find(p => p.GameTeamId == data.GameTeamId).CurrentHealth = data.CurrentHealth;

                for (int i = 0; i < GameHealthActList.Count; i++)
                {
                        GameHealthActList[i](data);
                }
        }

        public void SetFirstGameState(int isFirst)
        {
                // Only 1 means first game; 0 or any other value sets false.
                m_IsFirstGame = (isFirst == 1);
        }

        public Proto.F2C_RoomStatueSync RoomStatu { get { return m_RoomStatu; } }

        /// <summary>
        /// 添加回合状态变动行为
        /// </summary>
        /// <param name="action"></param>
        public void AddRoomStatuAction(Action<Proto.F2C_RoomStatueSync> action)
        {
                if (RoomStatuActList.Contains(action))
                {
                        Log.Error("重复添加回合状态监听");
                        return;
                }
                RoomStatuActList.Add(action);
        }

        /// <summary>
        /// 移除回合状态变动行为
        /// </summary>
        /// <param name="action"></param>
        public void RemoveRoomStatuAction(Action<Proto.F2C_RoomStatueSync> action)
        {
                if (RoomStatuActList.Contains(action))
                {
                        RoomStatuActList.Remove(action);
                }
        }

        /// <summary>
        /// 修改回合状态
        /// </summary>
        /// <param name="data"></param>
        public void ModifyRoomStatu(Proto.F2C_RoomStatueSync data)
        {
                // Stores the sync message as is. RoomStatu returns that same object to anyone who
                // reads it later.
                m_RoomStatu = data;

                for (int i = 0; i < RoomStatuActList.Count; i++)
                {
                        RoomStatuActList[i](m_RoomStatu);
                }
        }

        public long GameMoney { get { return m_GameMoney; } }

        /// <summary>
        /// 添加金币信息变动行为
        /// </summary>
        /// <param name="action"></param>
        public void AddGameMoneyAction(Action<long> action)
        {
                if (GameMoneyActList.Contains(action))
                {
                        Log.Error("重复添加游戏金币监听");
                        return;
                }
                GameMoneyActList.Add(action);
        }

        /// <summary>
        /// 移除金币信息变动行为
        /// </summary>
        /// <param name="action"></param>
        public void RemoveGameMoneyAction(Action<long> action)
        {
                if (GameMoneyActList.Contains(action))
                {
                        GameMoneyActList.Remove(action);
                }
        }

        /// <summary>
        /// 修改金币
        /// </summary>
        /// <param name="money"></param>
        public void ModifyGameMoney(long money)
        {
                // Overwrites the amount with the new total rather than adding to it, then
                // notifies.
                m_GameMoney = money;

                for (int i = 0; i < GameMoneyActList.Count; i++)
                {
                        GameMoneyActList[i](m_GameMoney);
                }
        }

        public Proto.F2C_ConsumeChange GameConsume { get { return m_GameConsume; } }

        /// <summary>
        /// Creates a consume record with every cost and cover field at 0, so GameConsume is not
        /// null before the first server update. No listener is called.
        /// </summary>
        public void InitGameConsume()
        {
            m_GameConsume = new Proto.F2C_ConsumeChange();
            m_GameConsume.DrawCard = 0;
            m_GameConsume.bDrawCardCover = 0;
            m_GameConsume.DrawCardCover = 0;

            m_GameConsume.Discard = 0;
            m_GameConsume.bDiscardCover = 0;
            m_GameConsume.DiscardCover = 0;

            m_GameConsume.PutCard = 0;
            m_GameConsume.bPutCardCover = 0;
            m_GameConsume.PutCardCover = 0;

            m_GameConsume.StoreConsume = 0;
            m_GameConsume.bStoreConsumeCover = 0;
            m_GameConsume.StoreConsumeCover = 0;
        }

        /// <summary>
        /// 添加操作消耗信息变动行为
        /// </summary>
        /// <param name="action"></param>
        public void AddGameConsumeAction(Action<Proto.F2C_ConsumeChange> action)
        {
                if (GameConsumeActList.Contains(action))
                {
                        Log.Error("重复添加游戏消耗监听");
                        return;
                }
                GameConsumeActList.Add(action);
        }

        /// <summary>
        /// 移除操作消耗信息变动行为
        /// </summary>
        /// <param name="action"></param>
        public void RemoveGameConsumeAction(Action<Proto.F2C_ConsumeChange> action)
        {
                if (GameConsumeActList.Contains(action))
                {
                        GameConsumeActList.Remove(action);
                }
        }

        /// <summary>
        /// 修改操作消耗
        /// </summary>
        /// <param name="data"></param>
        public void ModifyGameConsume(Proto.F2C_ConsumeChange data)
        {
                // Replaces the whole record with the incoming message. Fields the message leaves
                // out are not merged in from the earlier record.
                m_GameConsume = data;

                for (int i = 0; i < GameConsumeActList.Count; i++)
                {
                        GameConsumeActList[i](m_GameConsume);
                }
        }

        public Proto.F2C_OperateCountChange GameOperateCount { get { return m_GameOperateCount; } }

        public void InitGameOperateCount()
        {
                // Each of the three counts starts at 99 until the server sends real values. This
                // Init call does not notify anyone.
                m_GameOperateCount = new Proto.F2C_OperateCountChange();
                m_GameOperateCount.CardFrequency = 99;
                m_GameOperateCount.DiscardFrequency = 99;
                m_GameOperateCount.DrawFrequency = 99;
        }

        /// <summary>
        /// 添加操作次数信息变动行为
        /// </summary>
        /// <param name="action"></param>
        public void AddGameOperateCountAction(Action<Proto.F2C_OperateCountChange> action)
        {
                if (GameOperateCountActList.Contains(action))
                {
                        Log.Error("重复添加游戏操作次数监听");
                        return;
                }
                GameOperateCountActList.Add(action);
        }

        /// <summary>
        /// 移除操作次数信息变动行为
        /// </summary>
        /// <param name="action"></param>
        public void RemoveGameOperateCountAction(Action<Proto.F2C_OperateCountChange> action)
        {
                if (GameOperateCountActList.Contains(action))
                {
                        GameOperateCountActList.Remove(action);
                }
        }

        /// <summary>
        /// 修改操作次数
        /// </summary>
        /// <param name="data"></param>
        public void ModifyGameOperateCount(Proto.F2C_OperateCountChange data)
        {
                // Replaces the whole record, and listeners get that same object.
                m_GameOperateCount = data;

                for (int i = 0; i < GameOperateCountActList.Count; i++)
                {
                        GameOperateCountActList[i](m_GameOperateCount);
                }
        }

        public Proto.F2C_StoreInfo GameStore { get { return m_GameStore; } }

        /// <summary>
        /// 添加商店信息变动行为
        /// </summary>
        /// <param name="action"></param>
        public void AddGameStoreAction(Action<Proto.F2C_StoreInfo> action)
        {
                if (GameStoreActList.Contains(action))
                {
                        Log.Error("重复添加游戏商店监听");
                        return;
                }
                GameStoreActList.Add(action);
        }

        /// <summary>
        /// 移除商店信息变动行为
        /// </summary>
        /// <param name="action"></param>
        public void RemoveGameStoreAction(Action<Proto.F2C_StoreInfo> action)
        {
                if (GameStoreActList.Contains(action))
                {
                        GameStoreActList.Remove(action);
                }
        }

        /// <summary>
        /// 修改商店
        /// </summary>
        /// <param name="data"></param>
        public void ModifyGameStore(Proto.F2C_StoreInfo data)
        {
                // Stores the store message as is and passes it to each store listener.
                m_GameStore = data;

                for (int i = 0; i < GameStoreActList.Count; i++)
                {
                        GameStoreActList[i](m_GameStore);
                }
        }

        public Dictionary<int, int> GameCardLevel { get { return m_GameCardLevel; } }

        public void InitGameCardLevel()
        {
                // Starts every ECardCalType value at level 1. ModifyGameCardLevel then overwrites
                // only the models the server sends.
                m_GameCardLevel = new Dictionary<int, int>();
                foreach (ECardCalType enumValue in System.Enum.GetValues(typeof(ECardCalType)))
                {
                        m_GameCardLevel.Add((int)enumValue, 1);
                }
        }

        /// <summary>
        /// 添加卡牌等级变动行为
        /// </summary>
        /// <param name="action"></param>
        public void AddGameCardLevelAction(Action<Dictionary<int, int>> action)
        {
                if (GameCardLevelActList.Contains(action))
                {
                        Log.Error("重复添加游戏卡牌等级监听");
                        return;
                }
                GameCardLevelActList.Add(action);
        }

        /// <summary>
        /// 移除卡牌等级变动行为
        /// </summary>
        /// <param name="action"></param>
        public void RemoveGameCardLevelAction(Action<Dictionary<int, int>> action)
        {
                if (GameCardLevelActList.Contains(action))
                {
                        GameCardLevelActList.Remove(action);
                }
        }

        /// <summary>
        /// 修改卡牌等级
        /// </summary>
        /// <param name="data"></param>
        public void ModifyGameCardLevel(Proto.F2C_CardModelInfo data)
        {
                // Creates the default levels on demand, so a level update that comes before
                // InitGameCardLevel still has every enum key.
                if (m_GameCardLevel == null)
                {
                        InitGameCardLevel();
                }

                foreach (var cardModel in data.CardModels)
                {
                        // The indexer set also adds card models that are not in ECardCalType,
                        // instead of throwing.
                        m_GameCardLevel[cardModel.CardModel] = cardModel.Level;
                }

                for (int i = 0; i < GameCardLevelActList.Count; i++)
                {
                        // Listeners get the live dictionary, not a copy, so later updates show up
                        // in any reference they keep.
                        GameCardLevelActList[i](m_GameCardLevel);
                }
        }

        public List<Proto.BuffInfo> GameBuffList { get { return m_GameBuffList; } }

        public void InitGameBuff()
        {
                // Replaces the list with a new empty one. Listeners that kept the old list do not
                // see changes made after this.
                m_GameBuffList = new List<Proto.BuffInfo>();
        }
        /// <summary>
        /// 添加Buff变动行为
        /// </summary>
        /// <param name="action"></param>
        public void AddGameBuffAction(Action<List<Proto.BuffInfo>> action)
        {
                if (GameBuffActList.Contains(action))
                {
                        Log.Error("重复添加游戏buff监听");
                        return;
                }
                GameBuffActList.Add(action);
        }

        /// <summary>
        /// 移除Buff变动行为
        /// </summary>
        /// <param name="action"></param>
        public void RemoveGameBuffAction(Action<List<Proto.BuffInfo>> action)
        {
                if (GameBuffActList.Contains(action))
                {
                        GameBuffActList.Remove(action);
                }
        }

        /// <summary>
        /// 修改Buff列表
        /// </summary>
        /// <param name="data"></param>
        public void ModifyGameBuff(Proto.F2C_NotifyBuffList data)
        {
                if (m_GameBuffList == null)
                {
                        InitGameBuff();
                }

                // The stored list is cleared and refilled rather than replaced, so a reference a
                // listener kept from an earlier call stays current.
                m_GameBuffList.Clear();
                // Sorts the incoming message's own list so that buffs with bCanDelete 1 come
                // before those with 0. Any other pair compares equal. List.Sort is not stable, so
                // the order within each group may change.
                data.Buffs.Sort((a ,b)=>  a.bCanDelete == 1 && b.bCanDelete == 0 ? -1 : a.bCanDelete == 0 && b.bCanDelete == 1 ? 1 : 0);
                m_GameBuffList.AddRange(data.Buffs);

                for (int i = 0; i < GameBuffActList.Count; i++)
                {
                        GameBuffActList[i](m_GameBuffList);
                }
        }

        public void RemoveGameBuff(Proto.F2C_BuffRemoved data)
        {
                if (m_GameBuffList == null)
                {
                        InitGameBuff();
                }

                // Removes every buff whose Guid is in the message's Guid collection, and ignores
                // Guids that are not present. Listeners are notified even when nothing was
                // removed.
                m_GameBuffList.RemoveAll(x => data.Guid.Contains(x.Guid));

                for (int i = 0; i < GameBuffActList.Count; i++)
                {
                        GameBuffActList[i](m_GameBuffList);
                }
        }

        /// <summary>
        /// Returns true as soon as any id in buffId matches a current buff's BuffId. An empty
        /// argument list returns false. The list is created first, so a call before any buff update
        /// returns false instead of throwing.
        /// </summary>
        public bool GameHasBuff(List<int> buffId)
        {
                if (m_GameBuffList == null)
                {
                        InitGameBuff();
                }

                if (m_GameBuffList == null)
                {
                        return false;
                }

                foreach (var id in buffId)
                {
                        if (m_GameBuffList.Count(x => x.BuffId == id) > 0)
                        {
                                return true;
                        }
                }
                return false;
        }

        /// <summary>
        /// Same check as the BuffId overload, but matched on each buff's long Guid.
        /// </summary>
        public bool GameHasBuff(List<long> guid)
        {
                if (m_GameBuffList == null)
                {
                        InitGameBuff();
                }

                if (m_GameBuffList == null)
                {
                        return false;
                }

                foreach (var id in guid)
                {
                        if (m_GameBuffList.Count(x => x.Guid == id) > 0)
                        {
                                return true;
                        }
                }
                return false;
        }

        public List<int> GameRankList { get { return m_GameRankList; } }

        public void InitGameRankList()
        {
                // Creates an empty rank list with no notification. ModifyGameRank later replaces
                // it with the caller's list.
                m_GameRankList = new List<int>();
        }
        /// <summary>
        /// 添加排名变动行为
        /// </summary>
        /// <param name="action"></param>
        public void AddGameRankAction(Action<List<int>> action)
        {
                if (GameRankActList.Contains(action))
                {
                        Log.Error("重复添加游戏buff监听");
                        return;
                }
                GameRankActList.Add(action);
        }

        /// <summary>
        /// 移除排名变动行为
        /// </summary>
        /// <param name="action"></param>
        public void RemoveGameRankAction(Action<List<int>> action)
        {
                if (GameRankActList.Contains(action))
                {
                        GameRankActList.Remove(action);
                }
        }

        /// <summary>
        /// 修改排名
        /// </summary>
        /// <param name="data"></param>
        public void ModifyGameRank(List<int> data)
        {
                // Keeps the caller's list reference, so later changes the caller makes to it show
                // up in GameRankList.
                m_GameRankList = data;

                for (int i = 0; i < GameRankActList.Count; i++)
                {
                        GameRankActList[i](m_GameRankList);
                }
        }
        #endregion

        #region 社交

        /// <summary>
        /// Social callbacks are added with no duplicate check and removed directly. List.Remove
        /// returns false for an unknown callback and does not throw.
        /// </summary>
        private List<Action<List<Proto.RoleInfo>>> FriendActList = new();
        private List<Action<List<Proto.RoleInfo>>> FriendApplyActList = new();
        private List<Action<List<Proto.RoleInfo>>> BlackActList = new();

        /// <summary>
        /// Sets the three social lists to null and drops their callbacks, so FriendData,
        /// FriendApplyData and BlackData read null until their next Modify call.
        /// </summary>
        public void CleanSocialData()
        {
                Log.Info("清理社交数据");

                m_FriendData = null;
                FriendActList.Clear();

                m_FriendApplyData = null;
                FriendApplyActList.Clear();

                m_BlackData = null;
                BlackActList.Clear();
        }

        private List<Proto.RoleInfo> m_FriendData;
        public List<Proto.RoleInfo> FriendData { get { return m_FriendData; } }
        
        public void AddFriendListAction(Action<List<Proto.RoleInfo>> action)
        {
                FriendActList.Add(action);
        }

        public void RemoveFriendListAction(Action<List<Proto.RoleInfo>> action)
        {
                FriendActList.Remove(action);
        }

        /// <summary>
        /// Stores the caller's list without copying it and passes that same list to every friend
        /// listener.
        /// </summary>
        public void ModifyFriendList(List<Proto.RoleInfo> infos)
        {
                m_FriendData = infos;
                for (int i = 0; i < FriendActList.Count; i++)
                {
                        FriendActList[i](m_FriendData);
                }
        }

        private List<Proto.RoleInfo> m_FriendApplyData;
        public List<Proto.RoleInfo> FriendApplyData { get { return m_FriendApplyData; } }

        public void AddFriendApplyListAction(Action<List<Proto.RoleInfo>> action)
        {
                FriendApplyActList.Add(action);
        }
        
        public void RemoveFriendApplyListAction(Action<List<Proto.RoleInfo>> action)
        {
                FriendApplyActList.Remove(action);
        }
        
        /// <summary>
        /// Stores the incoming request list as given and sends it to each friend-request listener.
        /// </summary>
        public void ModifyFriendApplyList(List<Proto.RoleInfo> infos)
        {
                m_FriendApplyData = infos;
                for (int i = 0; i < FriendApplyActList.Count; i++)
                {
                        FriendApplyActList[i](m_FriendApplyData);
                }
        }

        
        private List<Proto.RoleInfo> m_BlackData;
        public List<Proto.RoleInfo> BlackData { get { return m_BlackData; } }

        public void AddBlackListAction(Action<List<Proto.RoleInfo>> action)
        {
                BlackActList.Add(action);
        }
        
        public void RemoveBlackListAction(Action<List<Proto.RoleInfo>> action)
        {
                BlackActList.Remove(action);
        }
        
        /// <summary>
        /// Stores the incoming list as given and sends it to each listener registered through
        /// AddBlackListAction.
        /// </summary>
        public void ModifyBlackList(List<Proto.RoleInfo> infos)
        {
                m_BlackData = infos;
                for (int i = 0; i < BlackActList.Count; i++)
                {
                        BlackActList[i](m_BlackData);
                }
        }
        
        #endregion
}
