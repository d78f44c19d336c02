using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements.ScrollBars ;

namespace LanveRel.Visualization.CustomControls
{
	/// <summary>
	/// Base container hosting a custom scroll bar element.
	/// </summary>
	public abstract class CustomScrollbarBase : ElementContainer
	{
		/// <summary>
		/// Derived constructors assign this and pass it to SetElement; Scrollbar returns null until
		/// they do.
		/// </summary>
		protected ScrollBarBase		_sbar;

		/// <summary>
		/// The bar container draws no border pen and never takes focus.
		/// </summary>
		protected CustomScrollbarBase()
		{
			BorderPen	= null;
			AllowFocus	= false;
		}

		public ScrollBarBase Scrollbar{get{ return _sbar; }}
	}
}
