using MemoryPack;
using System;
using System.Buffers;
using System.Collections.Generic;

namespace Proto
{
    [MemoryPackable(GenerateType.Object)]
    public partial class CheatDetail : ProtoObject
    {

        /// <summary>
        /// 行为宝具ID
        /// </summary>
        [MemoryPackOrder(0)]
        public  long Guid { get; set; }

        /// <summary>
        /// 宝具ID
        /// </summary>
        [MemoryPackOrder(1)]
        public  int CardId { get; set; }

        /// <summary>
        /// 行为效果次数最大值
        /// </summary>
        [MemoryPackOrder(2)]
        public  int EffectMax { get; set; }

        /// <summary>
        /// 行为额外效果1配置ID
        /// </summary>
        [MemoryPackOrder(3)]
        public  int ExEffectConfId1 { get; set; }

        /// <summary>
        /// 行为额外效果1ID
        /// </summary>
        [MemoryPackOrder(4)]
        public  int ExEffectId1 { get; set; }

        /// <summary>
        /// 行为额外效果1参数
        /// </summary>
        [MemoryPackOrder(5)]
        public  List<float> ExEffectParams1 { get; set; } = new List<float>();

        /// <summary>
        /// 行为额外效果1强度
        /// </summary>
        [MemoryPackOrder(6)]
        public  int PowerValue1 { get; set; }

        /// <summary>
        /// 行为额外效果2配置ID
        /// </summary>
        [MemoryPackOrder(7)]
        public  int ExEffectConfId2 { get; set; }

        /// <summary>
        /// 行为额外效果2ID
        /// </summary>
        [MemoryPackOrder(8)]
        public  int ExEffectId2 { get; set; }

        /// <summary>
        /// 行为额外效果2参数
        /// </summary>
        [MemoryPackOrder(9)]
        public  List<float> ExEffectParams2 { get; set; } = new List<float>();

        /// <summary>
        /// 行为额外效果2强度
        /// </summary>
        [MemoryPackOrder(10)]
        public  int PowerValue2 { get; set; }

        /// <summary>
        /// 行为额外效果3配置ID
        /// </summary>
        [MemoryPackOrder(11)]
        public  int ExEffectConfId3 { get; set; }

        /// <summary>
        /// 行为额外效果3ID
        /// </summary>
        [MemoryPackOrder(12)]
        public  int ExEffectId3 { get; set; }

        /// <summary>
        /// 行为额外效果3参数
        /// </summary>
        [MemoryPackOrder(13)]
        public  List<float> ExEffectParams3 { get; set; } = new List<float>();

        /// <summary>
        /// 行为额外效果3强度
        /// </summary>
        [MemoryPackOrder(14)]
        public  int PowerValue3 { get; set; }

    }

    [MemoryPackable(GenerateType.Object)]
    public partial class MonsterInfo : ProtoObject
    {

        /// <summary>
        /// 当前选中的Monster GUID
        /// </summary>
        [MemoryPackOrder(0)]
        public  long MonsterGuid { get; set; }

        /// <summary>
        /// 宝具ConfID
        /// </summary>
        [MemoryPackOrder(1)]
        public  int ConfigId { get; set; }

        /// <summary>
        /// 宝具SkinID
        /// </summary>
        [MemoryPackOrder(2)]
        public  int SkinId { get; set; }

        /// <summary>
        /// 体积达成数量
        /// </summary>
        [MemoryPackOrder(3)]
        public  string Score { get; set; }

        /// <summary>
        /// 宝具作弊信息
        /// </summary>
        [MemoryPackOrder(4)]
        public  CheatDetail CheatInfo { get; set; }

    }

    [MemoryPackable(GenerateType.Object)]
    public partial class PlayerInfo : ProtoObject
    {

        /// <summary>
        /// 玩家角色ID
        /// </summary>
        [MemoryPackOrder(0)]
        public  long RoleId { get; set; }

        /// <summary>
        /// 游戏状态
        /// </summary>
        [MemoryPackOrder(1)]
        public  byte GameStatue { get; set; }

        /// <summary>
        /// 玩家总体信息
        /// </summary>
        [MemoryPackOrder(2)]
        public  RoleInfo RoleInfo { get; set; }

        /// <summary>
        /// 游戏场景
        /// </summary>
        [MemoryPackOrder(3)]
        public  int SceneId { get; set; }

        /// <summary>
        /// 游戏皮肤
        /// </summary>
        [MemoryPackOrder(4)]
        public  int SkinId { get; set; }

        /// <summary>
        /// 玩家挑战信息
        /// </summary>
        [MemoryPackOrder(5)]
        public  List<MonsterInfo> Monsters { get; set; } = new List<MonsterInfo>();

        /// <summary>
        /// 玩家胜场 增量计算一次更新
        /// </summary>
        [MemoryPackOrder(6)]
        public  int WinCount { get; set; }

        /// <summary>
        /// 玩家败场 增量计算一次更新
        /// </summary>
        [MemoryPackOrder(7)]
        public  int LoseCount { get; set; }

    }

}
