/*
 * Parse tree event callback whose sender is typed as ParseTree rather than object.
 */
namespace Prism.Runtime.Common.Parsing
{
	public delegate void ParseTreeEventHandler(ParseTree sender, ParseTreeEventArgs e);
}
