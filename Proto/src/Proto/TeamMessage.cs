/*
 * Declares the MemoryPack-serializable team messages for leader change, team info, join, quit and
 * kick, each deriving from ProtoObject. Each property's MemoryPackOrder index, not its declaration
 * position, fixes where it sits in the serialized data.
 */
using System.Collections.Generic;
using MemoryPack;

namespace Proto
{
	// 组队
	[MemoryPackable(GenerateType.Object)]
	public partial class C2L_TeamChangeLeader: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }

		[MemoryPackOrder(1)]
		public long RoleId { get; set; }
	}
	
	[MemoryPackable(GenerateType.Object)]
	public partial class L2C_TeamInfo: ProtoObject
	{
		[MemoryPackOrder(0)]
		public long TeamId { get; set; }

		[MemoryPackOrder(1)]
		public long LeaderId { get; set; }

		/// <summary>
		/// Serialized after State even though it is declared before it, because order 3 follows
		/// order 2. The initializer gives a new instance an empty list instead of null.
		/// </summary>
		[MemoryPackOrder(3)]
		public List<TeamMemberInfo> Members { get; set; } = new List<TeamMemberInfo>();

		[MemoryPackOrder(2)]
		public byte State { get; set; }
		
		[MemoryPackOrder(4)]
		public int MatchModel { get; set; }
	}

	[MemoryPackable(GenerateType.Object)]
	public partial class L2C_TeamJoin: ProtoObject
	{
		[MemoryPackOrder(0)]
		public RoleInfo roleInfo { get; set; }
	}
	
	//退出队伍
	[MemoryPackable(GenerateType.Object)]
	public partial class C2L_TeamQuit: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }
	}

	[MemoryPackable(GenerateType.Object)]
	public partial class L2C_TeamQuit: ProtoObject
	{
		[MemoryPackOrder(0)]
		public RoleInfo roleInfo { get; set; }
		
		[MemoryPackOrder(1)]
		public byte Reason { get; set; }
	}

	//踢出队伍
	[MemoryPackable(GenerateType.Object)]
	public partial class C2L_TeamKickMember: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }

		[MemoryPackOrder(1)]
		public long RoleId { get; set; }
	}
}
