/*
 * Contract for emitting a query result through bracketing calls, headers and value rows, with the
 * built output read back through Result.
 */
using System.Collections.Generic;

namespace Prism.Web.AppServices.Jaql
{
    public interface IResultWriter
    {
        void Begin();
        void End();

        void WriteStartValues(bool singleRow);
        void WriteEndValues(bool singleRow);

        void WriteHeaders(IEnumerable<dynamic> headers);
        void WriteValues(object[] values);

        object Result { get; }
    }
}
