/*
 * Base contract for attribute-based models that wrap an underlying object. It offers typed and
 * indexed attribute access, attribute removal returning an IModel, and JSON output to a writer, a
 * stream or a string.
 */
using System.IO;

using Prism.Web.AppServices.StorageLogic.Serialization;

namespace Prism.Web.AppServices.StorageLogic
{
    public interface IModel
    {
        object UnderlyingModel { get; }

        T Get<T>(string attributeName);
        object this[string attributeName] { get; set; }
        IModel RemoveAttributes(params string[] attributeNames);

        object AsSerializable();
        void WriteJson(TextWriter writer, SerializationSettings settings);
        void WriteJson(Stream stream, SerializationSettings settings);
        string ToJson(SerializationSettings settings);
    }
}
