using System;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Runtime.AES.Commands
{
    /// <summary>
    /// Marshals an application command's exception handling to the application thread.
    /// </summary>
    public delegate void ExcpetionDelegate(Exception e);

    /// <summary>
    /// Marshals a document command's exception handling (wrapped and original exception) to the
    /// environment thread.
    /// </summary>
    public delegate void ExExcpetionDelegate(PrismExceptionWrap exwrap, Exception e);
}
