/*
 * Defines the MemoryPack-serializable battle messages: a request with an RpcId, its response
 * carrying RpcId, an error code, a text message and start info, an empty ready message, a start
 * message, and round messages listing attacker, defender and events.
 */
using System.Collections.Generic;
using MemoryPack;

namespace Proto
{
	[MemoryPackable]
	public partial class C2F_BattleSceneRequest: ProtoObject
	{
		

		/// <summary>
		/// MemoryPackOrder gives each member's serialized position, so indexes must stay stable.
		/// </summary>
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }

	}

	[MemoryPackable]
	public partial class F2C_BattleSceneResponse: ProtoObject
	{
		

		[MemoryPackOrder(0)]
		public int RpcId { get; set; }


		[MemoryPackOrder(1)]
		public int Error { get; set; }


		[MemoryPackOrder(2)]
		public string Message { get; set; }

		/// <summary>
		/// Starts as an empty list, so a new response never holds a null list.
		/// </summary>
		[MemoryPackOrder(3)]
		public List<BattleStartInfo> BattleInfo { get; set; } = new List<BattleStartInfo>();

	}
	

	/// <summary>
	/// 玩家准备开始
	/// </summary>
	[MemoryPackable]
	public partial class C2F_BattleReady: ProtoObject
	{
		
	}

	/// <summary>
	/// 开战信息
	/// </summary>
	[MemoryPackable]
	public partial class F2C_BattleStart: ProtoObject
	{
		

		/// <summary>
		/// Ordering here begins at 1, leaving index 0 unused.
		/// </summary>
		[MemoryPackOrder(1)]
		public List<BattleStartInfo> BattleInfo { get; set; } = new List<BattleStartInfo>();
	}

	[MemoryPackable]
	public partial class EventInfo : ProtoObject
	{
		[MemoryPackOrder(0)]
		public int EventId { get; set; }

		[MemoryPackOrder(1)]
		public List<long> Values { get; set; } = new List<long>();
	}

	/// <summary>
	/// 战斗回合
	/// </summary>
	[MemoryPackable]
	public partial class F2C_BattleRound: ProtoObject
	{
		[MemoryPackOrder(0)]
		public MonsterInfo AttackMonster { get; set; }

		[MemoryPackOrder(1)]
		public MonsterInfo DefeneMonster { get; set; }

		/// <summary>
		/// Also starts empty, so a round with no events has an empty list rather than null.
		/// </summary>
		[MemoryPackOrder(2)]
		public List<EventInfo> Events { get; set; } = new List<EventInfo>();
	}
}
