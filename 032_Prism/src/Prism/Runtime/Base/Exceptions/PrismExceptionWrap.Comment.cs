using System;

namespace Prism.Runtime.Base.Exceptions
{
    public partial class PrismExceptionWrap
    {
        /// <summary>
        /// Wraps a caught exception like (ex, recovered, handler) and adds a comment, such as the
        /// stages a process had gone through before it failed.
        /// </summary>
        public PrismExceptionWrap(Exception ex, bool recovered, string handler, string usercomment)
            : this(ex, recovered, handler)
        {
            UserComment = usercomment;
        }
    }
}
