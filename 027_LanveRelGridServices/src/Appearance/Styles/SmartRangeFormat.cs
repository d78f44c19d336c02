/*
 * Base for smart formats, whose coverage is worked out from the report layout rather than fixed
 * start and end keys. It stores the appearance and takes the report from it, so each subclass's
 * Prepare can read report.Matrix. The defaults match nothing: Prepare does nothing, Evaluate is
 * false and the outline is empty. ApplyTheme copies a theme element's colors into the style. Rank
 * starts at 0.
 */
using System;
using System.Drawing;
using Prism.Runtime.Base;
using LanveRel.GridServices.Appearance;
using Prism.Runtime.Common.Drawing.Theme;
using BorderEdgeType = Prism.Runtime.Base.BorderEdgeType;

namespace LanveRel.GridServices.Appearance.Styles
{
	public class SmartRangeFormat : RangeFormat, ISmartRangeFormat, IThemedRangeFormat
	{
		protected Appearance		appearance;
		protected Report report;
		protected Color				ThemeColor;

		public SmartRangeFormat( Appearance appearance ) : base( RangeTypes.Smart ) 
		{ 
			this.key = "SmartRangeFormat";
			// Reads Report from the given appearance, so a null appearance throws here.
			this.appearance = appearance; report = this.appearance.Report;	
			rank = 0;
		}

		public SmartRangeFormat( Appearance appearance, RangeTypes rangeType ) : base( rangeType ) 
		{ 
			this.key = "SmartRangeFormat";
			this.appearance = appearance; report = this.appearance.Report;
			rank = 0;
		}

		public virtual void Prepare() {
		}

		public virtual bool Evaluate( IMatrixRange range, Point point ) {
			return false;
		}

		public virtual Rectangle GetOutlineRectangle(){
			return Rectangle.Empty;
		}

		public virtual void ApplyThemeColor( Color color )
		{
			this.style.BackColor = color;
		}

		/// <summary>
		/// Border colors are set only on edges whose flags appear in the default border edge type.
		/// The default edge takes the border color in every case.
		/// </summary>
		public virtual void ApplyTheme(IThemeElement element)
		{
			style.BackColor = element.Body.MainColor;
			style.ForeColor = element.Text.Color;
			BorderEdgeType	edges = style.Border.DefaultBorderEdge.Type;
			Color			color = element.Border.Color;
			if (	(edges & BorderEdgeType.Left) == BorderEdgeType.Left	)		style.Border.LeftEdge.Color = color;
			if (	(edges & BorderEdgeType.Right) == BorderEdgeType.Right	)		style.Border.RightEdge.Color = color;
			if (	(edges & BorderEdgeType.Top) == BorderEdgeType.Top		)		style.Border.TopEdge.Color = color;
			if (	(edges & BorderEdgeType.Bottom) == BorderEdgeType.Bottom)		style.Border.BottomEdge.Color = color;
			style.Border.DefaultBorderEdge.Color = element.Border.Color;
		}

		/// <summary>
		/// The default enum value; Body and Header formats override it.
		/// </summary>
		public virtual GridThemeElementNames ThemeKey
		{
			get {return default(GridThemeElementNames);}
		}
		public Appearance Appearance { get { return appearance; } }
	}
}
