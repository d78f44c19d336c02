using Newtonsoft.Json;
using System;
using System.Collections;
using System.Dynamic;
using System.Runtime.CompilerServices;
using System.Linq;

namespace Prism.Runtime.Base.Serialization
{
    /// <summary>
    /// This class is used to serialize a <see cref="darray"/> to and from JSON using the Newtonsoft.Json library.
    /// </summary>
    public class DArrayJsonConverter : JsonConverter
    {
        /// <summary>
        /// Gets a default implementation of this type.
        /// </summary>
        public static readonly DArrayJsonConverter Instance = new DArrayJsonConverter();

        /// <summary>
        /// Writes the normalized JSON content for the given object.
        /// </summary>
        /// <param name="writer">JsonWriter used to write the content.</param>
        /// <param name="value">Object to serialize.</param>
        /// <param name="serializer">Used serializer.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // Cast keeps null entries, so nulls in the list are written in place. ToArray makes the
            // items serialize as a plain JSON array.
            serializer.Serialize(writer, ((IEnumerable)value).Cast<object>().ToArray());
        }

        /// <summary>
        /// Reads the JSON content for returned as a <see cref="darray"/>.
        /// </summary>
        /// <param name="reader">JsonReader used to read the content.</param>
        /// <param name="objectType">Type of object requested.</param>
        /// <param name="existingValue">Existing value of object being read.</param>
        /// <param name="serializer">Used serializer.</param>
        /// <returns>An object of type <see cref="darray"/>.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A new list is built on every read, and existingValue is never filled in.
            dynamic array = newd.Array();

            // The reader arrives on this list's StartArray token, so each Read moves to the next
            // item. Nested objects and lists are read in full by Deserialize, which leaves the
            // reader on their closing token, so only this list's own EndArray ends the loop. If
            // the input runs out first, the items read so far are returned.
            while (reader.Read() && reader.TokenType != JsonToken.EndArray)
            {
                // Tokens that match none of these branches add no entry.
                if (reader.TokenType.IsPrimitive()) array.Add(reader.Value);
                else if (reader.TokenType == JsonToken.StartObject) array.Add(serializer.Deserialize<dobject>(reader));
                else if (reader.TokenType == JsonToken.StartArray) array.Add(serializer.Deserialize<darray>(reader));
                else if (reader.TokenType.IsNull()) array.Add(null);
            }

            return array;
        }

        /// <summary>
        /// Determines if a given type can be represented by a <see cref="darray"/>.
        /// </summary>
        /// <param name="objectType">Type to test for support.</param>
        /// <returns>true if the converter is able to handle the specified type; otherwise, false.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(darray) || objectType.IsSubclassOf(typeof(IEnumerable));
        }
    }
}
