/*
 * Names two token keys as string constants, each equal to its own constant name.
 */
namespace Prism.Runtime.Common.Lexing
{
    /// <summary>
    /// Summary description for StandardTokenKeys.
    /// </summary>
    public sealed class StandardTokenKeys
    {
        public const string OpenParenthesisToken = "OpenParenthesisToken";
        public const string CloseParenthesisToken = "CloseParenthesisToken";
    }
}
