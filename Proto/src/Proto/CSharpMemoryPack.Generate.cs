/*
 * Defines MemoryPack wire formats for five message types: a monster list change, a container
 * operation request and its reply, and a container info request and its reply. Each class
 * registers its own formatter, its array formatter and any list formatters it needs from its
 * static constructor, so the first use of the type prepares the provider. Serialize writes an
 * object header carrying the member count, then every member in a fixed order starting with
 * IsFromPool, and Deserialize reads that same order back. Deserialize accepts payloads with fewer
 * members than the current count, filling only the members present, and throws when the count is
 * higher.
 */
namespace Proto
{
    public partial class F2C_MonsterInfoChange : Proto.ProtoObject, global::MemoryPack.IMemoryPackable<Proto.F2C_MonsterInfoChange>
    {
        /// <summary>
        /// Runs once before the type is first touched, so serialization through the provider finds
        /// the formatters below without any separate setup call.
        /// </summary>
        static F2C_MonsterInfoChange() => RegisterFormatter();

        [global::MemoryPack.Internal.Preserve]
        public static void RegisterFormatter()
        {
            // Each IsRegistered check keeps a later call from replacing a formatter already in the
            // provider, so calling RegisterFormatter more than once is harmless.
            if (!global::MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.F2C_MonsterInfoChange>())
            {
                global::MemoryPack.MemoryPackFormatterProvider.Register(new F2C_MonsterInfoChangeFormatter());
            }
            // The array formatter is registered alongside, so arrays of this message can be
            // serialized with no extra setup.
            if (!global::MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.F2C_MonsterInfoChange[]>())
            {
                global::MemoryPack.MemoryPackFormatterProvider.Register(new global::MemoryPack.Formatters.ArrayFormatter<global::Proto.F2C_MonsterInfoChange>());
            }
            // Both list members hold MonsterInfo items, so one List<MonsterInfo> formatter serves
            // both; if another type registered it first, this step is skipped.
            if (!global::MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::System.Collections.Generic.List<global::Proto.MonsterInfo>>())
            {
                global::MemoryPack.MemoryPackFormatterProvider.Register(new global::MemoryPack.Formatters.ListFormatter<global::Proto.MonsterInfo>());
            }
        }

        [global::MemoryPack.Internal.Preserve]
        public static void Serialize<TBufferWriter>(ref global::MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.F2C_MonsterInfoChange? value)
            where TBufferWriter : class, global::System.Buffers.IBufferWriter<byte>
        {
            // A null message becomes a bare null header with no members; Deserialize turns that
            // back into null when TryReadObjectHeader returns false.
            if (value == null)
            {
                writer.WriteNullObjectHeader();
                return;
            }

            // The 3 is the member count the reader checks: IsFromPool, AMonsters and BMonsters.
            // The same call writes IsFromPool right after the header. Changing this count without
            // changing the writes, or reordering the writes, makes existing payloads land in the
            // wrong members.
            writer.WriteUnmanagedWithObjectHeader(3, value.IsFromPool);
            // Both lists go through SerializePackable with MonsterInfo items; AMonsters must be
            // written before BMonsters to match the order Deserialize reads them.
            global::MemoryPack.Formatters.ListFormatter.SerializePackable<global::Proto.MonsterInfo, TBufferWriter>(ref writer, value.AMonsters);
            global::MemoryPack.Formatters.ListFormatter.SerializePackable<global::Proto.MonsterInfo, TBufferWriter>(ref writer, value.BMonsters);
        }

        [global::MemoryPack.Internal.Preserve]
        public static void Deserialize(ref global::MemoryPack.MemoryPackReader reader, scoped ref global::Proto.F2C_MonsterInfoChange? value)
        {
            // A null header ends reading with value set to null, replacing any instance the caller
            // passed in.
            if (!reader.TryReadObjectHeader(out var length))
            {
                value = null;
                return;
            }

            // A count equal to the current member count takes the direct path, reading every
            // member with no per-member switch.
            if (length == 3)
            {
                if (value == null)
                {
                    // With no instance passed in, the members are read into locals and a new
                    // object is built, so the lists come from the payload rather than from the
                    // property initializers.
                    reader.ReadUnmanaged(out bool __IsFromPool);
                    var __AMonsters = global::MemoryPack.Formatters.ListFormatter.DeserializePackable<global::Proto.MonsterInfo>(ref reader);
                    var __BMonsters = global::MemoryPack.Formatters.ListFormatter.DeserializePackable<global::Proto.MonsterInfo>(ref reader);

                    value = new F2C_MonsterInfoChange() { IsFromPool = __IsFromPool, AMonsters = __AMonsters, BMonsters = __BMonsters };
                }
                else
                {
                    // With an instance passed in, its current members seed the locals and the list
                    // locals go by ref to DeserializePackable, so the list formatter receives the
                    // existing lists; the results are written back into the caller's instance.
                    var __IsFromPool = value!.IsFromPool;
                    var __AMonsters = value!.AMonsters;
                    var __BMonsters = value!.BMonsters;
                    reader.ReadUnmanaged(out __IsFromPool);
                    global::MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref __AMonsters);
                    global::MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref __BMonsters);

                    value.IsFromPool = __IsFromPool;
                    value.AMonsters = __AMonsters!;
                    value.BMonsters = __BMonsters!;
                }
            }
            else if (length > 3)
            {
                // More members than this type knows cannot be mapped, so the payload is rejected
                // with the expected count 3 and the received count instead of skipping the extra
                // data.
                global::MemoryPack.MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(global::Proto.F2C_MonsterInfoChange), 3, length);
                return;
            }
            else
            {
                // A count below 3 means the payload holds only a leading subset of the members;
                // anything past that count is left unread.
                bool __IsFromPool;
                global::System.Collections.Generic.List<global::Proto.MonsterInfo>? __AMonsters;
                global::System.Collections.Generic.List<global::Proto.MonsterInfo>? __BMonsters;
                // Members missing from the payload keep the defaults when a new object is built,
                // or the passed instance's current values when one is given.
                if (value == null)
                {
                    // With no instance, an absent list stays null and the initializer further down
                    // assigns that null, overriding the empty list from the property default. For
                    // example, length 1 gives IsFromPool from the payload and null for both lists.
                    __IsFromPool = default!;
                    __AMonsters = default!;
                    __BMonsters = default!;
                }
                else
                {
                    __IsFromPool = value.IsFromPool;
                    __AMonsters = value.AMonsters;
                    __BMonsters = value.BMonsters;
                }

                // Each case reads exactly the first length members in wire order, so reading stops
                // at the end of this object's data; length 2 reads IsFromPool and AMonsters and
                // leaves BMonsters as seeded above.
                switch (length)
                {
                    case 0: break;
                    case 1:
                        reader.ReadUnmanaged(out __IsFromPool);
                        break;
                    case 2:
                        reader.ReadUnmanaged(out __IsFromPool);
                        global::MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref __AMonsters);
                        break;
                    default:
                        reader.ReadUnmanaged(out __IsFromPool);
                        global::MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref __AMonsters);
                        global::MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref __BMonsters);
                        break;
                }

                // The results go into a new object or back into the caller's instance, as in the
                // full-count path.
                if (value == null)
                {
                    value = new F2C_MonsterInfoChange() { IsFromPool = __IsFromPool, AMonsters = __AMonsters!, BMonsters = __BMonsters! };
                }
                else
                {
                    value.IsFromPool = __IsFromPool;
                    value.AMonsters = __AMonsters!;
                    value.BMonsters = __BMonsters!;
                }
            }
        }

        /// <summary>
        /// AMonsters is written and read before BMonsters, matching these order values; it starts
        /// as an empty list, but Deserialize can assign null.
        /// </summary>
        [global::MemoryPack.MemoryPackOrder(0)]
        public global::System.Collections.Generic.List<global::Proto.MonsterInfo> AMonsters { get; set; } = new();
        /// <summary>
        /// BMonsters is the last member on the wire, so a payload with count 2 leaves it out.
        /// </summary>
        [global::MemoryPack.MemoryPackOrder(1)]
        public global::System.Collections.Generic.List<global::Proto.MonsterInfo> BMonsters { get; set; } = new();

        /// <summary>
        /// RegisterFormatter hands this nested formatter to the provider; both of its methods
        /// forward to the static Serialize and Deserialize, so any change to the format belongs in
        /// those static methods.
        /// </summary>
        [global::MemoryPack.Internal.Preserve]
        sealed class F2C_MonsterInfoChangeFormatter : global::MemoryPack.MemoryPackFormatter<global::Proto.F2C_MonsterInfoChange?>
        {
            [global::MemoryPack.Internal.Preserve]
            public override void Serialize<TBufferWriter>(ref global::MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.F2C_MonsterInfoChange? value)
                => F2C_MonsterInfoChange.Serialize(ref writer, ref value);

            [global::MemoryPack.Internal.Preserve]
            public override void Deserialize(ref global::MemoryPack.MemoryPackReader reader, scoped ref global::Proto.F2C_MonsterInfoChange? value)
                => F2C_MonsterInfoChange.Deserialize(ref reader, ref value);
        }
    }
    /// <summary>客户端让玩家本人将道具转移到指定的容器与格子中</summary>
    public partial class C2L_ContainerOperate : Proto.ProtoObject, global::MemoryPack.IMemoryPackable<Proto.C2L_ContainerOperate>
    {
        /// <summary>
        /// Registration follows the same pattern as the other messages; only the message and array
        /// formatters are registered, since no member here is a list.
        /// </summary>
        static C2L_ContainerOperate() => RegisterFormatter();

        [global::MemoryPack.Internal.Preserve]
        public static void RegisterFormatter()
        {
            if (!global::MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.C2L_ContainerOperate>())
            {
                global::MemoryPack.MemoryPackFormatterProvider.Register(new C2L_ContainerOperateFormatter());
            }
            if (!global::MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.C2L_ContainerOperate[]>())
            {
                global::MemoryPack.MemoryPackFormatterProvider.Register(new global::MemoryPack.Formatters.ArrayFormatter<global::Proto.C2L_ContainerOperate>());
            }
        }

        [global::MemoryPack.Internal.Preserve]
        public static void Serialize<TBufferWriter>(ref global::MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.C2L_ContainerOperate? value)
            where TBufferWriter : class, global::System.Buffers.IBufferWriter<byte>
        {
            if (value == null)
            {
                writer.WriteNullObjectHeader();
                return;
            }

            // Count 6 covers IsFromPool, RpcId, the three strings and DST_Grid. IsFromPool and
            // RpcId are unmanaged and go out as one block right after the header, which lets the
            // new-object path read them in a single call.
            writer.WriteUnmanagedWithObjectHeader(6, value.IsFromPool, value.RpcId);
            // The strings follow in source container, source item, destination container order;
            // swapping two writes would still read without error but would put the values into the
            // wrong properties.
            writer.WriteString(value.SRC_ContainerGuid);
            writer.WriteString(value.SRC_ItemGuid);
            writer.WriteString(value.DST_ContainerGuid);
            // DST_Grid comes last, written through GridPosition's packable serialization.
            writer.WritePackable(value.DST_Grid);
        }

        [global::MemoryPack.Internal.Preserve]
        public static void Deserialize(ref global::MemoryPack.MemoryPackReader reader, scoped ref global::Proto.C2L_ContainerOperate? value)
        {
            if (!reader.TryReadObjectHeader(out var length))
            {
                value = null;
                return;
            }

            // Exact count 6: both branches below read all six members.
            if (length == 6)
            {
                if (value == null)
                {
                    // Reading the bool and the int in one call matches the single block written by
                    // WriteUnmanagedWithObjectHeader.
                    reader.ReadUnmanaged(out bool __IsFromPool, out int __RpcId);
                    var __SRC_ContainerGuid = reader.ReadString();
                    var __SRC_ItemGuid = reader.ReadString();
                    var __DST_ContainerGuid = reader.ReadString();
                    var __DST_Grid = reader.ReadPackable<global::Proto.GridPosition>();

                    value = new C2L_ContainerOperate() { IsFromPool = __IsFromPool, RpcId = __RpcId, SRC_ContainerGuid = __SRC_ContainerGuid!, SRC_ItemGuid = __SRC_ItemGuid!, DST_ContainerGuid = __DST_ContainerGuid!, DST_Grid = __DST_Grid! };
                }
                else
                {
                    // In the reuse branch each unmanaged member is read separately, which consumes
                    // the same block in the same order; DST_Grid goes by ref so ReadPackable
                    // receives the instance's existing grid.
                    var __IsFromPool = value!.IsFromPool;
                    var __RpcId = value!.RpcId;
                    var __SRC_ContainerGuid = value!.SRC_ContainerGuid;
                    var __SRC_ItemGuid = value!.SRC_ItemGuid;
                    var __DST_ContainerGuid = value!.DST_ContainerGuid;
                    var __DST_Grid = value!.DST_Grid;
                    reader.ReadUnmanaged(out __IsFromPool);
                    reader.ReadUnmanaged(out __RpcId);
                    __SRC_ContainerGuid = reader.ReadString();
                    __SRC_ItemGuid = reader.ReadString();
                    __DST_ContainerGuid = reader.ReadString();
                    reader.ReadPackable(ref __DST_Grid);

                    value.IsFromPool = __IsFromPool;
                    value.RpcId = __RpcId;
                    value.SRC_ContainerGuid = __SRC_ContainerGuid!;
                    value.SRC_ItemGuid = __SRC_ItemGuid!;
                    value.DST_ContainerGuid = __DST_ContainerGuid!;
                    value.DST_Grid = __DST_Grid!;
                }
            }
            else if (length > 6)
            {
                // More than six members is rejected with the expected count 6 and the received
                // count.
                global::MemoryPack.MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(global::Proto.C2L_ContainerOperate), 6, length);
                return;
            }
            else
            {
                // In a shorter payload, members past the received count keep their defaults or the
                // passed instance's values.
                bool __IsFromPool;
                int __RpcId;
                string? __SRC_ContainerGuid;
                string? __SRC_ItemGuid;
                string? __DST_ContainerGuid;
                global::Proto.GridPosition? __DST_Grid;
                if (value == null)
                {
                    __IsFromPool = default!;
                    __RpcId = default!;
                    __SRC_ContainerGuid = default!;
                    __SRC_ItemGuid = default!;
                    __DST_ContainerGuid = default!;
                    __DST_Grid = default!;
                }
                else
                {
                    __IsFromPool = value.IsFromPool;
                    __RpcId = value.RpcId;
                    __SRC_ContainerGuid = value.SRC_ContainerGuid;
                    __SRC_ItemGuid = value.SRC_ItemGuid;
                    __DST_ContainerGuid = value.DST_ContainerGuid;
                    __DST_Grid = value.DST_Grid;
                }

                // Worked case: length 3 reads IsFromPool, RpcId and SRC_ContainerGuid; with no
                // instance, SRC_ItemGuid, DST_ContainerGuid and DST_Grid stay null. Length 0 reads
                // nothing and yields an object with every member at its default.
                switch (length)
                {
                    case 0: break;
                    case 1:
                        reader.ReadUnmanaged(out __IsFromPool);
                        break;
                    case 2:
                        reader.ReadUnmanaged(out __IsFromPool);
                        reader.ReadUnmanaged(out __RpcId);
                        break;
                    case 3:
                        reader.ReadUnmanaged(out __IsFromPool);
                        reader.ReadUnmanaged(out __RpcId);
                        __SRC_ContainerGuid = reader.ReadString();
                        break;
                    case 4:
                        reader.ReadUnmanaged(out __IsFromPool);
                        reader.ReadUnmanaged(out __RpcId);
                        __SRC_ContainerGuid = reader.ReadString();
                        __SRC_ItemGuid = reader.ReadString();
                        break;
                    case 5:
                        reader.ReadUnmanaged(out __IsFromPool);
                        reader.ReadUnmanaged(out __RpcId);
                        __SRC_ContainerGuid = reader.ReadString();
                        __SRC_ItemGuid = reader.ReadString();
                        __DST_ContainerGuid = reader.ReadString();
                        break;
                    default:
                        reader.ReadUnmanaged(out __IsFromPool);
                        reader.ReadUnmanaged(out __RpcId);
                        __SRC_ContainerGuid = reader.ReadString();
                        __SRC_ItemGuid = reader.ReadString();
                        __DST_ContainerGuid = reader.ReadString();
                        reader.ReadPackable(ref __DST_Grid);
                        break;
                }

                // The null-forgiving operators let null strings and a null grid pass into the
                // non-nullable properties when the payload omitted them.
                if (value == null)
                {
                    value = new C2L_ContainerOperate() { IsFromPool = __IsFromPool, RpcId = __RpcId, SRC_ContainerGuid = __SRC_ContainerGuid!, SRC_ItemGuid = __SRC_ItemGuid!, DST_ContainerGuid = __DST_ContainerGuid!, DST_Grid = __DST_Grid! };
                }
                else
                {
                    value.IsFromPool = __IsFromPool;
                    value.RpcId = __RpcId;
                    value.SRC_ContainerGuid = __SRC_ContainerGuid!;
                    value.SRC_ItemGuid = __SRC_ItemGuid!;
                    value.DST_ContainerGuid = __DST_ContainerGuid!;
                    value.DST_Grid = __DST_Grid!;
                }
            }
        }

        /// <summary>
        /// RpcId has order 0 but is written after IsFromPool, so IsFromPool takes the first place
        /// counted in the header.
        /// </summary>
        [global::MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }
        /// <summary>
        /// The three string properties have no initializer, so a new message holds null in each
        /// until assigned or read.
        /// </summary>
        [global::MemoryPack.MemoryPackOrder(1)]
        public string SRC_ContainerGuid { get; set; }
        [global::MemoryPack.MemoryPackOrder(2)]
        public string SRC_ItemGuid { get; set; }
        [global::MemoryPack.MemoryPackOrder(3)]
        public string DST_ContainerGuid { get; set; }
        /// <summary>
        /// DST_Grid has no initializer either, so a freshly built message has no grid until one is
        /// set.
        /// </summary>
        [global::MemoryPack.MemoryPackOrder(4)]
        public Proto.GridPosition DST_Grid { get; set; }

        /// <summary>
        /// Forwards both directions to the static methods above; the provider reaches this type
        /// only through that delegation.
        /// </summary>
        [global::MemoryPack.Internal.Preserve]
        sealed class C2L_ContainerOperateFormatter : global::MemoryPack.MemoryPackFormatter<global::Proto.C2L_ContainerOperate?>
        {
            [global::MemoryPack.Internal.Preserve]
            public override void Serialize<TBufferWriter>(ref global::MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.C2L_ContainerOperate? value)
                => C2L_ContainerOperate.Serialize(ref writer, ref value);

            [global::MemoryPack.Internal.Preserve]
            public override void Deserialize(ref global::MemoryPack.MemoryPackReader reader, scoped ref global::Proto.C2L_ContainerOperate? value)
                => C2L_ContainerOperate.Deserialize(ref reader, ref value);
        }
    }
    /// <summary>远端返回容器操作的结果</summary>
    public partial class L2C_ContainerOperate : Proto.ProtoObject, global::MemoryPack.IMemoryPackable<Proto.L2C_ContainerOperate>
    {
        /// <summary>
        /// Registration follows the same pattern; only the message and array formatters are needed,
        /// as no member is a list.
        /// </summary>
        static L2C_ContainerOperate() => RegisterFormatter();

        [global::MemoryPack.Internal.Preserve]
        public static void RegisterFormatter()
        {
            if (!global::MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.L2C_ContainerOperate>())
            {
                global::MemoryPack.MemoryPackFormatterProvider.Register(new L2C_ContainerOperateFormatter());
            }
            if (!global::MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.L2C_ContainerOperate[]>())
            {
                global::MemoryPack.MemoryPackFormatterProvider.Register(new global::MemoryPack.Formatters.ArrayFormatter<global::Proto.L2C_ContainerOperate>());
            }
        }

        [global::MemoryPack.Internal.Preserve]
        public static void Serialize<TBufferWriter>(ref global::MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.L2C_ContainerOperate? value)
            where TBufferWriter : class, global::System.Buffers.IBufferWriter<byte>
        {
            if (value == null)
            {
                writer.WriteNullObjectHeader();
                return;
            }

            // Count 8: IsFromPool, RpcId and Error form the unmanaged block after the header,
            // followed by Message, the three strings and DST_Grid. Error and Message sit between
            // RpcId and the operation fields, so this layout differs from the request's even
            // though the trailing members match.
            writer.WriteUnmanagedWithObjectHeader(8, value.IsFromPool, value.RpcId, value.Error);
            writer.WriteString(value.Message);
            writer.WriteString(value.SRC_ContainerGuid);
            writer.WriteString(value.SRC_ItemGuid);
            writer.WriteString(value.DST_ContainerGuid);
            writer.WritePackable(value.DST_Grid);
        }

        [global::MemoryPack.Internal.Preserve]
        public static void Deserialize(ref global::MemoryPack.MemoryPackReader reader, scoped ref global::Proto.L2C_ContainerOperate? value)
        {
            if (!reader.TryReadObjectHeader(out var length))
            {
                value = null;
                return;
            }

            // Exact count 8: both branches read all eight members in wire order.
            if (length == 8)
            {
                if (value == null)
                {
                    // One call reads the bool and both ints, matching the three-value block
                    // written in Serialize.
                    reader.ReadUnmanaged(out bool __IsFromPool, out int __RpcId, out int __Error);
                    var __Message = reader.ReadString();
                    var __SRC_ContainerGuid = reader.ReadString();
                    var __SRC_ItemGuid = reader.ReadString();
                    var __DST_ContainerGuid = reader.ReadString();
                    var __DST_Grid = reader.ReadPackable<global::Proto.GridPosition>();

                    value = new L2C_ContainerOperate() { IsFromPool = __IsFromPool, RpcId = __RpcId, Error = __Error, Message = __Message!, SRC_ContainerGuid = __SRC_ContainerGuid!, SRC_ItemGuid = __SRC_ItemGuid!, DST_ContainerGuid = __DST_ContainerGuid!, DST_Grid = __DST_Grid! };
                }
                else
                {
                    // In the reuse branch the three unmanaged members are read one at a time, in
                    // the same order as the combined write, then every value is copied back onto
                    // the caller's instance.
                    var __IsFromPool = value!.IsFromPool;
                    var __RpcId = value!.RpcId;
                    var __Error = value!.Error;
                    var __Message = value!.Message;
                    var __SRC_ContainerGuid = value!.SRC_ContainerGuid;
                    var __SRC_ItemGuid = value!.SRC_ItemGuid;
                    var __DST_ContainerGuid = value!.DST_ContainerGuid;
                    var __DST_Grid = value!.DST_Grid;
                    reader.ReadUnmanaged(out __IsFromPool);
                    reader.ReadUnmanaged(out __RpcId);
                    reader.ReadUnmanaged(out __Error);
                    __Message = reader.ReadString();
                    __SRC_ContainerGuid = reader.ReadString();
                    __SRC_ItemGuid = reader.ReadString();
                    __DST_ContainerGuid = reader.ReadString();
                    reader.ReadPackable(ref __DST_Grid);

                    value.IsFromPool = __IsFromPool;
                    value.RpcId = __RpcId;
                    value.Error = __Error;
                    value.Message = __Message!;
                    value.SRC_ContainerGuid = __SRC_ContainerGuid!;
                    value.SRC_ItemGuid = __SRC_ItemGuid!;
                    value.DST_ContainerGuid = __DST_ContainerGuid!;
                    value.DST_Grid = __DST_Grid!;
                }
            }
            else if (length > 8)
            {
                // A payload with more than eight members is rejected with the expected count and
                // the received count.
                global::MemoryPack.MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(global::Proto.L2C_ContainerOperate), 8, length);
                return;
            }
            else
            {
                // Shorter payloads seed absent members from defaults or from the passed instance,
                // as in the other messages.
                bool __IsFromPool;
                int __RpcId;
                int __Error;
                string? __Message;
                string? __SRC_ContainerGuid;
                string? __SRC_ItemGuid;
                string? __DST_ContainerGuid;
                global::Proto.GridPosition? __DST_Grid;
                if (value == null)
                {
                    __IsFromPool = default!;
                    __RpcId = default!;
                    __Error = default!;
                    __Message = default!;
                    __SRC_ContainerGuid = default!;
                    __SRC_ItemGuid = default!;
                    __DST_ContainerGuid = default!;
                    __DST_Grid = default!;
                }
                else
                {
                    __IsFromPool = value.IsFromPool;
                    __RpcId = value.RpcId;
                    __Error = value.Error;
                    __Message = value.Message;
                    __SRC_ContainerGuid = value.SRC_ContainerGuid;
                    __SRC_ItemGuid = value.SRC_ItemGuid;
                    __DST_ContainerGuid = value.DST_ContainerGuid;
                    __DST_Grid = value.DST_Grid;
                }

                // Worked case: length 4 reads IsFromPool, RpcId, Error and Message; with no
                // instance, the three strings after Message and DST_Grid stay null.
                switch (length)
                {
                    case 0: break;
                    case 1:
                        reader.ReadUnmanaged(out __IsFromPool);
                        break;
                    case 2:
                        reader.ReadUnmanaged(out __IsFromPool);
                        reader.ReadUnmanaged(out __RpcId);
                        break;
                    case 3:
                        reader.ReadUnmanaged(out __IsFromPool);
                        reader.ReadUnmanaged(out __RpcId);
                        reader.ReadUnmanaged(out __Error);
                        break;
                    case 4:
                        reader.ReadUnmanaged(out __IsFromPool);
                        reader.ReadUnmanaged(out __RpcId);
                        reader.ReadUnmanaged(out __Error);
                        __Message = reader.ReadString();
                        break;
                    case 5:
                        reader.ReadUnmanaged(out __IsFromPool);
                        reader.ReadUnmanaged(out __RpcId);
                        reader.ReadUnmanaged(out __Error);
                        __Message = reader.ReadString();
                        __SRC_ContainerGuid = reader.ReadString();
                        break;
                    case 6:
                        reader.ReadUnmanaged(out __IsFromPool);
                        reader.ReadUnmanaged(out __RpcId);
                        reader.ReadUnmanaged(out __Error);
                        __Message = reader.ReadString();
                        __SRC_ContainerGuid = reader.ReadString();
                        __SRC_ItemGuid = reader.ReadString();
                        break;
                    case 7:
                        reader.ReadUnmanaged(out __IsFromPool);
                        reader.ReadUnmanaged(out __RpcId);
                        reader.ReadUnmanaged(out __Error);
                        __Message = reader.ReadString();
                        __SRC_ContainerGuid = reader.ReadString();
                        __SRC_ItemGuid = reader.ReadString();
                        __DST_ContainerGuid = reader.ReadString();
                        break;
                    default:
                        reader.ReadUnmanaged(out __IsFromPool);
                        reader.ReadUnmanaged(out __RpcId);
                        reader.ReadUnmanaged(out __Error);
                        __Message = reader.ReadString();
                        __SRC_ContainerGuid = reader.ReadString();
                        __SRC_ItemGuid = reader.ReadString();
                        __DST_ContainerGuid = reader.ReadString();
                        reader.ReadPackable(ref __DST_Grid);
                        break;
                }

                // Results are stored into a new object or the caller's instance, as in the
                // full-count path.
                if (value == null)
                {
                    value = new L2C_ContainerOperate() { IsFromPool = __IsFromPool, RpcId = __RpcId, Error = __Error, Message = __Message!, SRC_ContainerGuid = __SRC_ContainerGuid!, SRC_ItemGuid = __SRC_ItemGuid!, DST_ContainerGuid = __DST_ContainerGuid!, DST_Grid = __DST_Grid! };
                }
                else
                {
                    value.IsFromPool = __IsFromPool;
                    value.RpcId = __RpcId;
                    value.Error = __Error;
                    value.Message = __Message!;
                    value.SRC_ContainerGuid = __SRC_ContainerGuid!;
                    value.SRC_ItemGuid = __SRC_ItemGuid!;
                    value.DST_ContainerGuid = __DST_ContainerGuid!;
                    value.DST_Grid = __DST_Grid!;
                }
            }
        }

        /// <summary>
        /// RpcId and Error are both ints and travel in the unmanaged block with IsFromPool.
        /// </summary>
        [global::MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }
        [global::MemoryPack.MemoryPackOrder(1)]
        public int Error { get; set; }
        /// <summary>
        /// Message is the first string on the wire, ahead of the container and item strings.
        /// </summary>
        [global::MemoryPack.MemoryPackOrder(2)]
        public string Message { get; set; }
        [global::MemoryPack.MemoryPackOrder(3)]
        public string SRC_ContainerGuid { get; set; }
        [global::MemoryPack.MemoryPackOrder(4)]
        public string SRC_ItemGuid { get; set; }
        [global::MemoryPack.MemoryPackOrder(5)]
        public string DST_ContainerGuid { get; set; }
        /// <summary>
        /// DST_Grid is the last member, so any payload with count 7 or less leaves it unset.
        /// </summary>
        [global::MemoryPack.MemoryPackOrder(6)]
        public Proto.GridPosition DST_Grid { get; set; }

        /// <summary>
        /// Forwards to the static Serialize and Deserialize of this message.
        /// </summary>
        [global::MemoryPack.Internal.Preserve]
        sealed class L2C_ContainerOperateFormatter : global::MemoryPack.MemoryPackFormatter<global::Proto.L2C_ContainerOperate?>
        {
            [global::MemoryPack.Internal.Preserve]
            public override void Serialize<TBufferWriter>(ref global::MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.L2C_ContainerOperate? value)
                => L2C_ContainerOperate.Serialize(ref writer, ref value);

            [global::MemoryPack.Internal.Preserve]
            public override void Deserialize(ref global::MemoryPack.MemoryPackReader reader, scoped ref global::Proto.L2C_ContainerOperate? value)
                => L2C_ContainerOperate.Deserialize(ref reader, ref value);
        }
    }
    /// <summary>C2L_ContainerInfo - 拉取容器信息</summary>
    public partial class C2L_ContainerInfo : Proto.ProtoObject, global::MemoryPack.IMemoryPackable<Proto.C2L_ContainerInfo>
    {
        /// <summary>
        /// Registration runs on first use like the other messages.
        /// </summary>
        static C2L_ContainerInfo() => RegisterFormatter();

        [global::MemoryPack.Internal.Preserve]
        public static void RegisterFormatter()
        {
            if (!global::MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.C2L_ContainerInfo>())
            {
                global::MemoryPack.MemoryPackFormatterProvider.Register(new C2L_ContainerInfoFormatter());
            }
            if (!global::MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.C2L_ContainerInfo[]>())
            {
                global::MemoryPack.MemoryPackFormatterProvider.Register(new global::MemoryPack.Formatters.ArrayFormatter<global::Proto.C2L_ContainerInfo>());
            }
            // ContainerGuids is written with WriteValue and read with ReadValue, which look up the
            // List<string> formatter in the provider, so this registration must be in place before
            // either call.
            if (!global::MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::System.Collections.Generic.List<string>>())
            {
                global::MemoryPack.MemoryPackFormatterProvider.Register(new global::MemoryPack.Formatters.ListFormatter<string>());
            }
        }

        [global::MemoryPack.Internal.Preserve]
        public static void Serialize<TBufferWriter>(ref global::MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.C2L_ContainerInfo? value)
            where TBufferWriter : class, global::System.Buffers.IBufferWriter<byte>
        {
            if (value == null)
            {
                writer.WriteNullObjectHeader();
                return;
            }

            // Count 3: IsFromPool and RpcId in the unmanaged block, then ContainerGuids through
            // the registered list formatter.
            writer.WriteUnmanagedWithObjectHeader(3, value.IsFromPool, value.RpcId);
            writer.WriteValue(value.ContainerGuids);
        }

        [global::MemoryPack.Internal.Preserve]
        public static void Deserialize(ref global::MemoryPack.MemoryPackReader reader, scoped ref global::Proto.C2L_ContainerInfo? value)
        {
            if (!reader.TryReadObjectHeader(out var length))
            {
                value = null;
                return;
            }

            // Exact count 3: both branches read IsFromPool, RpcId and ContainerGuids.
            if (length == 3)
            {
                if (value == null)
                {
                    reader.ReadUnmanaged(out bool __IsFromPool, out int __RpcId);
                    // ReadValue resolves the same List<string> formatter that WriteValue used in
                    // Serialize.
                    var __ContainerGuids = reader.ReadValue<global::System.Collections.Generic.List<string>>();

                    value = new C2L_ContainerInfo() { IsFromPool = __IsFromPool, RpcId = __RpcId, ContainerGuids = __ContainerGuids! };
                }
                else
                {
                    var __IsFromPool = value!.IsFromPool;
                    var __RpcId = value!.RpcId;
                    // The instance's list goes by ref to ReadValue so the formatter receives it,
                    // and the result is assigned back afterwards.
                    var __ContainerGuids = value!.ContainerGuids;
                    reader.ReadUnmanaged(out __IsFromPool);
                    reader.ReadUnmanaged(out __RpcId);
                    reader.ReadValue(ref __ContainerGuids);

                    value.IsFromPool = __IsFromPool;
                    value.RpcId = __RpcId;
                    value.ContainerGuids = __ContainerGuids!;
                }
            }
            else if (length > 3)
            {
                // More than three members is rejected with the expected count 3 and the received
                // count.
                global::MemoryPack.MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(global::Proto.C2L_ContainerInfo), 3, length);
                return;
            }
            else
            {
                bool __IsFromPool;
                int __RpcId;
                global::System.Collections.Generic.List<string>? __ContainerGuids;
                if (value == null)
                {
                    __IsFromPool = default!;
                    __RpcId = default!;
                    __ContainerGuids = default!;
                }
                else
                {
                    __IsFromPool = value.IsFromPool;
                    __RpcId = value.RpcId;
                    __ContainerGuids = value.ContainerGuids;
                }

                // Worked case: length 2 reads IsFromPool and RpcId; ContainerGuids is null with no
                // instance, or keeps the instance's list when one was passed.
                switch (length)
                {
                    case 0: break;
                    case 1:
                        reader.ReadUnmanaged(out __IsFromPool);
                        break;
                    case 2:
                        reader.ReadUnmanaged(out __IsFromPool);
                        reader.ReadUnmanaged(out __RpcId);
                        break;
                    default:
                        reader.ReadUnmanaged(out __IsFromPool);
                        reader.ReadUnmanaged(out __RpcId);
                        reader.ReadValue(ref __ContainerGuids);
                        break;
                }

                if (value == null)
                {
                    value = new C2L_ContainerInfo() { IsFromPool = __IsFromPool, RpcId = __RpcId, ContainerGuids = __ContainerGuids! };
                }
                else
                {
                    value.IsFromPool = __IsFromPool;
                    value.RpcId = __RpcId;
                    value.ContainerGuids = __ContainerGuids!;
                }
            }
        }

        [global::MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }
        /// <summary>
        /// Starts as an empty list, but Deserialize can assign null when the list is absent from a
        /// short payload and no instance was given.
        /// </summary>
        [global::MemoryPack.MemoryPackOrder(1)]
        public System.Collections.Generic.List<string> ContainerGuids { get; set; } = new();

        [global::MemoryPack.Internal.Preserve]
        sealed class C2L_ContainerInfoFormatter : global::MemoryPack.MemoryPackFormatter<global::Proto.C2L_ContainerInfo?>
        {
            [global::MemoryPack.Internal.Preserve]
            public override void Serialize<TBufferWriter>(ref global::MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.C2L_ContainerInfo? value)
                => C2L_ContainerInfo.Serialize(ref writer, ref value);

            [global::MemoryPack.Internal.Preserve]
            public override void Deserialize(ref global::MemoryPack.MemoryPackReader reader, scoped ref global::Proto.C2L_ContainerInfo? value)
                => C2L_ContainerInfo.Deserialize(ref reader, ref value);
        }
    }
    /// <summary>服务器 -> 客户端 返回容器的信息</summary>
    public partial class L2C_ContainerInfo : Proto.ProtoObject, global::MemoryPack.IMemoryPackable<Proto.L2C_ContainerInfo>
    {
        /// <summary>
        /// Registration runs on first use like the other messages.
        /// </summary>
        static L2C_ContainerInfo() => RegisterFormatter();

        [global::MemoryPack.Internal.Preserve]
        public static void RegisterFormatter()
        {
            if (!global::MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.L2C_ContainerInfo>())
            {
                global::MemoryPack.MemoryPackFormatterProvider.Register(new L2C_ContainerInfoFormatter());
            }
            if (!global::MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::Proto.L2C_ContainerInfo[]>())
            {
                global::MemoryPack.MemoryPackFormatterProvider.Register(new global::MemoryPack.Formatters.ArrayFormatter<global::Proto.L2C_ContainerInfo>());
            }
            // Two list formatters are registered: ContainerDetail for Containers and string for
            // RemovedContainerGuids. Containers is written through ListFormatter.SerializePackable
            // directly, while RemovedContainerGuids goes through WriteValue and so relies on the
            // provider lookup.
            if (!global::MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::System.Collections.Generic.List<global::Proto.ContainerDetail>>())
            {
                global::MemoryPack.MemoryPackFormatterProvider.Register(new global::MemoryPack.Formatters.ListFormatter<global::Proto.ContainerDetail>());
            }
            if (!global::MemoryPack.MemoryPackFormatterProvider.IsRegistered<global::System.Collections.Generic.List<string>>())
            {
                global::MemoryPack.MemoryPackFormatterProvider.Register(new global::MemoryPack.Formatters.ListFormatter<string>());
            }
        }

        [global::MemoryPack.Internal.Preserve]
        public static void Serialize<TBufferWriter>(ref global::MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.L2C_ContainerInfo? value)
            where TBufferWriter : class, global::System.Buffers.IBufferWriter<byte>
        {
            if (value == null)
            {
                writer.WriteNullObjectHeader();
                return;
            }

            // Count 4: IsFromPool and RpcId in the unmanaged block, then Containers, then
            // RemovedContainerGuids.
            writer.WriteUnmanagedWithObjectHeader(4, value.IsFromPool, value.RpcId);
            // Containers must come before RemovedContainerGuids to match the read order in
            // Deserialize.
            global::MemoryPack.Formatters.ListFormatter.SerializePackable<global::Proto.ContainerDetail, TBufferWriter>(ref writer, value.Containers);
            writer.WriteValue(value.RemovedContainerGuids);
        }

        [global::MemoryPack.Internal.Preserve]
        public static void Deserialize(ref global::MemoryPack.MemoryPackReader reader, scoped ref global::Proto.L2C_ContainerInfo? value)
        {
            if (!reader.TryReadObjectHeader(out var length))
            {
                value = null;
                return;
            }

            // Exact count 4: both branches read all four members.
            if (length == 4)
            {
                if (value == null)
                {
                    reader.ReadUnmanaged(out bool __IsFromPool, out int __RpcId);
                    // Containers is read through DeserializePackable, mirroring SerializePackable,
                    // while the removed list uses the provider's List<string> formatter.
                    var __Containers = global::MemoryPack.Formatters.ListFormatter.DeserializePackable<global::Proto.ContainerDetail>(ref reader);
                    var __RemovedContainerGuids = reader.ReadValue<global::System.Collections.Generic.List<string>>();

                    value = new L2C_ContainerInfo() { IsFromPool = __IsFromPool, RpcId = __RpcId, Containers = __Containers!, RemovedContainerGuids = __RemovedContainerGuids! };
                }
                else
                {
                    // In the reuse branch both lists go by ref, so their formatters receive the
                    // instance's existing lists before the results are written back.
                    var __IsFromPool = value!.IsFromPool;
                    var __RpcId = value!.RpcId;
                    var __Containers = value!.Containers;
                    var __RemovedContainerGuids = value!.RemovedContainerGuids;
                    reader.ReadUnmanaged(out __IsFromPool);
                    reader.ReadUnmanaged(out __RpcId);
                    global::MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref __Containers);
                    reader.ReadValue(ref __RemovedContainerGuids);

                    value.IsFromPool = __IsFromPool;
                    value.RpcId = __RpcId;
                    value.Containers = __Containers!;
                    value.RemovedContainerGuids = __RemovedContainerGuids!;
                }
            }
            else if (length > 4)
            {
                // More than four members is rejected with the expected count 4 and the received
                // count.
                global::MemoryPack.MemoryPackSerializationException.ThrowInvalidPropertyCount(typeof(global::Proto.L2C_ContainerInfo), 4, length);
                return;
            }
            else
            {
                bool __IsFromPool;
                int __RpcId;
                global::System.Collections.Generic.List<global::Proto.ContainerDetail>? __Containers;
                global::System.Collections.Generic.List<string>? __RemovedContainerGuids;
                if (value == null)
                {
                    __IsFromPool = default!;
                    __RpcId = default!;
                    __Containers = default!;
                    __RemovedContainerGuids = default!;
                }
                else
                {
                    __IsFromPool = value.IsFromPool;
                    __RpcId = value.RpcId;
                    __Containers = value.Containers;
                    __RemovedContainerGuids = value.RemovedContainerGuids;
                }

                // Worked case: length 3 reads IsFromPool, RpcId and Containers; with no instance,
                // RemovedContainerGuids stays null rather than an empty list.
                switch (length)
                {
                    case 0: break;
                    case 1:
                        reader.ReadUnmanaged(out __IsFromPool);
                        break;
                    case 2:
                        reader.ReadUnmanaged(out __IsFromPool);
                        reader.ReadUnmanaged(out __RpcId);
                        break;
                    case 3:
                        reader.ReadUnmanaged(out __IsFromPool);
                        reader.ReadUnmanaged(out __RpcId);
                        global::MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref __Containers);
                        break;
                    default:
                        reader.ReadUnmanaged(out __IsFromPool);
                        reader.ReadUnmanaged(out __RpcId);
                        global::MemoryPack.Formatters.ListFormatter.DeserializePackable(ref reader, ref __Containers);
                        reader.ReadValue(ref __RemovedContainerGuids);
                        break;
                }

                // Results are stored into a new object or the caller's instance, matching the
                // full-count path.
                if (value == null)
                {
                    value = new L2C_ContainerInfo() { IsFromPool = __IsFromPool, RpcId = __RpcId, Containers = __Containers!, RemovedContainerGuids = __RemovedContainerGuids! };
                }
                else
                {
                    value.IsFromPool = __IsFromPool;
                    value.RpcId = __RpcId;
                    value.Containers = __Containers!;
                    value.RemovedContainerGuids = __RemovedContainerGuids!;
                }
            }
        }

        [global::MemoryPack.MemoryPackOrder(0)]
        public int RpcId { get; set; }
        /// <summary>
        /// Containers starts as an empty list, but Deserialize can assign null when the list is
        /// absent and no instance was passed.
        /// </summary>
        [global::MemoryPack.MemoryPackOrder(1)]
        public System.Collections.Generic.List<Proto.ContainerDetail> Containers { get; set; } = new();
        /// <summary>
        /// RemovedContainerGuids is the last member, so it is the first to be left out of a shorter
        /// payload.
        /// </summary>
        [global::MemoryPack.MemoryPackOrder(2)]
        public System.Collections.Generic.List<string> RemovedContainerGuids { get; set; } = new();

        /// <summary>
        /// Forwards both directions to the static methods of this message, which hold the actual
        /// format.
        /// </summary>
        [global::MemoryPack.Internal.Preserve]
        sealed class L2C_ContainerInfoFormatter : global::MemoryPack.MemoryPackFormatter<global::Proto.L2C_ContainerInfo?>
        {
            [global::MemoryPack.Internal.Preserve]
            public override void Serialize<TBufferWriter>(ref global::MemoryPack.MemoryPackWriter<TBufferWriter> writer, scoped ref global::Proto.L2C_ContainerInfo? value)
                => L2C_ContainerInfo.Serialize(ref writer, ref value);

            [global::MemoryPack.Internal.Preserve]
            public override void Deserialize(ref global::MemoryPack.MemoryPackReader reader, scoped ref global::Proto.L2C_ContainerInfo? value)
                => L2C_ContainerInfo.Deserialize(ref reader, ref value);
        }
    }
}
