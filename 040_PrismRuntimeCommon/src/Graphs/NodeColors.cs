namespace Prism.Runtime.Common.Graphs
{
	/// <summary>
	/// The three colours an INode can hold, with white as zero.
	/// </summary>
	public enum NodeColors
	{
		white,
		gray,
		black
	}
}
