/*
 * A parser diagnostic: message text plus the start and end offsets it covers. Internal static
 * helpers build the standard texts; for example, TokenExpected(")") gives ") expected.". The
 * internal constructor stores the text with its span.
 */
namespace Prism.Runtime.Common.Parsing
{
	public class ParserMessage
	{
		private int messageStartOffset;
		private int messageEndOffset;
		private string messageString;

		internal static string StateExpected(string stateName)
		{
			return stateName + " expected.";
		}

		internal static string UnexpectedEndOfFormula()
		{
			return "Unexpected end of formula.";
		}

		internal static string EndOfFormulaExpected(string tokenName)
		{
			return "End of formula expected.  '" + tokenName + "' found instead.";
		}

		internal static string TokenExpected(string tokenName)
		{
			return tokenName + " expected.";
		}

		internal static string ErrorInDefinition(string parserName)
		{
			return "Error in " + parserName + " definition.";
		}

		/// <summary>
		/// Example: UnexpectedToken("x", "Sum") returns "Unexpected token 'x' in Sum definition.".
		/// </summary>
		internal static string UnexpectedToken(string tokenName, string parserName)
		{
			return "Unexpected token '" + tokenName + "' in " + parserName + " definition.";
		}

		/// <summary>
		/// Offsets are stored as given, with no ordering check.
		/// </summary>
		internal ParserMessage(string message, int startOffset, int endOffset)
		{
			this.messageStartOffset = startOffset;
			this.messageEndOffset = endOffset;
			this.messageString = message;
		}

		public int StartOffset
		{
			get
			{
				return this.messageStartOffset;
			}
		}

		public int EndOffset
		{
			get
			{
				return this.messageEndOffset;
			}
		}

		public string Message
		{
			get
			{
				return this.messageString;
			}
		}
	}
}
