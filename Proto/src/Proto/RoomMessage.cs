/*
 * Defines four message types that the MemoryPack library turns into bytes and back: a team record,
 * a room-init message that holds a list of teams, a message with no members of its own, and a room
 * state message with scalar, byte and list members. Each type's static constructor registers a
 * formatter for the type, one for its arrays, and list formatters for the element lists it holds.
 * Each nested formatter only forwards to the type's static Serialize and Deserialize. Serialize
 * writes an object header with the member count, then every member in order, with the inherited
 * IsFromPool first. Deserialize reads the header, takes a direct path when the count matches,
 * fills a prefix when it is smaller, throws when it is larger, and updates a passed-in instance in
 * place instead of replacing it.
 */
#pragma warning disable CS0162
#pragma warning disable CS8618
#pragma warning disable CS8612
#pragma warning disable CS8625
#pragma warning disable CS8601
namespace Proto
{
	/// <summary>
	/// The wire layout is IsFromPool, GameTeamId, Members, CurrentHealth, MaxHealth, which is five
	/// members and header count 5. The MemoryPackOrder numbers fix each member's position, so
	/// renumbering or inserting a member changes the layout that existing readers expect.
	/// </summary>
	[MemoryPack.MemoryPackable(MemoryPack.GenerateType.Object)]
	public class GameTeamInfo : ProtoObject, MemoryPack.IMemoryPackable<Proto.GameTeamInfo>, MemoryPack.IMemoryPackFormatterRegister
	{
		[MemoryPack.MemoryPackOrder(0)]
		public int GameTeamId { get; set; }

		[MemoryPack.MemoryPackOrder(1)]
		public System.Collections.Generic.List<Proto.PlayerInfo> Members { get; set; } = new System.Collections.Generic.List<Proto.PlayerInfo>();

		[MemoryPack.MemoryPackOrder(2)]
		public int CurrentHealth { get; set; }

		[MemoryPack.MemoryPackOrder(3)]
		public int MaxHealth { get; set; }

		/// <summary>
		/// The runtime runs this once, before the type is first used, so the formatters are in the
		/// provider before any static Serialize or Deserialize call goes through the type.
		/// </summary>
		static GameTeamInfo()
		{
			RegisterFormatter();
		}

		/// <summary>
		/// Every registration is guarded by IsRegistered, so calling this again, or having another
		/// type register the same list formatter first, leaves the existing entry in place.
		/// </summary>
		[MemoryPack.Internal.Preserve]
		public static void RegisterFormatter()
		{
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<Proto.GameTeamInfo>())
				MemoryPack.MemoryPackFormatterProvider.Register(new GameTeamInfoFormatter());
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<Proto.GameTeamInfo[]>())
				MemoryPack.MemoryPackFormatterProvider.Register(new MemoryPack.Formatters.ArrayFormatter<Proto.GameTeamInfo>());
			// The list of PlayerInfo is registered here so that the provider can resolve a Members
			// list on its own, outside this type's Serialize.
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<System.Collections.Generic.List<Proto.PlayerInfo>>())
				MemoryPack.MemoryPackFormatterProvider.Register(new MemoryPack.Formatters.ListFormatter<Proto.PlayerInfo>());
		}

		/// <summary>
		/// This adapter lets the provider's generic lookup reach the static methods below. It adds
		/// no logic, so any change to the format belongs in those methods.
		/// </summary>
		[MemoryPack.Internal.Preserve]
		private sealed class GameTeamInfoFormatter : MemoryPack.MemoryPackFormatter<Proto.GameTeamInfo>
		{
			[MemoryPack.Internal.Preserve]
			public override void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref Proto.GameTeamInfo? value)
			{
				GameTeamInfo.Serialize(ref writer, ref value);
			}

			[MemoryPack.Internal.Preserve]
			public override void Deserialize(ref MemoryPack.MemoryPackReader reader, scoped ref Proto.GameTeamInfo? value)
			{
				GameTeamInfo.Deserialize(ref reader, ref value);
			}
		}

		[MemoryPack.Internal.Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, ref Proto.GameTeamInfo? value)
			where TBufferWriter : class, System.Buffers.IBufferWriter<byte>
		{
			// A null reference is written as a null header alone. Deserialize sees
			// TryReadObjectHeader return false and sets the target to null.
			if (value == null)
			{
				writer.WriteNullObjectHeader();
			}
			else
			{
				// This writes the header with count 5, then IsFromPool and GameTeamId together as
				// one unmanaged block. The first member written is the inherited flag, which is
				// why the count is one more than the four members declared here.
				writer.WriteUnmanagedWithObjectHeader(5, value.IsFromPool, value.GameTeamId);
				// The list sits between two unmanaged blocks, so the members on either side cannot
				// share a single write, and the reader has to split its reads at the same point.
				MemoryPack.Formatters.ListFormatter.SerializePackable(ref writer, value.Members);
				// The two health values follow the list as one block. Deserialize reads them in
				// the same order, and swapping the order here would swap the values on the other
				// side.
				writer.WriteUnmanaged(value.CurrentHealth, value.MaxHealth);
			}
		}

		[MemoryPack.Internal.Preserve]
		public static void Deserialize(ref MemoryPack.MemoryPackReader reader, ref Proto.GameTeamInfo? value)
		{
			// A false result means Serialize wrote a null header, so the output is null, even if
			// an instance was passed in.
			if (!reader.TryReadObjectHeader(out var count))
			{
				value = null;
				return;
			}
			bool isFromPool;
			int gameTeamId;
			System.Collections.Generic.List<Proto.PlayerInfo> members;
			int currentHealth;
			int maxHealth;
			// A count of 5 means the writer knew exactly these members, so each one is present and
			// no per-member guard is needed.
			if (count == 5)
			{
				// With no instance to reuse, the values are read into locals, and the object is
				// built by the final statement of the method.
				if (value == null)
				{
					reader.ReadUnmanaged(out isFromPool, out gameTeamId);
					members = MemoryPack.Formatters.ListFormatter.DeserializePackable<Proto.PlayerInfo>(ref reader);
					reader.ReadUnmanaged(out currentHealth, out maxHealth);
				}
				else
				{
					// The locals are seeded from the current instance so that the list formatter
					// receives the existing Members list by ref and can fill it. Every field is
					// then written back, and the early return keeps the final statement from
					// replacing the caller's object.
					isFromPool = value.IsFromPool;
					gameTeamId = value.GameTeamId;
					members = value.Members;
					currentHealth = value.CurrentHealth;
					maxHealth = value.MaxHealth;
					reader.ReadUnmanaged(out isFromPool);
					reader.ReadUnmanaged(out gameTeamId);
					MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref members!);
					reader.ReadUnmanaged(out currentHealth);
					reader.ReadUnmanaged(out maxHealth);
					value.IsFromPool = isFromPool;
					value.GameTeamId = gameTeamId;
					value.Members = members;
					value.CurrentHealth = currentHealth;
					value.MaxHealth = maxHealth;
					return;
				}
			}
			else
			{
				// A header larger than 5 comes from a writer with members this reader cannot
				// place. ThrowInvalidPropertyCount raises a MemoryPackSerializationException, so
				// the return after it is never reached.
				if (count > 5)
				{
					MemoryPack.MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(Proto.GameTeamInfo), 5, count);
					return;
				}
				// Members missing from a shorter header keep a fallback value: zero, false or null
				// for a new object, or the instance's current values when one was passed.
				if (value == null)
				{
					isFromPool = false;
					gameTeamId = 0;
					members = null;
					currentHealth = 0;
					maxHealth = 0;
				}
				else
				{
					isFromPool = value.IsFromPool;
					gameTeamId = value.GameTeamId;
					members = value.Members;
					currentHealth = value.CurrentHealth;
					maxHealth = value.MaxHealth;
				}
				// Member i is read only when i < count, which keeps the reads in wire order. For
				// example, count 3 reads isFromPool, gameTeamId and members, and leaves both
				// health values at 0 on a new object.
				if (0 < count)
					reader.ReadUnmanaged(out isFromPool);
				if (1 < count)
					reader.ReadUnmanaged(out gameTeamId);
				if (2 < count)
					MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref members!);
				if (3 < count)
					reader.ReadUnmanaged(out currentHealth);
				if (4 < count)
					reader.ReadUnmanaged(out maxHealth);
				if (value == null)
					value = new Proto.GameTeamInfo() {IsFromPool = isFromPool, GameTeamId = gameTeamId, Members = members, CurrentHealth = currentHealth, MaxHealth = maxHealth};
				else
				{
					value.IsFromPool = isFromPool;
					value.GameTeamId = gameTeamId;
					value.Members = members;
					value.CurrentHealth = currentHealth;
					value.MaxHealth = maxHealth;
				}
				return;
			}
			// Only the matching-count path with a null value reaches this line. Every other path
			// returns earlier.
			value = new Proto.GameTeamInfo() {IsFromPool = isFromPool, GameTeamId = gameTeamId, Members = members, CurrentHealth = currentHealth, MaxHealth = maxHealth};
		}
	}

	/// <summary>
	/// The wire layout is IsFromPool, GameModel and the list of teams, which is header count 3.
	/// </summary>
	[MemoryPack.MemoryPackable(MemoryPack.GenerateType.Object)]
	public class F2C_RoomInit : ProtoObject, MemoryPack.IMemoryPackable<Proto.F2C_RoomInit>, MemoryPack.IMemoryPackFormatterRegister
	{
		[MemoryPack.MemoryPackOrder(0)]
		public int GameModel { get; set; }

		[MemoryPack.MemoryPackOrder(1)]
		public System.Collections.Generic.List<Proto.GameTeamInfo> Members { get; set; } = new System.Collections.Generic.List<Proto.GameTeamInfo>();

		static F2C_RoomInit()
		{
			RegisterFormatter();
		}

		[MemoryPack.Internal.Preserve]
		public static void RegisterFormatter()
		{
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<Proto.F2C_RoomInit>())
				MemoryPack.MemoryPackFormatterProvider.Register(new F2C_RoomInitFormatter());
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<Proto.F2C_RoomInit[]>())
				MemoryPack.MemoryPackFormatterProvider.Register(new MemoryPack.Formatters.ArrayFormatter<Proto.F2C_RoomInit>());
			// This entry lets the provider resolve a list of GameTeamInfo. Each element inside
			// that list is still written by GameTeamInfo's own Serialize.
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<System.Collections.Generic.List<Proto.GameTeamInfo>>())
				MemoryPack.MemoryPackFormatterProvider.Register(new MemoryPack.Formatters.ListFormatter<Proto.GameTeamInfo>());
		}

		[MemoryPack.Internal.Preserve]
		private sealed class F2C_RoomInitFormatter : MemoryPack.MemoryPackFormatter<Proto.F2C_RoomInit>
		{
			[MemoryPack.Internal.Preserve]
			public override void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref Proto.F2C_RoomInit? value)
			{
				F2C_RoomInit.Serialize(ref writer, ref value);
			}

			[MemoryPack.Internal.Preserve]
			public override void Deserialize(ref MemoryPack.MemoryPackReader reader, scoped ref Proto.F2C_RoomInit? value)
			{
				F2C_RoomInit.Deserialize(ref reader, ref value);
			}
		}

		[MemoryPack.Internal.Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, ref Proto.F2C_RoomInit? value)
			where TBufferWriter : class, System.Buffers.IBufferWriter<byte>
		{
			if (value == null)
			{
				writer.WriteNullObjectHeader();
			}
			else
			{
				// IsFromPool and GameModel go out in the same block as the header, and the list
				// follows. Deserialize depends on this order.
				writer.WriteUnmanagedWithObjectHeader(3, value.IsFromPool, value.GameModel);
				MemoryPack.Formatters.ListFormatter.SerializePackable(ref writer, value.Members);
			}
		}

		[MemoryPack.Internal.Preserve]
		public static void Deserialize(ref MemoryPack.MemoryPackReader reader, ref Proto.F2C_RoomInit? value)
		{
			if (!reader.TryReadObjectHeader(out var count))
			{
				value = null;
				return;
			}
			bool isFromPool;
			int gameModel;
			System.Collections.Generic.List<Proto.GameTeamInfo> members;
			// An exact count of 3 reads both scalars in one call when no instance is given. With
			// an instance, the existing list is handed to the list formatter by ref so it can be
			// refilled.
			if (count == 3)
			{
				if (value == null)
				{
					reader.ReadUnmanaged(out isFromPool, out gameModel);
					members = MemoryPack.Formatters.ListFormatter.DeserializePackable<Proto.GameTeamInfo>(ref reader);
				}
				else
				{
					isFromPool = value.IsFromPool;
					gameModel = value.GameModel;
					members = value.Members;
					reader.ReadUnmanaged(out isFromPool);
					reader.ReadUnmanaged(out gameModel);
					MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref members!);
					value.IsFromPool = isFromPool;
					value.GameModel = gameModel;
					value.Members = members;
					return;
				}
			}
			else
			{
				// A count larger than 3 throws, as in the team record. A smaller count falls
				// through to the guarded prefix reads below.
				if (count > 3)
				{
					MemoryPack.MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(Proto.F2C_RoomInit), 3, count);
					return;
				}
				if (value == null)
				{
					isFromPool = false;
					gameModel = 0;
					members = null;
				}
				else
				{
					isFromPool = value.IsFromPool;
					gameModel = value.GameModel;
					members = value.Members;
				}
				// With count 2, for example, isFromPool and gameModel are read. Members stays null
				// on a new object, or keeps the instance's list.
				if (0 < count)
					reader.ReadUnmanaged(out isFromPool);
				if (1 < count)
					reader.ReadUnmanaged(out gameModel);
				if (2 < count)
					MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref members!);
				if (value == null)
					value = new Proto.F2C_RoomInit() {IsFromPool = isFromPool, GameModel = gameModel, Members = members};
				else
				{
					value.IsFromPool = isFromPool;
					value.GameModel = gameModel;
					value.Members = members;
				}
				return;
			}
			// Only an exact count with a null value reaches this line.
			value = new Proto.F2C_RoomInit() {IsFromPool = isFromPool, GameModel = gameModel, Members = members};
		}
	}

	/// <summary>
	/// This type declares no members, so its only wire member is the inherited IsFromPool, with
	/// header count 1.
	/// </summary>
	[MemoryPack.MemoryPackable(MemoryPack.GenerateType.Object)]
	public class C2F_LoadSceneFinish : ProtoObject, MemoryPack.IMemoryPackable<Proto.C2F_LoadSceneFinish>, MemoryPack.IMemoryPackFormatterRegister
	{
		static C2F_LoadSceneFinish()
		{
			RegisterFormatter();
		}

		[MemoryPack.Internal.Preserve]
		public static void RegisterFormatter()
		{
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<Proto.C2F_LoadSceneFinish>())
				MemoryPack.MemoryPackFormatterProvider.Register(new C2F_LoadSceneFinishFormatter());
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<Proto.C2F_LoadSceneFinish[]>())
				MemoryPack.MemoryPackFormatterProvider.Register(new MemoryPack.Formatters.ArrayFormatter<Proto.C2F_LoadSceneFinish>());
		}

		[MemoryPack.Internal.Preserve]
		private sealed class C2F_LoadSceneFinishFormatter : MemoryPack.MemoryPackFormatter<Proto.C2F_LoadSceneFinish>
		{
			[MemoryPack.Internal.Preserve]
			public override void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref Proto.C2F_LoadSceneFinish? value)
			{
				C2F_LoadSceneFinish.Serialize(ref writer, ref value);
			}

			[MemoryPack.Internal.Preserve]
			public override void Deserialize(ref MemoryPack.MemoryPackReader reader, scoped ref Proto.C2F_LoadSceneFinish? value)
			{
				C2F_LoadSceneFinish.Deserialize(ref reader, ref value);
			}
		}

		[MemoryPack.Internal.Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, ref Proto.C2F_LoadSceneFinish? value)
			where TBufferWriter : class, System.Buffers.IBufferWriter<byte>
		{
			if (value == null)
			{
				writer.WriteNullObjectHeader();
			}
			else
			{
				// The header with count 1 and the single flag are written in one call.
				writer.WriteUnmanagedWithObjectHeader(1, value.IsFromPool);
			}
		}

		[MemoryPack.Internal.Preserve]
		public static void Deserialize(ref MemoryPack.MemoryPackReader reader, ref Proto.C2F_LoadSceneFinish? value)
		{
			if (!reader.TryReadObjectHeader(out var count))
			{
				value = null;
				return;
			}
			bool isFromPool;
			// Count 1 reads the flag. For an existing instance, only its IsFromPool is updated and
			// the object itself is kept.
			if (count == 1)
			{
				if (value == null)
				{
					reader.ReadUnmanaged(out isFromPool);
				}
				else
				{
					isFromPool = value.IsFromPool;
					reader.ReadUnmanaged(out isFromPool);
					value.IsFromPool = isFromPool;
					return;
				}
			}
			else
			{
				// Any count above 1 throws. A count of 0 leaves the flag false on a new object, or
				// unchanged on an existing one.
				if (count > 1)
				{
					MemoryPack.MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(Proto.C2F_LoadSceneFinish), 1, count);
					return;
				}
				if (value == null)
				{
					isFromPool = false;
				}
				else
				{
					isFromPool = value.IsFromPool;
				}
				if (0 < count)
					reader.ReadUnmanaged(out isFromPool);
				if (value == null)
					value = new Proto.C2F_LoadSceneFinish() {IsFromPool = isFromPool};
				else
				{
					value.IsFromPool = isFromPool;
				}
				return;
			}
			// Reached only when count is 1 and no instance was passed.
			value = new Proto.C2F_LoadSceneFinish() {IsFromPool = isFromPool};
		}
	}

	/// <summary>
	/// The wire layout has 18 members: the inherited IsFromPool, then the 17 properties below in
	/// MemoryPackOrder 0 to 16. Moving any of them shifts every later position.
	/// </summary>
	[MemoryPack.MemoryPackable(MemoryPack.GenerateType.Object)]
	public class F2C_RoomStatueSync : ProtoObject, MemoryPack.IMemoryPackable<Proto.F2C_RoomStatueSync>, MemoryPack.IMemoryPackFormatterRegister
	{
		[MemoryPack.MemoryPackOrder(0)]
		public int GameModel { get; set; }

		[MemoryPack.MemoryPackOrder(1)]
		public long StageTime { get; set; }

		[MemoryPack.MemoryPackOrder(2)]
		public int CurrentLevel { get; set; }

		[MemoryPack.MemoryPackOrder(3)]
		public byte IsBoss { get; set; }

		[MemoryPack.MemoryPackOrder(4)]
		public long BossId { get; set; }

		[MemoryPack.MemoryPackOrder(5)]
		public long BossAward { get; set; }

		[MemoryPack.MemoryPackOrder(6)]
		public int BossDropHP { get; set; }

		/// <summary>
		/// BossBuffs and MonsterBuffs share the same element type and the same list registration.
		/// They are told apart on the wire only by position.
		/// </summary>
		[MemoryPack.MemoryPackOrder(7)]
		public System.Collections.Generic.List<Proto.BuffInfo> BossBuffs { get; set; } = new System.Collections.Generic.List<Proto.BuffInfo>();

		[MemoryPack.MemoryPackOrder(8)]
		public int BossLevel { get; set; }

		[MemoryPack.MemoryPackOrder(9)]
		public System.Collections.Generic.List<Proto.BuffInfo> MonsterBuffs { get; set; } = new System.Collections.Generic.List<Proto.BuffInfo>();

		[MemoryPack.MemoryPackOrder(10)]
		public System.Collections.Generic.List<Proto.MonsterInfo> Monsters { get; set; } = new System.Collections.Generic.List<Proto.MonsterInfo>();

		[MemoryPack.MemoryPackOrder(11)]
		public byte Action { get; set; }

		[MemoryPack.MemoryPackOrder(12)]
		public byte PutButton { get; set; }

		[MemoryPack.MemoryPackOrder(13)]
		public byte DrawButton { get; set; }

		[MemoryPack.MemoryPackOrder(14)]
		public byte DiscardButton { get; set; }

		[MemoryPack.MemoryPackOrder(15)]
		public byte SurrenderButton { get; set; }

		[MemoryPack.MemoryPackOrder(16)]
		public byte StoreButton { get; set; }

		/// <summary>
		/// Registration covers this type, its arrays, and lists of BuffInfo and MonsterInfo. The
		/// BuffInfo entry serves both buff lists.
		/// </summary>
		static F2C_RoomStatueSync()
		{
			RegisterFormatter();
		}

		[MemoryPack.Internal.Preserve]
		public static void RegisterFormatter()
		{
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<Proto.F2C_RoomStatueSync>())
				MemoryPack.MemoryPackFormatterProvider.Register(new F2C_RoomStatueSyncFormatter());
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<Proto.F2C_RoomStatueSync[]>())
				MemoryPack.MemoryPackFormatterProvider.Register(new MemoryPack.Formatters.ArrayFormatter<Proto.F2C_RoomStatueSync>());
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<System.Collections.Generic.List<Proto.BuffInfo>>())
				MemoryPack.MemoryPackFormatterProvider.Register(new MemoryPack.Formatters.ListFormatter<Proto.BuffInfo>());
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<System.Collections.Generic.List<Proto.MonsterInfo>>())
				MemoryPack.MemoryPackFormatterProvider.Register(new MemoryPack.Formatters.ListFormatter<Proto.MonsterInfo>());
		}

		[MemoryPack.Internal.Preserve]
		private sealed class F2C_RoomStatueSyncFormatter : MemoryPack.MemoryPackFormatter<Proto.F2C_RoomStatueSync>
		{
			[MemoryPack.Internal.Preserve]
			public override void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref Proto.F2C_RoomStatueSync? value)
			{
				F2C_RoomStatueSync.Serialize(ref writer, ref value);
			}

			[MemoryPack.Internal.Preserve]
			public override void Deserialize(ref MemoryPack.MemoryPackReader reader, scoped ref Proto.F2C_RoomStatueSync? value)
			{
				F2C_RoomStatueSync.Deserialize(ref reader, ref value);
			}
		}

		[MemoryPack.Internal.Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, ref Proto.F2C_RoomStatueSync? value)
			where TBufferWriter : class, System.Buffers.IBufferWriter<byte>
		{
			if (value == null)
			{
				writer.WriteNullObjectHeader();
			}
			else
			{
				// The header with count 18 and the first eight values, from IsFromPool through
				// BossDropHP, go out as one unmanaged block, mixing bool, int, long and byte
				// types.
				writer.WriteUnmanagedWithObjectHeader(18, value.IsFromPool, value.GameModel, value.StageTime, value.CurrentLevel, value.IsBoss, value.BossId, value.BossAward, value.BossDropHP);
				// From here on, lists and unmanaged values alternate: BossBuffs, BossLevel,
				// MonsterBuffs, Monsters, then the six byte members in one block. Deserialize
				// mirrors each break point.
				MemoryPack.Formatters.ListFormatter.SerializePackable(ref writer, value.BossBuffs);
				writer.WriteUnmanaged(value.BossLevel);
				MemoryPack.Formatters.ListFormatter.SerializePackable(ref writer, value.MonsterBuffs);
				MemoryPack.Formatters.ListFormatter.SerializePackable(ref writer, value.Monsters);
				writer.WriteUnmanaged(value.Action, value.PutButton, value.DrawButton, value.DiscardButton, value.SurrenderButton, value.StoreButton);
			}
		}

		[MemoryPack.Internal.Preserve]
		public static void Deserialize(ref MemoryPack.MemoryPackReader reader, ref Proto.F2C_RoomStatueSync? value)
		{
			if (!reader.TryReadObjectHeader(out var count))
			{
				value = null;
				return;
			}
			bool isFromPool;
			int gameModel;
			long stageTime;
			int currentLevel;
			byte isBoss;
			long bossId;
			long bossAward;
			int bossDropHP;
			System.Collections.Generic.List<Proto.BuffInfo> bossBuffs;
			int bossLevel;
			System.Collections.Generic.List<Proto.BuffInfo> monsterBuffs;
			System.Collections.Generic.List<Proto.MonsterInfo> monsters;
			byte action;
			byte putButton;
			byte drawButton;
			byte discardButton;
			byte surrenderButton;
			byte storeButton;
			// A count of 18 reads the same blocks in the same order as Serialize. The new-instance
			// path uses grouped reads, and the existing-instance path reads each scalar alone but
			// in the same sequence.
			if (count == 18)
			{
				if (value == null)
				{
					reader.ReadUnmanaged(out isFromPool, out gameModel, out stageTime, out currentLevel, out isBoss, out bossId, out bossAward, out bossDropHP);
					bossBuffs = MemoryPack.Formatters.ListFormatter.DeserializePackable<Proto.BuffInfo>(ref reader);
					reader.ReadUnmanaged(out bossLevel);
					monsterBuffs = MemoryPack.Formatters.ListFormatter.DeserializePackable<Proto.BuffInfo>(ref reader);
					monsters = MemoryPack.Formatters.ListFormatter.DeserializePackable<Proto.MonsterInfo>(ref reader);
					reader.ReadUnmanaged(out action, out putButton, out drawButton, out discardButton, out surrenderButton, out storeButton);
				}
				else
				{
					// The locals are seeded from the instance so that the three lists are passed
					// by ref to the list formatter for refilling. Every field is then assigned
					// back, and the method returns before the final constructor.
					isFromPool = value.IsFromPool;
					gameModel = value.GameModel;
					stageTime = value.StageTime;
					currentLevel = value.CurrentLevel;
					isBoss = value.IsBoss;
					bossId = value.BossId;
					bossAward = value.BossAward;
					bossDropHP = value.BossDropHP;
					bossBuffs = value.BossBuffs;
					bossLevel = value.BossLevel;
					monsterBuffs = value.MonsterBuffs;
					monsters = value.Monsters;
					action = value.Action;
					putButton = value.PutButton;
					drawButton = value.DrawButton;
					discardButton = value.DiscardButton;
					surrenderButton = value.SurrenderButton;
					storeButton = value.StoreButton;
					reader.ReadUnmanaged(out isFromPool);
					reader.ReadUnmanaged(out gameModel);
					reader.ReadUnmanaged(out stageTime);
					reader.ReadUnmanaged(out currentLevel);
					reader.ReadUnmanaged(out isBoss);
					reader.ReadUnmanaged(out bossId);
					reader.ReadUnmanaged(out bossAward);
					reader.ReadUnmanaged(out bossDropHP);
					MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref bossBuffs!);
					reader.ReadUnmanaged(out bossLevel);
					MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref monsterBuffs!);
					MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref monsters!);
					reader.ReadUnmanaged(out action, out putButton, out drawButton, out discardButton, out surrenderButton, out storeButton);
					value.IsFromPool = isFromPool;
					value.GameModel = gameModel;
					value.StageTime = stageTime;
					value.CurrentLevel = currentLevel;
					value.IsBoss = isBoss;
					value.BossId = bossId;
					value.BossAward = bossAward;
					value.BossDropHP = bossDropHP;
					value.BossBuffs = bossBuffs;
					value.BossLevel = bossLevel;
					value.MonsterBuffs = monsterBuffs;
					value.Monsters = monsters;
					value.Action = action;
					value.PutButton = putButton;
					value.DrawButton = drawButton;
					value.DiscardButton = discardButton;
					value.SurrenderButton = surrenderButton;
					value.StoreButton = storeButton;
					return;
				}
			}
			else
			{
				// A count above 18 throws. A smaller count is filled member by member below, in
				// wire order.
				if (count > 18)
				{
					MemoryPack.MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(Proto.F2C_RoomStatueSync), 18, count);
					return;
				}
				// A new object starts from zero, false or null for every member. An existing one
				// keeps its current values for any member the header does not cover.
				if (value == null)
				{
					isFromPool = false;
					gameModel = 0;
					stageTime = 0;
					currentLevel = 0;
					isBoss = 0;
					bossId = 0;
					bossAward = 0;
					bossDropHP = 0;
					bossBuffs = null;
					bossLevel = 0;
					monsterBuffs = null;
					monsters = null;
					action = 0;
					putButton = 0;
					drawButton = 0;
					discardButton = 0;
					surrenderButton = 0;
					storeButton = 0;
				}
				else
				{
					isFromPool = value.IsFromPool;
					gameModel = value.GameModel;
					stageTime = value.StageTime;
					currentLevel = value.CurrentLevel;
					isBoss = value.IsBoss;
					bossId = value.BossId;
					bossAward = value.BossAward;
					bossDropHP = value.BossDropHP;
					bossBuffs = value.BossBuffs;
					bossLevel = value.BossLevel;
					monsterBuffs = value.MonsterBuffs;
					monsters = value.Monsters;
					action = value.Action;
					putButton = value.PutButton;
					drawButton = value.DrawButton;
					discardButton = value.DiscardButton;
					surrenderButton = value.SurrenderButton;
					storeButton = value.StoreButton;
				}
				// Each guard compares a member's wire index with count. For example, count 12
				// reads indices 0 to 11, ending with Monsters, and leaves Action and the five byte
				// members after it at 0 on a new object.
				if (0 < count)
					reader.ReadUnmanaged(out isFromPool);
				if (1 < count)
					reader.ReadUnmanaged(out gameModel);
				if (2 < count)
					reader.ReadUnmanaged(out stageTime);
				if (3 < count)
					reader.ReadUnmanaged(out currentLevel);
				if (4 < count)
					reader.ReadUnmanaged(out isBoss);
				if (5 < count)
					reader.ReadUnmanaged(out bossId);
				if (6 < count)
					reader.ReadUnmanaged(out bossAward);
				if (7 < count)
					reader.ReadUnmanaged(out bossDropHP);
				// On a new object, a list whose index is not below count stays null instead of an
				// empty list.
				if (8 < count)
					MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref bossBuffs!);
				if (9 < count)
					reader.ReadUnmanaged(out bossLevel);
				if (10 < count)
					MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref monsterBuffs!);
				if (11 < count)
					MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref monsters!);
				if (12 < count)
					reader.ReadUnmanaged(out action);
				if (13 < count)
					reader.ReadUnmanaged(out putButton);
				if (14 < count)
					reader.ReadUnmanaged(out drawButton);
				if (15 < count)
					reader.ReadUnmanaged(out discardButton);
				if (16 < count)
					reader.ReadUnmanaged(out surrenderButton);
				if (17 < count)
					reader.ReadUnmanaged(out storeButton);
				// This builds or updates the object from the locals. With an existing instance,
				// lists read by ref are assigned back to the same properties they came from.
				if (value == null)
					value = new Proto.F2C_RoomStatueSync() {IsFromPool = isFromPool, GameModel = gameModel, StageTime = stageTime, CurrentLevel = currentLevel, IsBoss = isBoss, BossId = bossId, BossAward = bossAward, BossDropHP = bossDropHP, BossBuffs = bossBuffs, BossLevel = bossLevel, MonsterBuffs = monsterBuffs, Monsters = monsters, Action = action, PutButton = putButton, DrawButton = drawButton, DiscardButton = discardButton, SurrenderButton = surrenderButton, StoreButton = storeButton};
				else
				{
					value.IsFromPool = isFromPool;
					value.GameModel = gameModel;
					value.StageTime = stageTime;
					value.CurrentLevel = currentLevel;
					value.IsBoss = isBoss;
					value.BossId = bossId;
					value.BossAward = bossAward;
					value.BossDropHP = bossDropHP;
					value.BossBuffs = bossBuffs;
					value.BossLevel = bossLevel;
					value.MonsterBuffs = monsterBuffs;
					value.Monsters = monsters;
					value.Action = action;
					value.PutButton = putButton;
					value.DrawButton = drawButton;
					value.DiscardButton = discardButton;
					value.SurrenderButton = surrenderButton;
					value.StoreButton = storeButton;
				}
				return;
			}
			// Only the exact-count path with a null value reaches this line.
			value = new Proto.F2C_RoomStatueSync() {IsFromPool = isFromPool, GameModel = gameModel, StageTime = stageTime, CurrentLevel = currentLevel, IsBoss = isBoss, BossId = bossId, BossAward = bossAward, BossDropHP = bossDropHP, BossBuffs = bossBuffs, BossLevel = bossLevel, MonsterBuffs = monsterBuffs, Monsters = monsters, Action = action, PutButton = putButton, DrawButton = drawButton, DiscardButton = discardButton, SurrenderButton = surrenderButton, StoreButton = storeButton};
		}
	}
}
#pragma warning restore 162
