/*
 * Declares MemoryPack-serializable messages derived from ProtoObject: a match model notice, two
 * address strings, a team member record, and a team creation request with its reply. Request and
 * reply each carry an RpcId, so a caller can pair them.
 */
using MemoryPack;
namespace Proto
{
	[MemoryPackable(GenerateType.Object)]
	public partial class Sys_MatchModelNotify: ProtoObject
	{
		[MemoryPackOrder(0)]
		public MatchModelInfo MatchModel { get; set; }
	}

	[MemoryPackable(GenerateType.Object)]
	public partial class L2C_PlayerIntoLogic: ProtoObject
	{
		/// <summary>
		/// MemoryPack lays members out by these order numbers rather than by name, so both ends
		/// must keep them unchanged.
		/// </summary>
		[MemoryPackOrder(0)]
		public string TradeAddress { get; set; }
		[MemoryPackOrder(1)]
		public string ChatAddress { get; set; }
	}

	[MemoryPackable(GenerateType.Object)]
	public partial class C2L_PlayerIntoLogicFinish: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }
	}

	[MemoryPackable(GenerateType.Object)]
	public partial class TeamMemberInfo: ProtoObject
	{
		[MemoryPackOrder(0)]
		public RoleInfo roleInfo { get; set; }
		[MemoryPackOrder(1)]
		public int CurrentSkin { get; set; }
	}

	[MemoryPackable(GenerateType.Object)]
	public partial class C2L_TeamCreate: ProtoObject
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }
		[MemoryPackOrder(1)]
		public int MatchModel { get; set; }
	}

	[MemoryPackable(GenerateType.Object)]
	public partial class L2C_TeamCreate: ProtoObject
	{
		/// <summary>
		/// The reply repeats the request's RpcId and MatchModel next to Error and Message.
		/// </summary>
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }
		[MemoryPackOrder(1)]
		public int Error { get; set; }
		[MemoryPackOrder(2)]
		public string Message { get; set; }
		[MemoryPackOrder(3)]
		public int MatchModel { get; set; }
	}
}
