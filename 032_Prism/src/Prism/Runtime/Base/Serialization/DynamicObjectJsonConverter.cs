namespace Prism.Runtime.Base.Serialization
{
    using System;
    using System.Dynamic;
    using Newtonsoft.Json;


    /// <summary>
    /// Utility class converting objects to/from indirect JSON form.
    /// </summary>
    //https://stackoverflow.com/questions/6615001/using-json-net-to-serialize-dynamic-properties
    //http://www.newtonsoft.com/json/help/html/CustomJsonConverter.htm
    public class DynamicObjectJsonConverter : JsonConverter
    {
        /// <summary>
        ///     Contains the DynamicObjectJsonConverter Instance for this Runtime.
        /// </summary>
        public static readonly DynamicObjectJsonConverter Instance = new DynamicObjectJsonConverter();

        
        internal static object Jsonize(object o)
        {
            // JSON has no NaN or Infinity, so non-finite numbers are written as null.
            if (o != null && o.GetType().IsNumeric())
            {
                double d = Convert.ToDouble(o);
                if (double.IsNaN(d) || double.IsInfinity(d))
                {
                    return null;
                }
            }

            return o;
        }


       /// <summary>
        ///     Serialize the object, assuming it is an object and and atttribute structure.  Any XML constructs should be
        ///     rehydrated before the request.
        /// </summary>
        /// <param name="writer">Json serialization interface; Used to name called methods as directives to underlying XML writer.</param>
        /// <param name="value">The value being parsed from the underlying XML backing.</param>
        /// <param name="serializer">A serializer that can be called to walk the object tree</param>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            System.Dynamic.obj instance = (System.Dynamic.obj)value;
            // A null value is written as a JSON null token instead of an empty object.
            if (instance == null)
            {
                writer.WriteValue((object)null);
            }
            else
            {
                writer.WriteStartObject();
                foreach (var attribute in instance.Attributes)
                {
                    writer.WritePropertyName(attribute.Key);
                    // Each value is passed through Jsonize first, so a NaN attribute becomes null.
                    serializer.Serialize(writer, Jsonize(attribute.Value));
                }

                writer.WriteEndObject();
            }
        }


        /// <summary>
        ///     deserialize the object, assuming it is an object and and atttribute structure.  Any XML constructs should be
        ///     rehydrated before the request.
        /// </summary>
        /// <param name="reader">Json serialization interface; Used to name called methods as directives to underlying XML writer.</param>
        /// <param name="objectType">The named type that we are trying to serialize.</param>
        /// <param name="existingValue">The current instance we are</param>
        /// <param name="serializer">a serializer that can be called to walk the object tree.</param>
        /// <returns></returns>
        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            var obj = new System.Dynamic.obj();

            string propertyName = null;
            while (reader.Read())
            {
                if (reader.TokenType == JsonToken.EndObject)
                {
                    break;
                }
                else if (reader.TokenType == JsonToken.PropertyName)
                {
                    propertyName = (string)reader.Value;
                    // This moves from the property name onto its value; the nested Deserialize
                    // calls then consume the complete value.
                    reader.Read();

                    if (reader.TokenType.IsPrimitive())
                    {
                        // A repeated property name overwrites the earlier value, so the last one
                        // wins.
                        obj[propertyName] = reader.Value;
                    }
                    else if (reader.TokenType == JsonToken.StartObject)
                    {
                        obj[propertyName] = serializer.Deserialize<System.Dynamic.obj>(reader);
                    }
                    else if (reader.TokenType == JsonToken.StartArray)
                    {
                        obj[propertyName] = serializer.Deserialize<System.Dynamic.arr>(reader);
                    }
                    else if (reader.TokenType.IsNull())
                    {
                        obj[propertyName] = null;
                    }
                }
            }

            return obj;
        }


        /// <summary>
        ///     Utility method that determines if the JsonConverter should run based upon the data that it sees.  Must respond if
        ///     the data type is XSerial.obj.
        /// </summary>
        /// <param name="objectType">The type of object.</param>
        /// <returns>true, if this is the type we can convert.</returns>
        public override bool CanConvert(System.Type objectType)
        {
            // Only the exact type is matched; subclasses are not handled by this converter.
            if (objectType == typeof(System.Dynamic.obj))
            {
                return true;
            }

            return false;
        }
    }
}
