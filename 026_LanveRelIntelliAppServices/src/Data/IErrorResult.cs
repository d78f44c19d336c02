/*
 * Extends IResult with settable exception type, exception message and exception stack text, plus a
 * numeric error type and an error message.
 */
using System.Collections;

using Prism.Runtime.AES.Tools;

namespace LanveRel.IntelliAppServices.Data
{
    public interface IErrorResult : IResult, IEnumerable, Iobject
    {
        string ExceptionType { get; set; }

        string ExceptionMessage { get; set; }

        string ExceptionStack { get; set; }

        int ErrorType { get; set; }

        string ErrorMessage { get; set; }
    }
}
