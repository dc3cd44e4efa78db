/*
 * Declares MemoryPack-serializable message types for level routes. A route list carries details of
 * each route: index, boss, award money and buff pools. A select request names a route by index,
 * and its reply returns an error code, message and buff ids.
 */
using System;
using System.Collections.Generic;
using MemoryPack;

namespace Proto
{
[MemoryPackable]
public partial class LevelRouteBuffPoolInfo : ProtoObject
{
    /// <summary>
    /// MemoryPackOrder fixes each member's position in the serialized layout, so renumbering or
    /// reordering changes the wire format for peers that share it.
    /// </summary>
    [MemoryPackOrder(0)]
    public int BuffPoolId { get; set; }
    [MemoryPackOrder(1)]
    public int BuffPoolIcon { get; set; }
}
[MemoryPackable]
public partial class LevelRouteDetail : ProtoObject
{
    [MemoryPackOrder(0)]
    public int RouteIndex { get; set; }
    [MemoryPackOrder(1)]
    public int BossId { get; set; }
    [MemoryPackOrder(2)]
    public int AwardMoney { get; set; }
    [MemoryPackOrder(3)]
    public List<LevelRouteBuffPoolInfo> BuffPools { get; set; } = new List<LevelRouteBuffPoolInfo>();

}
/// <summary>
/// 路线信息推送
/// </summary>
[MemoryPackable]
public partial class F2C_LevelRouteInfo : ProtoObject
{
    [MemoryPackOrder(0)]
    public List<LevelRouteDetail> Routes { get; set; } = new List<LevelRouteDetail>();

}
[MemoryPackable]
public partial class C2F_LevelRouteSelect : ProtoObject
{
    [MemoryPackOrder(0)]
    public int RpcId { get; set; }
    /// <summary>
    /// Holds the same kind of value as LevelRouteDetail.RouteIndex.
    /// </summary>
    [MemoryPackOrder(1)]
    public int RouteIndex { get; set; }
}
/// <summary>
/// 更换路线回复
/// </summary>
[MemoryPackable]
public partial class F2C_LevelRouteSelect : ProtoObject
{
    [MemoryPackOrder(0)]
    public int RpcId { get; set; }
    [MemoryPackOrder(1)]
    public int Error { get; set; }
    [MemoryPackOrder(2)]
    public string Message { get; set; }
    [MemoryPackOrder(3)]
    public List<int> BuffId { get; set; } = new List<int>();

}
[MemoryPackable]
public partial class C2F_DeleteBuff : ProtoObject
{
    /// <summary>
    /// A 64-bit integer, not System.Guid.
    /// </summary>
    [MemoryPackOrder(0)]
    public long Guid { get; set; }
}
}
