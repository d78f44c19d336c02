using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace RenneTia.Server
{
    /// <summary>
    /// Fixed names of the server: resource keys of Errors and the calling method's name.
    /// </summary>
    internal static class Invariants
    {
        internal const string MessageInitException = "InitException";
        internal const string TitleInitException = "InitExceptionTitle";
        internal const string MessageMainException = "MainException";
        internal const string TitleMainException = "MainExceptionTitle";

        /// <summary>
        /// Name of the method that reads this property.
        /// </summary>
        internal static string MethodName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var method = new StackFrame(1).GetMethod();
                return method == null ? null : method.Name;
            }
        }
    }
}
