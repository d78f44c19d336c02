using Newtonsoft.Json;
using Prism.Runtime.Base.Exceptions;
using System.Collections.Generic;
using System.IO;

namespace Prism.Web.AppServices.Jaql
{
    /// <summary>
    /// Provides a json result writer
    /// </summary>
    public class JsonResultWriter
        : IResultStreamWriter
    {
        private Stream _stream;
        private JaqlQuery _query;
        private JsonTextWriter _writer;

        /// <summary>
        /// Initializes a new instance of <see cref="JsonResultWriter"/> class.
        /// </summary>
        /// <param name="query">The query to operate on</param>
        /// <param name="stream">The stream to write json contents to</param>
        public JsonResultWriter(JaqlQuery query, Stream stream)
        {
            PrismNullArgumentException.VerifyNotNull(query, "query");
            PrismNullArgumentException.VerifyNotNull(stream, "stream");

            _query = query;
            _stream = stream;
        }

        /// <summary>
        /// Gets the stream the result was written to.
        /// </summary>
        public Stream UnderlyingStream
        {
            get
            {
                return _stream;
            }
        }

        /// <summary>
        /// Gets the json result. see <see cref="UnderlyingStream"/>.
        /// </summary>
        public object Result
        {
            get
            {
                return _stream;
            }
        }

        /// <summary>
        /// Executes preparation before writing the results begin.
        /// </summary>
        public void Begin()
        {
            _writer = JsonExtensions.CreateWriter(_stream);
            _writer.Formatting = Formatting.None;
            _writer.WriteStartObject();
        }

        /// <summary>
        /// Executes cleaning up and finalizations after writing results is complete.
        /// </summary>
        public void End()
        {
            _writer.WriteEndObject();
            _writer.Flush();
            _stream.Position = 0; // rewind the stream
        }

        /// <summary>
        /// Writes the beginning of a values element
        /// </summary>
        /// <param name="singleRow">A flag indicating if the result contains a single row</param>
        public void WriteStartValues(bool singleRow)
        {
            _writer.WritePropertyName("values");

            if (!singleRow)
                _writer.WriteStartArray();
        }

        /// <summary>
        /// Writes the end of a values element
        /// </summary>
        /// <param name="singleRow">A flag indicating if the result contains a single row</param>
        public void WriteEndValues(bool singleRow)
        {
            if (!singleRow)
                _writer.WriteEndArray();
        }

        /// <summary>
        /// Writes the headers of result.
        /// </summary>
        /// <param name="headers">The headers of the data in the result</param>
        public void WriteHeaders(IEnumerable<object> headers)
        {
            _writer.WritePropertyName("headers");

            _writer.WriteStartArray();

            foreach (object o in headers)
            {
                _writer.WriteValue(o);
            }

            _writer.WriteEndArray();
        }

        /// <summary>
        /// Writes the values in a single row of the results.
        /// </summary>
        /// <param name="values">An array of the values</param>
        public void WriteValues(object[] values)
        {
            _writer.WriteStartArray();

            for (int i = 0; i < values.Length; i++)
            {
                JsonExtensions.WriteOnlySerializer.Serialize(_writer, values[i]);
            }

            _writer.WriteEndArray();
        }
    }
}
