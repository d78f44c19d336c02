using System.CodeDom;

namespace LanveRel.GridServices
{
	/// <summary>
	/// This class implements the behaviour of a grid selection area
	/// </summary>
	public class GridSelectionRectangles
	{
	}
}
