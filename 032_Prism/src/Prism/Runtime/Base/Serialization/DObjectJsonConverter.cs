/*
 * Converts dobject values to and from JSON objects for Newtonsoft.Json. Writing emits each member
 * name returned by GetMemberNames and serializes its value after passing it through Jsonize, so a
 * numeric NaN or infinity becomes null. Reading builds a fresh object from newd.Activate().json()
 * and fills it one property at a time, handing nested objects and arrays back to the serializer as
 * dobject and darray.
 */
using System;
using System.Dynamic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Prism.Runtime.Base.Serialization
{
    public class DObjectJsonConverter : JsonConverter
    {
        public static readonly DObjectJsonConverter Instance = new DObjectJsonConverter();

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object Jsonize(object o)
        {
            // Only values whose type IsNumeric accepts are widened to double. NaN or infinity is
            // returned as null because JSON has no literal for either, and every other value
            // passes through unchanged.
            if ((o != null) && o.GetType().IsNumeric())
            {
                var num = Convert.ToDouble(o);
                if (double.IsNaN(num) || double.IsInfinity(num))
                    return null;
            }

            return o;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            dynamic obj = (dobject) value;

            // A null reference, or a dobject whose IsNull is true, is written as JSON null rather
            // than as an empty object.
            if (obj == null || obj.IsNull)
            {
                writer.WriteValue((object) null);
                return;
            }

            writer.WriteStartObject();

            foreach (var memberName in obj.GetMemberNames())
            {
                dobject.Get(obj, memberName);
                writer.WritePropertyName(memberName);
                serializer.Serialize(writer, Jsonize(obj[memberName]));
            }

            writer.WriteEndObject();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            dynamic obj = newd.Activate().json();

            string propName = null;

            // Consumes tokens until the closing EndObject or the end of input. Tokens that are not
            // property names are skipped.
            while (reader.Read() && (reader.TokenType != JsonToken.EndObject))
            {
                if (reader.TokenType == JsonToken.PropertyName)
                {
                    propName = (string) reader.Value;

                    reader.Read();

                    // The token after the name decides the stored value. Primitives store the raw
                    // reader value, and null stores null. Any other token kind leaves the property
                    // unset.
                    if (reader.TokenType.IsPrimitive())
                    {
                        obj[propName] = reader.Value;
                    }
                    else if (reader.TokenType == JsonToken.StartObject)
                    {
                        obj[propName] = serializer.Deserialize<dobject>(reader);
                    }
                    else if (reader.TokenType == JsonToken.StartArray)
                    {
                        obj[propName] = serializer.Deserialize<darray>(reader);
                    }
                    else if (reader.TokenType.IsNull())
                    {
                        obj[propName] = null;
                    }
                }
            }

            return obj;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanConvert(Type objectType)
        {
            // Claims the exact dobject type only, not subclasses.
            if (objectType == typeof (dobject))
            {
                return true;
            }
            return false;
        }
    }
}
