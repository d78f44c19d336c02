/*
 * Extends the result writer contract with access to the stream it writes into.
 */
using System.IO;

namespace Prism.Web.AppServices.Jaql
{
    public interface IResultStreamWriter : IResultWriter
    {
        Stream UnderlyingStream { get; }
    }
}
