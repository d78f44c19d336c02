namespace Prism.Runtime.Common.Drawing
{
	/// <summary>
	/// WindowsClassic is 0 and the default for an unset value.
	/// </summary>
	public enum XpThemes
	{
		WindowsClassic,
		XPBlue,
		XPGreen,
		XPSilver,
		Vista,
		Default,
		Normal,
		Metal,
		OliveGreen,
		VisualStyle
	}
}
