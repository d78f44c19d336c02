/*
 * Sets up the lexing rules for formulas: one-character tokens for parentheses, brackets, braces,
 * comma, the four arithmetic operators, period and ampersand, whitespace tokens, two delimiter
 * rules, and one word token for each UAL function name. The base Tokenizer applies these rules.
 * The key strings given here are the ones FormulaString compares token keys against, such as
 * OpenBracketToken, DelimitedIdentifierToken, CloseBracketToken and PeriodToken, so renaming a key
 * here silently breaks its region and delimiter searches.
 */
using Prism.Runtime.Common.Lexing;
using Prism.Libraries.QuestionComposition.Management;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Parsing.Calculations
{
    /// <summary>
    /// Lexes input strings and converts them into [UAL] tokens, as well as
    /// white space.
    /// </summary>
    public class CalcTokenizer : Tokenizer
    {
        /// <summary>
        /// Constructor for the CalcTokenizer class.
        /// </summary>
        public CalcTokenizer()
            : base()
        {
            TokenDef openParenthesisToken = new TokenDef("OpenParenthesisToken", "(", false);
            TokenDef closeParenthesisToken = new TokenDef("CloseParenthesisToken", ")", false);
            TokenDef openBracketToken = new TokenDef("OpenBracketToken", "[", false);
            TokenDef closeBracketToken = new TokenDef("CloseBracketToken", "]", false);
            TokenDef openBraceToken = new TokenDef("OpenBraceToken", "{", false);
            TokenDef closeBraceToken = new TokenDef("CloseBraceToken", "}", false);
            TokenDef commaToken = new TokenDef("CommaToken", ",", false);
            // All four arithmetic operators share the key ArithmeticOperatorToken, so code that
            // looks only at keys cannot tell them apart and has to read the token text.
            TokenDef additionToken = new TokenDef("ArithmeticOperatorToken", "+", false);
            TokenDef subtractionToken = new TokenDef("ArithmeticOperatorToken", "-", false);
            TokenDef multiplicationToken = new TokenDef("ArithmeticOperatorToken", "*", false);
            TokenDef divisionToken = new TokenDef("ArithmeticOperatorToken", "/", false);
            TokenDef periodToken = new TokenDef("PeriodToken", ".", false);
            new TokenDef("EmptyToken", "", true);
            TokenDef doubleQuoteToken = new TokenDef("DoubleQuoteToken", "\"", false);
            TokenDef absoluteOperatorToken = new TokenDef("AbsoluteOperatorToken", "&", false);

            // Space, tab and newline share the key WhiteSpaceToken and, like the empty definition
            // above, are built with true as the third argument, while every other definition here
            // passes false.
            TokenDef spaceToken = new TokenDef("WhiteSpaceToken", " ", true);
            TokenDef tabToken = new TokenDef("WhiteSpaceToken", "\t", true);
            TokenDef newLineToken = new TokenDef("WhiteSpaceToken", "\n", true);

            // Text between '[' and ']' becomes a DelimitedIdentifierToken, and FormulaString
            // expects that token to sit between an OpenBracketToken and a CloseBracketToken; both
            // bracket definitions are also added as non-word tokens below.
            DelimiterDef dummy = new DelimiterDef(openBracketToken, closeBracketToken, "DelimitedIdentifierToken");
            dummy.NotFollowedBy.Add(closeBracketToken);

            // Double quotes open and close a StringToken; the quote definition is used only in
            // this delimiter rule and is not added to the non-word list.
            DelimiterDef stringDelimiter = new DelimiterDef(doubleQuoteToken, doubleQuoteToken, "StringToken");
            stringDelimiter.NotFollowedBy.Add(doubleQuoteToken);

            DelimiterDefinitions.Add(dummy);
            DelimiterDefinitions.Add(stringDelimiter);

            NonWordTokenDefinitions.Add(openParenthesisToken);
            NonWordTokenDefinitions.Add(closeParenthesisToken);
            NonWordTokenDefinitions.Add(openBracketToken);
            NonWordTokenDefinitions.Add(closeBracketToken);
            NonWordTokenDefinitions.Add(commaToken);
            NonWordTokenDefinitions.Add(additionToken);
            NonWordTokenDefinitions.Add(subtractionToken);
            NonWordTokenDefinitions.Add(multiplicationToken);
            NonWordTokenDefinitions.Add(divisionToken);
            NonWordTokenDefinitions.Add(periodToken);
            NonWordTokenDefinitions.Add(openBraceToken);
            NonWordTokenDefinitions.Add(closeBraceToken);
            NonWordTokenDefinitions.Add(absoluteOperatorToken);

            NonWordTokenDefinitions.Add(spaceToken);
            NonWordTokenDefinitions.Add(tabToken);
            NonWordTokenDefinitions.Add(newLineToken);

            // UAL.AllFunctions is read once, when the tokenizer is built, and each entry adds a
            // word definition keyed FunctionToken whose text is the function's Name.
            for (int i = 0; i < UAL.AllFunctions.Count; i++)
            {
                WordTokenDefinitions.Add(new TokenDef("FunctionToken", UAL.AllFunctions[i].Name, false));
            }
        }
    }
}
