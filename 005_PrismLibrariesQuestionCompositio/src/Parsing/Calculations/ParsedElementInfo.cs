/*
 * Immutable record that ties a parsed element object to its offset, length and parameter index;
 * values are stored as given, with no range checks, and exposed only through read-only properties.
 */
namespace Prism.Libraries.QuestionComposition.Parsing.Calculations
{
	public class ParsedElementInfo
	{
		int offset;
		int length;
		int parameterIndex;
		object element;

		public ParsedElementInfo(int offset, int length, int parameterIndex, object element)
		{
			this.offset = offset;
			this.length = length;
			this.parameterIndex = parameterIndex;
			this.element = element;
		}

		public int Offset
		{
			get { return offset; }
		}

		public int Length
		{
			get { return length; }
		}

		public int ParameterIndex
		{
			get { return parameterIndex; }
		}

		public object Element
		{
			get { return element; }
		}
	}
}
