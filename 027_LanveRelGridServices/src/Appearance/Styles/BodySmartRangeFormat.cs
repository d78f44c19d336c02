/*
 * Smart format that covers the grid body. Prepare builds a rectangle from the vertical and
 * horizontal panels, and Evaluate tests positions against it. The constructor does not call
 * Prepare, so the rectangle stays empty and Evaluate is false until Prepare runs.
 */
using System;
using System.Drawing;

namespace LanveRel.GridServices.Appearance.Styles
{
	internal class BodySmartRangeFormat : SmartRangeFormat
	{
		private Rectangle bodyRect = Rectangle.Empty;

		public BodySmartRangeFormat(Appearance appearance, Style style) : base( appearance, RangeTypes.Smart ) 
		{
			this.style = style;
		}

		public override void Prepare()
		{
			PanelRange vertical = report.Matrix.FindPanelRangeByDirection( LayoutDirection.vertical );
			PanelRange horizontal = report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
			int nDelta = 0;

			// Without visible header rows the rectangle is left as it was.
			if(vertical.HeaderRows.CountVisibleRows > 0)
			{
				ReportRow rr = vertical.HeaderRows[0];
				if (rr.CountVisibleFields > 0)
				{
					FieldRange fr = rr[0];
					if (fr.Cells.Count > 0)
					{
						// A first header field that has cells takes the top row, so the body
						// starts one row lower.
						nDelta = 1; 
					}
				}
					
				if(horizontal == null)
				{
					bodyRect = new Rectangle(
						new Point(vertical.Panel.Location.X, vertical.Panel.Location.Y + nDelta),
						new Size(vertical.Panel.Width, vertical.Panel.Height - nDelta)
						);
					return;
				} 
				else 
				{
					// For example, a vertical panel at (0,0) of size 3×10 and a horizontal panel 5
					// wide with nDelta 1 give a rectangle at (0,1) of size 8×9.
					bodyRect = new Rectangle(
						new Point(vertical.Panel.Location.X, vertical.Panel.Location.Y + nDelta),
						new Size(vertical.Panel.Width + horizontal.Panel.Width, vertical.Panel.Height - nDelta)
						);
				}
			}
		}

		public override bool Evaluate(IMatrixRange range, Point position) 
		{
			return bodyRect.Contains(position);		
		}

		public override Rectangle GetOutlineRectangle() 
		{
			return bodyRect;
		}

		public override Prism.Runtime.Common.Drawing.Theme.GridThemeElementNames ThemeKey
		{
			get {return Prism.Runtime.Common.Drawing.Theme.GridThemeElementNames.Body;}
		}

	}
}
