using System;

namespace Prism.Runtime.Base.Exceptions
{
    public partial class PrismExceptionWrap
    {
        /// <summary>
        /// Wraps a caught exception: class and method come from the throwing method, type and
        /// message from the exception, and the inner exception's message is kept.
        /// </summary>
        public PrismExceptionWrap(Exception ex, bool recovered, string handler)
            : this(handler,
                   ex != null && ex.TargetSite != null && ex.TargetSite.DeclaringType != null ? ex.TargetSite.DeclaringType.FullName : null,
                   ex != null && ex.TargetSite != null ? ex.TargetSite.Name : null,
                   ex != null ? ex.GetType().FullName : null,
                   ex != null ? ex.Message : null,
                   ex != null ? ex.StackTrace : null,
                   null, recovered, ex)
        {
            if (ex != null && ex.InnerException != null)
            {
                InnerExceptionMessage = ex.InnerException.Message;
            }
        }
    }
}
