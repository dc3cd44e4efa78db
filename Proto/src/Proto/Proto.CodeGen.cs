using System;
using MemoryPack;
using System.Collections.Generic;
using Unity.Mathematics;

namespace Proto
{
    [MemoryPackable]
    public partial class ContainerDetail : ProtoObject
    {
        /// <summary>
        /// The order numbers set each field's place in the serialized data, so both ends must use
        /// the same numbers. Keep them unique and unchanged, and give new fields the next free
        /// number.
        /// </summary>
        [MemoryPackOrder(0)]
/// <summary>
/// 节点 Id
/// </summary>
        public string Guid { get; set; }
        [MemoryPackOrder(1)]
/// <summary>
/// 配置 Id
/// </summary>
        public int ConfigId { get; set; }
        /// <summary>
        /// A new instance starts with an empty list rather than null.
        /// </summary>
        [MemoryPackOrder(2)]
/// <summary>
/// 格子集合
/// </summary>
        public List<ItemDetail> Items { get; set; } = new List<ItemDetail>();
        [MemoryPackOrder(3)]
/// <summary>
/// 扩展容器配置表Id
/// </summary>
        public int ExpansionId { get; set; }
        [MemoryPackOrder(4)]
/// <summary>
/// 数量（堆叠数量）
/// </summary>
        public long Count { get; set; }
        [MemoryPackOrder(5)]
/// <summary>
/// 过期时间
/// </summary>
        public long ExpireTime { get; set; }
        [MemoryPackOrder(6)]
/// <summary>
/// 装备
/// </summary>
        public byte IsEquipped { get; set; }
        [MemoryPackOrder(7)]
/// <summary>
/// 集装箱分页Id
/// </summary>
        public int PageIndex { get; set; }
    }

    [MemoryPackable]
    public partial class C2F_ContainerOperate : ProtoObject
    {
        /// <summary>
        /// 容器guid，空代表运输带上
        /// </summary>
        [MemoryPackOrder(0)]
        public string SRC_ContainerGuid { get; set; }
        /// <summary>
        /// 物品guid，框中所有物品
        /// </summary>
        [MemoryPackOrder(1)]
        public string SRC_ItemGuid    { get; set; }
        
        /// <summary>
        /// 目的容器，如果是地上为地板Guid
        /// </summary>
        [MemoryPackOrder(2)]
        public string DST_ContainerGuid { get; set; }
        /// <summary>
        /// 目标格子位置
        /// </summary>
        [MemoryPackOrder(3)]
        public GridPosition DST_Grid { get; set; }
    }

    [MemoryPackable]
    public partial class F2C_ContainerOperate : ProtoObject
    {
        /// <summary>
        /// 错误码 0为成功
        /// </summary>
        [MemoryPackOrder(0)]
        public int      Error      { get; set; }
        
        /// <summary>
        /// 源容器 Guid（为空时表示传送带上的物品）
        /// </summary>
        [MemoryPackOrder(1)]
        public string SRC_ContainerGuid { get; set; }
        
        /// <summary>
        /// 物品 Guid
        /// </summary>
        [MemoryPackOrder(2)]
        public string SRC_ItemGuid      { get; set; }
        
        /// <summary>
        /// 目标容器,如果是在地板上，那么填地板guid
        /// </summary>
        [MemoryPackOrder(3)]
        public string DST_ContainerGuid { get; set; }
        /// <summary>
        /// 目标格子位置
        /// </summary>
        [MemoryPackOrder(4)]
        public GridPosition DST_Grid    { get; set; }
    }

    [MemoryPackable]
    public partial class F2C_ContainerInfo : ProtoObject
    {
        /// <summary>
        /// The peer's definition must also put this list at order 1. A new instance starts with an
        /// empty list.
        /// </summary>
        [MemoryPackOrder(1)]
        public List<ContainerDetail> Containers { get; set; } = new List<ContainerDetail>();
    }

    [MemoryPackable]
    public partial class F2C_RoundSelttlement:ProtoObject
    {
        /// <summary>
        /// This reuses the container layout to carry the round's items. It has no default, so it
        /// stays null unless it is set.
        /// </summary>
        [MemoryPackOrder(0)]
        /// <summary>
        /// 奖励容器详情对象（本局所得物品）
        /// </summary>
        public ContainerDetail Awards{ get; set; }
        
        /// <summary>
        /// 撤离点Id(以此解析第几个撤离点）
        /// </summary>
        [MemoryPackOrder(1)]
        public int ExitPointId{ get; set; }

        /// <summary>
        /// This comes after ExitPointId at order 2, whatever the order of the declarations.
        /// </summary>
        [MemoryPackOrder(2)]
        /// <summary>
        /// 是否通关
        /// </summary>
        public bool IsWin { get; set; }
    }
}
