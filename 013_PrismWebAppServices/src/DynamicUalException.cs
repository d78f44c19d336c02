/*
 * Carries a numeric error code alongside the message, with an optional inner exception, so
 * handlers can branch on the code instead of parsing the text.
 */
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using System;

namespace Prism.Web.AppServices
{
    public class DynamicUalException: Exception
    {
        public int ErrorCode { get; private set; }

        public DynamicUalException(int errorcode, string message) : base(message)
        {
            this.ErrorCode = errorcode;
        }

        public DynamicUalException(int errorcode, string message, Exception innerexception) : base(message, innerexception)
        {
            this.ErrorCode = errorcode;
        }
    }
}
