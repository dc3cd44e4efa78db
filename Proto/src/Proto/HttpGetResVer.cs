/*
 * Defines five MemoryPack message types and how each turns into bytes and back. The first is an
 * HTTP request carrying platform, channel and mode strings. Two form a message-list request and
 * its reply, one holds movement data, and the last holds unit data that nests the movement type.
 * Each class registers its formatters from its static constructor, writes itself in a static
 * Serialize and reads itself in a static Deserialize, and a private nested formatter forwards the
 * library's calls to those two methods. Every record starts with an object header holding a member
 * count, then the inherited IsFromPool flag, then the declared properties in MemoryPackOrder.
 */
#pragma warning disable CS0169
#pragma warning disable CA1822
#pragma warning disable CS8618
#pragma warning disable CS8625
#pragma warning disable CS8632
#pragma warning disable CS8600
#pragma warning disable CS8602
using MemoryPack;
using System;
using System.Collections.Generic;
using Unity.Mathematics;
namespace Proto
{
	/// <summary>
	/// A request of three strings; on the wire it is a four-member record, because the inherited
	/// IsFromPool is written ahead of Platform, Channel and Mode.
	/// </summary>
	[MemoryPackable]
	public class HttpGetResVerRequest : ProtoObject, IMemoryPackable<HttpGetResVerRequest>, IMemoryPackFormatterRegister
	{
		/// <summary>
		/// A static constructor runs before the type is first used, so both formatters are already
		/// in the provider before MemoryPack looks up this type or its array.
		/// </summary>
		static HttpGetResVerRequest()
		{
			RegisterFormatter();
		}
		/// <summary>
		/// Serialize and Deserialize hard-code Platform, Channel, Mode in this order after
		/// IsFromPool, so wire position is order plus one; adding a property means a new position
		/// in both methods and a larger count.
		/// </summary>
		[MemoryPackOrder(0)]public string Platform { get; set; }
		[MemoryPackOrder(1)]public string Channel { get; set; }
		[MemoryPackOrder(2)]public string Mode { get; set; }
		/// <summary>
		/// Registers the type and its array formatter, each only when no formatter is present yet,
		/// so a repeat call or an earlier registration elsewhere is left untouched.
		/// </summary>
		[MemoryPack.Internal.Preserve]public static void RegisterFormatter()
		{
            if (!MemoryPackFormatterProvider.IsRegistered<HttpGetResVerRequest>())
            {
                MemoryPackFormatterProvider.Register(new HttpGetResVerRequestFormatter());
            }
            if (!MemoryPackFormatterProvider.IsRegistered<HttpGetResVerRequest[]>())
            {
                MemoryPackFormatterProvider.Register<HttpGetResVerRequest[]>(new MemoryPack.Formatters.ArrayFormatter<HttpGetResVerRequest>());
            }
        }

        #region RequestProperty
        #endregion

        #region HttpMethodBind
        #endregion

        #region HttpResponseProperty
        #endregion

        #region TargetEntityProperty
        #endregion

        /// <summary>
        /// Writes the header, then the members in the exact order Deserialize reads them; the
        /// reader has no field names to go by, only positions and the count.
        /// </summary>
        [MemoryPack.Internal.Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, ref HttpGetResVerRequest value)
            where TBufferWriter : class, System.Buffers.IBufferWriter<byte>
		{
			// A null instance becomes a null object header, which Deserialize maps back to null
			// without reading any members.
			if (value == null)
            {
                writer.WriteNullObjectHeader();
                return;
            }
			// The count 4 is IsFromPool plus the three strings; the bool goes out in the same call
			// as the header, and the strings follow because they are not unmanaged.
			writer.WriteUnmanagedWithObjectHeader(4, value.IsFromPool);
            writer.WriteString(value.Platform);
            writer.WriteString(value.Channel);
            writer.WriteString(value.Mode);
        }
		/// <summary>
		/// Fills value in place when given an instance, or creates one. A null header yields null,
		/// a count of exactly 4 takes the direct path, a larger count throws, and a smaller count
		/// reads only the leading members.
		/// </summary>
		[MemoryPack.Internal.Preserve]
		public static void Deserialize(ref MemoryPackReader reader, ref HttpGetResVerRequest value)
		{
            // The header's count tells how many members follow; older or shorter records are
            // handled by the fallback further down.
            if (!reader.TryReadObjectHeader(out var count))
            {
                value = null;
                return;
            }
            // Direct path for a record whose layout matches what Serialize writes.
            if (count == 4)
            {
                if (value == null)
                {
                    reader.ReadUnmanaged(out bool isFromPool);
                    var __Platform = reader.ReadString();
                    var __Channel = reader.ReadString();
                    var __Mode = reader.ReadString();
                    value = new HttpGetResVerRequest()
                    {
                        IsFromPool = isFromPool,
                        Platform = __Platform,
                        Channel = __Channel,
                        Mode = __Mode,
                    };
                    return;
                }
                else
                {
                    // Seeding locals from the current instance and then overwriting each from the
                    // reader fills the caller's object instead of allocating, so all four
                    // properties are replaced, not merged.
                    var isFromPool = value.IsFromPool;
                    var __Platform = value.Platform;
                    var __Channel = value.Channel;
                    var __Mode = value.Mode;
                    reader.ReadUnmanaged(out isFromPool);
                    __Platform = reader.ReadString();
                    __Channel = reader.ReadString();
                    __Mode = reader.ReadString();
                    value.IsFromPool = isFromPool;
                    value.Platform = __Platform;
                    value.Channel = __Channel;
                    value.Mode = __Mode;
                    return;
                }
            }
            // A record with more members than this type knows is rejected by the throwing helper,
            // since the extra bytes could not be skipped safely by position alone.
            if (count > 4)
            {
                MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof (HttpGetResVerRequest), 4, count);
                return;
            }
            {
            bool __isFromPool;
            string __Platform;
            string __Channel;
            string __Mode;
            // Members absent from a shorter record keep their current value on a reused instance,
            // or the type default on a new one.
            if (value == null)
            {
                __isFromPool = default;
                __Platform = default;
                __Channel = default;
                __Mode = default;
            }
            else
            {
                __isFromPool = value.IsFromPool;
                __Platform = value.Platform;
                __Channel = value.Channel;
                __Mode = value.Mode;
            }
            // Each nested check reads one more member while the count allows. Example: count 2
            // reads IsFromPool and Platform, leaving Channel and Mode as seeded, and count 0 reads
            // nothing, so a new instance gets false and three nulls.
            if (count != 0)
            {
                reader.ReadUnmanaged(out __isFromPool);
                if (count != 1)
                {
                    __Platform = reader.ReadString();
                    if (count != 2)
                    {
                        __Channel = reader.ReadString();
                        if (count != 3)
                        {
                            __Mode = reader.ReadString();
                        }
                    }
                }
            }
            if (value == null)
            {
                value = new HttpGetResVerRequest()
                {
                    IsFromPool = __isFromPool,
                    Platform = __Platform,
                    Channel = __Channel,
                    Mode = __Mode,
                };
            }
            else
            {
                value.IsFromPool = __isFromPool;
                value.Platform = __Platform;
                value.Channel = __Channel;
                value.Mode = __Mode;
            }
            }
        }

        /// <summary>
        /// This is the formatter RegisterFormatter puts in the provider; both overrides forward to
        /// the static methods, so lookup through the provider and direct calls share one
        /// implementation.
        /// </summary>
        [MemoryPack.Internal.Preserve]
        sealed class HttpGetResVerRequestFormatter : MemoryPackFormatter<HttpGetResVerRequest>
        {
            [MemoryPack.Internal.Preserve]
            public override void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, scoped ref HttpGetResVerRequest value)
            {
                HttpGetResVerRequest.Serialize(ref writer, ref value);
            }
			[MemoryPack.Internal.Preserve]
			public override void Deserialize(ref MemoryPackReader reader, scoped ref HttpGetResVerRequest value)
			{
                HttpGetResVerRequest.Deserialize(ref reader, ref value);
            }
        }
    }
}
namespace Proto
{
	/// <summary>
	/// Carries only an RpcId; on the wire a two-member record of IsFromPool and RpcId, both
	/// unmanaged.
	/// </summary>
	[MemoryPackable]
	public class C2G_MessageList : ProtoObject, IMemoryPackable<C2G_MessageList>, IMemoryPackFormatterRegister
	{
		static C2G_MessageList()
		{
			RegisterFormatter();
		}
		[MemoryPackOrder(0)]public int RpcId { get; set; }
		[MemoryPack.Internal.Preserve]public static void RegisterFormatter()
		{
            // Same register-if-absent pattern as the request type above: the type itself and its
            // array.
            if (!MemoryPackFormatterProvider.IsRegistered<C2G_MessageList>())
            {
                MemoryPackFormatterProvider.Register(new C2G_MessageListFormatter());
            }
            if (!MemoryPackFormatterProvider.IsRegistered<C2G_MessageList[]>())
            {
                MemoryPackFormatterProvider.Register<C2G_MessageList[]>(new MemoryPack.Formatters.ArrayFormatter<C2G_MessageList>());
            }
        }

        #region RequestProperty
        #endregion

        #region HttpMethodBind
        #endregion

        #region HttpResponseProperty
        #endregion

        #region TargetEntityProperty
        #endregion

        [MemoryPack.Internal.Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, ref C2G_MessageList value)
            where TBufferWriter : class, System.Buffers.IBufferWriter<byte>
		{
			if (value == null)
            {
                writer.WriteNullObjectHeader();
                return;
            }
			// Both members are unmanaged, so they are written back to back with the header in one
			// call, count 2; the reads below depend on that exact layout.
			writer.WriteUnmanagedWithObjectHeader(2, value.IsFromPool, value.RpcId);
        }
		[MemoryPack.Internal.Preserve]
		public static void Deserialize(ref MemoryPackReader reader, ref C2G_MessageList value)
		{
            if (!reader.TryReadObjectHeader(out var count))
            {
                value = null;
                return;
            }
            if (count == 2)
            {
                if (value == null)
                {
                    // One call reads the bool and then the int from the block the writer produced.
                    reader.ReadUnmanaged(out bool isFromPool, out int __RpcId);
                    value = new C2G_MessageList()
                    {
                        IsFromPool = isFromPool,
                        RpcId = __RpcId,
                    };
                    return;
                }
                else
                {
                    var isFromPool = value.IsFromPool;
                    var __RpcId = value.RpcId;
                    // Reading the two values with separate calls consumes the same bytes as the
                    // combined call, since they were written back to back.
                    reader.ReadUnmanaged(out isFromPool);
                    reader.ReadUnmanaged(out __RpcId);
                    value.IsFromPool = isFromPool;
                    value.RpcId = __RpcId;
                    return;
                }
            }
            // More than two members is an unknown layout and throws.
            if (count > 2)
            {
                MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof (C2G_MessageList), 2, count);
                return;
            }
            {
            bool __isFromPool;
            int __RpcId;
            if (value == null)
            {
                __isFromPool = default;
                __RpcId = default;
            }
            else
            {
                __isFromPool = value.IsFromPool;
                __RpcId = value.RpcId;
            }
            // Count 1 reads only IsFromPool, so RpcId stays 0 on a new instance or keeps the
            // earlier number on a reused one.
            if (count != 0)
            {
                reader.ReadUnmanaged(out __isFromPool);
                if (count != 1)
                {
                    reader.ReadUnmanaged(out __RpcId);
                }
            }
            if (value == null)
            {
                value = new C2G_MessageList()
                {
                    IsFromPool = __isFromPool,
                    RpcId = __RpcId,
                };
            }
            else
            {
                value.IsFromPool = __isFromPool;
                value.RpcId = __RpcId;
            }
            }
        }

        /// <summary>
        /// Forwards the provider's calls to the static Serialize and Deserialize of
        /// C2G_MessageList.
        /// </summary>
        [MemoryPack.Internal.Preserve]
        sealed class C2G_MessageListFormatter : MemoryPackFormatter<C2G_MessageList>
        {
            [MemoryPack.Internal.Preserve]
            public override void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, scoped ref C2G_MessageList value)
            {
                C2G_MessageList.Serialize(ref writer, ref value);
            }
			[MemoryPack.Internal.Preserve]
			public override void Deserialize(ref MemoryPackReader reader, scoped ref C2G_MessageList value)
			{
                C2G_MessageList.Deserialize(ref reader, ref value);
            }
        }
    }
}
namespace Proto
{
	/// <summary>
	/// Reply record holding RpcId, an Error code, a Message string, a list of raw byte arrays and a
	/// hasNext flag; with IsFromPool that makes six members.
	/// </summary>
	[MemoryPackable]
	public class G2C_MessageList : ProtoObject, IMemoryPackable<G2C_MessageList>, IMemoryPackFormatterRegister
	{
		static G2C_MessageList()
		{
			RegisterFormatter();
		}
		/// <summary>
		/// Starts list empty so a reply built in code can be filled with Add straight away.
		/// </summary>
		public G2C_MessageList()
		{
			this.list = new System.Collections.Generic.List<byte[]>();
		}
		[MemoryPackOrder(0)]public int RpcId { get; set; }
		[MemoryPackOrder(1)]public int Error { get; set; }
		[MemoryPackOrder(2)]public string Message { get; set; }
		/// <summary>
		/// Each element is an opaque byte array; this type does not interpret the contents.
		/// </summary>
		[MemoryPackOrder(3)]public System.Collections.Generic.List<byte[]> list { get; set; }
		[MemoryPackOrder(4)]public bool hasNext { get; set; }
		[MemoryPack.Internal.Preserve]public static void RegisterFormatter()
		{
            if (!MemoryPackFormatterProvider.IsRegistered<G2C_MessageList>())
            {
                MemoryPackFormatterProvider.Register(new G2C_MessageListFormatter());
            }
            if (!MemoryPackFormatterProvider.IsRegistered<G2C_MessageList[]>())
            {
                MemoryPackFormatterProvider.Register<G2C_MessageList[]>(new MemoryPack.Formatters.ArrayFormatter<G2C_MessageList>());
            }
            // list needs a formatter for List<byte[]> and one for each byte[] element; registering
            // both here means this type does not depend on another type having registered them
            // first.
            if (!MemoryPackFormatterProvider.IsRegistered<System.Collections.Generic.List<byte[]>>())
            {
                MemoryPackFormatterProvider.Register<System.Collections.Generic.List<byte[]>>(new MemoryPack.Formatters.ListFormatter<byte[]>());
            }
            if (!MemoryPackFormatterProvider.IsRegistered<byte[]>())
            {
                MemoryPackFormatterProvider.Register<byte[]>(new MemoryPack.Formatters.ArrayFormatter<byte>());
            }
        }

        #region RequestProperty
        #endregion

        #region HttpMethodBind
        #endregion

        #region HttpResponseProperty
        #endregion

        #region TargetEntityProperty
        #endregion

        [MemoryPack.Internal.Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, ref G2C_MessageList value)
            where TBufferWriter : class, System.Buffers.IBufferWriter<byte>
		{
			if (value == null)
            {
                writer.WriteNullObjectHeader();
                return;
            }
			// IsFromPool, RpcId and Error are unmanaged and first in order, so they go out with
			// the header in one block, count 6; Message and list need their own formatters, and
			// hasNext follows them because of its order.
			writer.WriteUnmanagedWithObjectHeader(6, value.IsFromPool, value.RpcId, value.Error);
            writer.WriteString(value.Message);
            writer.WriteValue(value.list);
            writer.WriteUnmanaged(value.hasNext);
        }
		[MemoryPack.Internal.Preserve]
		public static void Deserialize(ref MemoryPackReader reader, ref G2C_MessageList value)
		{
            if (!reader.TryReadObjectHeader(out var count))
            {
                value = null;
                return;
            }
            if (count == 6)
            {
                if (value == null)
                {
                    reader.ReadUnmanaged(out bool isFromPool, out int __RpcId, out int __Error);
                    var __Message = reader.ReadString();
                    // Reads the list through the provider formatter registered in
                    // RegisterFormatter.
                    var __list = reader.ReadValue<System.Collections.Generic.List<byte[]>>();
                    reader.ReadUnmanaged(out bool __hasNext);
                    value = new G2C_MessageList()
                    {
                        IsFromPool = isFromPool,
                        RpcId = __RpcId,
                        Error = __Error,
                        Message = __Message,
                        list = __list,
                        hasNext = __hasNext,
                    };
                    return;
                }
                else
                {
                    var isFromPool = value.IsFromPool;
                    var __RpcId = value.RpcId;
                    var __Error = value.Error;
                    var __Message = value.Message;
                    // Copying the current list into __list matters here, unlike the scalars:
                    // ReadValue takes it by ref, so the formatter receives the existing list
                    // object.
                    var __list = value.list;
                    var __hasNext = value.hasNext;
                    reader.ReadUnmanaged(out isFromPool);
                    reader.ReadUnmanaged(out __RpcId);
                    reader.ReadUnmanaged(out __Error);
                    __Message = reader.ReadString();
                    reader.ReadValue(ref __list);
                    reader.ReadUnmanaged(out __hasNext);
                    value.IsFromPool = isFromPool;
                    value.RpcId = __RpcId;
                    value.Error = __Error;
                    value.Message = __Message;
                    value.list = __list;
                    value.hasNext = __hasNext;
                    return;
                }
            }
            // A record with more than six members throws.
            if (count > 6)
            {
                MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof (G2C_MessageList), 6, count);
                return;
            }
            {
            bool __isFromPool;
            int __RpcId;
            int __Error;
            string __Message;
            System.Collections.Generic.List<byte[]> __list;
            bool __hasNext;
            if (value == null)
            {
                __isFromPool = default;
                __RpcId = default;
                __Error = default;
                __Message = default;
                __list = default;
                __hasNext = default;
            }
            else
            {
                __isFromPool = value.IsFromPool;
                __RpcId = value.RpcId;
                __Error = value.Error;
                __Message = value.Message;
                __list = value.list;
                __hasNext = value.hasNext;
            }
            // Each level reads one more member in wire order. Example: count 4 reads IsFromPool,
            // RpcId, Error and Message, leaving list and hasNext untouched on a reused reply, or
            // null and false on a new one.
            if (count != 0)
            {
                reader.ReadUnmanaged(out __isFromPool);
                if (count != 1)
                {
                    reader.ReadUnmanaged(out __RpcId);
                    if (count != 2)
                    {
                        reader.ReadUnmanaged(out __Error);
                        if (count != 3)
                        {
                            __Message = reader.ReadString();
                            if (count != 4)
                            {
                                reader.ReadValue(ref __list);
                                if (count != 5)
                                {
                                    reader.ReadUnmanaged(out __hasNext);
                                }
                            }
                        }
                    }
                }
            }
            // The object initializer runs after the constructor, so a new reply takes list from
            // __list; when the record stopped before list, the constructor's empty list is
            // replaced by null.
            if (value == null)
            {
                value = new G2C_MessageList()
                {
                    IsFromPool = __isFromPool,
                    RpcId = __RpcId,
                    Error = __Error,
                    Message = __Message,
                    list = __list,
                    hasNext = __hasNext,
                };
            }
            else
            {
                value.IsFromPool = __isFromPool;
                value.RpcId = __RpcId;
                value.Error = __Error;
                value.Message = __Message;
                value.list = __list;
                value.hasNext = __hasNext;
            }
            }
        }

        /// <summary>
        /// Forwards the provider's calls to the static Serialize and Deserialize of
        /// G2C_MessageList.
        /// </summary>
        [MemoryPack.Internal.Preserve]
        sealed class G2C_MessageListFormatter : MemoryPackFormatter<G2C_MessageList>
        {
            [MemoryPack.Internal.Preserve]
            public override void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, scoped ref G2C_MessageList value)
            {
                G2C_MessageList.Serialize(ref writer, ref value);
            }
			[MemoryPack.Internal.Preserve]
			public override void Deserialize(ref MemoryPackReader reader, scoped ref G2C_MessageList value)
			{
                G2C_MessageList.Deserialize(ref reader, ref value);
            }
        }
    }
}
namespace Proto
{
	/// <summary>
	/// Movement data: a list of float3 points, a quaternion rotation and an int turn speed; the
	/// Unity.Mathematics value types are written as raw unmanaged bytes.
	/// </summary>
	[MemoryPackable]
	public class MoveInfo : ProtoObject, IMemoryPackable<MoveInfo>, IMemoryPackFormatterRegister
	{
		static MoveInfo()
		{
			RegisterFormatter();
		}
		/// <summary>
		/// Starts Points empty so code building a MoveInfo can add points directly.
		/// </summary>
		public MoveInfo()
		{
			this.Points = new System.Collections.Generic.List<float3>();
		}
		[MemoryPackOrder(0)]public System.Collections.Generic.List<float3> Points { get; set; }
		[MemoryPackOrder(1)]public quaternion Rotation { get; set; }
		[MemoryPackOrder(2)]public int TurnSpeed { get; set; }
		[MemoryPack.Internal.Preserve]public static void RegisterFormatter()
		{
            if (!MemoryPackFormatterProvider.IsRegistered<MoveInfo>())
            {
                MemoryPackFormatterProvider.Register(new MoveInfoFormatter());
            }
            if (!MemoryPackFormatterProvider.IsRegistered<MoveInfo[]>())
            {
                MemoryPackFormatterProvider.Register<MoveInfo[]>(new MemoryPack.Formatters.ArrayFormatter<MoveInfo>());
            }
            // Registers a List<float3> formatter for Points alongside the type and its array.
            if (!MemoryPackFormatterProvider.IsRegistered<System.Collections.Generic.List<float3>>())
            {
                MemoryPackFormatterProvider.Register<System.Collections.Generic.List<float3>>(new MemoryPack.Formatters.ListFormatter<float3>());
            }
        }

        #region RequestProperty
        #endregion

        #region HttpMethodBind
        #endregion

        #region HttpResponseProperty
        #endregion

        #region TargetEntityProperty
        #endregion

        [MemoryPack.Internal.Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, ref MoveInfo value)
            where TBufferWriter : class, System.Buffers.IBufferWriter<byte>
		{
			if (value == null)
            {
                writer.WriteNullObjectHeader();
                return;
            }
			// Only IsFromPool fits in the header block, since Points is a list and comes next;
			// Rotation and TurnSpeed are unmanaged but follow Points, so they go in a second block
			// after it. The count 4 covers all four.
			writer.WriteUnmanagedWithObjectHeader(4, value.IsFromPool);
            writer.WriteValue(value.Points);
            writer.WriteUnmanaged(value.Rotation, value.TurnSpeed);
        }
		[MemoryPack.Internal.Preserve]
		public static void Deserialize(ref MemoryPackReader reader, ref MoveInfo value)
		{
            if (!reader.TryReadObjectHeader(out var count))
            {
                value = null;
                return;
            }
            if (count == 4)
            {
                if (value == null)
                {
                    reader.ReadUnmanaged(out bool isFromPool);
                    var __Points = reader.ReadValue<System.Collections.Generic.List<float3>>();
                    // Rotation and TurnSpeed are read as one block, matching the single
                    // WriteUnmanaged call that wrote them.
                    reader.ReadUnmanaged(out quaternion __Rotation, out int __TurnSpeed);
                    value = new MoveInfo()
                    {
                        IsFromPool = isFromPool,
                        Points = __Points,
                        Rotation = __Rotation,
                        TurnSpeed = __TurnSpeed,
                    };
                    return;
                }
                else
                {
                    var isFromPool = value.IsFromPool;
                    var __Points = value.Points;
                    var __Rotation = value.Rotation;
                    var __TurnSpeed = value.TurnSpeed;
                    reader.ReadUnmanaged(out isFromPool);
                    // Points is passed by ref holding the instance's current list, so the list
                    // formatter receives that existing object.
                    reader.ReadValue(ref __Points);
                    // Reading Rotation and then TurnSpeed separately takes the same bytes as the
                    // combined read, as the two were written back to back.
                    reader.ReadUnmanaged(out __Rotation);
                    reader.ReadUnmanaged(out __TurnSpeed);
                    value.IsFromPool = isFromPool;
                    value.Points = __Points;
                    value.Rotation = __Rotation;
                    value.TurnSpeed = __TurnSpeed;
                    return;
                }
            }
            // More than four members throws.
            if (count > 4)
            {
                MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof (MoveInfo), 4, count);
                return;
            }
            {
            bool __isFromPool;
            System.Collections.Generic.List<float3> __Points;
            quaternion __Rotation;
            int __TurnSpeed;
            if (value == null)
            {
                __isFromPool = default;
                __Points = default;
                __Rotation = default;
                __TurnSpeed = default;
            }
            else
            {
                __isFromPool = value.IsFromPool;
                __Points = value.Points;
                __Rotation = value.Rotation;
                __TurnSpeed = value.TurnSpeed;
            }
            // Example: count 3 reads IsFromPool, Points and Rotation; TurnSpeed keeps its old
            // value on a reused instance or is 0 on a new one.
            if (count != 0)
            {
                reader.ReadUnmanaged(out __isFromPool);
                if (count != 1)
                {
                    reader.ReadValue(ref __Points);
                    if (count != 2)
                    {
                        reader.ReadUnmanaged(out __Rotation);
                        if (count != 3)
                        {
                            reader.ReadUnmanaged(out __TurnSpeed);
                        }
                    }
                }
            }
            // As with the reply type, a new instance gets Points from __Points, so a record ending
            // before Points leaves it null, not the constructor's empty list.
            if (value == null)
            {
                value = new MoveInfo()
                {
                    IsFromPool = __isFromPool,
                    Points = __Points,
                    Rotation = __Rotation,
                    TurnSpeed = __TurnSpeed,
                };
            }
            else
            {
                value.IsFromPool = __isFromPool;
                value.Points = __Points;
                value.Rotation = __Rotation;
                value.TurnSpeed = __TurnSpeed;
            }
            }
        }

        /// <summary>
        /// Forwards the provider's calls to the static Serialize and Deserialize of MoveInfo.
        /// </summary>
        [MemoryPack.Internal.Preserve]
        sealed class MoveInfoFormatter : MemoryPackFormatter<MoveInfo>
        {
            [MemoryPack.Internal.Preserve]
            public override void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, scoped ref MoveInfo value)
            {
                MoveInfo.Serialize(ref writer, ref value);
            }
			[MemoryPack.Internal.Preserve]
			public override void Deserialize(ref MemoryPackReader reader, scoped ref MoveInfo value)
			{
                MoveInfo.Deserialize(ref reader, ref value);
            }
        }
    }
}
namespace Proto
{
	/// <summary>
	/// Unit record: UnitId, ConfigId, Type, Position and Forward vectors, an int-to-long map KV and
	/// a nested MoveInfo, giving eight members with IsFromPool.
	/// </summary>
	[MemoryPackable]
	public class UnitInfo : ProtoObject, IMemoryPackable<UnitInfo>, IMemoryPackFormatterRegister
	{
		static UnitInfo()
		{
			RegisterFormatter();
		}
		/// <summary>
		/// KV starts empty so code can add entries at once; Deserialize replaces it with whatever
		/// it read, null included.
		/// </summary>
		public UnitInfo()
		{
			this.KV = new System.Collections.Generic.Dictionary<int, long>();
		}
		[MemoryPackOrder(0)]public long UnitId { get; set; }
		[MemoryPackOrder(1)]public int ConfigId { get; set; }
		[MemoryPackOrder(2)]public int Type { get; set; }
		[MemoryPackOrder(3)]public float3 Position { get; set; }
		[MemoryPackOrder(4)]public float3 Forward { get; set; }
		[MemoryPackOrder(5)]public System.Collections.Generic.Dictionary<int, long> KV { get; set; }
		[MemoryPackOrder(6)]public MoveInfo MoveInfo { get; set; }
		[MemoryPack.Internal.Preserve]public static void RegisterFormatter()
		{
            if (!MemoryPackFormatterProvider.IsRegistered<UnitInfo>())
            {
                MemoryPackFormatterProvider.Register(new UnitInfoFormatter());
            }
            if (!MemoryPackFormatterProvider.IsRegistered<UnitInfo[]>())
            {
                MemoryPackFormatterProvider.Register<UnitInfo[]>(new MemoryPack.Formatters.ArrayFormatter<UnitInfo>());
            }
            // Registers the dictionary formatter for KV. MoveInfo is not registered here; its own
            // static constructor registers it.
            if (!MemoryPackFormatterProvider.IsRegistered<System.Collections.Generic.Dictionary<int, long>>())
            {
                MemoryPackFormatterProvider.Register<System.Collections.Generic.Dictionary<int, long>>(new MemoryPack.Formatters.DictionaryFormatter<int, long>());
            }
        }

        #region RequestProperty
        #endregion

        #region HttpMethodBind
        #endregion

        #region HttpResponseProperty
        #endregion

        #region TargetEntityProperty
        #endregion

        [MemoryPack.Internal.Preserve]
		public static void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, ref UnitInfo value)
            where TBufferWriter : class, System.Buffers.IBufferWriter<byte>
		{
			if (value == null)
            {
                writer.WriteNullObjectHeader();
                return;
            }
			// Count 8: the header block holds IsFromPool and the five unmanaged members from
			// UnitId to Forward, in declared order; KV and MoveInfo need formatters, so they
			// follow it.
			writer.WriteUnmanagedWithObjectHeader(8, value.IsFromPool, value.UnitId, value.ConfigId, value.Type, value.Position, value.Forward);
            writer.WriteValue(value.KV);
            // MoveInfo is written as a nested record with its own header and count, so a null
            // MoveInfo is a null header, and its count is checked separately from this record's
            // count of 8.
            writer.WritePackable(value.MoveInfo);
        }
		[MemoryPack.Internal.Preserve]
		public static void Deserialize(ref MemoryPackReader reader, ref UnitInfo value)
		{
            if (!reader.TryReadObjectHeader(out var count))
            {
                value = null;
                return;
            }
            if (count == 8)
            {
                if (value == null)
                {
                    // A single read takes the whole unmanaged block in the order the header call
                    // wrote it.
                    reader.ReadUnmanaged(out bool isFromPool, out long __UnitId, out int __ConfigId, out int __Type, out float3 __Position, out float3 __Forward);
                    var __KV = reader.ReadValue<System.Collections.Generic.Dictionary<int, long>>();
                    // The nested MoveInfo goes through MoveInfo's own deserializer, including its
                    // handling of a shorter record.
                    var __MoveInfo = reader.ReadPackable<MoveInfo>();
                    value = new UnitInfo()
                    {
                        IsFromPool = isFromPool,
                        UnitId = __UnitId,
                        ConfigId = __ConfigId,
                        Type = __Type,
                        Position = __Position,
                        Forward = __Forward,
                        KV = __KV,
                        MoveInfo = __MoveInfo,
                    };
                    return;
                }
                else
                {
                    var isFromPool = value.IsFromPool;
                    var __UnitId = value.UnitId;
                    var __ConfigId = value.ConfigId;
                    var __Type = value.Type;
                    var __Position = value.Position;
                    var __Forward = value.Forward;
                    var __KV = value.KV;
                    // KV and MoveInfo are seeded from the instance so ReadValue and ReadPackable
                    // receive the existing dictionary and MoveInfo by ref; the other members are
                    // just overwritten.
                    var __MoveInfo = value.MoveInfo;
                    reader.ReadUnmanaged(out isFromPool);
                    reader.ReadUnmanaged(out __UnitId);
                    reader.ReadUnmanaged(out __ConfigId);
                    reader.ReadUnmanaged(out __Type);
                    reader.ReadUnmanaged(out __Position);
                    reader.ReadUnmanaged(out __Forward);
                    reader.ReadValue(ref __KV);
                    reader.ReadPackable(ref __MoveInfo);
                    value.IsFromPool = isFromPool;
                    value.UnitId = __UnitId;
                    value.ConfigId = __ConfigId;
                    value.Type = __Type;
                    value.Position = __Position;
                    value.Forward = __Forward;
                    value.KV = __KV;
                    value.MoveInfo = __MoveInfo;
                    return;
                }
            }
            // More than eight members throws.
            if (count > 8)
            {
                MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof (UnitInfo), 8, count);
                return;
            }
            {
            bool __isFromPool;
            long __UnitId;
            int __ConfigId;
            int __Type;
            float3 __Position;
            float3 __Forward;
            System.Collections.Generic.Dictionary<int, long> __KV;
            MoveInfo __MoveInfo;
            if (value == null)
            {
                __isFromPool = default;
                __UnitId = default;
                __ConfigId = default;
                __Type = default;
                __Position = default;
                __Forward = default;
                __KV = default;
                __MoveInfo = default;
            }
            else
            {
                __isFromPool = value.IsFromPool;
                __UnitId = value.UnitId;
                __ConfigId = value.ConfigId;
                __Type = value.Type;
                __Position = value.Position;
                __Forward = value.Forward;
                __KV = value.KV;
                __MoveInfo = value.MoveInfo;
            }
            // Example: count 6 reads IsFromPool through Forward, so KV and MoveInfo keep their
            // previous values on a reused instance, or are null on a new one, replacing the
            // constructor's empty dictionary.
            if (count != 0)
            {
                reader.ReadUnmanaged(out __isFromPool);
                if (count != 1)
                {
                    reader.ReadUnmanaged(out __UnitId);
                    if (count != 2)
                    {
                        reader.ReadUnmanaged(out __ConfigId);
                        if (count != 3)
                        {
                            reader.ReadUnmanaged(out __Type);
                            if (count != 4)
                            {
                                reader.ReadUnmanaged(out __Position);
                                if (count != 5)
                                {
                                    reader.ReadUnmanaged(out __Forward);
                                    if (count != 6)
                                    {
                                        reader.ReadValue(ref __KV);
                                        if (count != 7)
                                        {
                                            reader.ReadPackable(ref __MoveInfo);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            if (value == null)
            {
                value = new UnitInfo()
                {
                    IsFromPool = __isFromPool,
                    UnitId = __UnitId,
                    ConfigId = __ConfigId,
                    Type = __Type,
                    Position = __Position,
                    Forward = __Forward,
                    KV = __KV,
                    MoveInfo = __MoveInfo,
                };
            }
            else
            {
                value.IsFromPool = __isFromPool;
                value.UnitId = __UnitId;
                value.ConfigId = __ConfigId;
                value.Type = __Type;
                value.Position = __Position;
                value.Forward = __Forward;
                value.KV = __KV;
                value.MoveInfo = __MoveInfo;
            }
            }
        }

        /// <summary>
        /// Forwards the provider's calls to the static Serialize and Deserialize of UnitInfo.
        /// </summary>
        [MemoryPack.Internal.Preserve]
        sealed class UnitInfoFormatter : MemoryPackFormatter<UnitInfo>
        {
            [MemoryPack.Internal.Preserve]
            public override void Serialize<TBufferWriter>(ref MemoryPackWriter<TBufferWriter> writer, scoped ref UnitInfo value)
            {
                UnitInfo.Serialize(ref writer, ref value);
            }
			[MemoryPack.Internal.Preserve]
			public override void Deserialize(ref MemoryPackReader reader, scoped ref UnitInfo value)
			{
                UnitInfo.Deserialize(ref reader, ref value);
            }
        }
    }
}
