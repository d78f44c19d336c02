/*
 * Four quarter display styles, with Default as the zero value.
 */
namespace Prism.Runtime.Common.DateTime
{
	public enum QuartersFormatStyle
	{
		Default,
		Letter,
		Numbers,
		Digits
	}
}
