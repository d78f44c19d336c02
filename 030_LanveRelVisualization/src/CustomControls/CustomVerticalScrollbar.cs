/*
 * Hosts a vertical scroll bar for a scrollable parent: the constructor rejects a null parent,
 * builds the bar with this container and that parent, then installs it through SetElement.
 */
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.GraphicElements.ScrollBars ;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Visualization.CustomControls
{
	/// <summary>
	/// Container hosting a vertical custom scroll bar.
	/// </summary>
	public class CustomVerticalScrollbar : CustomScrollbarBase
	{

		public		CustomVerticalScrollbar(IScrollable parent):base()
		{
			PrismNullArgumentException.VerifyNotNull(parent,"parent");

			// The bar is kept in the inherited _sbar field.
			_sbar	=		new VerticalScrollBar(this,parent);

			SetElement(_sbar);
		}
	}
}
