/*
 * Defines five hero-related message types, each with hand-written MemoryPack serialization. Each
 * object is written as a header holding a member count, followed by the values in a fixed order.
 * Every count includes the IsFromPool flag inherited from ProtoObject, which is always written
 * first. Each static constructor registers the type's own formatter, an array formatter and any
 * list formatter its members need with MemoryPackFormatterProvider. Each nested formatter only
 * forwards to the static Serialize and Deserialize. Deserialize accepts payloads with fewer
 * members than expected, filling the rest from defaults or from the existing object, and throws on
 * payloads with more.
 */
using System;
using MemoryPack;
using System.Collections.Generic;
using System.Buffers;
using MemoryPack.Formatters;
using MemoryPack.Internal;

namespace Proto
{
	/// <summary>
	/// One hero entry, also used as the element type of L2C_HeroList.Heros. On the wire it has four
	/// members: IsFromPool, HeroId, CurrentSkin and HeroSkins, in that order.
	/// </summary>
	[MemoryPackable(GenerateType.Object)]
	public class HeroInfo: ProtoObject, IMemoryPackable<HeroInfo>, IMemoryPackFormatterRegister 
	{

		/// <summary>
		/// The wire position comes from the hand-written Serialize and Deserialize below, which put
		/// this right after IsFromPool, so keep these order values in step with those methods.
		/// </summary>
		[MemoryPackOrder(0)]
		public Int32 HeroId { get; set; }

		[MemoryPackOrder(1)]
		public Int32 CurrentSkin { get; set; }

		/// <summary>
		/// Starts as an empty list, but Deserialize always assigns the value it reads or carries
		/// over. A new object built from a payload with fewer than four members therefore ends up
		/// with a null HeroSkins.
		/// </summary>
		[MemoryPackOrder(2)]
		public List<Int32> HeroSkins { get; set; } = new List<Int32>();

		/// <summary>
		/// Runs once, before the type is first used, so the formatters exist before any
		/// serialization of HeroInfo, its arrays or its skin list.
		/// </summary>
		static HeroInfo()
		{
			RegisterFormatter();
		}

		[Preserve]
		public static void RegisterFormatter()
		{
			// Each registration is guarded by IsRegistered, so calling this again, or after
			// another type has registered the same formatter, leaves the existing one in place.
			if (!MemoryPackFormatterProvider.IsRegistered<HeroInfo>())
			{
				MemoryPackFormatterProvider.Register(new HeroInfoFormatter());
			}
			if (!MemoryPackFormatterProvider.IsRegistered<HeroInfo[]>())
			{
				MemoryPackFormatterProvider.Register(new ArrayFormatter<HeroInfo>());
			}
			// Needed because Serialize and Deserialize handle HeroSkins through WriteValue and
			// ReadValue, which look the formatter up in the provider.
			if (!MemoryPackFormatterProvider.IsRegistered<List<Int32>>())
			{
				MemoryPackFormatterProvider.Register(new ListFormatter<Int32>());
			}
		}

	    /// <summary>
	    /// Writes the header and the three unmanaged values in one block, then the skin list.
	    /// Deserialize must read in exactly this order.
	    /// </summary>
	    [Preserve]
	    public static void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, ref HeroInfo value)
	        where TBufferWriter : class, IBufferWriter<byte>
	    {
	        // A null object becomes a null header, which makes TryReadObjectHeader in Deserialize
	        // return false.
	        if (value == null)
	        {
	            writer.WriteNullObjectHeader();
	            return;
	        }

	        // Count 4 covers IsFromPool, HeroId and CurrentSkin written here plus HeroSkins
	        // written on the next line.
	        writer.WriteUnmanagedWithObjectHeader(4, value.IsFromPool, value.HeroId, value.CurrentSkin);
	        writer.WriteValue(value.HeroSkins);
	    }

	    /// <summary>
	    /// Reads into the ref argument. A non-null value is updated in place, and a null one is
	    /// replaced with a new instance.
	    /// </summary>
	    [Preserve]
	    public static void Deserialize(ref MemoryPackReader reader, ref HeroInfo value)
	    {
	        // A null header sets value to null even if an instance was passed in.
	        if (!reader.TryReadObjectHeader(out var count))
	        {
	            value = null;
	            return;
	        }

	        // Full payload: all four members are present.
	        if (count == 4)
	        {
	            if (value == null)
	            {
	                // Reads the three unmanaged values as one block, the same bytes the writer's
	                // single block produced.
	                reader.ReadUnmanaged(out bool isFromPool, out Int32 heroId, out Int32 currentSkin);
	                var heroSkins = reader.ReadValue<List<Int32>>();
	                value = new HeroInfo{ IsFromPool = isFromPool, HeroId = heroId, CurrentSkin = currentSkin, HeroSkins = heroSkins};
	            }
	            else
	            {
	                // Hands the current list to the formatter by ref, and whatever it leaves in
	                // that variable becomes HeroSkins.
	                var heroSkins = value.HeroSkins;
	                // Reading the values one at a time consumes the same bytes as the bulk read in
	                // the other branch.
	                reader.ReadUnmanaged(out bool isFromPool);
	                reader.ReadUnmanaged(out Int32 heroId);
	                reader.ReadUnmanaged(out Int32 currentSkin);
	                reader.ReadValue(ref heroSkins);
	                value.IsFromPool = isFromPool;
	                value.HeroId = heroId;
	                value.CurrentSkin = currentSkin;
	                value.HeroSkins = heroSkins;
	            }
	        }
	        else if (count > 4)
	        {
	            MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(HeroInfo), 4, count);
	        }
	        else
	        {
	            // Payload with 0 to 3 members. Only that many leading members are read, and the
	            // rest keep their seeded values.
	            bool isFromPool;
	            Int32 heroId;
	            Int32 currentSkin;
	            List<Int32> heroSkins;
	            // Seeds every member from defaults for a new object or from the existing object,
	            // so unread members are either cleared or left as they were.
	            if (value == null)
	            {
	                isFromPool = default;
	                heroId = default;
	                currentSkin = default;
	                heroSkins = default;
	            }
	            else
	            {
	                isFromPool = value.IsFromPool;
	                heroId = value.HeroId;
	                currentSkin = value.CurrentSkin;
	                heroSkins = value.HeroSkins;
	            }

	            // For example, count 2 reads IsFromPool and HeroId, while CurrentSkin and
	            // HeroSkins keep their seeds. Count 0 matches no case and reads nothing. HeroSkins
	            // is never read in this branch because it is the fourth member.
	            switch (count)
	            {
	                case 1:
	                {
	                    reader.ReadUnmanaged(out isFromPool);
	                    break;
	                }
	                case 2:
	                {
	                    reader.ReadUnmanaged(out isFromPool);
	                    reader.ReadUnmanaged(out heroId);
	                    break;
	                }
	                case 3:
	                {
	                    reader.ReadUnmanaged(out isFromPool);
	                    reader.ReadUnmanaged(out heroId);
	                    reader.ReadUnmanaged(out currentSkin);
	                    break;
	                }
	            }

	            // Writes back every member, read or seeded, to a new or existing object.
	            if (value == null)
	            {
	                value = new HeroInfo{ IsFromPool = isFromPool, HeroId = heroId, CurrentSkin = currentSkin, HeroSkins = heroSkins};
	            }
	            else
	            {
	                value.IsFromPool = isFromPool;
	                value.HeroId = heroId;
	                value.CurrentSkin = currentSkin;
	                value.HeroSkins = heroSkins;
	            }
	        }
	    }

	    /// <summary>
	    /// Adapter registered with the provider, so serialization that looks formatters up by type
	    /// reaches the static methods above. The scoped ref is passed on as a plain ref.
	    /// </summary>
	    [Preserve]
	    sealed class HeroInfoFormatter : MemoryPackFormatter<HeroInfo>
	    {
	        [Preserve]
	        public override void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, scoped ref HeroInfo value)
	            => HeroInfo.Serialize(ref writer, ref value);

	        [Preserve]
	        public override void Deserialize(ref MemoryPackReader reader, scoped ref HeroInfo value)
	            => HeroInfo.Deserialize(ref reader, ref value);
	    }
	}

	/// <summary>
	/// Carries only RpcId. On the wire it has two members: IsFromPool and RpcId.
	/// </summary>
	[MemoryPackable(GenerateType.Object)]
	public class C2L_HeroList: ProtoObject, IMemoryPackable<C2L_HeroList>, IMemoryPackFormatterRegister 
	{

		[MemoryPackOrder(0)]
		public Int32 RpcId { get; set; }

		/// <summary>
		/// Registers the formatters on first use of the type. This type needs no list formatter.
		/// </summary>
		static C2L_HeroList()
		{
			RegisterFormatter();
		}

		[Preserve]
		public static void RegisterFormatter()
		{
			// Guarded so an already registered formatter is not replaced.
			if (!MemoryPackFormatterProvider.IsRegistered<C2L_HeroList>())
			{
				MemoryPackFormatterProvider.Register(new C2L_HeroListFormatter());
			}
			if (!MemoryPackFormatterProvider.IsRegistered<C2L_HeroList[]>())
			{
				MemoryPackFormatterProvider.Register(new ArrayFormatter<C2L_HeroList>());
			}
		}

	    /// <summary>
	    /// The whole object is one header plus one unmanaged block, with no variable-length
	    /// members.
	    /// </summary>
	    [Preserve]
	    public static void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, ref C2L_HeroList value)
	        where TBufferWriter : class, IBufferWriter<byte>
	    {
	        // Null becomes a null header, which Deserialize reads back as null.
	        if (value == null)
	        {
	            writer.WriteNullObjectHeader();
	            return;
	        }

	        // Count 2 counts IsFromPool and RpcId.
	        writer.WriteUnmanagedWithObjectHeader(2, value.IsFromPool, value.RpcId);
	    }

	    /// <summary>
	    /// Same scheme as HeroInfo.Deserialize: a null header, a full payload, too many members, or
	    /// a shorter payload.
	    /// </summary>
	    [Preserve]
	    public static void Deserialize(ref MemoryPackReader reader, ref C2L_HeroList value)
	    {
	        // A null header discards any passed instance.
	        if (!reader.TryReadObjectHeader(out var count))
	        {
	            value = null;
	            return;
	        }

	        // Full payload: both values are read, into a new or the existing object.
	        if (count == 2)
	        {
	            if (value == null)
	            {
	                reader.ReadUnmanaged(out bool isFromPool, out Int32 rpcId);
	                value = new C2L_HeroList{ IsFromPool = isFromPool, RpcId = rpcId};
	            }
	            else
	            {
	                reader.ReadUnmanaged(out bool isFromPool);
	                reader.ReadUnmanaged(out Int32 rpcId);
	                value.IsFromPool = isFromPool;
	                value.RpcId = rpcId;
	            }
	        }
	        else if (count > 2)
	        {
	            MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(C2L_HeroList), 2, count);
	        }
	        else
	        {
	            // Payload with 0 or 1 members. Unread members keep their default or existing
	            // values.
	            bool isFromPool;
	            Int32 rpcId;
	            if (value == null)
	            {
	                isFromPool = default;
	                rpcId = default;
	            }
	            else
	            {
	                isFromPool = value.IsFromPool;
	                rpcId = value.RpcId;
	            }

	            // Only count 1 reads anything, namely IsFromPool. With count 0 RpcId and
	            // IsFromPool both keep their seeds.
	            switch (count)
	            {
	                case 1:
	                {
	                    reader.ReadUnmanaged(out isFromPool);
	                    break;
	                }
	            }

	            if (value == null)
	            {
	                value = new C2L_HeroList{ IsFromPool = isFromPool, RpcId = rpcId};
	            }
	            else
	            {
	                value.IsFromPool = isFromPool;
	                value.RpcId = rpcId;
	            }
	        }
	    }

	    /// <summary>
	    /// Forwards the provider's calls to the static Serialize and Deserialize of C2L_HeroList.
	    /// </summary>
	    [Preserve]
	    sealed class C2L_HeroListFormatter : MemoryPackFormatter<C2L_HeroList>
	    {
	        [Preserve]
	        public override void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, scoped ref C2L_HeroList value)
	            => C2L_HeroList.Serialize(ref writer, ref value);

	        [Preserve]
	        public override void Deserialize(ref MemoryPackReader reader, scoped ref C2L_HeroList value)
	            => C2L_HeroList.Deserialize(ref reader, ref value);
	    }
	}

	/// <summary>
	/// Carries RpcId, Error, Message and a list of HeroInfo entries. On the wire it has five
	/// members, IsFromPool first.
	/// </summary>
	[MemoryPackable(GenerateType.Object)]
	public class L2C_HeroList: ProtoObject, IMemoryPackable<L2C_HeroList>, IMemoryPackFormatterRegister 
	{

		[MemoryPackOrder(0)]
		public Int32 RpcId { get; set; }

		[MemoryPackOrder(1)]
		public Int32 Error { get; set; }

		[MemoryPackOrder(2)]
		public String Message { get; set; }

		/// <summary>
		/// Starts as an empty list, but a new object built from a payload shorter than five members
		/// gets null here, because the seeded default replaces it.
		/// </summary>
		[MemoryPackOrder(3)]
		public List<HeroInfo> Heros { get; set; } = new List<HeroInfo>();

		/// <summary>
		/// Registers this type's formatters on first use of the type.
		/// </summary>
		static L2C_HeroList()
		{
			RegisterFormatter();
		}

		[Preserve]
		public static void RegisterFormatter()
		{
			if (!MemoryPackFormatterProvider.IsRegistered<L2C_HeroList>())
			{
				MemoryPackFormatterProvider.Register(new L2C_HeroListFormatter());
			}
			if (!MemoryPackFormatterProvider.IsRegistered<L2C_HeroList[]>())
			{
				MemoryPackFormatterProvider.Register(new ArrayFormatter<L2C_HeroList>());
			}
			// Registers the formatter for the HeroInfo list, guarded like the others so an
			// existing one is kept.
			if (!MemoryPackFormatterProvider.IsRegistered<List<HeroInfo>>())
			{
				MemoryPackFormatterProvider.Register(new ListFormatter<HeroInfo>());
			}
		}

	    /// <summary>
	    /// Writes a header with three unmanaged values, then the string, then the list. The
	    /// string's variable length splits the unmanaged data, so the layout has these three parts.
	    /// </summary>
	    [Preserve]
	    public static void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, ref L2C_HeroList value)
	        where TBufferWriter : class, IBufferWriter<byte>
	    {
	        // Null becomes a null header, which Deserialize reads back as null.
	        if (value == null)
	        {
	            writer.WriteNullObjectHeader();
	            return;
	        }

	        // Count 5 counts IsFromPool, RpcId, Error, Message and Heros, although only three
	        // values go into this block.
	        writer.WriteUnmanagedWithObjectHeader(5, value.IsFromPool, value.RpcId, value.Error);
	        writer.WriteString(value.Message);
	        // Writes the list with each element in HeroInfo's own format. DeserializePackable
	        // below is the matching read.
	        ListFormatter.SerializePackable(ref writer, value.Heros);
	    }

	    /// <summary>
	    /// Same scheme as HeroInfo.Deserialize, with a string and a list of HeroInfo after the
	    /// unmanaged block.
	    /// </summary>
	    [Preserve]
	    public static void Deserialize(ref MemoryPackReader reader, ref L2C_HeroList value)
	    {
	        // A null header discards any passed instance.
	        if (!reader.TryReadObjectHeader(out var count))
	        {
	            value = null;
	            return;
	        }

	        if (count == 5)
	        {
	            if (value == null)
	            {
	                // The three leading values are read as one block, then the string, then the
	                // list, mirroring Serialize.
	                reader.ReadUnmanaged(out bool isFromPool, out Int32 rpcId, out Int32 error);
	                var message = reader.ReadString();
	                var heros = ListFormatter.DeserializePackable<HeroInfo>(ref reader);
	                value = new L2C_HeroList{ IsFromPool = isFromPool, RpcId = rpcId, Error = error, Message = message, Heros = heros};
	            }
	            else
	            {
	                // The existing list is passed by ref to DeserializePackable, and the resulting
	                // reference becomes Heros.
	                var heros = value.Heros;
	                reader.ReadUnmanaged(out bool isFromPool);
	                reader.ReadUnmanaged(out Int32 rpcId);
	                reader.ReadUnmanaged(out Int32 error);
	                var message = reader.ReadString();
	                ListFormatter.DeserializePackable<HeroInfo>(ref reader, ref heros);
	                value.IsFromPool = isFromPool;
	                value.RpcId = rpcId;
	                value.Error = error;
	                value.Message = message;
	                value.Heros = heros;
	            }
	        }
	        else if (count > 5)
	        {
	            MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(L2C_HeroList), 5, count);
	        }
	        else
	        {
	            // Payload with 0 to 4 members. Unread members keep their default or existing
	            // values.
	            bool isFromPool;
	            Int32 rpcId;
	            Int32 error;
	            String message;
	            List<HeroInfo> heros;
	            if (value == null)
	            {
	                isFromPool = default;
	                rpcId = default;
	                error = default;
	                message = default;
	                heros = default;
	            }
	            else
	            {
	                isFromPool = value.IsFromPool;
	                rpcId = value.RpcId;
	                error = value.Error;
	                message = value.Message;
	                heros = value.Heros;
	            }

	            // For example, count 4 reads the three unmanaged values and Message, and Heros
	            // keeps its seed. Heros is never read in this branch.
	            switch (count)
	            {
	                case 1:
	                {
	                    reader.ReadUnmanaged(out isFromPool);
	                    break;
	                }
	                case 2:
	                {
	                    reader.ReadUnmanaged(out isFromPool);
	                    reader.ReadUnmanaged(out rpcId);
	                    break;
	                }
	                case 3:
	                {
	                    reader.ReadUnmanaged(out isFromPool);
	                    reader.ReadUnmanaged(out rpcId);
	                    reader.ReadUnmanaged(out error);
	                    break;
	                }
	                case 4:
	                {
	                    reader.ReadUnmanaged(out isFromPool);
	                    reader.ReadUnmanaged(out rpcId);
	                    reader.ReadUnmanaged(out error);
	                    message = reader.ReadString();
	                    break;
	                }
	            }

	            // Writes back every member to a new or existing object.
	            if (value == null)
	            {
	                value = new L2C_HeroList{ IsFromPool = isFromPool, RpcId = rpcId, Error = error, Message = message, Heros = heros};
	            }
	            else
	            {
	                value.IsFromPool = isFromPool;
	                value.RpcId = rpcId;
	                value.Error = error;
	                value.Message = message;
	                value.Heros = heros;
	            }
	        }
	    }

	    /// <summary>
	    /// Forwards the provider's calls to the static Serialize and Deserialize of L2C_HeroList.
	    /// </summary>
	    [Preserve]
	    sealed class L2C_HeroListFormatter : MemoryPackFormatter<L2C_HeroList>
	    {
	        [Preserve]
	        public override void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, scoped ref L2C_HeroList value)
	            => L2C_HeroList.Serialize(ref writer, ref value);

	        [Preserve]
	        public override void Deserialize(ref MemoryPackReader reader, scoped ref L2C_HeroList value)
	            => L2C_HeroList.Deserialize(ref reader, ref value);
	    }
	}

	/// <summary>
	/// Carries RpcId, a one-byte ActionId and SkinId. On the wire it has four unmanaged members,
	/// IsFromPool first.
	/// </summary>
	[MemoryPackable(GenerateType.Object)]
	public class C2L_ChangeHero: ProtoObject, IMemoryPackable<C2L_ChangeHero>, IMemoryPackFormatterRegister 
	{

		[MemoryPackOrder(0)]
		public Int32 RpcId { get; set; }

		[MemoryPackOrder(1)]
		public Byte ActionId { get; set; }

		[MemoryPackOrder(2)]
		public Int32 SkinId { get; set; }

		/// <summary>
		/// Registers the formatters on first use of the type.
		/// </summary>
		static C2L_ChangeHero()
		{
			RegisterFormatter();
		}

		[Preserve]
		public static void RegisterFormatter()
		{
			// Guarded so an already registered formatter is not replaced.
			if (!MemoryPackFormatterProvider.IsRegistered<C2L_ChangeHero>())
			{
				MemoryPackFormatterProvider.Register(new C2L_ChangeHeroFormatter());
			}
			if (!MemoryPackFormatterProvider.IsRegistered<C2L_ChangeHero[]>())
			{
				MemoryPackFormatterProvider.Register(new ArrayFormatter<C2L_ChangeHero>());
			}
		}

	    /// <summary>
	    /// All members are unmanaged, so the object is written as a single header plus one block.
	    /// </summary>
	    [Preserve]
	    public static void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, ref C2L_ChangeHero value)
	        where TBufferWriter : class, IBufferWriter<byte>
	    {
	        // Null becomes a null header, which Deserialize reads back as null.
	        if (value == null)
	        {
	            writer.WriteNullObjectHeader();
	            return;
	        }

	        // Count 4 counts IsFromPool, RpcId, ActionId and SkinId. The read order and types must
	        // match this call exactly, including the one-byte ActionId.
	        writer.WriteUnmanagedWithObjectHeader(4, value.IsFromPool, value.RpcId, value.ActionId, value.SkinId);
	    }

	    /// <summary>
	    /// Same scheme as HeroInfo.Deserialize: a null header, a full payload, too many members, or
	    /// a shorter payload.
	    /// </summary>
	    [Preserve]
	    public static void Deserialize(ref MemoryPackReader reader, ref C2L_ChangeHero value)
	    {
	        // A null header discards any passed instance.
	        if (!reader.TryReadObjectHeader(out var count))
	        {
	            value = null;
	            return;
	        }

	        if (count == 4)
	        {
	            if (value == null)
	            {
	                // One bulk read of all four values, in the same order they were written.
	                reader.ReadUnmanaged(out bool isFromPool, out Int32 rpcId, out Byte actionId, out Int32 skinId);
	                value = new C2L_ChangeHero{ IsFromPool = isFromPool, RpcId = rpcId, ActionId = actionId, SkinId = skinId};
	            }
	            else
	            {
	                // Reads each value separately, consuming the same bytes as the bulk read.
	                reader.ReadUnmanaged(out bool isFromPool);
	                reader.ReadUnmanaged(out Int32 rpcId);
	                reader.ReadUnmanaged(out Byte actionId);
	                reader.ReadUnmanaged(out Int32 skinId);
	                value.IsFromPool = isFromPool;
	                value.RpcId = rpcId;
	                value.ActionId = actionId;
	                value.SkinId = skinId;
	            }
	        }
	        else if (count > 4)
	        {
	            MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(C2L_ChangeHero), 4, count);
	        }
	        else
	        {
	            // Payload with 0 to 3 members. Unread members keep their default or existing
	            // values.
	            bool isFromPool;
	            Int32 rpcId;
	            Byte actionId;
	            Int32 skinId;
	            if (value == null)
	            {
	                isFromPool = default;
	                rpcId = default;
	                actionId = default;
	                skinId = default;
	            }
	            else
	            {
	                isFromPool = value.IsFromPool;
	                rpcId = value.RpcId;
	                actionId = value.ActionId;
	                skinId = value.SkinId;
	            }

	            // For example, count 3 reads IsFromPool, RpcId and ActionId, while SkinId keeps
	            // its seed.
	            switch (count)
	            {
	                case 1:
	                {
	                    reader.ReadUnmanaged(out isFromPool);
	                    break;
	                }
	                case 2:
	                {
	                    reader.ReadUnmanaged(out isFromPool);
	                    reader.ReadUnmanaged(out rpcId);
	                    break;
	                }
	                case 3:
	                {
	                    reader.ReadUnmanaged(out isFromPool);
	                    reader.ReadUnmanaged(out rpcId);
	                    reader.ReadUnmanaged(out actionId);
	                    break;
	                }
	            }

	            // Writes back every member to a new or existing object.
	            if (value == null)
	            {
	                value = new C2L_ChangeHero{ IsFromPool = isFromPool, RpcId = rpcId, ActionId = actionId, SkinId = skinId};
	            }
	            else
	            {
	                value.IsFromPool = isFromPool;
	                value.RpcId = rpcId;
	                value.ActionId = actionId;
	                value.SkinId = skinId;
	            }
	        }
	    }

	    /// <summary>
	    /// Forwards the provider's calls to the static Serialize and Deserialize of C2L_ChangeHero.
	    /// </summary>
	    [Preserve]
	    sealed class C2L_ChangeHeroFormatter : MemoryPackFormatter<C2L_ChangeHero>
	    {
	        [Preserve]
	        public override void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, scoped ref C2L_ChangeHero value)
	            => C2L_ChangeHero.Serialize(ref writer, ref value);

	        [Preserve]
	        public override void Deserialize(ref MemoryPackReader reader, scoped ref C2L_ChangeHero value)
	            => C2L_ChangeHero.Deserialize(ref reader, ref value);
	    }
	}

	/// <summary>
	/// Carries RpcId, Error, Message, ActionId, HeroId and SkinId. On the wire it has seven
	/// members, IsFromPool first.
	/// </summary>
	[MemoryPackable(GenerateType.Object)]
	public class L2C_ChangeHero: ProtoObject, IMemoryPackable<L2C_ChangeHero>, IMemoryPackFormatterRegister 
	{

		[MemoryPackOrder(0)]
		public Int32 RpcId { get; set; }

		[MemoryPackOrder(1)]
		public Int32 Error { get; set; }

		[MemoryPackOrder(2)]
		public String Message { get; set; }

		[MemoryPackOrder(3)]
		public Byte ActionId { get; set; }

		[MemoryPackOrder(4)]
		public Int32 HeroId { get; set; }

		[MemoryPackOrder(5)]
		public Int32 SkinId { get; set; }

		/// <summary>
		/// Registers the formatters on first use of the type. This type has no list members.
		/// </summary>
		static L2C_ChangeHero()
		{
			RegisterFormatter();
		}

		[Preserve]
		public static void RegisterFormatter()
		{
			// Guarded so an already registered formatter is not replaced.
			if (!MemoryPackFormatterProvider.IsRegistered<L2C_ChangeHero>())
			{
				MemoryPackFormatterProvider.Register(new L2C_ChangeHeroFormatter());
			}
			if (!MemoryPackFormatterProvider.IsRegistered<L2C_ChangeHero[]>())
			{
				MemoryPackFormatterProvider.Register(new ArrayFormatter<L2C_ChangeHero>());
			}
		}

	    /// <summary>
	    /// The string Message splits the data into two unmanaged blocks, one before it and one
	    /// after it.
	    /// </summary>
	    [Preserve]
	    public static void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, ref L2C_ChangeHero value)
	        where TBufferWriter : class, IBufferWriter<byte>
	    {
	        // Null becomes a null header, which Deserialize reads back as null.
	        if (value == null)
	        {
	            writer.WriteNullObjectHeader();
	            return;
	        }

	        // Count 7 counts all seven members, though this block holds only the first three.
	        writer.WriteUnmanagedWithObjectHeader(7, value.IsFromPool, value.RpcId, value.Error);
	        writer.WriteString(value.Message);
	        // The second block follows the string and holds ActionId, HeroId and SkinId.
	        writer.WriteUnmanaged(value.ActionId, value.HeroId, value.SkinId);
	    }

	    /// <summary>
	    /// Same scheme as HeroInfo.Deserialize, reading the two unmanaged blocks around the string.
	    /// </summary>
	    [Preserve]
	    public static void Deserialize(ref MemoryPackReader reader, ref L2C_ChangeHero value)
	    {
	        // A null header discards any passed instance.
	        if (!reader.TryReadObjectHeader(out var count))
	        {
	            value = null;
	            return;
	        }

	        if (count == 7)
	        {
	            if (value == null)
	            {
	                // The first block, the string and the second block are read in the order
	                // Serialize wrote them.
	                reader.ReadUnmanaged(out bool isFromPool, out Int32 rpcId, out Int32 error);
	                var message = reader.ReadString();
	                reader.ReadUnmanaged(out Byte actionId, out Int32 heroId, out Int32 skinId);
	                value = new L2C_ChangeHero{ IsFromPool = isFromPool, RpcId = rpcId, Error = error, Message = message, ActionId = actionId, HeroId = heroId, SkinId = skinId};
	            }
	            else
	            {
	                reader.ReadUnmanaged(out bool isFromPool);
	                reader.ReadUnmanaged(out Int32 rpcId);
	                reader.ReadUnmanaged(out Int32 error);
	                var message = reader.ReadString();
	                reader.ReadUnmanaged(out Byte actionId);
	                reader.ReadUnmanaged(out Int32 heroId);
	                reader.ReadUnmanaged(out Int32 skinId);
	                value.IsFromPool = isFromPool;
	                value.RpcId = rpcId;
	                value.Error = error;
	                value.Message = message;
	                value.ActionId = actionId;
	                value.HeroId = heroId;
	                value.SkinId = skinId;
	            }
	        }
	        else if (count > 7)
	        {
	            MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(L2C_ChangeHero), 7, count);
	        }
	        else
	        {
	            // Payload with 0 to 6 members. Unread members keep their default or existing
	            // values.
	            bool isFromPool;
	            Int32 rpcId;
	            Int32 error;
	            String message;
	            Byte actionId;
	            Int32 heroId;
	            Int32 skinId;
	            if (value == null)
	            {
	                isFromPool = default;
	                rpcId = default;
	                error = default;
	                message = default;
	                actionId = default;
	                heroId = default;
	                skinId = default;
	            }
	            else
	            {
	                isFromPool = value.IsFromPool;
	                rpcId = value.RpcId;
	                error = value.Error;
	                message = value.Message;
	                actionId = value.ActionId;
	                heroId = value.HeroId;
	                skinId = value.SkinId;
	            }

	            // Each case reads that many leading members. For example, count 5 reads up to
	            // ActionId, while HeroId and SkinId keep their seeds. SkinId is never read in this
	            // branch.
	            switch (count)
	            {
	                case 1:
	                {
	                    reader.ReadUnmanaged(out isFromPool);
	                    break;
	                }
	                case 2:
	                {
	                    reader.ReadUnmanaged(out isFromPool);
	                    reader.ReadUnmanaged(out rpcId);
	                    break;
	                }
	                case 3:
	                {
	                    reader.ReadUnmanaged(out isFromPool);
	                    reader.ReadUnmanaged(out rpcId);
	                    reader.ReadUnmanaged(out error);
	                    break;
	                }
	                case 4:
	                {
	                    reader.ReadUnmanaged(out isFromPool);
	                    reader.ReadUnmanaged(out rpcId);
	                    reader.ReadUnmanaged(out error);
	                    message = reader.ReadString();
	                    break;
	                }
	                case 5:
	                {
	                    reader.ReadUnmanaged(out isFromPool);
	                    reader.ReadUnmanaged(out rpcId);
	                    reader.ReadUnmanaged(out error);
	                    message = reader.ReadString();
	                    reader.ReadUnmanaged(out actionId);
	                    break;
	                }
	                case 6:
	                {
	                    reader.ReadUnmanaged(out isFromPool);
	                    reader.ReadUnmanaged(out rpcId);
	                    reader.ReadUnmanaged(out error);
	                    message = reader.ReadString();
	                    reader.ReadUnmanaged(out actionId);
	                    reader.ReadUnmanaged(out heroId);
	                    break;
	                }
	            }

	            // Writes back every member to a new or existing object.
	            if (value == null)
	            {
	                value = new L2C_ChangeHero{ IsFromPool = isFromPool, RpcId = rpcId, Error = error, Message = message, ActionId = actionId, HeroId = heroId, SkinId = skinId};
	            }
	            else
	            {
	                value.IsFromPool = isFromPool;
	                value.RpcId = rpcId;
	                value.Error = error;
	                value.Message = message;
	                value.ActionId = actionId;
	                value.HeroId = heroId;
	                value.SkinId = skinId;
	            }
	        }
	    }

	    /// <summary>
	    /// Forwards the provider's calls to the static Serialize and Deserialize of L2C_ChangeHero.
	    /// </summary>
	    [Preserve]
	    sealed class L2C_ChangeHeroFormatter : MemoryPackFormatter<L2C_ChangeHero>
	    {
	        [Preserve]
	        public override void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, scoped ref L2C_ChangeHero value)
	            => L2C_ChangeHero.Serialize(ref writer, ref value);

	        [Preserve]
	        public override void Deserialize(ref MemoryPackReader reader, scoped ref L2C_ChangeHero value)
	            => L2C_ChangeHero.Deserialize(ref reader, ref value);
	    }
	}
}
