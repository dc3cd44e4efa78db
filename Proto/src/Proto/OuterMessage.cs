/*
 * Declares MemoryPack-serializable message types: a ping message carrying a time, a login request
 * carrying a token, a login result with player and game fields, and a skin record with an integer
 * parameter list. Each member's MemoryPackOrder number fixes its slot in the packed data, so both
 * sides must agree on these numbers.
 */
namespace Proto
{
	[MemoryPack.MemoryPackable(MemoryPack.GenerateType.Object)]
	public partial class F2C_Ping: ProtoObject
	{
		/// <summary>
		/// Fields are matched by these order numbers, not by declaration order, so a number must
		/// not be reused for a different member.
		/// </summary>
		[MemoryPack.MemoryPackOrder(0)]
		public int RpcId { get; set; }
		[MemoryPack.MemoryPackOrder(1)]
		public int Error { get; set; }
		[MemoryPack.MemoryPackOrder(2)]
		public string Message { get; set; }
		[MemoryPack.MemoryPackOrder(3)]
		public long Time { get; set; }
	}
}
namespace Proto
{
	[MemoryPack.MemoryPackable(MemoryPack.GenerateType.Object)]
	public partial class C2F_LoginFight: ProtoObject
	{
		[MemoryPack.MemoryPackOrder(0)]
		public int RpcId { get; set; }
		[MemoryPack.MemoryPackOrder(1)]
		public long Token { get; set; }
	}

    [MemoryPack.MemoryPackable(MemoryPack.GenerateType.Object)]
    public partial class F2C_LoginFight: ProtoObject
	{
		[MemoryPack.MemoryPackOrder(0)]
		public int RpcId { get; set; }
		[MemoryPack.MemoryPackOrder(1)]
		public int Error { get; set; }
		[MemoryPack.MemoryPackOrder(2)]
		public string Message { get; set; }
		[MemoryPack.MemoryPackOrder(3)]
		public long PlayerId { get; set; }
		[MemoryPack.MemoryPackOrder(4)]
		public int GameTeamId { get; set; }
		[MemoryPack.MemoryPackOrder(5)]
		public int GameModel { get; set; }
		[MemoryPack.MemoryPackOrder(6)]
		public long ServerNow { get; set; }
		/// <summary>
		/// This flag is packed as a single byte rather than a bool.
		/// </summary>
		[MemoryPack.MemoryPackOrder(7)]
		public byte bFirstGame { get; set; }
	}
	[MemoryPack.MemoryPackable(MemoryPack.GenerateType.Object)]
	public partial class CheatSkinDetail: ProtoObject
	{
		[MemoryPack.MemoryPackOrder(0)]
		public int SkinId { get; set; }
		[MemoryPack.MemoryPackOrder(1)]
		public long SID { get; set; }
		/// <summary>
		/// Starts as an empty list, so a newly constructed object never has a null Params.
		/// </summary>
		[MemoryPack.MemoryPackOrder(2)]
		public System.Collections.Generic.List<int> Params { get; set; } = new System.Collections.Generic.List<int>();
	}
}
