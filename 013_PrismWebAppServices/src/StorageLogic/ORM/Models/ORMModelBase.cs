/*
 * Base for the relational-store models: it wraps a dynamic object through DynamicWrap and exposes
 * attribute reads and writes, attribute removal, typed reads and JSON output. The indexer, Get<T>
 * and RemoveAttributes all act on the same DynamicModel. The stream and string JSON methods both
 * lead into the TextWriter overload, which writes through dobject.WriteJson with a JsonTextWriter.
 * The settings argument is passed along but never read.
 */
using System;
using System.Dynamic;
using Prism.Web.AppServices.StorageLogic.Serialization;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace Prism.Web.AppServices.StorageLogic.ORM.Models
{
	public class ORMModelBase : DynamicWrap, IModel
	{
        protected ORMModelBase(Object model)
            : base(model)
		{
		}

        public dynamic UnderlyingModel
        {
			get { return DynamicModel;  }
		}

		public Object this[String attributeName] 
        {
			get
			{
                return DynamicModel.Get(attributeName);
			}
			set
			{
                DynamicModel.Set(attributeName, value);
			}
		}

        /// <summary>
        /// Returns this so that removals can be chained with other calls.
        /// </summary>
        public IModel RemoveAttributes(params String[] attributeNames)
        {
            DynamicModel.RemoveProperties(attributeNames);
            return this;
        }

		/// <summary>
		/// Reads through the indexer, then converts the value with obj.As&lt;T&gt;.
		/// </summary>
		public T Get<T>(String attributeName)
		{
            return obj.As<T>(this[attributeName]);
		}

        /// <summary>
        /// Returns the wrapped dynamic model itself rather than building a separate object.
        /// </summary>
        public Object AsSerializable()
        {
            return DynamicModel;
        }

        public void WriteJson(TextWriter writer, SerializationSettings settings)
        {
            ((dobject)DynamicModel).WriteJson(new JsonTextWriter(writer));
        }

        /// <summary>
        /// Flush pushes the buffered text into the stream; the writer is not disposed, which leaves
        /// the caller's stream open.
        /// </summary>
        public void WriteJson(Stream stream, SerializationSettings settings)
        {
            StreamWriter writer = new StreamWriter(stream);
            WriteJson(writer, settings);
            writer.Flush();
        }

        public String ToJson(SerializationSettings settings)
        {
            StringBuilder _builder = new StringBuilder();
            using (MemoryStream stream = new MemoryStream())
            {
                using (StringWriter writer = new StringWriter(_builder))
                {
                    // Disposing the StringWriter leaves the text in _builder, which is read after
                    // the using blocks end.
                    WriteJson(writer, settings);
                }
            }
            return _builder.ToString();
        }
    }
}
