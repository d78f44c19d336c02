/*
 * Formats the value area of the matrix, where the row and column panels cross. Prepare caches that
 * area in valuesRect, Evaluate tests positions against it, and the parameterless
 * GetOutlineRectangle returns it whole.
 */
using System;
using Prism.Runtime.Common.Drawing.Theme;
using LanveRel.GridServices.Appearance;
using System.Drawing;

namespace LanveRel.GridServices.Appearance.Styles
{
	/// <summary>
	/// Applies a SmartRangeFormat to the Values in a ReportMatrix.
	/// </summary>
	public class ValueSmartRangeFormat : SmartRangeFormat
	{
		private Rectangle valuesRect = Rectangle.Empty;

		public ValueSmartRangeFormat(Appearance appearance, Style style)
			: base(appearance, RangeTypes.Smart)
		{
			// Prepare runs before the style is assigned, so valuesRect reflects the layout at
			// construction until Prepare is called again.
			this.Prepare();
			this.style = style;
		}

		public override void Prepare()
		{
			LanveRel.GridServices.PanelRange cols;
			LanveRel.GridServices.PanelRange rows;

			rows = report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
			cols = report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);

			// Without both a row and a column panel there is no value area, and Empty makes
			// Evaluate false everywhere.
			if (rows == null || cols == null)
			{
				this.valuesRect = Rectangle.Empty;
				return;
			}
			Rectangle rect = Rectangle.Empty;
			int hdrRows = 0;
			//determine number of header rows; do this by checking if there is a cell in the first row, VERY ASSUMPTIVE factor

			if (rows.HeaderRows.CountVisibleRows > 0)
			{
				ReportRow rr = rows.HeaderRows[0];
				if (rr.CountVisibleFields > 0)
				{
					FieldRange fr = rr[0];
					if (fr.Cells.Count > 0)
					{
						hdrRows = 1;
					}
				}
				// Columns give X and width, rows give Y and height less the header row. E.g. a row
				// panel at (0,0) sized 3x10, a column panel at (3,0) 5 wide and hdrRows 1 give
				// (3,1,5,9).
				this.valuesRect = new Rectangle(new Point(cols.Panel.Location.X, rows.Panel.Location.Y + hdrRows), new Size(cols.Panel.Width, rows.Panel.Height - hdrRows));
			}

		}

		public override bool Evaluate(IMatrixRange range, Point position)
		{
			return (this.valuesRect.Contains(position));
		}

		public override Rectangle GetOutlineRectangle()
		{
			return this.valuesRect;
		}

		public override Prism.Runtime.Common.Drawing.Theme.GridThemeElementNames ThemeKey
		{
			get
			{
				return GridThemeElementNames.ValueRange;
			}
		}
	}
}
