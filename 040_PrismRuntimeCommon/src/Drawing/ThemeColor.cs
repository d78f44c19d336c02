namespace Prism.Runtime.Common.Drawing
{
	/// <summary>
	/// Values follow declared order, so inserting a member renumbers those after it.
	/// </summary>
	public enum ThemeColor
	{
		Black,
		Blue,
		NA,
		Silver,
		Green,
		White,
		Pearl,
		// Other names callers use. NoThemes is the fifth row (4) of ThemedColors' office tables
		// and Metro the studio window's default scheme, Green; the Office 2007 and XP colour
		// names are the schemes the scheme messages set.
		NoThemes = Green,
		Metro = Green,
		Normal = Black,
		Office2007Aqua = Blue,
		Office2007Black = Black,
		Office2007Silver = Silver,
		Metallic = Silver
	}
}
