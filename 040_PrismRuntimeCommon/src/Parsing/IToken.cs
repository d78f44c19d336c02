/*
 * A parsed token exposing a read-only name, its text and a whitespace flag.
 */
namespace Prism.Runtime.Common.Parsing
{
	public interface IToken
	{
		string TokenName
		{
			get;
		}

		string TokenText
		{
			get;
		}

		bool IsWhiteSpace
		{
			get;
		}
	}
}
