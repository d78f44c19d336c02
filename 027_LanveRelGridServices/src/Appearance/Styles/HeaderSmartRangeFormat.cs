/*
 * Smart format that covers the grid header area. Prepare computes the header rectangle from the
 * vertical and horizontal panels. Evaluate calls Prepare on every test, so the rectangle follows
 * the current panel layout. The constructor calls Prepare before assigning the style.
 */
using System;
using System.Drawing;
using Prism.Runtime.Base;
using LanveRel.GridServices.Appearance;
using LanveRel.GridServices.Appearance.Styles;
using Prism.Runtime.Common.Drawing.Theme;

namespace LanveRel.GridServices.Appearance.Styles
{
	public class HeaderSmartRangeFormat : SmartRangeFormat
	{
		#region Construction


		public HeaderSmartRangeFormat(Appearance appearance, Style style) : base( appearance, RangeTypes.Smart ) 
		{
            Prepare();
			this.style = style;
		}
		private Rectangle headerRect = Rectangle.Empty;

		#endregion


		#region SmartRangeFormat Override
		public override void Prepare()
		{
			PanelRange vertical = report.Matrix.FindPanelRangeByDirection( LayoutDirection.vertical );
			PanelRange horizontal = report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);

			// Without a horizontal panel the header is the vertical panel's top row, one unit
			// high.
			if(horizontal == null)
			{
				headerRect = new Rectangle(
					new Point(vertical.Panel.Location.X, vertical.Panel.Location.Y),
					new Size(vertical.Panel.Width, 1)
					);
			} 
			else 
			{
				// For example, a vertical panel at X 0 that is 3 wide and a horizontal panel at Y
				// 0 that is 5 wide and 4 high give a rectangle at (0,1) of size 8×3.
				headerRect = new Rectangle(
					new Point(vertical.Panel.Location.X, horizontal.Panel.Location.Y + 1),
					new Size(vertical.Panel.Width + horizontal.Panel.Width, horizontal.Panel.Height - 1)
					);
			}
		}

		public override bool Evaluate(IMatrixRange range, Point position) 
		{
			Prepare();
			return headerRect.Contains(position);		
		}

		public override Rectangle GetOutlineRectangle() 
		{
			return headerRect;
		}

		public override GridThemeElementNames ThemeKey
		{
			get {return GridThemeElementNames.Header;}
		}

		#endregion
	}
}
