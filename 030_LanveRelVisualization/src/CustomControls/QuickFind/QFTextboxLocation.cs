namespace LanveRel.Visualization.CustomControls.QuickFind
{
	/// <summary>Where the quick-find form shows its text box.</summary>
	public enum QFTextboxLocation { Top, Bottom, Hidden }
}
