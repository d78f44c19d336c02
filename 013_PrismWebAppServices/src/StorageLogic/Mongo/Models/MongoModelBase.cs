/*
 * Base wrapper that keeps a BsonDocument and exposes its top-level attributes through a string
 * indexer, converting values in both directions. Typed properties in derived models call Get<T> or
 * the indexer, so all reads and writes go straight to the one document held here. The JSON and
 * serializable forms go through ObjConversion's ToDynamicObject, which renames _id to id.
 */
using System.IO;
using MongoDB.Bson;
using Newtonsoft.Json;
using Prism.Runtime.Base.Exceptions;
using Prism.Web.AppServices.StorageLogic.Serialization;

namespace Prism.Web.AppServices.StorageLogic.Mongo.Models
{
    public class MongoModelBase : IModel
    {
        /// <summary>
        /// The live document; derived models and helper objects read and change this same instance.
        /// </summary>
        protected BsonDocument _document;

        protected MongoModelBase(BsonDocument document)
        {
            PrismNullArgumentException.VerifyNotNull(document, "document");
            _document = document;
        }

        public BsonDocument UnderlyingDocument
        {
            get
            {
                return _document;
            }
        }

        public object UnderlyingModel
        {
            get
            {
                return _document;
            }
        }

        #region IModel implementation

        public object this[string attributeName]
        {
            get
            {
                BsonValue value;

                // A missing attribute reads as null; a present one is returned as its RawValue,
                // the plain .NET value behind the BSON value.
                if (_document.TryGetValue(attributeName, out value) == false)
                {
                    return null;
                }

                return value.RawValue;
            }
            set
            {
                BsonValue converted;

                // A null value is stored as BSON null instead of removing the key.
                if (value == null)
                {
                    converted = BsonNull.Value;
                }
                else if (value is System.Dynamic.obj)
                {
                    // Dynamic obj and dobject values become nested BSON documents; anything else
                    // goes through BsonValue.Create.
                    converted = ((System.Dynamic.obj)value).ToBsonDocument();
                }
                else if (value is System.Dynamic.dobject)
                {
                    converted = ((System.Dynamic.dobject)value).ObjectToDynamic().ToBsonDocument();
                }
                else
                {
                    converted = BsonValue.Create(value);
                }

                _document[attributeName] = converted;
            }
        }

        /// <summary>
        /// Returns this so calls can be chained.
        /// </summary>
        public IModel RemoveAttributes(params string[] attributeNames)
        {
            foreach (string attrname in attributeNames)
            {
                _document.Remove(attrname);
            }
            return this;
        }

        public T Get<T>(string attributeName)
        {
            // This is an unboxing cast: a missing attribute gives null for a reference or nullable
            // T, but throws for a non-nullable value type such as DateTime.
            return (T)this[attributeName];
        }

        public object AsSerializable()
        {
            return _document.ToDynamicObject();
        }

        public virtual void WriteJson(TextWriter writer, SerializationSettings settings)
        {
            var o = _document.ToDynamicObject();
            o.WriteJson(writer);
        }
        
        public void WriteJson(Stream stream, SerializationSettings settings)
        {
            // Disposing the StreamWriter also closes the caller's stream.
            using (var sw = new StreamWriter(stream))
            {
                WriteJson(sw, settings);
            }
        }

        public string ToJson(SerializationSettings settings)
        {
            var sb = new System.Text.StringBuilder();
            using (var ms = new MemoryStream())
            {
                using (var sw = new StringWriter(sb))
                {
                    WriteJson(sw, settings);
                }
            }
            return sb.ToString();
        }

        #endregion
    }
}
