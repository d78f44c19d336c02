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
		// Other names callers use: the Windows XP colour names (NormalColor, HomeStead, Metallic)
		// and the classic and visual-style looks.
		Default = WindowsClassic,
		Normal = XPBlue,
		Metal = XPSilver,
		OliveGreen = XPGreen,
		VisualStyle = Vista
	}
}
