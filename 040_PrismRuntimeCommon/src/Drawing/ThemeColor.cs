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
		NoThemes,
		Green,
		White,
		Pearl,
		Normal,
		Office2007Aqua,
		Office2007Black,
		Office2007Silver,
		// Other names callers use.
		Metro = 12,
		Light = 13,
		Metallic = 14

	}
}
