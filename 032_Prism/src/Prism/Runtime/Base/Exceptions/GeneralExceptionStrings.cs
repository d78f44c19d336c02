using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.Exceptions
{
    /// <summary>
    /// Common Application Strings constructed from various strings.
    /// *Localization Support*
    /// </summary>
    [System.Reflection.Obfuscation(ApplyToMembers = true, Exclude = true)]
    public sealed class GeneralExceptionStrings
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ArgumentCannotBeNull(string argumentName)
        {
            // A null argumentName gives "Argument '' cannot be null.".
            return "Argument '" + argumentName + "' cannot be null.";
        }
    }
}
