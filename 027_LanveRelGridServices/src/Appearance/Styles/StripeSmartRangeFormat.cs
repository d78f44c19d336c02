/*
 * Paints row or column stripes over the matrix body. Prepare must run first: it caches the body
 * area in bodyRect from the vertical and horizontal panel ranges, and both Evaluate and
 * GetOutlineRectangle read that rectangle. Evaluate tests a position against it,
 * GetOutlineRectangle turns a range and position into one stripe band, and the theme members push
 * colours into the held style.
 */
using System;
using System.Linq;

using Prism.Runtime.Common.Drawing.Theme;
using LanveRel.GridServices.Appearance;
using LanveRel.GridServices;
using System.Drawing;
using Prism.Runtime.Base;
using Runtime = Prism.Runtime;
using BorderEdgeType = Prism.Runtime.Base.BorderEdgeType;

namespace LanveRel.GridServices.Appearance.Styles
{
	/// <summary>
	/// Applies a SmartRangeFormat as row or column stripes across the body of a ReportMatrix.
	/// </summary>
	public class StripeSmartRangeFormat : RelativeSmartRangeFormat
	{
		/// <summary>
		/// Body area in grid coordinates set by Prepare; while it is Empty, Evaluate returns false
		/// for every position.
		/// </summary>
		private Rectangle bodyRect = Rectangle.Empty;
		private bool isRows;
		public bool IsRows
		{
			get { return isRows; }
			// Each setter keeps rows and columns exclusive, e.g. setting IsRows to true clears
			// IsColumns; both start false, so ThemeKey reports Unknown until one is set.
			set { isRows = value; isColumns = !isRows; }
		}
		private bool isColumns;
		public bool IsColumns
		{
			get { return isColumns; }
			set { isColumns = value; isRows = !isColumns; }
		}
		private bool isAlternating;
		public bool IsAlternating
		{
			get { return isAlternating; }
			set { isAlternating = value; }
		}

		private bool isFirst;
		public bool IsFirst
		{
			get { return isFirst; }
			set { isFirst = value; }
		}
		private bool isSecond;
		public bool IsSecond
		{
			get { return isSecond; }
			set { isSecond = value; }
		}
		#region Constructor

		public StripeSmartRangeFormat(Appearance appearance, Style style)
			: base(appearance, RangeTypes.Smart)
		{
			this.style = style;
		}

		public StripeSmartRangeFormat(Appearance appearance)
			: base(appearance)
		{
			this.key = "SmartRangeFormat";
			this.appearance = appearance;
			this.report = this.appearance.Report;
			this.rank = 0;
		}

		public StripeSmartRangeFormat(Appearance appearance, RangeTypes rangeType)
			: base(appearance, rangeType)
		{
			this.key = "SmartRangeFormat";
			this.appearance = appearance;
			this.report = this.appearance.Report;
			this.rank = 0;
		}
		#endregion

		#region SmartRangeFormat Members

		public override void Prepare()
		{
			LanveRel.GridServices.PanelRange cols;
			LanveRel.GridServices.PanelRange rows;

			// The vertical panel range has to exist for the code below; the horizontal one may be
			// absent and is handled when bodyRect is built.
			rows = report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
			cols = report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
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
						// hdrRows is 0 or 1, so the body starts one row below the panel top only
						// when the first visible header field holds a cell.
						hdrRows = 1;
					}

				}
				// Without a column panel the body spans the row panel alone; otherwise its width
				// adds the column panel's. E.g. a row panel at (0,0) sized 3x10, a column panel 5
				// wide and hdrRows 1 give bodyRect (0,1,8,9). When no header rows are visible
				// bodyRect keeps its previous value.
				if (cols == null)
				{
					this.bodyRect = new Rectangle(new Point(rows.Panel.Location.X, rows.Panel.Location.Y + hdrRows), new Size(rows.Panel.Width, rows.Panel.Height - hdrRows));
				}
				else
				{
					this.bodyRect = new Rectangle(new Point(rows.Panel.Location.X, rows.Panel.Location.Y + hdrRows), new Size(rows.Panel.Width + cols.Panel.Width, rows.Panel.Height - hdrRows));
				}
			}



		}

		/// <summary>
		/// Rectangle.Contains includes the left and top edges and excludes the right and bottom, so
		/// with bodyRect (0,1,8,9) position (7,9) matches and (8,9) does not.
		/// </summary>
		public override bool Evaluate(IMatrixRange range, Point position)
		{
			return (this.bodyRect.Contains(position));
		}

		public override Rectangle GetOutlineRectangle(IMatrixRange range, Point point)
		{
			if (range.Cells.Count == 0)
			{
				return Rectangle.Empty;
			}
			// Only non-alternating stripes yield an outline; alternating ones, and a format with
			// neither flag set, fall through to Rectangle.Empty.
			if (this.isRows)
			{
				if (!this.isAlternating)
				{
					int height = 1;
					if (range is MemberRange)
					{
						Rectangle r = range.Cells.FirstCell.GetRectangle();
						height = r.Height;
					}
					else if (range is ValueRange)
					{
						height = 1;
					}
					// The band spans the full body width on the position's row; a MemberRange sets
					// its height from its first cell, anything else uses 1. E.g. bodyRect
					// (0,1,8,9), point (4,3) and a first cell 2 high give (0,3,8,2).
					return new Rectangle(this.bodyRect.X, point.Y, this.bodyRect.Width, height);
				}
			}
			else //assume columns
			{
				if (this.isColumns && !this.isAlternating)
				{
					int width = 1;
					if (range is MemberRange)
					{
						width = range.Cells.FirstCell.GetRectangle().Width;
					}
					else if (range is ValueRange)
					{
						width = 1;
					}
					// Column counterpart: a band over the full body height at the position's
					// column, as wide as a MemberRange's first cell or 1.
					return new Rectangle(point.X, this.bodyRect.Y, width, this.bodyRect.Height);
				} 
			}
			return Rectangle.Empty;
		}

		public override Prism.Runtime.Common.Drawing.Theme.GridThemeElementNames ThemeKey
		{
			get
			{
				if (this.isColumns)
				{
					return GridThemeElementNames.ColumnStripe;
				}
				else if (this.isRows)
				{
					return GridThemeElementNames.RowStripe;
				}
				else
				{
					return GridThemeElementNames.Unknown;
				}
			}
		}
		public override void ApplyThemeColor(Color color)
		{
			this.style.BackColor = color;
		}

		public override void ApplyTheme(IThemeElement element)
		{
			// Only edges whose flags appear in the default edge's type take the theme border
			// colour, while the default edge always does; e.g. a type of Left|Top recolours the
			// left, top and default edges and leaves right and bottom unchanged.
			BorderEdgeType themeEdges = this.style.Border.DefaultBorderEdge.Type;
			Color themeBorder = element.Border.Color;

			if ((themeEdges & Prism.Runtime.Base.BorderEdgeType.Left) == Prism.Runtime.Base.BorderEdgeType.Left)
			{
				this.style.Border.LeftEdge.Color = themeBorder;
			}
			if ((themeEdges & Prism.Runtime.Base.BorderEdgeType.Right) == Prism.Runtime.Base.BorderEdgeType.Right)
			{
				this.style.Border.RightEdge.Color = themeBorder;
			}
			if ((themeEdges & Prism.Runtime.Base.BorderEdgeType.Top) == Prism.Runtime.Base.BorderEdgeType.Top)
			{
				this.style.Border.TopEdge.Color = themeBorder;
			}
			if ((themeEdges & Prism.Runtime.Base.BorderEdgeType.Bottom) == Prism.Runtime.Base.BorderEdgeType.Bottom)
			{
				this.style.Border.BottomEdge.Color = themeBorder;
			}
			this.style.Border.DefaultBorderEdge.Color = element.Border.Color;
		}
		#endregion
	}
}
