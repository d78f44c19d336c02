namespace Prism.Runtime.Base.Exceptions
{
    /// <summary>
    /// Argument checks written as extension calls, e.g. <c>instance.VerifyNotNull("instance")</c>.
    /// </summary>
    public static class VerifyExtensions
    {
        /// <summary>
        /// Throws PrismNullArgumentException naming the argument when o is null.
        /// </summary>
        public static void VerifyNotNull(this object o, string argumentName)
        {
            PrismNullArgumentException.VerifyNotNull(o, argumentName);
        }
    }
}
