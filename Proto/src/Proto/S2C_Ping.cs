/*
 * Gives six ProtoObject message classes a MemoryPack binary format. Each class's static
 * constructor registers a nested formatter for the class and an array formatter for its arrays.
 * That nested formatter just forwards to the class's own static Serialize and Deserialize.
 * Serialize writes an object header whose member count includes the IsFromPool flag that the
 * classes use but do not declare, then writes IsFromPool first and the declared properties after
 * it. Deserialize reads the members back in that same order, accepts a smaller member count,
 * rejects a larger one, and fills an existing instance in place when one is passed.
 */
using Proto;
using System.Buffers;
using MemoryPack;
using MemoryPack.Internal;
namespace Proto
{
	/// <summary>
	/// On the wire this message has three members: IsFromPool, RpcId and RoleId. All three are
	/// unmanaged values, so a single header call writes them as one block.
	/// </summary>
	[MemoryPackable]
	public class C2L_DelFriend: ProtoObject, IMemoryPackable<C2L_DelFriend>, IMemoryPackFormatterRegister
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }

		[MemoryPackOrder(1)]
		public long RoleId { get; set; }

		/// <summary>
		/// Each Register call is guarded by IsRegistered, so calling this again after the static
		/// constructor leaves an already registered formatter in place. The array formatter lets
		/// arrays of this message resolve through the provider as well.
		/// </summary>
		[Preserve]
		public static void RegisterFormatter()
        {
			if (!MemoryPackFormatterProvider.IsRegistered<C2L_DelFriend>())
            {
                MemoryPackFormatterProvider.Register(new C2L_DelFriendFormatter());
            }

            if (!MemoryPackFormatterProvider.IsRegistered<C2L_DelFriend[]>())
            {
                MemoryPackFormatterProvider.Register(new MemoryPack.Formatters.ArrayFormatter<C2L_DelFriend>());
            }
        }
        /// <summary>
        /// This is the object the provider stores for the type. It adds no logic of its own, so any
        /// change to the wire format belongs in the static Serialize and Deserialize below.
        /// </summary>
        [Preserve]
        private sealed class C2L_DelFriendFormatter : MemoryPackFormatter<C2L_DelFriend>
        {
            [Preserve]
            public override void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, scoped ref C2L_DelFriend? value)
            {
                C2L_DelFriend.Serialize(ref writer, ref value);
			}

            [Preserve]
            public override void Deserialize(ref MemoryPackReader reader, scoped ref C2L_DelFriend? value)
            {
                C2L_DelFriend.Deserialize(ref reader, ref value);
            }
        }
        /// <summary>
        /// The static constructor runs before the first instance is created or any static member is
        /// used, so the formatters are registered before Serialize or Deserialize can run.
        /// </summary>
        static C2L_DelFriend()
        {
			RegisterFormatter();
		}
		[Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, ref C2L_DelFriend? value) where TBufferWriter : class, IBufferWriter<byte>
		{
			// A null value writes only a null object header. Deserialize sees that header through
			// a false TryReadObjectHeader and turns it back into null.
			if (value == null)
			{
				writer.WriteNullObjectHeader();
			}
			else
			{
				// The 3 is the member count stored in the header, and Deserialize compares against
				// it. If a member is added, both this count and those checks must change together.
				writer.WriteUnmanagedWithObjectHeader(3, value.IsFromPool, value.RpcId, value.RoleId);
			}
		}

		[Preserve]
		public static void Deserialize(ref MemoryPackReader reader, ref C2L_DelFriend? value)
		{
			// The header is read before any member. It either signals null or gives the number of
			// members the payload holds.
			if (!reader.TryReadObjectHeader(out byte length))
			{
				value = null;
				return;
			}

			bool IsFromPool;
			int RpcId;
			long RoleId;
			// When the count matches exactly, the full layout is present and every member is read.
			if (length == 3)
			{
				if (value == null)
				{
					// With no target object, all three values are read in one call, using the same
					// contiguous layout the writer produced.
					reader.ReadUnmanaged(out IsFromPool, out RpcId, out RoleId);
				}
				else
				{
					// With an existing object, each member is read on its own, in write order. The
					// results are stored back into that object at the end.
					IsFromPool = value.IsFromPool;
					RpcId = value.RpcId;
					RoleId = value.RoleId;
					reader.ReadUnmanaged(out IsFromPool);
					reader.ReadUnmanaged(out RpcId);
					reader.ReadUnmanaged(out RoleId);
				}

			}
			else
			{
				// A count above 3 means the payload has members this class does not know about. It
				// is refused with an exception rather than partly read.
				if (length > 3)
                {
					MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(C2L_DelFriend), 3, length);
					return;
                }

				// These are the starting values for members the payload lacks: the defaults for a
				// new object, or the current values of the passed one.
				if (value == null)
				{
					IsFromPool = default;
					RpcId = default;
					RoleId = default;
				}
				else
				{
					IsFromPool = value.IsFromPool;
					RpcId = value.RpcId;
					RoleId = value.RoleId;
				}

				// Each read is gated by the count. For example, a count of 2 reads IsFromPool and
				// RpcId, and leaves RoleId at value.RoleId or 0.
				if (length >= 1)
					reader.ReadUnmanaged(out IsFromPool);
				if (length >= 2)
					reader.ReadUnmanaged(out RpcId);
				if (length >= 3)
					reader.ReadUnmanaged(out RoleId);
			}

            // A new object is created only when none was passed. Otherwise the caller's object is
            // updated in place and keeps its identity.
            if (value == null)
			{
				value = new C2L_DelFriend(){IsFromPool = IsFromPool, RpcId = RpcId, RoleId = RoleId};
			}
			else
			{
				value.IsFromPool = IsFromPool;
				value.RpcId = RpcId;
				value.RoleId = RoleId;
			}
		}
	}
}
namespace Proto
{
	/// <summary>
	/// Counting IsFromPool, this message has four members. Message is a string, so it cannot go in
	/// the unmanaged block and is written separately.
	/// </summary>
	[MemoryPackable]
	public class L2C_DelFriend: ProtoObject, IMemoryPackable<L2C_DelFriend>, IMemoryPackFormatterRegister
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }

		[MemoryPackOrder(1)]
		public int Error { get; set; }

		[MemoryPackOrder(2)]
		public string Message { get; set; }

		[Preserve]
		public static void RegisterFormatter()
        {
			if (!MemoryPackFormatterProvider.IsRegistered<L2C_DelFriend>())
            {
                MemoryPackFormatterProvider.Register(new L2C_DelFriendFormatter());
            }

            if (!MemoryPackFormatterProvider.IsRegistered<L2C_DelFriend[]>())
            {
                MemoryPackFormatterProvider.Register(new MemoryPack.Formatters.ArrayFormatter<L2C_DelFriend>());
            }
        }
        [Preserve]
        private sealed class L2C_DelFriendFormatter : MemoryPackFormatter<L2C_DelFriend>
        {
            [Preserve]
            public override void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, scoped ref L2C_DelFriend? value)
            {
                L2C_DelFriend.Serialize(ref writer, ref value);
			}

            [Preserve]
            public override void Deserialize(ref MemoryPackReader reader, scoped ref L2C_DelFriend? value)
            {
                L2C_DelFriend.Deserialize(ref reader, ref value);
            }
        }
        static L2C_DelFriend()
        {
			RegisterFormatter();
		}
		[Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, ref L2C_DelFriend? value) where TBufferWriter : class, IBufferWriter<byte>
		{
			if (value == null)
			{
				writer.WriteNullObjectHeader();
			}
			else
			{
				// The header claims 4 members, but this call writes only three values. The fourth
				// member, Message, is written on the next line.
				writer.WriteUnmanagedWithObjectHeader(4, value.IsFromPool, value.RpcId, value.Error);
				// The string follows the unmanaged block, so every read path must read the three
				// unmanaged values before the string.
				writer.WriteString(value.Message);
			}
		}

		[Preserve]
		public static void Deserialize(ref MemoryPackReader reader, ref L2C_DelFriend? value)
		{
			if (!reader.TryReadObjectHeader(out byte length))
			{
				value = null;
				return;
			}

			bool IsFromPool;
			int RpcId;
			int Error;
			string? Message;
			if (length == 4)
			{
				if (value == null)
				{
					// The bulk read takes the first three members. The string is read after it,
					// matching the write order.
					reader.ReadUnmanaged(out IsFromPool, out RpcId, out Error);
					Message = reader.ReadString();
				}
				else
				{
					IsFromPool = value.IsFromPool;
					RpcId = value.RpcId;
					Error = value.Error;
					Message = value.Message;
					reader.ReadUnmanaged(out IsFromPool);
					reader.ReadUnmanaged(out RpcId);
					reader.ReadUnmanaged(out Error);
					Message = reader.ReadString();
				}

			}
			else
			{
				// A payload with more than four members is rejected, just as in the other classes.
				if (length > 4)
                {
					MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(L2C_DelFriend), 4, length);
					return;
                }

				if (value == null)
				{
					IsFromPool = default;
					RpcId = default;
					Error = default;
					Message = default;
				}
				else
				{
					IsFromPool = value.IsFromPool;
					RpcId = value.RpcId;
					Error = value.Error;
					Message = value.Message;
				}

				if (length >= 1)
					reader.ReadUnmanaged(out IsFromPool);
				if (length >= 2)
					reader.ReadUnmanaged(out RpcId);
				if (length >= 3)
					reader.ReadUnmanaged(out Error);
				// A count of 3 stops before the string, so Message keeps the passed object's text,
				// or null for a new object.
				if (length >= 4)
					Message = reader.ReadString();
			}

            if (value == null)
			{
				value = new L2C_DelFriend(){IsFromPool = IsFromPool, RpcId = RpcId, Error = Error, Message = Message};
			}
			else
			{
				value.IsFromPool = IsFromPool;
				value.RpcId = RpcId;
				value.Error = Error;
				value.Message = Message;
			}
		}
	}
}
namespace Proto
{
	/// <summary>
	/// The only declared member is a RoleInfo object. It is nested through its own packable
	/// formatter rather than stored as raw bytes.
	/// </summary>
	[MemoryPackable]
	public class L2C_FriendApplyNotify: ProtoObject, IMemoryPackable<L2C_FriendApplyNotify>, IMemoryPackFormatterRegister
	{
		[MemoryPackOrder(0)]
		public RoleInfo roleInfo { get; set; }

		[Preserve]
		public static void RegisterFormatter()
        {
			if (!MemoryPackFormatterProvider.IsRegistered<L2C_FriendApplyNotify>())
            {
                MemoryPackFormatterProvider.Register(new L2C_FriendApplyNotifyFormatter());
            }

            if (!MemoryPackFormatterProvider.IsRegistered<L2C_FriendApplyNotify[]>())
            {
                MemoryPackFormatterProvider.Register(new MemoryPack.Formatters.ArrayFormatter<L2C_FriendApplyNotify>());
            }
        }
        [Preserve]
        private sealed class L2C_FriendApplyNotifyFormatter : MemoryPackFormatter<L2C_FriendApplyNotify>
        {
            [Preserve]
            public override void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, scoped ref L2C_FriendApplyNotify? value)
            {
                L2C_FriendApplyNotify.Serialize(ref writer, ref value);
			}

            [Preserve]
            public override void Deserialize(ref MemoryPackReader reader, scoped ref L2C_FriendApplyNotify? value)
            {
                L2C_FriendApplyNotify.Deserialize(ref reader, ref value);
            }
        }
        static L2C_FriendApplyNotify()
        {
			RegisterFormatter();
		}
		[Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, ref L2C_FriendApplyNotify? value) where TBufferWriter : class, IBufferWriter<byte>
		{
			if (value == null)
			{
				writer.WriteNullObjectHeader();
			}
			else
			{
				// The count is 2, but only IsFromPool goes in the unmanaged block. roleInfo
				// follows as a nested object.
				writer.WriteUnmanagedWithObjectHeader(2, value.IsFromPool);
				RoleInfo __roleInfo = value.roleInfo;
				// WritePackable hands the object to RoleInfo's formatter. That formatter writes
				// its own header, nested inside this message's data.
				writer.WritePackable(__roleInfo);
			}
		}

		[Preserve]
		public static void Deserialize(ref MemoryPackReader reader, ref L2C_FriendApplyNotify? value)
		{
			if (!reader.TryReadObjectHeader(out byte length))
			{
				value = null;
				return;
			}

			bool IsFromPool;
			RoleInfo? roleInfo;
			if (length == 2)
			{
				if (value == null)
				{
					reader.ReadUnmanaged(out IsFromPool);
					// With no target object, the nested RoleInfo is read as a fresh value.
					roleInfo = reader.ReadPackable<RoleInfo>();
				}
				else
				{
					IsFromPool = value.IsFromPool;
					roleInfo = value.roleInfo;
					reader.ReadUnmanaged(out IsFromPool);
					// The current roleInfo is passed by ref, so RoleInfo's formatter receives the
					// existing object and may update it instead of creating one.
					reader.ReadPackable(ref roleInfo);
				}

			}
			else
			{
				if (length > 2)
                {
					MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(L2C_FriendApplyNotify), 2, length);
					return;
                }

				if (value == null)
				{
					IsFromPool = default;
					roleInfo = default;
				}
				else
				{
					IsFromPool = value.IsFromPool;
					roleInfo = value.roleInfo;
				}

				if (length >= 1)
					reader.ReadUnmanaged(out IsFromPool);
				// A count of 1 reads only the flag. roleInfo then keeps its prior value, or null
				// for a new object.
				if (length >= 2)
					reader.ReadPackable(ref roleInfo);
			}

            if (value == null)
			{
				value = new L2C_FriendApplyNotify(){IsFromPool = IsFromPool, roleInfo = roleInfo};
			}
			else
			{
				value.IsFromPool = IsFromPool;
				value.roleInfo = roleInfo;
			}
		}
	}
}
namespace Proto
{
	/// <summary>
	/// All four members, including the byte OpCode, are unmanaged, so one header call writes the
	/// whole message.
	/// </summary>
	[MemoryPackable]
	public class C2L_FriendApplyProc: ProtoObject, IMemoryPackable<C2L_FriendApplyProc>, IMemoryPackFormatterRegister
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }

		[MemoryPackOrder(1)]
		public long RoleId { get; set; }

		[MemoryPackOrder(2)]
		public byte OpCode { get; set; }

		[Preserve]
		public static void RegisterFormatter()
        {
			if (!MemoryPackFormatterProvider.IsRegistered<C2L_FriendApplyProc>())
            {
                MemoryPackFormatterProvider.Register(new C2L_FriendApplyProcFormatter());
            }

            if (!MemoryPackFormatterProvider.IsRegistered<C2L_FriendApplyProc[]>())
            {
                MemoryPackFormatterProvider.Register(new MemoryPack.Formatters.ArrayFormatter<C2L_FriendApplyProc>());
            }
        }
        [Preserve]
        private sealed class C2L_FriendApplyProcFormatter : MemoryPackFormatter<C2L_FriendApplyProc>
        {
            [Preserve]
            public override void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, scoped ref C2L_FriendApplyProc? value)
            {
                C2L_FriendApplyProc.Serialize(ref writer, ref value);
			}

            [Preserve]
            public override void Deserialize(ref MemoryPackReader reader, scoped ref C2L_FriendApplyProc? value)
            {
                C2L_FriendApplyProc.Deserialize(ref reader, ref value);
            }
        }
        static C2L_FriendApplyProc()
        {
			RegisterFormatter();
		}
		[Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, ref C2L_FriendApplyProc? value) where TBufferWriter : class, IBufferWriter<byte>
		{
			if (value == null)
			{
				writer.WriteNullObjectHeader();
			}
			else
			{
				// The count 4 covers IsFromPool, RpcId, RoleId and OpCode, in that order, with no
				// separately written members.
				writer.WriteUnmanagedWithObjectHeader(4, value.IsFromPool, value.RpcId, value.RoleId, value.OpCode);
			}
		}

		[Preserve]
		public static void Deserialize(ref MemoryPackReader reader, ref C2L_FriendApplyProc? value)
		{
			if (!reader.TryReadObjectHeader(out byte length))
			{
				value = null;
				return;
			}

			bool IsFromPool;
			int RpcId;
			long RoleId;
			byte OpCode;
			if (length == 4)
			{
				if (value == null)
				{
					// One call reads all four values in the layout the writer produced.
					reader.ReadUnmanaged(out IsFromPool, out RpcId, out RoleId, out OpCode);
				}
				else
				{
					IsFromPool = value.IsFromPool;
					RpcId = value.RpcId;
					RoleId = value.RoleId;
					OpCode = value.OpCode;
					reader.ReadUnmanaged(out IsFromPool);
					reader.ReadUnmanaged(out RpcId);
					reader.ReadUnmanaged(out RoleId);
					reader.ReadUnmanaged(out OpCode);
				}

			}
			else
			{
				// More than four members is rejected. Any smaller count falls through to the gated
				// reads below.
				if (length > 4)
                {
					MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(C2L_FriendApplyProc), 4, length);
					return;
                }

				if (value == null)
				{
					IsFromPool = default;
					RpcId = default;
					RoleId = default;
					OpCode = default;
				}
				else
				{
					IsFromPool = value.IsFromPool;
					RpcId = value.RpcId;
					RoleId = value.RoleId;
					OpCode = value.OpCode;
				}

				if (length >= 1)
					reader.ReadUnmanaged(out IsFromPool);
				if (length >= 2)
					reader.ReadUnmanaged(out RpcId);
				if (length >= 3)
					reader.ReadUnmanaged(out RoleId);
				// For example, a count of 3 reads up to RoleId and leaves OpCode at value.OpCode
				// or 0.
				if (length >= 4)
					reader.ReadUnmanaged(out OpCode);
			}

            if (value == null)
			{
				value = new C2L_FriendApplyProc(){IsFromPool = IsFromPool, RpcId = RpcId, RoleId = RoleId, OpCode = OpCode};
			}
			else
			{
				value.IsFromPool = IsFromPool;
				value.RpcId = RpcId;
				value.RoleId = RoleId;
				value.OpCode = OpCode;
			}
		}
	}
}
namespace Proto
{
	/// <summary>
	/// This message has five members. The string RoleName sits between unmanaged values, which
	/// splits the write into three steps.
	/// </summary>
	[MemoryPackable]
	public class L2C_FriendApplyProcNotify: ProtoObject, IMemoryPackable<L2C_FriendApplyProcNotify>, IMemoryPackFormatterRegister
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }

		[MemoryPackOrder(1)]
		public long RoleId { get; set; }

		[MemoryPackOrder(2)]
		public string? RoleName { get; set; }

		[MemoryPackOrder(3)]
		public byte OpCode { get; set; }

		[Preserve]
		public static void RegisterFormatter()
        {
			if (!MemoryPackFormatterProvider.IsRegistered<L2C_FriendApplyProcNotify>())
            {
                MemoryPackFormatterProvider.Register(new L2C_FriendApplyProcNotifyFormatter());
            }

            if (!MemoryPackFormatterProvider.IsRegistered<L2C_FriendApplyProcNotify[]>())
            {
                MemoryPackFormatterProvider.Register(new MemoryPack.Formatters.ArrayFormatter<L2C_FriendApplyProcNotify>());
            }
        }
        [Preserve]
        private sealed class L2C_FriendApplyProcNotifyFormatter : MemoryPackFormatter<L2C_FriendApplyProcNotify>
        {
            [Preserve]
            public override void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, scoped ref L2C_FriendApplyProcNotify? value)
            {
                L2C_FriendApplyProcNotify.Serialize(ref writer, ref value);
			}

            [Preserve]
            public override void Deserialize(ref MemoryPackReader reader, scoped ref L2C_FriendApplyProcNotify? value)
            {
                L2C_FriendApplyProcNotify.Deserialize(ref reader, ref value);
            }
        }
        static L2C_FriendApplyProcNotify()
        {
			RegisterFormatter();
		}
		[Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, ref L2C_FriendApplyProcNotify? value) where TBufferWriter : class, IBufferWriter<byte>
		{
			if (value == null)
			{
				writer.WriteNullObjectHeader();
			}
			else
			{
				// The header claims 5 members, but only the first three go in this unmanaged
				// block. RoleName and OpCode follow in member order.
				writer.WriteUnmanagedWithObjectHeader(5, value.IsFromPool, value.RpcId, value.RoleId);
				writer.WriteString(value.RoleName);
				// OpCode comes after RoleName in member order, so it cannot join the block written
				// before the string and needs its own write.
				writer.WriteUnmanaged(value.OpCode);
			}
		}

		[Preserve]
		public static void Deserialize(ref MemoryPackReader reader, ref L2C_FriendApplyProcNotify? value)
		{
			if (!reader.TryReadObjectHeader(out byte length))
			{
				value = null;
				return;
			}

			bool IsFromPool;
			int RpcId;
			long RoleId;
			string? RoleName;
			byte OpCode;
			if (length == 5)
			{
				if (value == null)
				{
					// The reads mirror the three-step write: the unmanaged block, then the string,
					// then the trailing byte.
					reader.ReadUnmanaged(out IsFromPool, out RpcId, out RoleId);
					RoleName = reader.ReadString();
					reader.ReadUnmanaged(out OpCode);
				}
				else
				{
					IsFromPool = value.IsFromPool;
					RpcId = value.RpcId;
					RoleId = value.RoleId;
					RoleName = value.RoleName;
					OpCode = value.OpCode;
					reader.ReadUnmanaged(out IsFromPool);
					reader.ReadUnmanaged(out RpcId);
					reader.ReadUnmanaged(out RoleId);
					RoleName = reader.ReadString();
					reader.ReadUnmanaged(out OpCode);
				}

			}
			else
			{
				// A count above five throws. Shorter payloads are read only up to their count.
				if (length > 5)
                {
					MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(L2C_FriendApplyProcNotify), 5, length);
					return;
                }

				if (value == null)
				{
					IsFromPool = default;
					RpcId = default;
					RoleId = default;
					RoleName = default;
					OpCode = default;
				}
				else
				{
					IsFromPool = value.IsFromPool;
					RpcId = value.RpcId;
					RoleId = value.RoleId;
					RoleName = value.RoleName;
					OpCode = value.OpCode;
				}

				if (length >= 1)
					reader.ReadUnmanaged(out IsFromPool);
				if (length >= 2)
					reader.ReadUnmanaged(out RpcId);
				if (length >= 3)
					reader.ReadUnmanaged(out RoleId);
				// A count of 4 reads RoleName but stops before OpCode, which keeps its prior value
				// or 0.
				if (length >= 4)
					RoleName = reader.ReadString();
				if (length >= 5)
					reader.ReadUnmanaged(out OpCode);
			}

            // The gathered values are applied in one place, whether from a full or a shortened
            // payload.
            if (value == null)
			{
				value = new L2C_FriendApplyProcNotify(){IsFromPool = IsFromPool, RpcId = RpcId, RoleId = RoleId, RoleName = RoleName, OpCode = OpCode};
			}
			else
			{
				value.IsFromPool = IsFromPool;
				value.RpcId = RpcId;
				value.RoleId = RoleId;
				value.RoleName = RoleName;
				value.OpCode = OpCode;
			}
		}
	}
}
namespace Proto
{
	/// <summary>
	/// The only declared member is RpcId, so with IsFromPool the header count is 2.
	/// </summary>
	[MemoryPackable]
	public class C2F_Ping: ProtoObject, IMemoryPackable<C2F_Ping>, IMemoryPackFormatterRegister
	{
		[MemoryPackOrder(0)]
		public int RpcId { get; set; }

		[Preserve]
		public static void RegisterFormatter()
        {
			if (!MemoryPackFormatterProvider.IsRegistered<C2F_Ping>())
            {
                MemoryPackFormatterProvider.Register(new C2F_PingFormatter());
            }

            if (!MemoryPackFormatterProvider.IsRegistered<C2F_Ping[]>())
            {
                MemoryPackFormatterProvider.Register(new MemoryPack.Formatters.ArrayFormatter<C2F_Ping>());
            }
        }
        [Preserve]
        private sealed class C2F_PingFormatter : MemoryPackFormatter<C2F_Ping>
        {
            [Preserve]
            public override void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, scoped ref C2F_Ping? value)
            {
                C2F_Ping.Serialize(ref writer, ref value);
			}

            [Preserve]
            public override void Deserialize(ref MemoryPackReader reader, scoped ref C2F_Ping? value)
            {
                C2F_Ping.Deserialize(ref reader, ref value);
            }
        }
        static C2F_Ping()
        {
			RegisterFormatter();
		}
		[Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, ref C2F_Ping? value) where TBufferWriter : class, IBufferWriter<byte>
		{
			if (value == null)
			{
				writer.WriteNullObjectHeader();
			}
			else
			{
				// Both members are unmanaged, so the header and both values are written in one
				// call.
				writer.WriteUnmanagedWithObjectHeader(2, value.IsFromPool, value.RpcId);
			}
		}

		[Preserve]
		public static void Deserialize(ref MemoryPackReader reader, ref C2F_Ping? value)
		{
			if (!reader.TryReadObjectHeader(out byte length))
			{
				value = null;
				return;
			}

			bool IsFromPool;
			int RpcId;
			if (length == 2)
			{
				if (value == null)
				{
					// With no target object, the bool and the int are read together from one
					// block.
					reader.ReadUnmanaged(out IsFromPool, out RpcId);
				}
				else
				{
					IsFromPool = value.IsFromPool;
					RpcId = value.RpcId;
					reader.ReadUnmanaged(out IsFromPool);
					reader.ReadUnmanaged(out RpcId);
				}

			}
			else
			{
				// More than two members is rejected.
				if (length > 2)
                {
					MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(C2F_Ping), 2, length);
					return;
                }

				if (value == null)
				{
					IsFromPool = default;
					RpcId = default;
				}
				else
				{
					IsFromPool = value.IsFromPool;
					RpcId = value.RpcId;
				}

				if (length >= 1)
					reader.ReadUnmanaged(out IsFromPool);
				// A count of 1 leaves RpcId at value.RpcId or 0. A count of 0 leaves both members
				// at their starting values.
				if (length >= 2)
					reader.ReadUnmanaged(out RpcId);
			}

            // A null value gets a new object. Otherwise the passed object is updated in place.
            if (value == null)
			{
				value = new C2F_Ping(){IsFromPool = IsFromPool, RpcId = RpcId};
			}
			else
			{
				value.IsFromPool = IsFromPool;
				value.RpcId = RpcId;
			}
		}
	}
}
