namespace Prism.Runtime.Base.Serialization
{
    using System;
    using System.Collections;
    using System.Dynamic;
    using System.Linq;
    using Newtonsoft.Json;


    /// <summary>
    /// Utility class converting dynamic arrays to/from indirect JSON form.
    /// </summary>
    //https://stackoverflow.com/questions/6615001/using-json-net-to-serialize-dynamic-properties
    //http://www.newtonsoft.com/json/help/html/CustomJsonConverter.htm
    public class DynamicArrayJsonConverter : JsonConverter
    {
        /// <summary>
        ///     Contains the DynamicArrayJsonConverter Instance for this Runtime.
        /// </summary>
        public static readonly DynamicArrayJsonConverter Instance = new DynamicArrayJsonConverter();

        /// <summary>
        ///     Serialize the value as a JSON array of its items.
        /// </summary>
        /// <param name="writer">Json serialization interface; Used to name called methods as directives to underlying XML writer.</param>
        /// <param name="value">The value being parsed from the underlying XML backing.</param>
        /// <param name="serializer">A serializer that can be called to walk the object tree</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Any enumerable is written as a plain JSON array. Cast<object> boxes value types
            // and keeps null items.
            serializer.Serialize(writer, ((IEnumerable)value).Cast<object>().ToArray());
        }


        /// <summary>
        ///     Deserialize a JSON array into a dynamic array.
        /// </summary>
        /// <param name="reader">Json serialization interface; Used to name called methods as directives to underlying XML writer.</param>
        /// <param name="objectType">The named type that we are trying to serialize.</param>
        /// <param name="existingValue">The current instance we are</param>
        /// <param name="serializer">a serializer that can be called to walk the object tree.</param>
        /// <returns></returns>
        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            // The reader is positioned on StartArray, so each Read moves to the next element, and
            // EndArray ends the loop.
            var arry = new System.Dynamic.arr();

            while (reader.Read())
            {
                if (reader.TokenType == JsonToken.EndArray)
                {
                    break;
                }

                if (reader.TokenType.IsPrimitive())
                {
                    arry.Add(reader.Value);
                }
                else if (reader.TokenType == JsonToken.StartObject)
                {
                    // The nested Deserialize consumes the whole object, up to its end token, so
                    // the loop continues with the next sibling.
                    arry.Add(serializer.Deserialize<System.Dynamic.obj>(reader));
                }
                else if (reader.TokenType == JsonToken.StartArray)
                {
                    arry.Add(serializer.Deserialize<System.Dynamic.arr>(reader));
                }
                else if (reader.TokenType.IsNull())
                {
                    // Null tokens are kept as null entries so that positions in the array stay the
                    // same.
                    arry.Add(null);
                }
            }

            return arry;
        }


        /// <summary>
        ///     Utility method that determines if the JsonConverter should run based upon the data that it sees.  Must respond if
        ///     the data type is XSerial.obj or XSerial.arr.
        /// </summary>
        /// <param name="objectType">The type of object.</param>
        /// <returns>true, if this is the type we can convert.</returns>
        public override bool CanConvert(System.Type objectType)
        {
            // This matches only classes that derive from a type equal to IEnumerable; a class that
            // merely implements the interface does not match here.
            if (objectType == typeof(System.Dynamic.arr) || objectType.IsSubclassOf(typeof(IEnumerable)))
            {
                return true;
            }

            return false;
        }
    }
}
