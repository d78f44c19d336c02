/*
 * Declares IGroup as an empty class with only a parameterless constructor.
 */
#region Using directives

using System.Windows.Forms;

using LanveRel.Visualization.Canvas.Common;

#endregion

namespace LanveRel.Visualization.Canvas.GraphicElements.Groups
{
	public class IGroup
	{
		public IGroup()
		{
		}
	}
}
