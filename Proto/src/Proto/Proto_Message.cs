/*
 * Declares MemoryPack-serializable message classes, all deriving from ProtoObject, that carry
 * battle results, card pool counts and card pool contents. Each property's position in the
 * serialized data is set by its MemoryPackOrder index rather than by where it is declared.
 * C2F_CardPoolInfo and F2C_CardPoolInfo both carry an RpcId field.
 */
using System.Collections.Generic;
using MessagePack;
using MemoryPack;

namespace Proto
{
  //------------------------------------------------------------------------
  // 请先确认你知道你在更改什么。
  //     请不要更改已经定义的参数
  //     请不要随意更改字段定义
  //     如果要变更会影响到跨服逻辑的尽量添加新参数
  //------------------------------------------------------------------------

  [MemoryPackable]
  public partial class F2C_BattleFinish : ProtoObject
  {
    /// <summary>
    /// Order indices start at zero and run contiguously within each class; renumbering or reusing
    /// one changes how data already serialized is read back.
    /// </summary>
    [MemoryPackOrder(0)]
    public long WinRoleId { get; set; }
    [MemoryPackOrder(1)]
    public BattleMemberInfo MemberA { get; set; }
    [MemoryPackOrder(2)]
    public BattleMemberInfo MemberB { get; set; }
    [MemoryPackOrder(3)]
    public int DropA { get; set; }
    [MemoryPackOrder(4)]
    public int DropB { get; set; }
  }

  [MemoryPackable]
  public partial class BattleEndInfo : ProtoObject
  {
  }

  [MemoryPackable]
  public partial class F2C_BattleEnd : ProtoObject
  {
    /// <summary>
    /// Starts as an empty list, so a newly constructed message holds an empty list rather than
    /// null.
    /// </summary>
    [MemoryPackOrder(0)]
    public List<BattleEndInfo> BattleInfo { get; set; } = new List<BattleEndInfo>();
  }

  [MemoryPackable]
  public partial class F2C_CardPoolChange : ProtoObject
  {
    [MemoryPackOrder(0)]
    public int Current { get; set; }
    [MemoryPackOrder(1)]
    public int Total { get; set; }
  }

  [MemoryPackable]
  public partial class C2F_CardPoolInfo : ProtoObject
  {
    [MemoryPackOrder(0)]
    public int RpcId { get; set; }
  }

  [MemoryPackable]
  public partial class F2C_CardPoolInfo : ProtoObject
  {
    [MemoryPackOrder(0)]
    public int RpcId { get; set; }
    [MemoryPackOrder(1)]
    public int Error { get; set; }
    [MemoryPackOrder(2)]
    public string Message { get; set; }
    /// <summary>
    /// Both lists default to empty, like BattleInfo.
    /// </summary>
    [MemoryPackOrder(3)]
    public List<CardInfo> Cards { get; set; } = new List<CardInfo>();
    [MemoryPackOrder(4)]
    public List<long> RemovedCardGuids { get; set; } = new List<long>();
  }
}
