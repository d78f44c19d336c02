using System;
using Prism.Runtime.Common.Lexing;

namespace Prism.Libraries.QuestionComposition.Parsing.Calculations
{
    /// <summary>
    /// Contains primary token names used by a calculation language lexer.
    /// </summary>
    /// <remarks>This list is not inclusve of all calculation lexer token names and does not include operand types (sub-lexer names)
    /// such as Range or Identifier.</remarks>
    public sealed class TokenKeys
    {
        /// <summary>
        /// All members are constants; the instance constructor has no use.
        /// </summary>
        public TokenKeys()
        {
        }

        public const string FunctionToken = "FunctionToken";
        public const string OperatorToken = "ArithmeticOperatorToken";
        public const string AbsoluteOperator = "AbsoluteOperatorToken";
        public const string PeriodToken = "PeriodToken";
        public const string CommaToken = "CommaToken";
        public const string OpenBracketToken = "OpenBracketToken";
        public const string CloseBracketToken = "CloseBracketToken";
        public const string OpenBraceToken = "OpenBraceToken";
        public const string CloseBraceToken = "CloseBraceToken";
        public const string DoubleQuoteToken = "DoubleQuoteToken";
        /// <summary>
        /// Unlike the others, this value is the literal character rather than a token name.
        /// </summary>
        public const string PlaceholderToken = "@";
        public const string DelimitedIdentifierToken = "DelimitedIdentifierToken";
        public const string IdentifierCharToken = "DefaultToken";
        public const string DigitToken = "DigitToken";
        public const string StringToken = "StringToken";
        public const string WhiteSpaceToken = "WhiteSpaceToken";
    }
}
