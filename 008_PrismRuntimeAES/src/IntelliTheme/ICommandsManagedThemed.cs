/*
 * Extends a themed context with contexted border, body color and font definitions, plus three
 * flags telling whether each kind of change is supported.
 */
namespace Prism.Runtime.AES.IntelliTheme
{
	public interface ICommandsManagedThemed : IThemed
	{
		ThemeBorderDef	ContextedBorderDefinition	{ get; }
		ThemeColorDef	ContextedBodyColorDefinition { get; }
		ThemeFontDef	ContextedFontDefinition		{ get; }

		bool SupportBodyColorChanges { get; }
		bool SupportFontChanges { get; }
		bool SupportBorderChanges { get; }

	}
}
