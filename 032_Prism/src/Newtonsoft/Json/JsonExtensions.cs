/*
 * Shared Json.NET converter lists, settings and serializers, plus helpers that read JSON into
 * dobject or darray and write dynamic values or plain objects as JSON. Every read in this class
 * goes through SettingsV1 or SerializerV1. Every write goes through WriteOnlySettings or
 * WriteOnlySerializer, whose converters include both the V1 and V2 lists. Each Json.NET call runs
 * inside a System.Culture.RunInvariant delegate and stores its result in a captured local. Plain
 * objects that are not already dobject, obj or sequences of them are first rebuilt by
 * ObjectToDynamic, which walks their serializable properties recursively.
 */
#pragma warning disable 108     // allow new keyword
#pragma warning disable 162

namespace Newtonsoft.Json
{
    using Newtonsoft.Json.Linq;
    using Prism.Runtime.Base.Serialization;
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;

    public static class JsonExtensions
    {
        /// <summary>
        /// IsFunction compares against this text with string.Equals, so the match is exact and
        /// case-sensitive.
        /// </summary>
        private const string FunctionIdentifier = "function";

        /// <summary>
        /// Holds the dobject and darray converters plus the two color converters; SettingsV1 uses
        /// this list, and SettingsV1 drives every read in this class.
        /// </summary>
        public static readonly List<JsonConverter> ConvertersV1 = new List<JsonConverter>()
        {
            DArrayJsonConverter.Instance,
            DObjectJsonConverter.Instance,
            GdiColorJsonConverter.Instance,
            WpfColorJsonConverter.Instance
        };

        public static readonly List<JsonConverter> ConvertersV2 = new List<JsonConverter>
        {
            DynamicObjectJsonConverter.Instance,
            DynamicArrayJsonConverter.Instance,
            GdiColorJsonConverter.Instance,
            WpfColorJsonConverter.Instance
        };

        /// <summary>
        /// Combines the V1 and V2 converters, so a write can handle either family of dynamic types.
        /// </summary>
        public static readonly List<JsonConverter> WriteOnlyConverters = new List<JsonConverter>()
        {
            DArrayJsonConverter.Instance,
            DObjectJsonConverter.Instance,
            DynamicObjectJsonConverter.Instance,
            DynamicArrayJsonConverter.Instance,
            GdiColorJsonConverter.Instance,
            WpfColorJsonConverter.Instance
        };

        /// <summary>
        /// MissingMemberHandling.Error makes a read fail on unknown members, and
        /// ReferenceLoopHandling.Error throws on self-referencing graphs instead of cutting them.
        /// ToList gives each settings object its own copy, so adding a converter here leaves
        /// ConvertersV1 unchanged.
        /// </summary>
        public static readonly JsonSerializerSettings SettingsV1 = new JsonSerializerSettings
        {
            Culture = System.Culture.Invariant,
            DefaultValueHandling = DefaultValueHandling.Include,
            MissingMemberHandling = MissingMemberHandling.Error,
            NullValueHandling = NullValueHandling.Include,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Error,
            Converters = ConvertersV1.ToList()
        };

        public static readonly JsonSerializerSettings SettingsV2 = new JsonSerializerSettings
        {
            Culture = System.Culture.Invariant,
            DefaultValueHandling = DefaultValueHandling.Include,
            MissingMemberHandling = MissingMemberHandling.Error,
            NullValueHandling = NullValueHandling.Include,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Error,
            Converters = ConvertersV2.ToList()
        };

        public static readonly JsonSerializerSettings WriteOnlySettings = new JsonSerializerSettings()
        {
            Culture = System.Culture.Invariant,
            DefaultValueHandling = DefaultValueHandling.Include,
            MissingMemberHandling = MissingMemberHandling.Error,
            NullValueHandling = NullValueHandling.Include,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Error,
            Converters = WriteOnlyConverters.ToList()
        };

        /// <summary>
        /// Static initializers run in textual order, so the converter lists and settings must stay
        /// declared above these serializers, or they would be built from null.
        /// </summary>
        public static JsonSerializer SerializerV1 = JsonSerializer.Create(SettingsV1);
        public static JsonSerializer SerializerV2 = JsonSerializer.Create(SettingsV2);
        public static JsonSerializer WriteOnlySerializer = JsonSerializer.Create(WriteOnlySettings);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsFunction(object propertyValue)
        {
            // The type test comes first, so null and non-string values return false instead of
            // failing the cast.
            return (propertyValue is string) && ((string)propertyValue).Equals(FunctionIdentifier);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsPrimitive(this JsonToken t)
        {
            // Only scalar value tokens count; Null, Undefined and Bytes are not treated as
            // primitive.
            return t == JsonToken.Boolean || t == JsonToken.Date || t == JsonToken.Float || t == JsonToken.Integer || t == JsonToken.String;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static bool IsNull(this JsonToken t)
        {
            // JsonToken.None is what a reader reports before its first token or after the content
            // ends, so it is handled like an explicit null.
            return t == JsonToken.Null || t == JsonToken.None;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JsonTextWriter CreateWriter(Stream stream)
        {
            // The StreamWriter is neither flushed nor disposed here, so the caller must flush the
            // returned writer before reading the stream.
            return CreateWriter(new StreamWriter(stream));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static JsonTextWriter CreateWriter(StreamWriter swriter)
        {
            var jsonwriter = new JsonTextWriter(swriter)
            {
            };

            return jsonwriter;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static dobject JsonToDynamic(this string json)
        {
            // Null or empty input returns newd.Activate().nothing() instead of throwing.
            if (string.IsNullOrEmpty(json))
                return newd.Activate().nothing();

            dobject result = null;

            // Only the first character chooses the target type, so input with leading whitespace,
            // such as " {}", ends in NotSupportedException.
            if (json[0] == '[')
            {
                System.Culture.RunInvariant(delegate
                {
                    // The darray result is stored in a dobject variable, so darray must be
                    // assignable to dobject for this to compile.
                    result = JsonConvert.DeserializeObject<darray>(json, SettingsV1);
                });
            }
            else
            if (json[0] == '{')
            {
                System.Culture.RunInvariant(delegate
                {
                    result = JsonConvert.DeserializeObject<dobject>(json, SettingsV1);
                });
            }
            else
                throw new NotSupportedException();

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static darray ToDynamicArray(string json)
        {
            // An empty input returns newd.Array(); unlike JsonToDynamic, there is no
            // first-character check before deserializing.
            if (string.IsNullOrEmpty(json))
                return newd.Array();

            darray result = null;

            System.Culture.RunInvariant(delegate
            {
                result = JsonConvert.DeserializeObject<darray>(json, SettingsV1);
            });

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ToJson(this IEnumerable<object> arr, TextWriter writer)
        {
            // The caller keeps ownership of the TextWriter; this method neither flushes nor closes
            // it.
            var jsonwriter = new JsonTextWriter(writer)
            {
                Formatting = Formatting.None
            };

            System.Culture.RunInvariant(delegate
            {
                // Builds a new serializer from WriteOnlySettings on every call, while WriteJson
                // reuses WriteOnlySerializer; both use the same settings.
                JsonSerializer.Create(WriteOnlySettings).Serialize(jsonwriter, arr);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToJson(this IEnumerable<object> arr)
        {
            string result = null;

            System.Culture.RunInvariant(delegate
            {
                result = JsonConvert.SerializeObject(arr, Formatting.None, WriteOnlySettings);
            });

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ToJson(this dobject d, TextWriter writer)
        {
            var jsonwriter = new JsonTextWriter(writer)
            {
                Formatting = Formatting.None
            };

            System.Culture.RunInvariant(delegate
            {
                JsonSerializer.Create(WriteOnlySettings).Serialize(jsonwriter, d);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ToJson(this dobject d, JsonWriter writer)
        {
            // Sets the caller's writer to Formatting.None, and it stays that way after this method
            // returns.
            writer.Formatting = Formatting.None;

            System.Culture.RunInvariant(delegate
            {
                JsonSerializer.Create(WriteOnlySettings).Serialize(writer, d);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToJson(this dobject d, bool idented)
        {
            string result = null;

            System.Culture.RunInvariant(delegate
            {
                result = JsonConvert.SerializeObject(d, idented ? Formatting.Indented : Formatting.None, WriteOnlySettings);
            });

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteJson(this IEnumerable<dobject> d, Stream stream)
        {
            // The StreamWriter is never disposed, so the stream stays open; the Flush at the end
            // pushes buffered text through to the stream.
            var writer = new JsonTextWriter(new StreamWriter(stream))
            {
                Formatting = Formatting.None
            };

            System.Culture.RunInvariant(delegate
            {
                WriteOnlySerializer.Serialize(writer, d);
            });

            writer.Flush();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteJson(this IEnumerable<dobject> d, JsonTextWriter writer)
        {
            // Nothing is flushed here; the caller decides when the writer's output reaches its
            // target.
            System.Culture.RunInvariant(delegate
            {
                WriteOnlySerializer.Serialize(writer, d);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteJson(this dobject d, Stream stream)
        {
            var writer = new JsonTextWriter(new StreamWriter(stream))
            {
                Formatting = Formatting.None
            };

            System.Culture.RunInvariant(delegate
            {
                WriteOnlySerializer.Serialize(writer, d);
            });

            writer.Flush();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteJson(this dobject d, JsonTextWriter writer)
        {
            System.Culture.RunInvariant(delegate
            {
                WriteOnlySerializer.Serialize(writer, d);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteJson(this object o, Stream stream)
        {
            // A null o fails every type test, becomes ObjectToDynamic(null), which is null, and
            // the check below then returns without writing anything to the stream.
            if (!(o is dobject) && !(o is obj) && !(o is IEnumerable<dobject>) && !(o is IEnumerable<obj>))
                o = o.ObjectToDynamic();

            if (o == null)
            {
                return;
            }
            var writer = new JsonTextWriter(new StreamWriter(stream))
            {
                Formatting = Formatting.None
            };

            System.Culture.RunInvariant(delegate
            {
                WriteOnlySerializer.Serialize(writer, o);
            });

            writer.Flush();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteJson(this object o, TextWriter writer, bool flush)
        {
            // Uses the same conversion rule as the Stream overload: values that are not already
            // dynamic are rebuilt first, and null writes nothing.
            if (!(o is dobject) && !(o is obj) && !(o is IEnumerable<dobject>) && !(o is IEnumerable<obj>))
                o = o.ObjectToDynamic();

            if (o == null)
            {
                return;
            }

            System.Culture.RunInvariant(delegate
            {
                WriteOnlySerializer.Serialize(new JsonTextWriter(writer)
                {
                    Formatting = Formatting.None
                }, o);
            });

            // Flushing only when asked lets a caller write several values before one flush.
            if(flush == true)
                writer.Flush();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToJson(this dobject d)
        {
            // Produces compact output with no indentation.
            return ToJson(d, false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static obj ObjectToDynamic(this object o)
        {
            // An obj is returned as it is, and a dobject is wrapped through obj.From. The null
            // check can come after these tests because is returns false for null.
            if (o is obj)
            {
                return (obj)o;
            }

            if (o is dobject)
            {
                return obj.From((dobject)o);
            }

            if (o == null)
            {
                return null;
            }

            // Sequence variance applies only to reference elements, so a List<int> is not
            // IEnumerable<object> and goes to the property walk below instead.
            if (o is IEnumerable<object>)
            {
                var objects = (IEnumerable<object>)o;
                return new arr(objects.Select(item => ObjectToDynamic(item)));
            }

            var result = new obj();

            // Each serializable property becomes a key on result, with its value converted by the
            // property's declared type.
            foreach (var prop in o.GetType().GetSerializableProperties())
            {
             
                object val = null;
                val = prop.GetValue(o, null);


                    // Only CLR primitives and strings are stored unchanged. Types such as decimal
                    // and DateTime are neither primitive nor classes, so they reach the ToString
                    // branch and are formatted in the current thread's culture, because this
                    // method does not run inside RunInvariant.
                    if (!(prop.PropertyType.IsPrimitive || prop.PropertyType == typeof(string)))
                    {
                        if (prop.PropertyType.IsEnum)
                        {
                            // Enum values are stored by name, so Color.Red is stored as "Red"
                            // rather than as its number.
                            val = val.ToString();
                        }
                        else
                            if (val != null && val is IEnumerable<object>)
                            {
                                var objects = (IEnumerable<object>)val;
                                val = new arr(objects.Select(item => ObjectToDynamic(item)));
                            }
                            else
                                if (prop.PropertyType.IsClass)
                                {
                                    val = ObjectToDynamic(val);
                                }
                                else
                                {
                                    // Interface-typed and struct properties end here; a null
                                    // value, for example from a nullable struct, stays null
                                    // instead of becoming text.
                                    if (val != null)
                                    {
                                        val = val.ToString();
                                    }
                                }
                    }

                result[prop.Name] = val;
            }

            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string AsJson(object o)
        {
            // A null argument produces an empty string rather than the JSON text null.
            var result = o.ObjectToDynamic();

            if (result == null)
            {
                return string.Empty;
            }
            
            return result.ToJson();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object ReadDynamic(this Stream s)
        {
            object result = null;

            // The StreamReader is never disposed, so the stream stays open. Peek looks at the
            // first character without consuming it. Leading whitespace or an empty stream, where
            // Peek returns -1, falls through to the dobject branch.
            var reader = new StreamReader(s);

            if (reader.Peek() == '[')
            {
                System.Culture.RunInvariant(delegate
                {
                    result = SerializerV1.Deserialize<darray>(new JsonTextReader(reader));
                });
            }
            else
            {
                System.Culture.RunInvariant(delegate
                {
                    result = SerializerV1.Deserialize<dobject>(new JsonTextReader(reader));
                });
            }

            // The result is typed object and holds either the darray or the dobject that was read.
            return result;
        }
    }
}
