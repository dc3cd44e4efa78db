namespace Proto
{
	[global::MemoryPack.MemoryPackable]
	public partial class RankInfo: ProtoObject
	{
		/// <summary>
		/// 排名
		/// </summary>
		[global::MemoryPack.MemoryPackOrder(0)]
		public int Rank { get; set; }

		/// <summary>
		/// 玩家姓名
		/// </summary>
		[global::MemoryPack.MemoryPackOrder(1)]
		public string Name { get; set; }

		/// <summary>
		/// 国家
		/// </summary>
		[global::MemoryPack.MemoryPackOrder(2)]
		public int Country { get; set; }

		/// <summary>
		/// 参考数值
		/// </summary>
		[global::MemoryPack.MemoryPackOrder(3)]
		public int Param { get; set; }

		/// <summary>
		/// 参照的奖励ID
		/// </summary>
		[global::MemoryPack.MemoryPackOrder(4)]
		public int AwardConfigId { get; set; }

		/// <summary>
		/// 玩家ID
		/// </summary>
		[global::MemoryPack.MemoryPackOrder(5)]
		public long RoleId { get; set; }
	}
}
