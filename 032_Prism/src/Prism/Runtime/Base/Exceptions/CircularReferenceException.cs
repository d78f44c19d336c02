using System;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.Exceptions
{
    /// <summary>
    /// Represents a circular reference exception. This occures if there is a reference a->b->a.
    /// </summary>
    public class CircularReferenceException : Exception
    {
        #region ctors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CircularReferenceException(string message)
            : base(message)
        {
        }
        #endregion
    }

    /// <summary>
    /// Thrown for the special case a-&gt;a, where a node refers directly to itself; catching
    /// CircularReferenceException also catches this.
    /// </summary>
    public class CircularSelfEdgeException : CircularReferenceException
    {
        #region ctors
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CircularSelfEdgeException(string message) : base(message) { }
        #endregion
    }
}
