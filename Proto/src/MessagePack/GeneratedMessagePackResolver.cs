/*
 * Serializes a fixed set of Proto configuration records with MessagePack, storing each record as a
 * positional array in which every element index stands for one member. GetFormatter<T> reads
 * FormatterCache<T>. The static constructor of that cache asks the helper once per T. The helper
 * maps the Type to an integer through a dictionary, and a switch then builds the matching
 * formatter; types outside the table get null. Each record formatter writes nil for a null record,
 * or otherwise an array header followed by the members in a fixed index order, and it reads them
 * back by the same indices. Nested strings and arrays come from options.Resolver.
 */
using MessagePack;
using System;

#pragma warning disable 618
#pragma warning disable 612
#pragma warning disable 414
#pragma warning disable 168

namespace MessagePack
{
    using System;
    using MessagePack.Formatters;

    
    /// <summary>
    /// Keeps no instance state. Everything it hands out comes from static caches, so the single
    /// Instance serves every caller. Each record type is matched to one formatter class, and the
    /// wire layout for a record is decided by that formatter alone.
    /// </summary>
    internal class GeneratedMessagePackResolver : global::MessagePack.IFormatterResolver
    {
        /// <summary>
        /// Being private, the constructor leaves Instance as the only object that can exist.
        /// Because the class has no fields of its own, a second instance would behave the same way
        /// anyway.
        /// </summary>
        private GeneratedMessagePackResolver()
        {
        }

        /// <summary>
        /// Returns whatever FormatterCache&lt;T&gt; holds. The first call for a given T runs the
        /// static constructor of that cache, and later calls are a plain static field read. For a T
        /// missing from the lookup table the result is null, which composite resolvers in
        /// MessagePack take as a signal to ask the next resolver. Calling GetFormatterWithVerify on
        /// this resolver alone for such a T throws instead.
        /// </summary>
        public IMessagePackFormatter<T> GetFormatter<T>()
        {
            return FormatterCache<T>.Formatter;
        }

        /// <summary>
        /// Shared resolver object to place in the resolver chain of MessagePackSerializerOptions.
        /// Once it is in the chain, the record types listed in the lookup table, and int[][]
        /// through key 0, are served by the formatters here.
        /// </summary>
        public static readonly global::MessagePack.IFormatterResolver Instance = new GeneratedMessagePackResolver();

        /// <summary>
        /// A generic static class gets one copy of its static field for each closed T. That gives
        /// every type its own cache slot, with no dictionary lookup and no lock on later calls. The
        /// runtime runs each static constructor once, so concurrent first calls for the same T
        /// still end up with a single formatter.
        /// </summary>
        private static class FormatterCache<T>
        {
            /// <summary>
            /// Set at most once, inside the static constructor. It stays null when the helper has
            /// no entry for T, and it is never reassigned afterwards.
            /// </summary>
            internal static readonly IMessagePackFormatter<T> Formatter;

            static FormatterCache()
            {
                // The helper works on a Type and returns object because its switch picks among
                // formatters for unrelated types and cannot be generic. The cast back to the typed
                // interface happens below.
                var f = GeneratedMessagePackResolverGetFormatterHelper.GetFormatter(typeof(T));
                // A null result means T has no row in the lookup table. In that case Formatter
                // keeps its default null and GetFormatter reports that no formatter is available
                // here.
                if (f != null)
                {
                    // For registered types the cast holds because every switch case builds the
                    // formatter for exactly the type keyed to it. For example,
                    // typeof(Proto.AudioConfig) gives key 1, which builds AudioConfigFormatter. A
                    // row whose key points to the wrong case would throw here, inside the type
                    // initializer, and would leave this cache unusable for that T.
                    Formatter = (IMessagePackFormatter<T>)f;
                }
            }
        }

        /// <summary>
        /// Dispatches in two steps: from Type to an int through the dictionary, then from the int
        /// to a new formatter through the switch. The numbers in the dictionary and the case labels
        /// must stay in step. Adding a record type needs both a dictionary row and a case with the
        /// same number.
        /// </summary>
        private static class GeneratedMessagePackResolverGetFormatterHelper
        {
            /// <summary>
            /// Filled once by the static constructor and only read afterwards, so lookups never
            /// contend with writes.
            /// </summary>
            private static readonly global::System.Collections.Generic.Dictionary<Type, int> lookup;

            /// <summary>
            /// Runs before the first use of GetFormatter, so the table is complete before any
            /// FormatterCache&lt;T&gt; consults it.
            /// </summary>
            static GeneratedMessagePackResolverGetFormatterHelper()
            {
                // The capacity of 31 equals the number of rows (keys 0 through 30), so the
                // dictionary does not resize while it is filled. The collection initializer calls
                // Add, so listing the same Type twice would throw and fail this type initializer.
                lookup = new global::System.Collections.Generic.Dictionary<Type, int>(31)
                {
                    {typeof(int[][]), 0 },
                    {typeof(global::Proto.AudioConfig), 1 },
                    {typeof(global::Proto.BoxConditionConfig), 2 },
                    {typeof(global::Proto.BoxConfig), 3 },
                    {typeof(global::Proto.BuffConfig), 4 },
                    {typeof(global::Proto.BuffRefreshConfig), 5 },
                    {typeof(global::Proto.CheatingAttributeConfig), 6 },
                    {typeof(global::Proto.CheatingCardConfig), 7 },
                    {typeof(global::Proto.CheatingCardSkinConfig), 8 },
                    {typeof(global::Proto.ContainerConfig), 9 },
                    {typeof(global::Proto.ContainerExpansionConfig), 10 },
                    {typeof(global::Proto.DropConfig), 11 },
                    {typeof(global::Proto.HeroConfig), 12 },
                    {typeof(global::Proto.HeroSkinConfig), 13 },
                    {typeof(global::Proto.ItemConfig), 14 },
                    {typeof(global::Proto.LanuagesAudio), 15 },
                    {typeof(global::Proto.LanuagesPicture), 16 },
                    {typeof(global::Proto.LanuagesText), 17 },
                    {typeof(global::Proto.MallConfig), 18 },
                    {typeof(global::Proto.MallLotteryConfig), 19 },
                    {typeof(global::Proto.MatchModelConfig), 20 },
                    {typeof(global::Proto.MonsterBonds), 21 },
                    {typeof(global::Proto.PokerConfig), 22 },
                    {typeof(global::Proto.PokerEffectShowConfig), 23 },
                    {typeof(global::Proto.PokerScoreConfig), 24 },
                    {typeof(global::Proto.RankConfig), 25 },
                    {typeof(global::Proto.RoundConfig), 26 },
                    {typeof(global::Proto.ShopRandomCodeConfig), 27 },
                    {typeof(global::Proto.SkillConfig), 28 },
                    {typeof(global::Proto.SystemConfig), 29 },
                    {typeof(global::Proto.UnitConfig), 30 },
                };
            }

            /// <summary>
            /// Builds a new formatter instance on every call. FormatterCache&lt;T&gt; calls it only
            /// once per T, so in practice each formatter is created once per process and then
            /// reused.
            /// </summary>
            internal static object GetFormatter(Type t)
            {
                int key;
                // On a miss this returns null; typeof(string), for instance, lands here. Because
                // null is returned, formatters for such types must come from another resolver in
                // the chain.
                if (!lookup.TryGetValue(t, out key)) return null;

                // Key values come only from lookup. The default branch is therefore reached only
                // if a dictionary row carries a number that has no case.
                switch (key)
                {
                    // int[][] is handled by the library's ArrayFormatter<int[]>. It writes an
                    // outer array header and then formats each inner int[] through the resolver
                    // found in the options. Record formatters that ask options.Resolver for
                    // int[][] can receive this instance when this resolver answers first in the
                    // chain.
                    case 0: return new global::MessagePack.Formatters.ArrayFormatter<global::System.Int32[]>();
                    // The formatter classes are nested under GeneratedMessagePackResolver.Proto,
                    // which is separate from the global Proto namespace that holds the record
                    // types themselves.
                    case 1: return new global::MessagePack.GeneratedMessagePackResolver.Proto.AudioConfigFormatter();
                    case 2: return new global::MessagePack.GeneratedMessagePackResolver.Proto.BoxConditionConfigFormatter();
                    case 3: return new global::MessagePack.GeneratedMessagePackResolver.Proto.BoxConfigFormatter();
                    case 4: return new global::MessagePack.GeneratedMessagePackResolver.Proto.BuffConfigFormatter();
                    case 5: return new global::MessagePack.GeneratedMessagePackResolver.Proto.BuffRefreshConfigFormatter();
                    case 6: return new global::MessagePack.GeneratedMessagePackResolver.Proto.CheatingAttributeConfigFormatter();
                    case 7: return new global::MessagePack.GeneratedMessagePackResolver.Proto.CheatingCardConfigFormatter();
                    case 8: return new global::MessagePack.GeneratedMessagePackResolver.Proto.CheatingCardSkinConfigFormatter();
                    case 9: return new global::MessagePack.GeneratedMessagePackResolver.Proto.ContainerConfigFormatter();
                    case 10: return new global::MessagePack.GeneratedMessagePackResolver.Proto.ContainerExpansionConfigFormatter();
                    case 11: return new global::MessagePack.GeneratedMessagePackResolver.Proto.DropConfigFormatter();
                    case 12: return new global::MessagePack.GeneratedMessagePackResolver.Proto.HeroConfigFormatter();
                    case 13: return new global::MessagePack.GeneratedMessagePackResolver.Proto.HeroSkinConfigFormatter();
                    case 14: return new global::MessagePack.GeneratedMessagePackResolver.Proto.ItemConfigFormatter();
                    case 15: return new global::MessagePack.GeneratedMessagePackResolver.Proto.LanuagesAudioFormatter();
                    case 16: return new global::MessagePack.GeneratedMessagePackResolver.Proto.LanuagesPictureFormatter();
                    case 17: return new global::MessagePack.GeneratedMessagePackResolver.Proto.LanuagesTextFormatter();
                    case 18: return new global::MessagePack.GeneratedMessagePackResolver.Proto.MallConfigFormatter();
                    case 19: return new global::MessagePack.GeneratedMessagePackResolver.Proto.MallLotteryConfigFormatter();
                    case 20: return new global::MessagePack.GeneratedMessagePackResolver.Proto.MatchModelConfigFormatter();
                    case 21: return new global::MessagePack.GeneratedMessagePackResolver.Proto.MonsterBondsFormatter();
                    case 22: return new global::MessagePack.GeneratedMessagePackResolver.Proto.PokerConfigFormatter();
                    case 23: return new global::MessagePack.GeneratedMessagePackResolver.Proto.PokerEffectShowConfigFormatter();
                    case 24: return new global::MessagePack.GeneratedMessagePackResolver.Proto.PokerScoreConfigFormatter();
                    case 25: return new global::MessagePack.GeneratedMessagePackResolver.Proto.RankConfigFormatter();
                    case 26: return new global::MessagePack.GeneratedMessagePackResolver.Proto.RoundConfigFormatter();
                    case 27: return new global::MessagePack.GeneratedMessagePackResolver.Proto.ShopRandomCodeConfigFormatter();
                    case 28: return new global::MessagePack.GeneratedMessagePackResolver.Proto.SkillConfigFormatter();
                    case 29: return new global::MessagePack.GeneratedMessagePackResolver.Proto.SystemConfigFormatter();
                    case 30: return new global::MessagePack.GeneratedMessagePackResolver.Proto.UnitConfigFormatter();
                    // Returns null like an unknown type does, so a mismatched key fails as "no
                    // formatter" rather than with an exception.
                    default: return null;
                }
            }
        }

        /// <summary>
        /// Groups the record formatters. Inside the resolver the name Proto refers to this nested
        /// class, which is why every record type in this file is spelled with the global:: prefix.
        /// </summary>
        internal class Proto
        {
            /// <summary>
            /// Two-element layout: index 0 holds Id as an integer and index 1 holds AudioPath as a
            /// string.
            /// </summary>
            internal sealed class AudioConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.AudioConfig>
            {
                public void Serialize(ref MessagePackWriter writer, global::Proto.AudioConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    // A null record becomes one nil token rather than an array, and the TryReadNil
                    // check in Deserialize turns that token back into null.
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    // Taken from the options rather than from this class, so the string formatter
                    // comes from whatever resolver chain the caller configured.
                    IFormatterResolver formatterResolver = options.Resolver;
                    // The count written here must equal the number of elements written after it.
                    // If they differ, a reader would take a following value as part of this array,
                    // or stop short of it, and every later read would be misaligned.
                    writer.WriteArrayHeader(2);
                    // Write(int) picks the shortest MessagePack encoding. For example, 5 takes one
                    // byte as a positive fixint, while 300 takes three bytes: a uint16 marker and
                    // two payload bytes.
                    writer.Write(value.Id);
                    // Goes through the resolver so that a null AudioPath is written as nil instead
                    // of failing.
                    formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.AudioPath, options);
                }

                /// <summary>
                /// Reads the positional array back into a new AudioConfig. It accepts arrays
                /// shorter or longer than the two elements Serialize writes.
                /// </summary>
                public global::Proto.AudioConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    // Consumes the nil token and returns null, the counterpart of WriteNil in
                    // Serialize.
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    // Increments reader.Depth and throws when the depth passes the limit set in
                    // options.Security. The Depth-- before the return undoes this step, so sibling
                    // records at the same level are counted correctly.
                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    // Throws when the next token is not an array, so data written as a map with
                    // named keys does not load through this formatter.
                    var length = reader.ReadArrayHeader();
                    // Created before any element is read, so every index absent from the stream
                    // keeps the value the parameterless constructor gives it.
                    var ____result = new global::Proto.AudioConfig();

                    // Iterates over the element count found in the stream, not the count this
                    // class writes. That is what lets shorter and longer arrays load.
                    for (int i = 0; i < length; i++)
                    {
                        // Dispatches on position only. For example, a stream array [7] has length
                        // 1, so Id becomes 7 and AudioPath keeps its default. An array [7, "a", 9]
                        // sets both members and leaves the 9 to the default branch.
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.AudioPath = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                break;
                            default:
                                // Skip consumes one whole element, including any nested array or
                                // map, so the next iteration starts on the following element.
                                reader.Skip();
                                break;
                        }
                    }

                    // Undoes the DepthStep above. It is reached only when every element was read
                    // without an exception.
                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Five-element layout. Indices 0, 1, 2 and 4 are integers read with ReadInt32, and
            /// index 3, ConditionParameter, is an int[] handled by the resolver.
            /// </summary>
            internal sealed class BoxConditionConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.BoxConditionConfig>
            {
                /// <summary>
                /// Writes Id, ConditionDescription and Condition directly, hands ConditionParameter
                /// to the int[] formatter, and then writes BuffId last at index 4.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.BoxConditionConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // The header says 5 because five values follow. Moving BuffId ahead of
                    // ConditionParameter would change which index each member occupies and break
                    // reading of existing data.
                    writer.WriteArrayHeader(5);
                    writer.Write(value.Id);
                    writer.Write(value.ConditionDescription);
                    writer.Write(value.Condition);
                    // A null int[] can be written as nil by the formatter that the resolver
                    // supplies, so ConditionParameter may be absent without breaking the array
                    // count.
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.ConditionParameter, options);
                    writer.Write(value.BuffId);
                }

                /// <summary>
                /// Restores a BoxConditionConfig by index. Members beyond the stream's array length
                /// keep their constructor defaults.
                /// </summary>
                public global::Proto.BoxConditionConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    // The length comes from the data. A three-element array, for example, fills
                    // indices 0 to 2 and leaves ConditionParameter and BuffId unset.
                    var length = reader.ReadArrayHeader();
                    var ____result = new global::Proto.BoxConditionConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                // ReadInt32 throws when the element is nil, a float or any other
                                // non-integer token, and when an integer does not fit in 32 bits.
                                ____result.ConditionDescription = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.Condition = reader.ReadInt32();
                                break;
                            case 3:
                                // The int[] formatter reads its own nested array header, so one
                                // switch case consumes the whole nested array as a single element.
                                ____result.ConditionParameter = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 4:
                                ____result.BuffId = reader.ReadInt32();
                                break;
                            default:
                                // Elements at index 5 and beyond are consumed and ignored, which
                                // lets longer arrays load into this shape.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Seven-element layout: integers at indices 0 to 3 and 5, and int[] members at index 4
            /// (ConditionalPool) and index 6 (ItemPreview).
            /// </summary>
            internal sealed class BoxConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.BoxConfig>
            {
                /// <summary>
                /// The index order is fixed by the sequence of writes below. Condition sits between
                /// the two arrays at index 5, which Deserialize mirrors case for case.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.BoxConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Seven values follow this header, and that count is what Deserialize sees as
                    // length.
                    writer.WriteArrayHeader(7);
                    writer.Write(value.Id);
                    writer.Write(value.PatternId);
                    writer.Write(value.BossId);
                    writer.Write(value.Difficulty);
                    // Nested arrays are written inline as their own MessagePack array, so the
                    // outer array counts ConditionalPool as one element however many ints it
                    // holds.
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.ConditionalPool, options);
                    writer.Write(value.Condition);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.ItemPreview, options);
                }

                /// <summary>
                /// Rebuilds a BoxConfig. An array of four elements, for example, sets Id,
                /// PatternId, BossId and Difficulty and leaves both arrays and Condition at their
                /// defaults.
                /// </summary>
                public global::Proto.BoxConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    // The depth step happens before the header is read. Nested arrays read later
                    // go through their own formatters and depth bookkeeping.
                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    var ____result = new global::Proto.BoxConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.PatternId = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.BossId = reader.ReadInt32();
                                break;
                            case 3:
                                ____result.Difficulty = reader.ReadInt32();
                                break;
                            case 4:
                                // Reads ConditionalPool by delegating to the int[] formatter found
                                // through options.Resolver, the same one Serialize used, so both
                                // sides agree on the nested encoding.
                                ____result.ConditionalPool = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 5:
                                ____result.Condition = reader.ReadInt32();
                                break;
                            case 6:
                                ____result.ItemPreview = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            default:
                                // Extra trailing elements are skipped rather than rejected.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Twenty-six-element layout mixing scalars and arrays. Indices 12 (EffectParams) and
            /// 17 (EffectTargetFilterParams) are int[][]; indices 8, 10, 11, 14 to 16, 18, 19 and
            /// 24 are int[]; all other indices are integers.
            /// </summary>
            internal sealed class BuffConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.BuffConfig>
            {
                /// <summary>
                /// The write order defines the index of each member. Inserting a new member
                /// anywhere but at the end would shift every later index and misread existing data,
                /// so new members go after ShopMutualExclusion at index 26.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.BuffConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Must match the 26 writes that follow. A change to the member list needs a
                    // change to this number and to the switch in Deserialize.
                    writer.WriteArrayHeader(26);
                    writer.Write(value.Id);
                    writer.Write(value.Name);
                    writer.Write(value.Description);
                    writer.Write(value.PreDescription);
                    writer.Write(value.Quality);
                    writer.Write(value.MutualExclusion);
                    writer.Write(value.Display);
                    writer.Write(value.Sort);
                    // Timing is an int[] at index 8 even though its neighbours are scalars.
                    // Deserialize treats index 8 accordingly, and the two must not drift apart.
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.Timing, options);
                    writer.Write(value.MultipleTriggers);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.EffectIds, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.EffectTimings, options);
                    // EffectParams is an int[][], written as an outer array of inner int arrays.
                    // That formatter can be the ArrayFormatter<int[]> from key 0 when this
                    // resolver is in the chain.
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.EffectParams, options);
                    writer.Write(value.ParameterUnit);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.EffectTargetCamps, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.EffectTargetTypes, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.EffectTargetFilterTypes, options);
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.EffectTargetFilterParams, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.EffectDurationTypes, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.EffectDurationValues, options);
                    writer.Write(value.BuffType);
                    writer.Write(value.EffectDebuffTypes);
                    writer.Write(value.StackPolicy);
                    writer.Write(value.MaxStack);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.EffectiveBuffId, options);
                    writer.Write(value.ShopMutualExclusion);
                }

                /// <summary>
                /// Rebuilds a BuffConfig from up to 26 positional elements. A 25-element array, for
                /// example, leaves ShopMutualExclusion at its default, and a 27-element array has
                /// its last element skipped.
                /// </summary>
                public global::Proto.BuffConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    // Depth is counted before the 26 cases run, so the nested int[][] members are
                    // checked one level deeper than this record.
                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    // The switch below covers indices 0 to 25. Any length is accepted, including
                    // 0, which returns a BuffConfig with all defaults.
                    var length = reader.ReadArrayHeader();
                    var ____result = new global::Proto.BuffConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Name = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.Description = reader.ReadInt32();
                                break;
                            case 3:
                                ____result.PreDescription = reader.ReadInt32();
                                break;
                            case 4:
                                ____result.Quality = reader.ReadInt32();
                                break;
                            case 5:
                                ____result.MutualExclusion = reader.ReadInt32();
                                break;
                            case 6:
                                ____result.Display = reader.ReadInt32();
                                break;
                            case 7:
                                ____result.Sort = reader.ReadInt32();
                                break;
                            case 8:
                                ____result.Timing = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 9:
                                ____result.MultipleTriggers = reader.ReadInt32();
                                break;
                            case 10:
                                ____result.EffectIds = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 11:
                                ____result.EffectTimings = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 12:
                                // Reads EffectParams through the int[][] formatter. A nil in that
                                // slot lets that formatter return null, so EffectParams can come
                                // back null rather than empty.
                                ____result.EffectParams = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 13:
                                ____result.ParameterUnit = reader.ReadInt32();
                                break;
                            case 14:
                                ____result.EffectTargetCamps = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 15:
                                ____result.EffectTargetTypes = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 16:
                                ____result.EffectTargetFilterTypes = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 17:
                                // Index 17 must stay int[][] on both sides. A scalar written here
                                // would make the array formatter throw when it finds no array
                                // header.
                                ____result.EffectTargetFilterParams = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 18:
                                ____result.EffectDurationTypes = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 19:
                                ____result.EffectDurationValues = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 20:
                                ____result.BuffType = reader.ReadInt32();
                                break;
                            case 21:
                                ____result.EffectDebuffTypes = reader.ReadInt32();
                                break;
                            case 22:
                                ____result.StackPolicy = reader.ReadInt32();
                                break;
                            case 23:
                                ____result.MaxStack = reader.ReadInt32();
                                break;
                            case 24:
                                ____result.EffectiveBuffId = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 25:
                                // Index 25 is the last member written; anything after it in the
                                // stream goes to the default branch.
                                ____result.ShopMutualExclusion = reader.ReadInt32();
                                break;
                            default:
                                // Keeps the reader aligned past unknown trailing elements of any
                                // type.
                                reader.Skip();
                                break;
                        }
                    }

                    // Balances the DepthStep at the start of this method.
                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Seven-element layout: integers at indices 0, 1, 3, 5 and 6, an int[][]
            /// QualityProbability at index 2, and an int[] BuffPool at index 4.
            /// </summary>
            internal sealed class BuffRefreshConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.BuffRefreshConfig>
            {
                /// <summary>
                /// Writes scalars directly and nested arrays through the resolver, in the index
                /// order that Deserialize expects.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.BuffRefreshConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Seven values follow. Repeat and Count lie on either side of the two-level
                    // array, so their indices are 1 and 3.
                    writer.WriteArrayHeader(7);
                    writer.Write(value.Id);
                    writer.Write(value.Repeat);
                    // QualityProbability is a jagged array: an outer array header and then one
                    // inner int array per row. The inner arrays may differ in length.
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.QualityProbability, options);
                    writer.Write(value.Count);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.BuffPool, options);
                    writer.Write(value.BuffPoolIcon);
                    writer.Write(value.Desc);
                }

                /// <summary>
                /// Restores a BuffRefreshConfig by position. A stream array of length 3, for
                /// example, fills Id, Repeat and QualityProbability only.
                /// </summary>
                public global::Proto.BuffRefreshConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // The constructor defaults stand in for any trailing members absent from the
                    // stream.
                    var ____result = new global::Proto.BuffRefreshConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Repeat = reader.ReadInt32();
                                break;
                            case 2:
                                // The int[][] formatter consumes the whole jagged array as the
                                // single element at index 2.
                                ____result.QualityProbability = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 3:
                                ____result.Count = reader.ReadInt32();
                                break;
                            case 4:
                                ____result.BuffPool = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 5:
                                ____result.BuffPoolIcon = reader.ReadInt32();
                                break;
                            case 6:
                                ____result.Desc = reader.ReadInt32();
                                break;
                            default:
                                // Unknown indices beyond 6 are skipped whole.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Eleven-element layout of integers only, so neither method needs a formatter
            /// resolver.
            /// </summary>
            internal sealed class CheatingAttributeConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.CheatingAttributeConfig>
            {
                /// <summary>
                /// Every member is an int written with Write, so no resolver is fetched. A null
                /// record still becomes nil.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.CheatingAttributeConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    // Eleven integers follow in the order Id, Name, Description, PowerValue,
                    // Effect, MinParams, PowerMinValue, MaxParams, PositiveProbability,
                    // ParameterUnit, Refreshable.
                    writer.WriteArrayHeader(11);
                    writer.Write(value.Id);
                    writer.Write(value.Name);
                    writer.Write(value.Description);
                    writer.Write(value.PowerValue);
                    writer.Write(value.Effect);
                    writer.Write(value.MinParams);
                    writer.Write(value.PowerMinValue);
                    writer.Write(value.MaxParams);
                    writer.Write(value.PositiveProbability);
                    writer.Write(value.ParameterUnit);
                    writer.Write(value.Refreshable);
                }

                /// <summary>
                /// Reads back up to eleven integers. Every case is a ReadInt32, so a non-integer
                /// element at a known index throws, while one at an unknown index is skipped.
                /// </summary>
                public global::Proto.CheatingAttributeConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    // Depth is counted here even though no nested formatter is called, keeping
                    // this formatter consistent with the limit applied to the whole object graph.
                    options.Security.DepthStep(ref reader);
                    var length = reader.ReadArrayHeader();
                    // Members for indices the stream lacks keep their defaults; for example, a
                    // five-element array leaves PowerMinValue and everything after it unset.
                    var ____result = new global::Proto.CheatingAttributeConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Name = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.Description = reader.ReadInt32();
                                break;
                            case 3:
                                ____result.PowerValue = reader.ReadInt32();
                                break;
                            case 4:
                                ____result.Effect = reader.ReadInt32();
                                break;
                            case 5:
                                ____result.MinParams = reader.ReadInt32();
                                break;
                            case 6:
                                ____result.PowerMinValue = reader.ReadInt32();
                                break;
                            case 7:
                                ____result.MaxParams = reader.ReadInt32();
                                break;
                            case 8:
                                ____result.PositiveProbability = reader.ReadInt32();
                                break;
                            case 9:
                                ____result.ParameterUnit = reader.ReadInt32();
                                break;
                            case 10:
                                ____result.Refreshable = reader.ReadInt32();
                                break;
                            default:
                                // Anything from index 11 onward is ignored.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Eleven-element layout: integers at indices 0 to 7, and three int[][] pools at
            /// indices 8, 9 and 10.
            /// </summary>
            internal sealed class CheatingCardConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.CheatingCardConfig>
            {
                /// <summary>
                /// Writes the eight scalar members first and then the three jagged pools, each as
                /// its own outer array.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.CheatingCardConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Eleven values follow. Each of the three pools counts as one element no
                    // matter how many rows it has.
                    writer.WriteArrayHeader(11);
                    writer.Write(value.Id);
                    writer.Write(value.Name);
                    writer.Write(value.Description);
                    writer.Write(value.Season);
                    writer.Write(value.AppearanceType);
                    writer.Write(value.AttributeProbability1);
                    writer.Write(value.AttributeProbability2);
                    writer.Write(value.AttributeProbability3);
                    // AttributePool1 sits at index 8 and AttributeProbability1 at index 5. The
                    // numbered members are not next to each other in the array, so their positions
                    // must be read from this order.
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.AttributePool1, options);
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.AttributePool2, options);
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.AttributePool3, options);
                }

                /// <summary>
                /// Restores a CheatingCardConfig. An eight-element array, for example, fills all
                /// scalars and leaves the three pools at their defaults.
                /// </summary>
                public global::Proto.CheatingCardConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Created up front so that any pool missing from a short array keeps its
                    // default.
                    var ____result = new global::Proto.CheatingCardConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Name = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.Description = reader.ReadInt32();
                                break;
                            case 3:
                                ____result.Season = reader.ReadInt32();
                                break;
                            case 4:
                                ____result.AppearanceType = reader.ReadInt32();
                                break;
                            case 5:
                                ____result.AttributeProbability1 = reader.ReadInt32();
                                break;
                            case 6:
                                ____result.AttributeProbability2 = reader.ReadInt32();
                                break;
                            case 7:
                                ____result.AttributeProbability3 = reader.ReadInt32();
                                break;
                            case 8:
                                // Each pool is read by the int[][] formatter, which consumes the
                                // outer array and every inner array.
                                ____result.AttributePool1 = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 9:
                                ____result.AttributePool2 = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 10:
                                ____result.AttributePool3 = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            default:
                                // Indices past 10 are skipped.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Five-element layout of integers only: Id, Name, Description, Season and
            /// AppearanceType. The first five indices match those of CheatingCardConfig.
            /// </summary>
            internal sealed class CheatingCardSkinConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.CheatingCardSkinConfig>
            {
                /// <summary>
                /// Needs no resolver because all five members are integers written directly.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.CheatingCardSkinConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    // Five values follow, and a change to this count must be matched in
                    // Deserialize.
                    writer.WriteArrayHeader(5);
                    writer.Write(value.Id);
                    writer.Write(value.Name);
                    writer.Write(value.Description);
                    writer.Write(value.Season);
                    writer.Write(value.AppearanceType);
                }

                /// <summary>
                /// Reads back up to five integers. Because the first five indices line up, a
                /// CheatingCardConfig array would load here with its six extra elements skipped.
                /// </summary>
                public global::Proto.CheatingCardSkinConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    // An empty array (length 0) is accepted and yields a record with all defaults.
                    var length = reader.ReadArrayHeader();
                    var ____result = new global::Proto.CheatingCardSkinConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Name = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.Description = reader.ReadInt32();
                                break;
                            case 3:
                                ____result.Season = reader.ReadInt32();
                                break;
                            case 4:
                                ____result.AppearanceType = reader.ReadInt32();
                                break;
                            default:
                                // Elements from index 5 onward are consumed without being stored.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Nine-element layout: eight integers at indices 0 to 7 and an int[][] GridArea at
            /// index 8.
            /// </summary>
            internal sealed class ContainerConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.ContainerConfig>
            {
                /// <summary>
                /// Writes the eight scalars and then GridArea as a jagged array.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.ContainerConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Nine values follow, with GridArea last at index 8.
                    writer.WriteArrayHeader(9);
                    writer.Write(value.Id);
                    writer.Write(value.Name);
                    writer.Write(value.Desc);
                    writer.Write(value.Type);
                    writer.Write(value.StorageType);
                    writer.Write(value.Level);
                    writer.Write(value.Width);
                    writer.Write(value.Height);
                    // GridArea becomes an outer array of rows, each row its own int array, so it
                    // round-trips with its row lengths kept.
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.GridArea, options);
                }

                /// <summary>
                /// Restores a ContainerConfig. An eight-element array, for example, leaves GridArea
                /// at its default.
                /// </summary>
                public global::Proto.ContainerConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // The constructor supplies the values for any index missing from the stream.
                    var ____result = new global::Proto.ContainerConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Name = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.Desc = reader.ReadInt32();
                                break;
                            case 3:
                                ____result.Type = reader.ReadInt32();
                                break;
                            case 4:
                                ____result.StorageType = reader.ReadInt32();
                                break;
                            case 5:
                                ____result.Level = reader.ReadInt32();
                                break;
                            case 6:
                                ____result.Width = reader.ReadInt32();
                                break;
                            case 7:
                                ____result.Height = reader.ReadInt32();
                                break;
                            case 8:
                                // The int[][] formatter takes the whole grid as one element.
                                ____result.GridArea = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            default:
                                // Skips anything after index 8.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Three-element layout: Id and ContainerId as integers, and Consume as an int[] at
            /// index 2.
            /// </summary>
            internal sealed class ContainerExpansionConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.ContainerExpansionConfig>
            {
                /// <summary>
                /// Writes two scalars and then hands Consume to the int[] formatter.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.ContainerExpansionConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Three values follow. Consume, at index 2, is the last.
                    writer.WriteArrayHeader(3);
                    writer.Write(value.Id);
                    writer.Write(value.ContainerId);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.Consume, options);
                }

                /// <summary>
                /// Restores a ContainerExpansionConfig. A two-element array leaves Consume at its
                /// default.
                /// </summary>
                public global::Proto.ContainerExpansionConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Fields not present in a short stream keep their defaults.
                    var ____result = new global::Proto.ContainerExpansionConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.ContainerId = reader.ReadInt32();
                                break;
                            case 2:
                                // Reads the Consume array through the int[] formatter, consuming
                                // the whole nested array.
                                ____result.Consume = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            default:
                                // Skips extra trailing elements.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Five-element layout: integers at indices 0, 1 and 3, and int[] members
            /// QuantityObtained at index 2 and ItemId at index 4.
            /// </summary>
            internal sealed class DropConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.DropConfig>
            {
                /// <summary>
                /// Alternates scalars and arrays in the fixed index order that the Deserialize
                /// cases mirror.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.DropConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Five values follow. OverallProbability sits between the two arrays at index
                    // 3.
                    writer.WriteArrayHeader(5);
                    writer.Write(value.Id);
                    writer.Write(value.Type);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.QuantityObtained, options);
                    writer.Write(value.OverallProbability);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.ItemId, options);
                }

                /// <summary>
                /// Restores a DropConfig. A four-element array, for example, leaves ItemId at its
                /// default.
                /// </summary>
                public global::Proto.DropConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Any index the stream lacks keeps its default.
                    var ____result = new global::Proto.DropConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Type = reader.ReadInt32();
                                break;
                            case 2:
                                // The int[] formatter reads QuantityObtained's nested array header
                                // and elements as one step.
                                ____result.QuantityObtained = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 3:
                                ____result.OverallProbability = reader.ReadInt32();
                                break;
                            case 4:
                                ____result.ItemId = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            default:
                                // Skips trailing elements beyond index 4.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Six-element layout: integers at indices 0 to 3, and int[] members SkillId at index 4
            /// and Skin at index 5.
            /// </summary>
            internal sealed class HeroConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.HeroConfig>
            {
                /// <summary>
                /// Writes four scalars and then the two int arrays in order.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.HeroConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Six values follow, ending with Skin at index 5.
                    writer.WriteArrayHeader(6);
                    writer.Write(value.Id);
                    writer.Write(value.Name);
                    writer.Write(value.Desc);
                    writer.Write(value.Quality);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.SkillId, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.Skin, options);
                }

                /// <summary>
                /// Restores a HeroConfig. A four-element array leaves both arrays at their
                /// defaults.
                /// </summary>
                public global::Proto.HeroConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Members missing from the stream keep their constructor values.
                    var ____result = new global::Proto.HeroConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Name = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.Desc = reader.ReadInt32();
                                break;
                            case 3:
                                ____result.Quality = reader.ReadInt32();
                                break;
                            case 4:
                                // Reads SkillId through the int[] formatter from the options'
                                // resolver.
                                ____result.SkillId = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 5:
                                ____result.Skin = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            default:
                                // Ignores indices past 5.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Eight-element layout: six integers at indices 0 to 5, and two strings, AttackAudio
            /// and HitAudio, at indices 6 and 7.
            /// </summary>
            internal sealed class HeroSkinConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.HeroSkinConfig>
            {
                /// <summary>
                /// Writes the six scalars directly and the two strings through the resolver, which
                /// turns a null string into nil.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.HeroSkinConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Eight values follow, with the two strings last.
                    writer.WriteArrayHeader(8);
                    writer.Write(value.Id);
                    writer.Write(value.Name);
                    writer.Write(value.Desc);
                    writer.Write(value.Quality);
                    writer.Write(value.AttackPattern);
                    writer.Write(value.AttackStep);
                    // The string formatter comes from options.Resolver, so a resolver chain
                    // without a string formatter makes GetFormatterWithVerify throw here.
                    formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.AttackAudio, options);
                    formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.HitAudio, options);
                }

                /// <summary>
                /// Restores a HeroSkinConfig. A six-element array, for example, leaves both audio
                /// strings at their defaults.
                /// </summary>
                public global::Proto.HeroSkinConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Uses the parameterless constructor. Any index the stream lacks keeps its
                    // default.
                    var ____result = new global::Proto.HeroSkinConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Name = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.Desc = reader.ReadInt32();
                                break;
                            case 3:
                                ____result.Quality = reader.ReadInt32();
                                break;
                            case 4:
                                ____result.AttackPattern = reader.ReadInt32();
                                break;
                            case 5:
                                ____result.AttackStep = reader.ReadInt32();
                                break;
                            case 6:
                                // The string formatter accepts nil and returns null for it, so an
                                // absent string round-trips as null.
                                ____result.AttackAudio = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                break;
                            case 7:
                                ____result.HitAudio = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                break;
                            default:
                                // Skips anything after index 7.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Nineteen-element layout. Index 10 (FunctionId) is an int[] and index 11 (FuncParams)
            /// is an int[][]; every other index is an integer.
            /// </summary>
            internal sealed class ItemConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.ItemConfig>
            {
                /// <summary>
                /// The order of writes fixes the indices. Params is a scalar at index 12, right
                /// after the jagged FuncParams, and the two must not be swapped.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.ItemConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Nineteen values follow. A new member would need this count, an added write
                    // and a new switch case at the same index.
                    writer.WriteArrayHeader(19);
                    writer.Write(value.Id);
                    writer.Write(value.Type);
                    writer.Write(value.SubType);
                    writer.Write(value.Quality);
                    writer.Write(value.Stack);
                    writer.Write(value.Bind);
                    writer.Write(value.Name);
                    writer.Write(value.Desc);
                    writer.Write(value.JumpCode);
                    writer.Write(value.AutomaticUse);
                    // FunctionId and FuncParams are the only nested members, each taking one
                    // element position.
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.FunctionId, options);
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.FuncParams, options);
                    writer.Write(value.Params);
                    writer.Write(value.Width);
                    writer.Write(value.Height);
                    writer.Write(value.CurrencyType);
                    writer.Write(value.RecyclingValue);
                    writer.Write(value.CanRecycle);
                    writer.Write(value.CanUsage);
                }

                /// <summary>
                /// Restores an ItemConfig from up to 19 positional elements. A ten-element array,
                /// for example, fills indices 0 to 9 and leaves FunctionId and everything after it
                /// at defaults.
                /// </summary>
                public global::Proto.ItemConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Created first so that any trailing member missing from the stream keeps its
                    // default.
                    var ____result = new global::Proto.ItemConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Type = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.SubType = reader.ReadInt32();
                                break;
                            case 3:
                                ____result.Quality = reader.ReadInt32();
                                break;
                            case 4:
                                ____result.Stack = reader.ReadInt32();
                                break;
                            case 5:
                                ____result.Bind = reader.ReadInt32();
                                break;
                            case 6:
                                ____result.Name = reader.ReadInt32();
                                break;
                            case 7:
                                ____result.Desc = reader.ReadInt32();
                                break;
                            case 8:
                                ____result.JumpCode = reader.ReadInt32();
                                break;
                            case 9:
                                ____result.AutomaticUse = reader.ReadInt32();
                                break;
                            case 10:
                                // Reads FunctionId through the int[] formatter.
                                ____result.FunctionId = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 11:
                                // Reads FuncParams as a jagged array through the int[][]
                                // formatter.
                                ____result.FuncParams = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 12:
                                ____result.Params = reader.ReadInt32();
                                break;
                            case 13:
                                ____result.Width = reader.ReadInt32();
                                break;
                            case 14:
                                ____result.Height = reader.ReadInt32();
                                break;
                            case 15:
                                ____result.CurrencyType = reader.ReadInt32();
                                break;
                            case 16:
                                ____result.RecyclingValue = reader.ReadInt32();
                                break;
                            case 17:
                                ____result.CanRecycle = reader.ReadInt32();
                                break;
                            case 18:
                                ____result.CanUsage = reader.ReadInt32();
                                break;
                            default:
                                // Elements after index 18 are skipped.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Three-element layout: Id as an integer at index 0, and strings CNAudio and ENAudio
            /// at indices 1 and 2.
            /// </summary>
            internal sealed class LanuagesAudioFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.LanuagesAudio>
            {
                /// <summary>
                /// Writes Id and then both strings through the resolver's string formatter, so a
                /// null string becomes nil.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.LanuagesAudio value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Three values follow in the order Id, CNAudio, ENAudio.
                    writer.WriteArrayHeader(3);
                    writer.Write(value.Id);
                    formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.CNAudio, options);
                    formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ENAudio, options);
                }

                /// <summary>
                /// Restores a LanuagesAudio. A two-element array leaves ENAudio at its default.
                /// </summary>
                public global::Proto.LanuagesAudio Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Indices missing from the stream keep their defaults.
                    var ____result = new global::Proto.LanuagesAudio();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                // Reads CNAudio as a string, or null when the element is nil.
                                ____result.CNAudio = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                break;
                            case 2:
                                ____result.ENAudio = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                break;
                            default:
                                // Skips trailing elements past index 2.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Same three-element shape as LanuagesAudio: Id at index 0, and CNPic and ENPic as
            /// strings at indices 1 and 2.
            /// </summary>
            internal sealed class LanuagesPictureFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.LanuagesPicture>
            {
                /// <summary>
                /// Writes Id and then the two strings through the resolver.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.LanuagesPicture value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Three values follow.
                    writer.WriteArrayHeader(3);
                    writer.Write(value.Id);
                    formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.CNPic, options);
                    formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ENPic, options);
                }

                /// <summary>
                /// Restores a LanuagesPicture. Since the shape matches LanuagesAudio and
                /// LanuagesText, their arrays would also load here position by position.
                /// </summary>
                public global::Proto.LanuagesPicture Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Members absent from a short stream keep their defaults.
                    var ____result = new global::Proto.LanuagesPicture();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                // A nil element yields a null CNPic.
                                ____result.CNPic = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                break;
                            case 2:
                                ____result.ENPic = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                break;
                            default:
                                // Skips anything after index 2.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Three-element layout: Id at index 0, and strings CN and EN at indices 1 and 2.
            /// </summary>
            internal sealed class LanuagesTextFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.LanuagesText>
            {
                /// <summary>
                /// Writes Id and then CN and EN through the string formatter.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.LanuagesText value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Three values follow, matching the three cases in Deserialize.
                    writer.WriteArrayHeader(3);
                    writer.Write(value.Id);
                    formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.CN, options);
                    formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.EN, options);
                }

                /// <summary>
                /// Restores a LanuagesText. A one-element array, for example, sets only Id.
                /// </summary>
                public global::Proto.LanuagesText Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // CN and EN keep their defaults when the stream stops early.
                    var ____result = new global::Proto.LanuagesText();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                // The string formatter consumes one element, either a string or
                                // nil.
                                ____result.CN = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                break;
                            case 2:
                                ____result.EN = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                break;
                            default:
                                // Trailing extra elements are skipped.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Eighteen-element layout. Index 5 (ItemId) is an int[][], and indices 15 and 16
            /// (OpenTime and CloseTime) are strings; the rest are integers.
            /// </summary>
            internal sealed class MallConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.MallConfig>
            {
                /// <summary>
                /// Writes members in fixed index order, with ItemId as a jagged array and the two
                /// time members as strings through the resolver.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.MallConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Eighteen values follow, ending with FreshType at index 17.
                    writer.WriteArrayHeader(18);
                    writer.Write(value.Id);
                    writer.Write(value.ProductTab);
                    writer.Write(value.Sort);
                    writer.Write(value.Hide);
                    writer.Write(value.ProductName);
                    // ItemId is an int[][] here, one level deeper than the ItemId of DropConfig.
                    // Each row of the outer array is its own int array.
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.ItemId, options);
                    writer.Write(value.PreviewType);
                    writer.Write(value.Quality);
                    writer.Write(value.CurrencyType);
                    writer.Write(value.OriginalPrice);
                    writer.Write(value.CurrentPrice);
                    writer.Write(value.Description);
                    writer.Write(value.PurchaseLimitType);
                    writer.Write(value.PurchaseLimitQuantity);
                    writer.Write(value.TimeType);
                    // OpenTime and CloseTime are stored as strings and passed through unchanged.
                    // No parsing happens in this formatter.
                    formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.OpenTime, options);
                    formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.CloseTime, options);
                    writer.Write(value.FreshType);
                }

                /// <summary>
                /// Restores a MallConfig. A fifteen-element array, for example, leaves OpenTime,
                /// CloseTime and FreshType at their defaults.
                /// </summary>
                public global::Proto.MallConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Indices the stream lacks keep their constructor values.
                    var ____result = new global::Proto.MallConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.ProductTab = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.Sort = reader.ReadInt32();
                                break;
                            case 3:
                                ____result.Hide = reader.ReadInt32();
                                break;
                            case 4:
                                ____result.ProductName = reader.ReadInt32();
                                break;
                            case 5:
                                // Reads ItemId through the int[][] formatter as one element.
                                ____result.ItemId = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 6:
                                ____result.PreviewType = reader.ReadInt32();
                                break;
                            case 7:
                                ____result.Quality = reader.ReadInt32();
                                break;
                            case 8:
                                ____result.CurrencyType = reader.ReadInt32();
                                break;
                            case 9:
                                ____result.OriginalPrice = reader.ReadInt32();
                                break;
                            case 10:
                                ____result.CurrentPrice = reader.ReadInt32();
                                break;
                            case 11:
                                ____result.Description = reader.ReadInt32();
                                break;
                            case 12:
                                ____result.PurchaseLimitType = reader.ReadInt32();
                                break;
                            case 13:
                                ____result.PurchaseLimitQuantity = reader.ReadInt32();
                                break;
                            case 14:
                                ____result.TimeType = reader.ReadInt32();
                                break;
                            case 15:
                                // Reads OpenTime as a string, or null when the element is nil.
                                ____result.OpenTime = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                break;
                            case 16:
                                ____result.CloseTime = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                break;
                            case 17:
                                ____result.FreshType = reader.ReadInt32();
                                break;
                            default:
                                // Skips elements after index 17.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Five-element layout: integers at indices 0, 2 and 4, and int[] members
            /// LotteryChances at index 1 and CurrencyNumber at index 3.
            /// </summary>
            internal sealed class MallLotteryConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.MallLotteryConfig>
            {
                /// <summary>
                /// Alternates scalars and arrays, which Deserialize mirrors by index.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.MallLotteryConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Five values follow, ending with RandomPooling.
                    writer.WriteArrayHeader(5);
                    writer.Write(value.Id);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.LotteryChances, options);
                    writer.Write(value.CurrencyType);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.CurrencyNumber, options);
                    writer.Write(value.RandomPooling);
                }

                /// <summary>
                /// Restores a MallLotteryConfig. A three-element array leaves CurrencyNumber and
                /// RandomPooling at their defaults.
                /// </summary>
                public global::Proto.MallLotteryConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Defaults stand for members missing from a short stream.
                    var ____result = new global::Proto.MallLotteryConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                // Reads LotteryChances through the int[] formatter.
                                ____result.LotteryChances = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 2:
                                ____result.CurrencyType = reader.ReadInt32();
                                break;
                            case 3:
                                ____result.CurrencyNumber = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 4:
                                ____result.RandomPooling = reader.ReadInt32();
                                break;
                            default:
                                // Skips anything after index 4.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Twenty-six-element layout. Indices 4 and 5 are strings (OpenTime and CloseTime),
            /// index 6 is an int[], index 7 is an int[][], and indices 0 to 3 and 8 to 25 are
            /// integers.
            /// </summary>
            internal sealed class MatchModelConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.MatchModelConfig>
            {
                /// <summary>
                /// Writes the four nested members early in the array, at indices 4 to 7, and then
                /// the eighteen scalar settings from EnterPower through BoxRanking.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.MatchModelConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Twenty-six values follow. The count and the 26 switch cases must change
                    // together.
                    writer.WriteArrayHeader(26);
                    writer.Write(value.Id);
                    writer.Write(value.GameName);
                    writer.Write(value.PatternName);
                    writer.Write(value.TimeType);
                    formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.OpenTime, options);
                    formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.CloseTime, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.ConfigurationItem, options);
                    // EnterItem is a jagged array: an outer array of inner int arrays, taking one
                    // element slot.
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.EnterItem, options);
                    writer.Write(value.EnterPower);
                    writer.Write(value.MaxSelectHero);
                    writer.Write(value.DefaultCardType);
                    writer.Write(value.MaxMemberNum);
                    writer.Write(value.MaxTeamNum);
                    writer.Write(value.ReleaseTime);
                    writer.Write(value.BattleMonsterCount);
                    writer.Write(value.CarryPetCount);
                    writer.Write(value.JockCardCount);
                    writer.Write(value.BasicHP);
                    writer.Write(value.BasicMoney);
                    writer.Write(value.BasicHandCard);
                    writer.Write(value.HandCardMax);
                    writer.Write(value.DeckCount);
                    writer.Write(value.HelpCount);
                    writer.Write(value.NumberCardPackages);
                    writer.Write(value.CardPackages);
                    writer.Write(value.BoxRanking);
                }

                /// <summary>
                /// Restores a MatchModelConfig. A fourteen-element array, for example, fills
                /// indices 0 to 13 and leaves BattleMonsterCount onward at defaults.
                /// </summary>
                public global::Proto.MatchModelConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Members missing from the stream keep their defaults.
                    var ____result = new global::Proto.MatchModelConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.GameName = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.PatternName = reader.ReadInt32();
                                break;
                            case 3:
                                ____result.TimeType = reader.ReadInt32();
                                break;
                            case 4:
                                // Reads OpenTime as a string, or null when the element is nil.
                                ____result.OpenTime = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                break;
                            case 5:
                                ____result.CloseTime = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                break;
                            case 6:
                                ____result.ConfigurationItem = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 7:
                                // Reads EnterItem through the int[][] formatter, which can be the
                                // ArrayFormatter<int[]> from key 0 when this resolver is in the
                                // chain.
                                ____result.EnterItem = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 8:
                                ____result.EnterPower = reader.ReadInt32();
                                break;
                            case 9:
                                ____result.MaxSelectHero = reader.ReadInt32();
                                break;
                            case 10:
                                ____result.DefaultCardType = reader.ReadInt32();
                                break;
                            case 11:
                                ____result.MaxMemberNum = reader.ReadInt32();
                                break;
                            case 12:
                                ____result.MaxTeamNum = reader.ReadInt32();
                                break;
                            case 13:
                                ____result.ReleaseTime = reader.ReadInt32();
                                break;
                            case 14:
                                ____result.BattleMonsterCount = reader.ReadInt32();
                                break;
                            case 15:
                                ____result.CarryPetCount = reader.ReadInt32();
                                break;
                            case 16:
                                ____result.JockCardCount = reader.ReadInt32();
                                break;
                            case 17:
                                ____result.BasicHP = reader.ReadInt32();
                                break;
                            case 18:
                                ____result.BasicMoney = reader.ReadInt32();
                                break;
                            case 19:
                                ____result.BasicHandCard = reader.ReadInt32();
                                break;
                            case 20:
                                ____result.HandCardMax = reader.ReadInt32();
                                break;
                            case 21:
                                ____result.DeckCount = reader.ReadInt32();
                                break;
                            case 22:
                                ____result.HelpCount = reader.ReadInt32();
                                break;
                            case 23:
                                ____result.NumberCardPackages = reader.ReadInt32();
                                break;
                            case 24:
                                ____result.CardPackages = reader.ReadInt32();
                                break;
                            case 25:
                                ____result.BoxRanking = reader.ReadInt32();
                                break;
                            default:
                                // Skips anything past index 25.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Sixteen-element layout. Indices 7 (EffectParams) and 12 (EffectTargetFilterParams)
            /// are int[][]; indices 3, 5, 6, 9 to 11, 13 and 14 are int[]; indices 0, 1, 2, 4, 8
            /// and 15 are integers.
            /// </summary>
            internal sealed class MonsterBondsFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.MonsterBonds>
            {
                /// <summary>
                /// The member set overlaps BuffConfig, but the indices differ. EffectParams, for
                /// example, sits at index 7 here and at index 12 there, so the two layouts cannot
                /// be read with each other's formatter.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.MonsterBonds value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Sixteen values follow, ending with EffectDebuffTypes as an integer.
                    writer.WriteArrayHeader(16);
                    writer.Write(value.Id);
                    writer.Write(value.Explanation);
                    writer.Write(value.Description);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.CardType, options);
                    writer.Write(value.Num);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.Timing, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.EffectIds, options);
                    // Writes EffectParams as a jagged array in one element slot.
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.EffectParams, options);
                    writer.Write(value.ParameterUnit);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.EffectTargetCamps, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.EffectTargetTypes, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.EffectTargetFilterTypes, options);
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.EffectTargetFilterParams, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.EffectDurationTypes, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.EffectDurationValues, options);
                    writer.Write(value.EffectDebuffTypes);
                }

                /// <summary>
                /// Restores a MonsterBonds record from up to sixteen elements. A five-element
                /// array, for example, fills Id through Num and leaves every effect array at its
                /// default.
                /// </summary>
                public global::Proto.MonsterBonds Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Members for missing indices keep their constructor defaults.
                    var ____result = new global::Proto.MonsterBonds();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Explanation = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.Description = reader.ReadInt32();
                                break;
                            case 3:
                                // Reads CardType through the int[] formatter. A nil element can
                                // give a null array.
                                ____result.CardType = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 4:
                                ____result.Num = reader.ReadInt32();
                                break;
                            case 5:
                                ____result.Timing = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 6:
                                ____result.EffectIds = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 7:
                                // Reads EffectParams through the int[][] formatter, consuming the
                                // outer and inner arrays.
                                ____result.EffectParams = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 8:
                                ____result.ParameterUnit = reader.ReadInt32();
                                break;
                            case 9:
                                ____result.EffectTargetCamps = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 10:
                                ____result.EffectTargetTypes = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 11:
                                ____result.EffectTargetFilterTypes = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 12:
                                ____result.EffectTargetFilterParams = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 13:
                                ____result.EffectDurationTypes = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 14:
                                ____result.EffectDurationValues = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 15:
                                ____result.EffectDebuffTypes = reader.ReadInt32();
                                break;
                            default:
                                // Elements after index 15 are skipped.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Fifteen-element layout. Indices 8, 12 and 13 (Effect, Group, Price) are int[]; index
            /// 9 (EffectParams) is an int[][]; the other indices are integers.
            /// </summary>
            internal sealed class PokerConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.PokerConfig>
            {
                /// <summary>
                /// Writes eight scalars, then the nested members with ParameterUnit and Packages as
                /// scalars at indices 10 and 11, and BuffSalesType last.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.PokerConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Fifteen values follow.
                    writer.WriteArrayHeader(15);
                    writer.Write(value.Id);
                    writer.Write(value.Type);
                    writer.Write(value.SubType);
                    writer.Write(value.Suits);
                    writer.Write(value.Point);
                    writer.Write(value.Name);
                    writer.Write(value.Desc);
                    writer.Write(value.BuffId);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.Effect, options);
                    // EffectParams is a jagged array at index 9, right after the flat Effect array
                    // at index 8.
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.EffectParams, options);
                    writer.Write(value.ParameterUnit);
                    writer.Write(value.Packages);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.Group, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.Price, options);
                    writer.Write(value.BuffSalesType);
                }

                /// <summary>
                /// Restores a PokerConfig. An eight-element array, for example, fills Id through
                /// BuffId and leaves all later members at defaults.
                /// </summary>
                public global::Proto.PokerConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Missing trailing members keep their defaults.
                    var ____result = new global::Proto.PokerConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Type = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.SubType = reader.ReadInt32();
                                break;
                            case 3:
                                ____result.Suits = reader.ReadInt32();
                                break;
                            case 4:
                                ____result.Point = reader.ReadInt32();
                                break;
                            case 5:
                                ____result.Name = reader.ReadInt32();
                                break;
                            case 6:
                                ____result.Desc = reader.ReadInt32();
                                break;
                            case 7:
                                ____result.BuffId = reader.ReadInt32();
                                break;
                            case 8:
                                // Reads Effect through the int[] formatter.
                                ____result.Effect = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 9:
                                ____result.EffectParams = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 10:
                                ____result.ParameterUnit = reader.ReadInt32();
                                break;
                            case 11:
                                ____result.Packages = reader.ReadInt32();
                                break;
                            case 12:
                                ____result.Group = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 13:
                                ____result.Price = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 14:
                                ____result.BuffSalesType = reader.ReadInt32();
                                break;
                            default:
                                // Indices past 14 are skipped.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Three-element layout of integers only: Id, Name and Desc.
            /// </summary>
            internal sealed class PokerEffectShowConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.PokerEffectShowConfig>
            {
                /// <summary>
                /// Needs no resolver because every member is an integer written directly.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.PokerEffectShowConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    // Three values follow.
                    writer.WriteArrayHeader(3);
                    writer.Write(value.Id);
                    writer.Write(value.Name);
                    writer.Write(value.Desc);
                }

                /// <summary>
                /// Reads up to three integers. Any index 3 or higher is skipped.
                /// </summary>
                public global::Proto.PokerEffectShowConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    var length = reader.ReadArrayHeader();
                    // A short array leaves the later members at their defaults.
                    var ____result = new global::Proto.PokerEffectShowConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Name = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.Desc = reader.ReadInt32();
                                break;
                            default:
                                // Skips anything after index 2.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Seven-element layout of integers only: Id, Name, Type, Level, Mulpty, Chip and
            /// SummonCount.
            /// </summary>
            internal sealed class PokerScoreConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.PokerScoreConfig>
            {
                /// <summary>
                /// Writes seven integers directly and fetches no resolver.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.PokerScoreConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    // Seven values follow, in the order listed.
                    writer.WriteArrayHeader(7);
                    writer.Write(value.Id);
                    writer.Write(value.Name);
                    writer.Write(value.Type);
                    writer.Write(value.Level);
                    writer.Write(value.Mulpty);
                    writer.Write(value.Chip);
                    writer.Write(value.SummonCount);
                }

                /// <summary>
                /// Reads up to seven integers by position. A non-integer element at one of these
                /// indices makes ReadInt32 throw.
                /// </summary>
                public global::Proto.PokerScoreConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    var length = reader.ReadArrayHeader();
                    // Members absent from the stream keep their defaults.
                    var ____result = new global::Proto.PokerScoreConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Name = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.Type = reader.ReadInt32();
                                break;
                            case 3:
                                ____result.Level = reader.ReadInt32();
                                break;
                            case 4:
                                ____result.Mulpty = reader.ReadInt32();
                                break;
                            case 5:
                                ____result.Chip = reader.ReadInt32();
                                break;
                            case 6:
                                ____result.SummonCount = reader.ReadInt32();
                                break;
                            default:
                                // Skips elements past index 6.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Four-element layout: integers Id, Enabled and Cycle at indices 0 to 2, and an
            /// int[][] Awards at index 3.
            /// </summary>
            internal sealed class RankConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.RankConfig>
            {
                /// <summary>
                /// Writes the three scalars and then Awards as a jagged array.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.RankConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Four values follow.
                    writer.WriteArrayHeader(4);
                    writer.Write(value.Id);
                    writer.Write(value.Enabled);
                    writer.Write(value.Cycle);
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.Awards, options);
                }

                /// <summary>
                /// Restores a RankConfig. A three-element array leaves Awards at its default.
                /// </summary>
                public global::Proto.RankConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Members missing from the stream keep their defaults.
                    var ____result = new global::Proto.RankConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Enabled = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.Cycle = reader.ReadInt32();
                                break;
                            case 3:
                                // Reads Awards through the int[][] formatter as one element.
                                ____result.Awards = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            default:
                                // Skips trailing elements after index 3.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Seventy-two-element layout, the largest here. Integers are at indices 0 to 20, 24 to
            /// 26, 28, 29, 33 to 43, 45, 47 and 49 to 60. int[] members are at 21, 22, 27, 30, 61
            /// to 65, 67, 69 and 71. int[][] members are at 23, 31, 32, 44, 46, 48, 66, 68 and 70.
            /// </summary>
            internal sealed class RoundConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.RoundConfig>
            {
                /// <summary>
                /// The order of writes alone sets each index, so a member added in the middle would
                /// shift every later position among the 72. New members belong after BuffPool3, at
                /// index 72.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.RoundConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Must match the 72 writes below and the 72 cases in Deserialize. All three
                    // change together.
                    writer.WriteArrayHeader(72);
                    writer.Write(value.Id);
                    writer.Write(value.RoundByRound);
                    writer.Write(value.Round);
                    writer.Write(value.RoundPhase);
                    writer.Write(value.RefreshCard);
                    writer.Write(value.RefreshCardRetain);
                    writer.Write(value.CountDown);
                    writer.Write(value.LoseHp);
                    writer.Write(value.DrawCardCount);
                    writer.Write(value.DrawCardMoney);
                    writer.Write(value.DiscardFrequency);
                    writer.Write(value.DiscardDraw);
                    writer.Write(value.DiscardDrawCount);
                    writer.Write(value.CardFrequency);
                    writer.Write(value.CardDraw);
                    writer.Write(value.CardDrawCount);
                    // AwardMoney is an integer at index 16, while AwardMoney1 further down is an
                    // int[] at index 65. The two share a stem, not a type.
                    writer.Write(value.AwardMoney);
                    writer.Write(value.Monster1HP);
                    writer.Write(value.Monster2HP);
                    writer.Write(value.Monster3HP);
                    writer.Write(value.Monster4HP);
                    // SpecilAward, at index 21, begins the nested members that follow the
                    // twenty-one scalars.
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.SpecilAward, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.BossImage, options);
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.BuffQuantity, options);
                    // BuffPool here is an integer at index 24, while BuffPool1 to BuffPool3 near
                    // the end are int[] members.
                    writer.Write(value.BuffPool);
                    writer.Write(value.EvacuationStrategy);
                    writer.Write(value.DropProbability);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.PropDrops, options);
                    writer.Write(value.ShowBox);
                    writer.Write(value.BuffRound);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.Effect, options);
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.EffectParams, options);
                    // ParameterUnit in this record is an int[][] at index 32, written through the
                    // resolver, unlike the integer ParameterUnit of other records in this file.
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.ParameterUnit, options);
                    writer.Write(value.CardStatus1);
                    writer.Write(value.DiscardState1);
                    writer.Write(value.DrawCardStatus1);
                    writer.Write(value.ShoppingStatus1);
                    writer.Write(value.SurrenderStatus1);
                    writer.Write(value.CardStatus2);
                    writer.Write(value.DiscardState2);
                    writer.Write(value.DrawCardStatus2);
                    writer.Write(value.ShoppingStatus2);
                    writer.Write(value.SurrenderStatus2);
                    writer.Write(value.ShopPool1Num);
                    // The three shop pools follow one pattern: an integer count and then an
                    // int[][] table, at indices 43/44, 45/46 and 47/48.
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.ShopPool1Probability, options);
                    writer.Write(value.ShopPool2Num);
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.ShopPool2Probability, options);
                    writer.Write(value.ShopPool3Num);
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.ShopPool3Probability, options);
                    // Twelve integer members from Monster1HP1 to Monster3HP4 fill indices 49 to
                    // 60, four for each numbered monster.
                    writer.Write(value.Monster1HP1);
                    writer.Write(value.Monster1HP2);
                    writer.Write(value.Monster1HP3);
                    writer.Write(value.Monster1HP4);
                    writer.Write(value.Monster2HP1);
                    writer.Write(value.Monster2HP2);
                    writer.Write(value.Monster2HP3);
                    writer.Write(value.Monster2HP4);
                    writer.Write(value.Monster3HP1);
                    writer.Write(value.Monster3HP2);
                    writer.Write(value.Monster3HP3);
                    writer.Write(value.Monster3HP4);
                    // From index 61 to 71 every member is nested: five int[] members, then three
                    // pairs of an int[][] quantity followed by an int[] pool.
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.LevelObjective, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.MonsterPool1, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.MonsterPool2, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.MonsterPool3, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.AwardMoney1, options);
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.BuffQuantity1, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.BuffPool1, options);
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.BuffQuantity2, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.BuffPool2, options);
                    formatterResolver.GetFormatterWithVerify<int[][]>().Serialize(ref writer, value.BuffQuantity3, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.BuffPool3, options);
                }

                /// <summary>
                /// Restores a RoundConfig from up to 72 positional elements. A 49-element array,
                /// for example, fills indices 0 to 48 and leaves Monster1HP1 onward at defaults. A
                /// 73-element array has its last element skipped.
                /// </summary>
                public global::Proto.RoundConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    // Depth is counted once for this record. Each nested array formatter then
                    // applies its own check one level deeper.
                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Created first so that all members beyond the stream's length keep their
                    // constructor values.
                    var ____result = new global::Proto.RoundConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.RoundByRound = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.Round = reader.ReadInt32();
                                break;
                            case 3:
                                ____result.RoundPhase = reader.ReadInt32();
                                break;
                            case 4:
                                ____result.RefreshCard = reader.ReadInt32();
                                break;
                            case 5:
                                ____result.RefreshCardRetain = reader.ReadInt32();
                                break;
                            case 6:
                                ____result.CountDown = reader.ReadInt32();
                                break;
                            case 7:
                                ____result.LoseHp = reader.ReadInt32();
                                break;
                            case 8:
                                ____result.DrawCardCount = reader.ReadInt32();
                                break;
                            case 9:
                                ____result.DrawCardMoney = reader.ReadInt32();
                                break;
                            case 10:
                                ____result.DiscardFrequency = reader.ReadInt32();
                                break;
                            case 11:
                                ____result.DiscardDraw = reader.ReadInt32();
                                break;
                            case 12:
                                ____result.DiscardDrawCount = reader.ReadInt32();
                                break;
                            case 13:
                                ____result.CardFrequency = reader.ReadInt32();
                                break;
                            case 14:
                                ____result.CardDraw = reader.ReadInt32();
                                break;
                            case 15:
                                ____result.CardDrawCount = reader.ReadInt32();
                                break;
                            case 16:
                                ____result.AwardMoney = reader.ReadInt32();
                                break;
                            case 17:
                                ____result.Monster1HP = reader.ReadInt32();
                                break;
                            case 18:
                                ____result.Monster2HP = reader.ReadInt32();
                                break;
                            case 19:
                                ____result.Monster3HP = reader.ReadInt32();
                                break;
                            case 20:
                                ____result.Monster4HP = reader.ReadInt32();
                                break;
                            case 21:
                                ____result.SpecilAward = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 22:
                                ____result.BossImage = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 23:
                                // Reads BuffQuantity through the int[][] formatter as a single
                                // element.
                                ____result.BuffQuantity = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 24:
                                ____result.BuffPool = reader.ReadInt32();
                                break;
                            case 25:
                                ____result.EvacuationStrategy = reader.ReadInt32();
                                break;
                            case 26:
                                ____result.DropProbability = reader.ReadInt32();
                                break;
                            case 27:
                                ____result.PropDrops = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 28:
                                ____result.ShowBox = reader.ReadInt32();
                                break;
                            case 29:
                                ____result.BuffRound = reader.ReadInt32();
                                break;
                            case 30:
                                ____result.Effect = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 31:
                                ____result.EffectParams = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 32:
                                // Reads ParameterUnit as int[][] to match Serialize. An integer
                                // stored at index 32 would make the array formatter throw.
                                ____result.ParameterUnit = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 33:
                                ____result.CardStatus1 = reader.ReadInt32();
                                break;
                            case 34:
                                ____result.DiscardState1 = reader.ReadInt32();
                                break;
                            case 35:
                                ____result.DrawCardStatus1 = reader.ReadInt32();
                                break;
                            case 36:
                                ____result.ShoppingStatus1 = reader.ReadInt32();
                                break;
                            case 37:
                                ____result.SurrenderStatus1 = reader.ReadInt32();
                                break;
                            case 38:
                                ____result.CardStatus2 = reader.ReadInt32();
                                break;
                            case 39:
                                ____result.DiscardState2 = reader.ReadInt32();
                                break;
                            case 40:
                                ____result.DrawCardStatus2 = reader.ReadInt32();
                                break;
                            case 41:
                                ____result.ShoppingStatus2 = reader.ReadInt32();
                                break;
                            case 42:
                                ____result.SurrenderStatus2 = reader.ReadInt32();
                                break;
                            case 43:
                                ____result.ShopPool1Num = reader.ReadInt32();
                                break;
                            case 44:
                                // Reads ShopPool1Probability through the int[][] formatter. The
                                // count for that pool arrives separately at index 43.
                                ____result.ShopPool1Probability = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 45:
                                ____result.ShopPool2Num = reader.ReadInt32();
                                break;
                            case 46:
                                ____result.ShopPool2Probability = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 47:
                                ____result.ShopPool3Num = reader.ReadInt32();
                                break;
                            case 48:
                                ____result.ShopPool3Probability = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 49:
                                // Twelve consecutive ReadInt32 cases, 49 through 60, fill the
                                // per-monster integers.
                                ____result.Monster1HP1 = reader.ReadInt32();
                                break;
                            case 50:
                                ____result.Monster1HP2 = reader.ReadInt32();
                                break;
                            case 51:
                                ____result.Monster1HP3 = reader.ReadInt32();
                                break;
                            case 52:
                                ____result.Monster1HP4 = reader.ReadInt32();
                                break;
                            case 53:
                                ____result.Monster2HP1 = reader.ReadInt32();
                                break;
                            case 54:
                                ____result.Monster2HP2 = reader.ReadInt32();
                                break;
                            case 55:
                                ____result.Monster2HP3 = reader.ReadInt32();
                                break;
                            case 56:
                                ____result.Monster2HP4 = reader.ReadInt32();
                                break;
                            case 57:
                                ____result.Monster3HP1 = reader.ReadInt32();
                                break;
                            case 58:
                                ____result.Monster3HP2 = reader.ReadInt32();
                                break;
                            case 59:
                                ____result.Monster3HP3 = reader.ReadInt32();
                                break;
                            case 60:
                                ____result.Monster3HP4 = reader.ReadInt32();
                                break;
                            case 61:
                                // Reads LevelObjective through the int[] formatter. Each case from
                                // here to 71 reads a nested array.
                                ____result.LevelObjective = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 62:
                                ____result.MonsterPool1 = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 63:
                                ____result.MonsterPool2 = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 64:
                                ____result.MonsterPool3 = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 65:
                                ____result.AwardMoney1 = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 66:
                                ____result.BuffQuantity1 = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 67:
                                ____result.BuffPool1 = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 68:
                                ____result.BuffQuantity2 = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 69:
                                ____result.BuffPool2 = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 70:
                                ____result.BuffQuantity3 = formatterResolver.GetFormatterWithVerify<int[][]>().Deserialize(ref reader, options);
                                break;
                            case 71:
                                ____result.BuffPool3 = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            default:
                                // Skips anything after index 71.
                                reader.Skip();
                                break;
                        }
                    }

                    // Balances the DepthStep above before the record is returned.
                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Four-element layout: Id and Type as integers, and CardConsume and StoreConsume as
            /// int[] members at indices 2 and 3.
            /// </summary>
            internal sealed class ShopRandomCodeConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.ShopRandomCodeConfig>
            {
                /// <summary>
                /// Writes two scalars and then two int arrays through the resolver.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.ShopRandomCodeConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Four values follow.
                    writer.WriteArrayHeader(4);
                    writer.Write(value.Id);
                    writer.Write(value.Type);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.CardConsume, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.StoreConsume, options);
                }

                /// <summary>
                /// Restores a ShopRandomCodeConfig. A two-element array leaves both arrays at their
                /// defaults.
                /// </summary>
                public global::Proto.ShopRandomCodeConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Missing members keep their defaults.
                    var ____result = new global::Proto.ShopRandomCodeConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Type = reader.ReadInt32();
                                break;
                            case 2:
                                // Reads CardConsume through the int[] formatter.
                                ____result.CardConsume = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 3:
                                ____result.StoreConsume = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            default:
                                // Indices after 3 are skipped.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Six-element layout of integers only: Id, Name, Description, SkillType, TargetType
            /// and TargetNum.
            /// </summary>
            internal sealed class SkillConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.SkillConfig>
            {
                /// <summary>
                /// Writes six integers directly and fetches no resolver.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.SkillConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    // Six values follow.
                    writer.WriteArrayHeader(6);
                    writer.Write(value.Id);
                    writer.Write(value.Name);
                    writer.Write(value.Description);
                    writer.Write(value.SkillType);
                    writer.Write(value.TargetType);
                    writer.Write(value.TargetNum);
                }

                /// <summary>
                /// Reads up to six integers by position. A non-integer element at one of these
                /// indices makes ReadInt32 throw.
                /// </summary>
                public global::Proto.SkillConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    var length = reader.ReadArrayHeader();
                    // A short array leaves the later members at their defaults.
                    var ____result = new global::Proto.SkillConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Name = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.Description = reader.ReadInt32();
                                break;
                            case 3:
                                ____result.SkillType = reader.ReadInt32();
                                break;
                            case 4:
                                ____result.TargetType = reader.ReadInt32();
                                break;
                            case 5:
                                ____result.TargetNum = reader.ReadInt32();
                                break;
                            default:
                                // Skips elements past index 5.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Three-element layout: Id as an integer, Pint as an int[] at index 1, and PString as
            /// a string[] at index 2.
            /// </summary>
            internal sealed class SystemConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.SystemConfig>
            {
                /// <summary>
                /// Writes Id and then the two arrays through the resolver. PString needs a string[]
                /// formatter from that resolver.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.SystemConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Three values follow.
                    writer.WriteArrayHeader(3);
                    writer.Write(value.Id);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.Pint, options);
                    // PString is written as an array of strings, and a null entry inside it is
                    // encoded as nil by the string formatter.
                    formatterResolver.GetFormatterWithVerify<string[]>().Serialize(ref writer, value.PString, options);
                }

                /// <summary>
                /// Restores a SystemConfig. A two-element array leaves PString at its default.
                /// </summary>
                public global::Proto.SystemConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Members missing from the stream keep their defaults.
                    var ____result = new global::Proto.SystemConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Pint = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 2:
                                // Reads PString through the string[] formatter, which consumes the
                                // nested array and each string in it.
                                ____result.PString = formatterResolver.GetFormatterWithVerify<string[]>().Deserialize(ref reader, options);
                                break;
                            default:
                                // Skips anything after index 2.
                                reader.Skip();
                                break;
                        }
                    }

                    reader.Depth--;
                    return ____result;
                }
            }

            /// <summary>
            /// Eleven-element layout. Indices 4, 9 and 10 are strings (ResId, AttackAudio,
            /// HitAudio); indices 5 and 6 are int[] (Attribute, AttrValues); indices 0 to 3, 7 and
            /// 8 are integers.
            /// </summary>
            internal sealed class UnitConfigFormatter : global::MessagePack.Formatters.IMessagePackFormatter<global::Proto.UnitConfig>
            {
                /// <summary>
                /// Writes members in fixed index order, mixing direct integer writes with
                /// resolver-supplied formatters for strings and arrays.
                /// </summary>
                public void Serialize(ref MessagePackWriter writer, global::Proto.UnitConfig value, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (value == null)
                    {
                        writer.WriteNil();
                        return;
                    }

                    IFormatterResolver formatterResolver = options.Resolver;
                    // Eleven values follow.
                    writer.WriteArrayHeader(11);
                    writer.Write(value.Id);
                    writer.Write(value.Type);
                    writer.Write(value.Level);
                    writer.Write(value.Name);
                    // ResId is a string here, passed through the string formatter, so a null ResId
                    // becomes nil.
                    formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.ResId, options);
                    // Attribute and AttrValues are written as two separate int arrays. No check in
                    // this formatter ties their lengths together.
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.Attribute, options);
                    formatterResolver.GetFormatterWithVerify<int[]>().Serialize(ref writer, value.AttrValues, options);
                    writer.Write(value.AttackPattern);
                    writer.Write(value.AttackStep);
                    formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.AttackAudio, options);
                    formatterResolver.GetFormatterWithVerify<string>().Serialize(ref writer, value.HitAudio, options);
                }

                /// <summary>
                /// Restores a UnitConfig. A seven-element array, for example, fills indices 0 to 6
                /// and leaves AttackPattern onward at defaults.
                /// </summary>
                public global::Proto.UnitConfig Deserialize(ref MessagePackReader reader, global::MessagePack.MessagePackSerializerOptions options)
                {
                    if (reader.TryReadNil())
                    {
                        return null;
                    }

                    options.Security.DepthStep(ref reader);
                    IFormatterResolver formatterResolver = options.Resolver;
                    var length = reader.ReadArrayHeader();
                    // Missing trailing members keep their constructor defaults.
                    var ____result = new global::Proto.UnitConfig();

                    for (int i = 0; i < length; i++)
                    {
                        switch (i)
                        {
                            case 0:
                                ____result.Id = reader.ReadInt32();
                                break;
                            case 1:
                                ____result.Type = reader.ReadInt32();
                                break;
                            case 2:
                                ____result.Level = reader.ReadInt32();
                                break;
                            case 3:
                                ____result.Name = reader.ReadInt32();
                                break;
                            case 4:
                                // Reads ResId as a string, or null when the element is nil.
                                ____result.ResId = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                break;
                            case 5:
                                // Reads Attribute through the int[] formatter.
                                ____result.Attribute = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 6:
                                ____result.AttrValues = formatterResolver.GetFormatterWithVerify<int[]>().Deserialize(ref reader, options);
                                break;
                            case 7:
                                ____result.AttackPattern = reader.ReadInt32();
                                break;
                            case 8:
                                ____result.AttackStep = reader.ReadInt32();
                                break;
                            case 9:
                                ____result.AttackAudio = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                break;
                            case 10:
                                ____result.HitAudio = formatterResolver.GetFormatterWithVerify<string>().Deserialize(ref reader, options);
                                break;
                            default:
                                // Skips anything past index 10.
                                reader.Skip();
                                break;
                        }
                    }

                    // Undoes this record's depth step before it is returned.
                    reader.Depth--;
                    return ____result;
                }
            }
        }
    }
}
