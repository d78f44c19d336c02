using Prism.Runtime.Base.Exceptions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Prism.Web.AppServices.Jaql
{
    /// <summary>
    /// Provides a CSV result writer
    /// </summary>
    public class CsvResultWriter
        : IResultStreamWriter
    {
        public const string DefaultSeparator = ",";

        private Stream _stream;
        private JaqlQuery _query;
        private StreamWriter _writer;
        private string _separator;

        /// <summary>
        /// Initializes a new instance of <see cref="CsvResultWriter"/> class.
        /// </summary>
        /// <param name="query">The query to operate on</param>
        /// <param name="stream">The stream to write csv contents to</param>
        public CsvResultWriter(JaqlQuery query, Stream stream)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(query, "query");
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(stream, "stream");

            _query = query;
            _stream = stream;

            _writer = new StreamWriter(stream);

            _separator = query.Jaql.GetString("csvSeparator");
            if (string.IsNullOrEmpty(_separator))
            {
                _separator = DefaultSeparator;
            }
        }

        private void WriteToken(string t)
        {
            _writer.Write(t.Replace(_separator, "_"));
        }

        private void WriteSeparator()
        {
            _writer.Write(_separator);
        }

        private void WriteNewLine()
        {
            _writer.WriteLine();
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
        /// Gets the csv result. see <see cref="UnderlyingStream"/>.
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
        }

        /// <summary>
        /// Executes cleaning up and finalizations after writing results is complete.
        /// </summary>
        public void End()
        {
            _writer.Flush();
            _stream.Position = 0; // rewind the stream
        }

        /// <summary>
        /// Writes the beginning of a values element
        /// </summary>
        /// <param name="singleRow">A flag indicating if the result contains a single row</param>
        public void WriteStartValues(bool singleRow)
        {
        }

        /// <summary>
        /// Writes the end of a values element
        /// </summary>
        /// <param name="singleRow">A flag indicating if the result contains a single row</param>
        public void WriteEndValues(bool singleRow)
        {
        }

        /// <summary>
        /// Writes the headers of result.
        /// </summary>
        /// <param name="headers">The headers of the data in the result</param>
        public void WriteHeaders(IEnumerable<object> headers)
        {
            object[] hs = headers.ToArrayOptimized();

            for (int i = 0; i < hs.Length; i++)
            {
                WriteToken(hs[i].ToString());
                if (i < hs.Length - 1)
                {
                    WriteSeparator();
                }
            }
        }

        /// <summary>
        /// Writes the values in a single row of the results.
        /// </summary>
        /// <param name="values">An array of the values</param>
        public void WriteValues(object[] values)
        {
            WriteNewLine();

            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] != null)
                {
                    WriteToken(values[i].ToString());
                }

                if (i < values.Length - 1)
                {
                    WriteSeparator();
                }
            }
        }
    }
}
