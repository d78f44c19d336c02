using Prism.Libraries.QuestionComposition.Data;
using System;
using System.Collections.Generic;
using System.Dynamic;

namespace Prism.Web.AppServices.Jaql
{
    /// <summary>
    /// Provides a <see cref="dynamic"/> based result writer.
    /// </summary>
    public class DyamicResultWriter
        : IResultWriter
    {
        private dynamic _result;
        private List<object[]> _values;
        private JaqlQuery _query;

        /// <summary>
        /// Initializes a new instance of <see cref="DyamicResultWriter"/> class.
        /// </summary>
        /// <param name="query">The query to operate on</param>
        public DyamicResultWriter(JaqlQuery query)
        {
            Prism.Runtime.Base.Exceptions.PrismNullArgumentException.VerifyNotNull(query, "query");
            _query = query;
        }

        /// <summary>
        /// Gets a dynamic object describing the results.
        /// </summary>
        public object Result
        {
            get
            {
                return _result;
            }
        }

        /// <summary>
        /// Executes preparation before writing the results begin.
        /// </summary>
        public void Begin()
        {
            _result = ((dynamic)newd.Activate()).qresult();
        }

        /// <summary>
        /// Executes cleaning up and finalizations after writing results is complete.
        /// </summary>
        public void End()
        {
        }

        /// <summary>
        /// Writes the beginning of a values element
        /// </summary>
        /// <param name="singleRow">A flag indicating if the result contains a single row</param>
        public void WriteStartValues(bool singleRow)
        {
            _values = new List<object[]>();
        }

        /// <summary>
        /// Writes the end of a values element
        /// </summary>
        /// <param name="singleRow">A flag indicating if the result contains a single row</param>
        public void WriteEndValues(bool singleRow)
        {
            if (_values == null)
                return;

            if (singleRow && _values.Count == 1)
            {
                _result["values"] = newd.Array(_values[0]);
            }
            else
            {
                _result["values"] = newd.Array((IEnumerable<object>)_values);
            }

            _values = null;
        }

        /// <summary>
        /// Writes the headers of result.
        /// </summary>
        /// <param name="headers">The headers of the data in the result</param>
        public void WriteHeaders(IEnumerable<object> headers)
        {
            _result["headers"] = newd.Array(headers);
        }

        /// <summary>
        /// Writes the values in a single row of the results.
        /// </summary>
        /// <param name="values">An array of the values</param>
        public void WriteValues(object[] values)
        {
            _values.Add(values);
        }
    }
}
