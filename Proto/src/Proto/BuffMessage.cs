/*
 * Defines the buff-related messages and the MemoryPack code that turns each one into bytes and
 * back. Each class works the same way. Its static constructor registers a formatter with
 * MemoryPackFormatterProvider, and the nested formatter forwards to the class's static Serialize
 * and Deserialize. Those methods write or read an object header holding a member count, followed
 * by the members in a fixed order. The IsFromPool flag from ProtoObject is always the first member
 * and is included in that count. F2C_NotifyBuffList holds BuffInfo records, so any change to
 * BuffInfo's layout also changes the bytes of that message.
 */
namespace Proto
{
	/// <summary>
	/// Request record carrying an RPC id and a buff id. On the wire it has three members, because
	/// IsFromPool is counted alongside the two declared properties.
	/// </summary>
	[MemoryPack.MemoryPackableAttribute()]
	public class C2F_BuffSelect: ProtoObject, MemoryPack.IMemoryPackable<global::Proto.C2F_BuffSelect>, MemoryPack.IMemoryPackFormatterRegister
	{
		/// <summary>
		/// The static constructor runs before the type is first used, so the formatter exists
		/// before any lookup for this class. RegisterFormatter can also be called directly, since
		/// every registration inside it is guarded.
		/// </summary>
		static C2F_BuffSelect() => RegisterFormatter();
		/// <summary>
		/// Preserve keeps these members from being removed by code stripping.
		/// </summary>
		[MemoryPack.Internal.Preserve]
		public static void RegisterFormatter()
		{
			// Checking IsRegistered first means an earlier registration of this type, wherever it
			// was made, is kept rather than replaced.
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.C2F_BuffSelect>())
			{
				MemoryPack.MemoryPackFormatterProvider.Register(new C2F_BuffSelectFormatter());
			}

			// Arrays of this message get the library's array formatter, so C2F_BuffSelect[] can be
			// serialized with no further setup.
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.C2F_BuffSelect[]>())
			{
				MemoryPack.MemoryPackFormatterProvider.Register<global::Proto.C2F_BuffSelect[]>(new MemoryPack.Formatters.ArrayFormatter<global::Proto.C2F_BuffSelect>());
			}
		}
		[MemoryPack.Internal.Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.C2F_BuffSelect? value)
			where TBufferWriter : class, System.Buffers.IBufferWriter<byte>
		{
			// A null message is encoded as the null object header alone. Deserialize turns that
			// back into null when TryReadObjectHeader returns false.
			if (value == null)
			{
				writer.WriteNullObjectHeader();
				return;
			}
			// Writes the header with count 3, then IsFromPool, RpcId and BuffId back to back as
			// raw values. Deserialize must read them in exactly this order, and the count has to
			// change with any added member.
			writer.WriteUnmanagedWithObjectHeader(3, value.IsFromPool, value.RpcId, value.BuffId);
		}
		/// <summary>
		/// Order indexes start at 0 for the declared properties. Their position on the wire is one
		/// later, because IsFromPool is written first.
		/// </summary>
		[MemoryPack.MemoryPackOrderAttribute(0)]
		public int RpcId{get;set;}
		[MemoryPack.MemoryPackOrderAttribute(1)]
		public int BuffId{get;set;}
		[MemoryPack.Internal.Preserve]
		public static void Deserialize(ref MemoryPack.MemoryPackReader reader, scoped ref global::Proto.C2F_BuffSelect? value)
		{
			// A false result means a null header was read, so the caller's instance is dropped and
			// null is returned.
			if (!reader.TryReadObjectHeader(out var __count))
			{
				value = null;
				return;
			}
			// Exact-count path. With no target, all three values are read in one call into a new
			// object. With a target, the same fields are overwritten in place so the caller keeps
			// its instance.
			if (__count == 3)
			{
				if (value is null)
				{
					reader.ReadUnmanaged(out bool __IsFromPool, out int __RpcId, out int __BuffId);
					value = new C2F_BuffSelect (){IsFromPool=__IsFromPool, RpcId=__RpcId, BuffId=__BuffId, };
				}
				else
				{
				value.IsFromPool = reader.ReadUnmanaged<bool>();
				value.RpcId = reader.ReadUnmanaged<System.Int32>();
				value.BuffId = reader.ReadUnmanaged<System.Int32>();
				}
				return;
			}
			// A larger count than this class knows means a layout it cannot read, so it throws
			// rather than skipping unknown data.
			if (__count > 3)
			{
				MemoryPack.MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(global::Proto.C2F_BuffSelect), 3, __count);
				return;
			}
			// Shorter records are accepted. Each member starts from the existing instance or its
			// default, and only the first __count members are read. Example: __count 2 reads
			// IsFromPool and RpcId, and BuffId keeps its old value or 0.
			var __IsFromPool__ = value != null ? value.IsFromPool : default(bool);
			var __RpcId__ = value != null ? value.RpcId : default(System.Int32);
			var __BuffId__ = value != null ? value.BuffId : default(System.Int32);
			// The nested checks read members strictly in wire order, and each level stops once the
			// count is used up. With __count 1 only IsFromPool is read.
			if (__count != 0)
			{
				__IsFromPool__ = reader.ReadUnmanaged<bool>();
			if (__count != 1)
			{
				__RpcId__ = reader.ReadUnmanaged<System.Int32>();
			if (__count != 2)
			{
				__BuffId__ = reader.ReadUnmanaged<System.Int32>();
			}
			}
			}
			// When no instance was supplied, a fresh one receives the collected values. A zero
			// count therefore yields an object with every member at its default, not null.
			if (value is null)
			{
				value = new C2F_BuffSelect();
			}
			value.IsFromPool = __IsFromPool__!;
			value.RpcId = __RpcId__!;
			value.BuffId = __BuffId__!;
		}
		/// <summary>
		/// The formatter registered with the provider forwards to the static methods, so provider
		/// lookups and direct calls share one encoding.
		/// </summary>
		[MemoryPack.Internal.Preserve]
		private sealed class C2F_BuffSelectFormatter : MemoryPack.MemoryPackFormatter<global::Proto.C2F_BuffSelect>
		{
			[MemoryPack.Internal.Preserve]
			public override void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.C2F_BuffSelect? value)
			{
				global::Proto.C2F_BuffSelect.Serialize(ref writer, ref value);
			}
			[MemoryPack.Internal.Preserve]
			public override void Deserialize(ref MemoryPack.MemoryPackReader reader, scoped ref global::Proto.C2F_BuffSelect? value)
			{
				global::Proto.C2F_BuffSelect.Deserialize(ref reader, ref value);
			}
		}
	}
	/// <summary>
	/// Response record with RpcId, an Error code and a Message string. It has four members on the
	/// wire, including IsFromPool.
	/// </summary>
	[MemoryPack.MemoryPackableAttribute()]
	public class F2C_BuffSelect: ProtoObject, MemoryPack.IMemoryPackable<global::Proto.F2C_BuffSelect>, MemoryPack.IMemoryPackFormatterRegister
	{
		static F2C_BuffSelect() => RegisterFormatter();
		[MemoryPack.Internal.Preserve]
		public static void RegisterFormatter()
		{
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.F2C_BuffSelect>())
			{
				MemoryPack.MemoryPackFormatterProvider.Register(new F2C_BuffSelectFormatter());
			}

			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.F2C_BuffSelect[]>())
			{
				MemoryPack.MemoryPackFormatterProvider.Register<global::Proto.F2C_BuffSelect[]>(new MemoryPack.Formatters.ArrayFormatter<global::Proto.F2C_BuffSelect>());
			}
		}
		[MemoryPack.Internal.Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.F2C_BuffSelect? value)
			where TBufferWriter : class, System.Buffers.IBufferWriter<byte>
		{
			if (value == null)
			{
				writer.WriteNullObjectHeader();
				return;
			}
			// The three fixed-size values go out with the header in one call. Message follows
			// separately because a string has variable length, which makes it the last member read
			// back.
			writer.WriteUnmanagedWithObjectHeader(4, value.IsFromPool, value.RpcId, value.Error);
			writer.WriteString(value.Message);
		}
		[MemoryPack.MemoryPackOrderAttribute(0)]
		public int RpcId{get;set;}
		[MemoryPack.MemoryPackOrderAttribute(1)]
		public int Error{get;set;}
		[MemoryPack.MemoryPackOrderAttribute(2)]
		public string Message{get;set;}
		[MemoryPack.Internal.Preserve]
		public static void Deserialize(ref MemoryPack.MemoryPackReader reader, scoped ref global::Proto.F2C_BuffSelect? value)
		{
			if (!reader.TryReadObjectHeader(out var __count))
			{
				value = null;
				return;
			}
			// The exact-count path reads the three fixed-size values and then the string, matching
			// the order Serialize uses.
			if (__count == 4)
			{
				if (value is null)
				{
					reader.ReadUnmanaged(out bool __IsFromPool, out int __RpcId, out int __Error);
					var __Message = reader.ReadString();
					value = new F2C_BuffSelect (){IsFromPool=__IsFromPool, RpcId=__RpcId, Error=__Error, Message=__Message, };
				}
				else
				{
				value.IsFromPool = reader.ReadUnmanaged<bool>();
				value.RpcId = reader.ReadUnmanaged<System.Int32>();
				value.Error = reader.ReadUnmanaged<System.Int32>();
				value.Message = reader.ReadString();
				}
				return;
			}
			if (__count > 4)
			{
				MemoryPack.MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(global::Proto.F2C_BuffSelect), 4, __count);
				return;
			}
			// Short-record example: __count 3 reads IsFromPool, RpcId and Error, and leaves
			// Message as the existing text or null.
			var __IsFromPool__ = value != null ? value.IsFromPool : default(bool);
			var __RpcId__ = value != null ? value.RpcId : default(System.Int32);
			var __Error__ = value != null ? value.Error : default(System.Int32);
			var __Message__ = value != null ? value.Message : default(string);
			if (__count != 0)
			{
				__IsFromPool__ = reader.ReadUnmanaged<bool>();
			if (__count != 1)
			{
				__RpcId__ = reader.ReadUnmanaged<System.Int32>();
			if (__count != 2)
			{
				__Error__ = reader.ReadUnmanaged<System.Int32>();
			if (__count != 3)
			{
				__Message__ = reader.ReadString();
			}
			}
			}
			}
			if (value is null)
			{
				value = new F2C_BuffSelect();
			}
			value.IsFromPool = __IsFromPool__!;
			value.RpcId = __RpcId__!;
			value.Error = __Error__!;
			value.Message = __Message__!;
		}
		[MemoryPack.Internal.Preserve]
		private sealed class F2C_BuffSelectFormatter : MemoryPack.MemoryPackFormatter<global::Proto.F2C_BuffSelect>
		{
			[MemoryPack.Internal.Preserve]
			public override void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.F2C_BuffSelect? value)
			{
				global::Proto.F2C_BuffSelect.Serialize(ref writer, ref value);
			}
			[MemoryPack.Internal.Preserve]
			public override void Deserialize(ref MemoryPack.MemoryPackReader reader, scoped ref global::Proto.F2C_BuffSelect? value)
			{
				global::Proto.F2C_BuffSelect.Deserialize(ref reader, ref value);
			}
		}
	}
	/// <summary>
	/// Describes one buff: Guid, BuffId, a list of float parameters, LeftRound and two byte flags.
	/// It is sent on its own and also as the element type of F2C_NotifyBuffList.
	/// </summary>
	[MemoryPack.MemoryPackableAttribute()]
	public class BuffInfo: ProtoObject, MemoryPack.IMemoryPackable<global::Proto.BuffInfo>, MemoryPack.IMemoryPackFormatterRegister
	{
		static BuffInfo() => RegisterFormatter();
		[MemoryPack.Internal.Preserve]
		public static void RegisterFormatter()
		{
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.BuffInfo>())
			{
				MemoryPack.MemoryPackFormatterProvider.Register(new BuffInfoFormatter());
			}

			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.BuffInfo[]>())
			{
				MemoryPack.MemoryPackFormatterProvider.Register<global::Proto.BuffInfo[]>(new MemoryPack.Formatters.ArrayFormatter<global::Proto.BuffInfo>());
			}

			// ExParams needs a formatter for List<float>, registered here unless some other type
			// has already done so.
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::System.Collections.Generic.List<float>>())
			{
				MemoryPack.MemoryPackFormatterProvider.Register(new MemoryPack.Formatters.ListFormatter<float>());
			}
		}
		[MemoryPack.Internal.Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.BuffInfo? value)
			where TBufferWriter : class, System.Buffers.IBufferWriter<byte>
		{
			if (value == null)
			{
				writer.WriteNullObjectHeader();
				return;
			}
			// The member count is 7: IsFromPool plus six properties. The writes are split into
			// three runs around ExParams, because a list cannot be written as raw bytes. The
			// fixed-size values before and after it are each grouped into one call.
			writer.WriteUnmanagedWithObjectHeader(7, value.IsFromPool, value.Guid, value.BuffId);
			writer.WriteValue(value.ExParams);
			writer.WriteUnmanaged(value.LeftRound, value.bCanDelete, value.bShowBlock);
		}
		[MemoryPack.MemoryPackOrderAttribute(0)]
		public long Guid{get;set;}
		[MemoryPack.MemoryPackOrderAttribute(1)]
		public int BuffId{get;set;}
		[MemoryPack.MemoryPackOrderAttribute(2)]
		public System.Collections.Generic.List<float> ExParams{get;set;} = new ();
		[MemoryPack.MemoryPackOrderAttribute(3)]
		public int LeftRound{get;set;}
		/// <summary>
		/// The flags are single bytes, not bool, and are copied through as raw byte values in both
		/// directions.
		/// </summary>
		[MemoryPack.MemoryPackOrderAttribute(4)]
		public byte bCanDelete{get;set;}
		[MemoryPack.MemoryPackOrderAttribute(5)]
		public byte bShowBlock{get;set;}
		[MemoryPack.Internal.Preserve]
		public static void Deserialize(ref MemoryPack.MemoryPackReader reader, scoped ref global::Proto.BuffInfo? value)
		{
			if (!reader.TryReadObjectHeader(out var __count))
			{
				value = null;
				return;
			}
			// Reads mirror Serialize's three runs: the header values, then the list, then
			// LeftRound and both flags.
			if (__count == 7)
			{
				if (value is null)
				{
					reader.ReadUnmanaged(out bool __IsFromPool, out long __Guid, out int __BuffId);
					var __ExParams = reader.ReadValue<global::System.Collections.Generic.List<float>>();
					reader.ReadUnmanaged(out int __LeftRound, out byte __bCanDelete, out byte __bShowBlock);
					value = new BuffInfo (){IsFromPool=__IsFromPool, Guid=__Guid, BuffId=__BuffId, ExParams=__ExParams, LeftRound=__LeftRound, bCanDelete=__bCanDelete, bShowBlock=__bShowBlock, };
				}
				else
				{
				value.IsFromPool = reader.ReadUnmanaged<bool>();
				value.Guid = reader.ReadUnmanaged<System.Int64>();
				value.BuffId = reader.ReadUnmanaged<System.Int32>();
				// The current list is handed to the reader by ref, and the property is set to
				// whatever comes back. After the call, the reference held is the one the reader
				// returned.
				var __ExParams = value.ExParams;
				reader.ReadValue(ref __ExParams);
				value.ExParams = __ExParams;
				value.LeftRound = reader.ReadUnmanaged<System.Int32>();
				value.bCanDelete = reader.ReadUnmanaged<System.Byte>();
				value.bShowBlock = reader.ReadUnmanaged<System.Byte>();
				}
				return;
			}
			if (__count > 7)
			{
				MemoryPack.MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(global::Proto.BuffInfo), 7, __count);
				return;
			}
			var __IsFromPool__ = value != null ? value.IsFromPool : default(bool);
			var __Guid__ = value != null ? value.Guid : default(System.Int64);
			var __BuffId__ = value != null ? value.BuffId : default(System.Int32);
			// For a short record with no instance supplied, ExParams starts here as null rather
			// than as the initializer's empty list. It stays null when __count is 3 or less,
			// because its read is skipped.
			var __ExParams__ = value != null ? value.ExParams : default(global::System.Collections.Generic.List<float>);
			var __LeftRound__ = value != null ? value.LeftRound : default(System.Int32);
			var __bCanDelete__ = value != null ? value.bCanDelete : default(System.Byte);
			var __bShowBlock__ = value != null ? value.bShowBlock : default(System.Byte);
			// Example: __count 5 reads IsFromPool, Guid, BuffId, ExParams and LeftRound, and both
			// flags keep their earlier values or 0.
			if (__count != 0)
			{
				__IsFromPool__ = reader.ReadUnmanaged<bool>();
			if (__count != 1)
			{
				__Guid__ = reader.ReadUnmanaged<System.Int64>();
			if (__count != 2)
			{
				__BuffId__ = reader.ReadUnmanaged<System.Int32>();
			if (__count != 3)
			{
				reader.ReadValue(ref __ExParams__);
			if (__count != 4)
			{
				__LeftRound__ = reader.ReadUnmanaged<System.Int32>();
			if (__count != 5)
			{
				__bCanDelete__ = reader.ReadUnmanaged<System.Byte>();
			if (__count != 6)
			{
				__bShowBlock__ = reader.ReadUnmanaged<System.Byte>();
			}
			}
			}
			}
			}
			}
			}
			if (value is null)
			{
				value = new BuffInfo();
			}
			value.IsFromPool = __IsFromPool__!;
			value.Guid = __Guid__!;
			value.BuffId = __BuffId__!;
			value.ExParams = __ExParams__!;
			value.LeftRound = __LeftRound__!;
			value.bCanDelete = __bCanDelete__!;
			value.bShowBlock = __bShowBlock__!;
		}
		[MemoryPack.Internal.Preserve]
		private sealed class BuffInfoFormatter : MemoryPack.MemoryPackFormatter<global::Proto.BuffInfo>
		{
			[MemoryPack.Internal.Preserve]
			public override void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.BuffInfo? value)
			{
				global::Proto.BuffInfo.Serialize(ref writer, ref value);
			}
			[MemoryPack.Internal.Preserve]
			public override void Deserialize(ref MemoryPack.MemoryPackReader reader, scoped ref global::Proto.BuffInfo? value)
			{
				global::Proto.BuffInfo.Deserialize(ref reader, ref value);
			}
		}
	}
	/// <summary>
	/// Carries a list of BuffInfo records. Each element uses BuffInfo's own encoding, so the two
	/// types must stay in step.
	/// </summary>
	[MemoryPack.MemoryPackableAttribute()]
	public class F2C_NotifyBuffList: ProtoObject, MemoryPack.IMemoryPackable<global::Proto.F2C_NotifyBuffList>, MemoryPack.IMemoryPackFormatterRegister
	{
		static F2C_NotifyBuffList() => RegisterFormatter();
		[MemoryPack.Internal.Preserve]
		public static void RegisterFormatter()
		{
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.F2C_NotifyBuffList>())
			{
				MemoryPack.MemoryPackFormatterProvider.Register(new F2C_NotifyBuffListFormatter());
			}

			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.F2C_NotifyBuffList[]>())
			{
				MemoryPack.MemoryPackFormatterProvider.Register<global::Proto.F2C_NotifyBuffList[]>(new MemoryPack.Formatters.ArrayFormatter<global::Proto.F2C_NotifyBuffList>());
			}

			// Buffs is a list of another packable type, so its List<BuffInfo> formatter is
			// registered alongside this message's own.
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::System.Collections.Generic.List<global::Proto.BuffInfo>>())
			{
				MemoryPack.MemoryPackFormatterProvider.Register(new MemoryPack.Formatters.ListFormatter<global::Proto.BuffInfo>());
			}
		}
		[MemoryPack.Internal.Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.F2C_NotifyBuffList? value)
			where TBufferWriter : class, System.Buffers.IBufferWriter<byte>
		{
			if (value == null)
			{
				writer.WriteNullObjectHeader();
				return;
			}
			writer.WriteUnmanagedWithObjectHeader(2, value.IsFromPool);
			// Buffs is written through the list helper for packable elements, directly after the
			// one-value header run.
			MemoryPack.Formatters.ListFormatter.SerializePackable(ref writer, value.Buffs);
		}
		[MemoryPack.MemoryPackOrderAttribute(0)]
		public System.Collections.Generic.List<global::Proto.BuffInfo> Buffs{get;set;} = new ();
		[MemoryPack.Internal.Preserve]
		public static void Deserialize(ref MemoryPack.MemoryPackReader reader, scoped ref global::Proto.F2C_NotifyBuffList? value)
		{
			if (!reader.TryReadObjectHeader(out var __count))
			{
				value = null;
				return;
			}
			if (__count == 2)
			{
				if (value is null)
				{
					reader.ReadUnmanaged(out bool __IsFromPool);
					// Reads the list through the same packable helper Serialize used, so each
					// element is decoded with BuffInfo's layout.
					var __Buffs = MemoryPack.Formatters.ListFormatter.DeserializePackable<global::Proto.BuffInfo>(ref reader);
					value = new F2C_NotifyBuffList (){IsFromPool=__IsFromPool, Buffs=__Buffs, };
				}
				else
				{
				value.IsFromPool = reader.ReadUnmanaged<bool>();
				// As with BuffInfo.ExParams, the existing list is passed in by ref and the
				// property is set to the reader's result.
				var __Buffs = value.Buffs;
				MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref __Buffs);
				value.Buffs = __Buffs;
				}
				return;
			}
			if (__count > 2)
			{
				MemoryPack.MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(global::Proto.F2C_NotifyBuffList), 2, __count);
				return;
			}
			// Short record: __count 1 reads only IsFromPool, and Buffs keeps the existing list, or
			// null when no instance was supplied.
			var __IsFromPool__ = value != null ? value.IsFromPool : default(bool);
			var __Buffs__ = value != null ? value.Buffs : default(global::System.Collections.Generic.List<global::Proto.BuffInfo>);
			if (__count != 0)
			{
				__IsFromPool__ = reader.ReadUnmanaged<bool>();
			if (__count != 1)
			{
				MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref __Buffs__);
			}
			}
			if (value is null)
			{
				value = new F2C_NotifyBuffList();
			}
			value.IsFromPool = __IsFromPool__!;
			value.Buffs = __Buffs__!;
		}
		[MemoryPack.Internal.Preserve]
		private sealed class F2C_NotifyBuffListFormatter : MemoryPack.MemoryPackFormatter<global::Proto.F2C_NotifyBuffList>
		{
			[MemoryPack.Internal.Preserve]
			public override void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.F2C_NotifyBuffList? value)
			{
				global::Proto.F2C_NotifyBuffList.Serialize(ref writer, ref value);
			}
			[MemoryPack.Internal.Preserve]
			public override void Deserialize(ref MemoryPack.MemoryPackReader reader, scoped ref global::Proto.F2C_NotifyBuffList? value)
			{
				global::Proto.F2C_NotifyBuffList.Deserialize(ref reader, ref value);
			}
		}
	}
	/// <summary>
	/// Notice holding a list of 64-bit values in a property named Guid. Unlike BuffInfo.Guid, this
	/// property is a List&lt;long&gt;, not a single value.
	/// </summary>
	[MemoryPack.MemoryPackableAttribute()]
	public class F2C_BuffEffected: ProtoObject, MemoryPack.IMemoryPackable<global::Proto.F2C_BuffEffected>, MemoryPack.IMemoryPackFormatterRegister
	{
		static F2C_BuffEffected() => RegisterFormatter();
		[MemoryPack.Internal.Preserve]
		public static void RegisterFormatter()
		{
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.F2C_BuffEffected>())
			{
				MemoryPack.MemoryPackFormatterProvider.Register(new F2C_BuffEffectedFormatter());
			}

			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.F2C_BuffEffected[]>())
			{
				MemoryPack.MemoryPackFormatterProvider.Register<global::Proto.F2C_BuffEffected[]>(new MemoryPack.Formatters.ArrayFormatter<global::Proto.F2C_BuffEffected>());
			}

			// The Guid list needs a List<long> formatter, registered here if it is not present
			// yet.
			if (!MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::System.Collections.Generic.List<long>>())
			{
				MemoryPack.MemoryPackFormatterProvider.Register(new MemoryPack.Formatters.ListFormatter<long>());
			}
		}
		[MemoryPack.Internal.Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.F2C_BuffEffected? value)
			where TBufferWriter : class, System.Buffers.IBufferWriter<byte>
		{
			if (value == null)
			{
				writer.WriteNullObjectHeader();
				return;
			}
			writer.WriteUnmanagedWithObjectHeader(2, value.IsFromPool);
			// The list follows the header as one value, so the message has two members on the
			// wire: IsFromPool and Guid.
			writer.WriteValue(value.Guid);
		}
		[MemoryPack.MemoryPackOrderAttribute(0)]
		public System.Collections.Generic.List<long> Guid{get;set;} = new ();
		[MemoryPack.Internal.Preserve]
		public static void Deserialize(ref MemoryPack.MemoryPackReader reader, scoped ref global::Proto.F2C_BuffEffected? value)
		{
			if (!reader.TryReadObjectHeader(out var __count))
			{
				value = null;
				return;
			}
			if (__count == 2)
			{
				if (value is null)
				{
					reader.ReadUnmanaged(out bool __IsFromPool);
					var __Guid = reader.ReadValue<global::System.Collections.Generic.List<long>>();
					value = new F2C_BuffEffected (){IsFromPool=__IsFromPool, Guid=__Guid, };
				}
				else
				{
				value.IsFromPool = reader.ReadUnmanaged<bool>();
				// The existing list goes to the reader by ref and the property takes back whatever
				// the reader returns.
				var __Guid = value.Guid;
				reader.ReadValue(ref __Guid);
				value.Guid = __Guid;
				}
				return;
			}
			if (__count > 2)
			{
				MemoryPack.MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(global::Proto.F2C_BuffEffected), 2, __count);
				return;
			}
			// Short record: __count 1 reads IsFromPool only, leaving Guid as the existing list, or
			// null for a new object.
			var __IsFromPool__ = value != null ? value.IsFromPool : default(bool);
			var __Guid__ = value != null ? value.Guid : default(global::System.Collections.Generic.List<long>);
			if (__count != 0)
			{
				__IsFromPool__ = reader.ReadUnmanaged<bool>();
			if (__count != 1)
			{
				reader.ReadValue(ref __Guid__);
			}
			}
			if (value is null)
			{
				value = new F2C_BuffEffected();
			}
			value.IsFromPool = __IsFromPool__!;
			value.Guid = __Guid__!;
		}
		/// <summary>
		/// As in the other messages, this formatter only forwards, so the byte layout is defined in
		/// a single place, the static methods above.
		/// </summary>
		[MemoryPack.Internal.Preserve]
		private sealed class F2C_BuffEffectedFormatter : MemoryPack.MemoryPackFormatter<global::Proto.F2C_BuffEffected>
		{
			[MemoryPack.Internal.Preserve]
			public override void Serialize<TBufferWriter>(ref MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.F2C_BuffEffected? value)
			{
				global::Proto.F2C_BuffEffected.Serialize(ref writer, ref value);
			}
			[MemoryPack.Internal.Preserve]
			public override void Deserialize(ref MemoryPack.MemoryPackReader reader, scoped ref global::Proto.F2C_BuffEffected? value)
			{
				global::Proto.F2C_BuffEffected.Deserialize(ref reader, ref value);
			}
		}
	}
}
