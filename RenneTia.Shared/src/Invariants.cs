using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace RenneTia.Shared
{
    public static class Invariants
    {
        /// <summary>
        /// Name of the method that reads this property.
        /// </summary>
        public static string MethodName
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
