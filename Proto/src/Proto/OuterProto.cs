/*
 * Declares message classes for MemoryPack binary serialization, each deriving from ProtoObject and
 * holding only auto-properties.
 */
using System.Collections.Generic;
using MemoryPack;


namespace Proto
{
	[MemoryPackable]
	public partial class F2C_HealthChange : ProtoObject
	{
		/// <summary>
		/// The order numbers fix each property's position in the packed data, so reordering or
		/// renumbering them breaks reading of data packed under the old layout.
		/// </summary>
		[MemoryPackOrder(0)]
		public int GameTeamId { get; set; }
		[MemoryPackOrder(1)]
		public int ChangeHealth { get; set; }
		[MemoryPackOrder(2)]
		public int CurrentHealth { get; set; }
		[MemoryPackOrder(3)]
		public int MaxHealth { get; set; }
	}

	[MemoryPackable]
	public partial class CardModelDetal : ProtoObject
	{
		[MemoryPackOrder(0)]
		public int CardModel { get; set; }
		[MemoryPackOrder(1)]
		public int Level { get; set; }
	}

	[MemoryPackable]
	public partial class F2C_CardModelInfo : ProtoObject
	{
		/// <summary>
		/// Starts as an empty list, so a newly constructed message can be filled without a null
		/// check.
		/// </summary>
		[MemoryPackOrder(0)]
		public List<CardModelDetal> CardModels { get; set; } = new List<CardModelDetal>();
	}

	[MemoryPackable]
	public partial class C2F_NextStage : ProtoObject
	{
	}

	[MemoryPackable]
	public partial class C2F_TempExit : ProtoObject
	{
	}

	[MemoryPackable]
	public partial class C2F_PlayCard : ProtoObject
	{
		[MemoryPackOrder(0)]
		public List<long> CardGuids { get; set; } = new List<long>();
	}

	[MemoryPackable]
	public partial class C2F_DrawCard : ProtoObject
	{
	}
}
