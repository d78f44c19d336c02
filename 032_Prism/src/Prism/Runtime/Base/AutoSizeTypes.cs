namespace Prism.Runtime.Base
{
	/// <summary>
	/// How an element sizes itself to its content. 030 GridContainer uses None / Horizontally /
	/// Vertically / Both; 010 uses the document names Normal (= None: not in auto-size mode),
	/// Width, Height and BothWays for the same values (persisted as int).
	/// </summary>
	public enum AutoSizeTypes
	{
		None = 0,
		Normal = None,
		Horizontally = 1,
		Width = Horizontally,
		Vertically = 2,
		Height = Vertically,
		Both = 3,
		BothWays = Both
	}
}
