/*
 * Gives a movable canvas element an internal title bar: a hidden-by-default SITextBox holds the
 * title text, and an optional ITitlePainter draws the header background, border and rounded
 * outline from the current Theme. The title height drives TitleBottom (title height plus
 * BorderWidth), which in turn places the top layer, limits where dragging and title mouse events
 * apply, and sets the offsets subclasses use for their body. Showing or hiding the title box,
 * resizing it, changing BorderWidth or swapping the painter all funnel through UpdateHeaderHeight,
 * which recomputes the height, asks the painter to recalculate and invalidates the canvas.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Prism.Runtime.AES.IntelliTheme;

using Prism.Runtime.Common.Drawing;

using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.GraphicElements.Titles;
using LanveRel.Visualization.Canvas.Interfaces;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
	/// <summary>
	/// Base for movable primitives with internal header
	/// </summary>
	public abstract class TitledHeaderOwner : MovableCanvasHeaderOwner,
												IThemedVisual,
												ITitled
	{
		#region Constants
		// constants for borders
		protected const int _headerVerticalCoord = 2;
		/// <summary>
		/// Offsets of the title box from the inner edge of the border; BorderWidth is added to both
		/// when the box is placed.
		/// </summary>
		protected const int _headerHorizontalCoord = 2;
		/// <summary>
		/// Initial height given to the title box before AutoSize adjusts it.
		/// </summary>
		protected const int cHeaderDefaultHeight = 28;
		#endregion

		#region Variables
		// variables for title
		protected SITextBox oTitleBox;
		/// <summary>
		/// Zero whenever the title box is not shown; TitleVisible and TitleBottom are derived from
		/// it.
		/// </summary>
		protected int oTitleHeight;

		private ITitlePainter _titlePainter;
		private bool _includeHeader = true;

		/// <summary>
		/// Kept non-negative by the BorderWidth setter, which throws on negative values.
		/// </summary>
		private int _borderWidth = 4;
		private int _corderDiameter = 4;
		private Corners _roundedCorners = Corners.All;

		#endregion

		#region Interface

		/// <summary>
		/// Creates a new element
		/// </summary>
		/// <param name="canvas">The <see cref="Canvas"/> that will have this element.</param>
		public TitledHeaderOwner(Canvas canvas, string EID) : base(canvas, EID)
		{
			// default title

			oTitleBox = new SITextBox(oCanvas);
			// Updating stays true while the box is configured and is cleared only after all
			// properties are set, before any handlers are hooked up.
			oTitleBox.Updating = true;
			oTitleBox.ReadOnlyWhenCanvasIs = true;
			oTitleBox.Visible = false;
			oTitleBox.AutoSize = true;
			oTitleBox.DrawTextShadow = true;
			oTitleBox.MouseOverGradient = false;
			oTitleBox.Font = DrawingConstants.DefaultHeaderFont;
			oTitleBox.Text = Title;
			// With the default border of 4 the box starts 4 + 8 = 12 pixels narrower than the
			// element.
			oTitleBox.Size = new Size(Width - 4 - _borderWidth * 2, cHeaderDefaultHeight); // automatically resize
			oTitleBox.BackColor = oTitleBox.MouseOverBackColor = oTitleBox.FocusedBackColor = Color.Transparent;
			oTitleBox.BorderPen = oTitleBox.MouseOverPen = null;
			oTitleBox.Location = new Point(_headerHorizontalCoord+_borderWidth, _headerVerticalCoord+_borderWidth); // right under the header
			oTitleBox.FocusType = FocusTypes.DoubleClick;

			oTitleBox.Updating = false;

			// Handlers are attached last so the configuration above does not trigger height
			// recalculation or title commits.
			oTitleBox.SizeChanged +=new SizeChangedHandler(oTitleBox_SizeChanged);
			oTitleBox.FocusLost +=new EventHandler(oTitleBox_FocusLost);
			oTitleBox.FocusGained +=new EventHandler(oTitleBox_FocusGained);
			oTitleBox.TextChanged +=new EventHandler(oTitleBox_TextChanged);
		}

		protected virtual void UpdateHeaderHeight()
		{
			// When the box is hidden the stored height is left as it is; ShowTitleBox zeroes it
			// before calling here, so a hidden title ends with height 0.
			if (!oTitleBox.Visible)
			{
				if (_titlePainter != null)
				{
					_titlePainter.RecalcTitle(this, oGraphicsPath, Theme);
				}
				UpdateTopLayerDimensions();
				if (Canvas != null)
					Canvas.Invalidate();
				return;
			}
			
			int minHeight = MinSize.Height;
			int previousTitleHeight = oTitleHeight;
			// Example: a 20-pixel box with a painter BottomMargin of 3 gives a title height of 20
			// + 4 + 3 = 27.
			oTitleHeight = oTitleBox.Height + 4;

			if (_titlePainter != null)
				oTitleHeight += _titlePainter.BottomMargin;

			// In proportional resize mode the element grows by the change in title height so the body
			// keeps its size.
			if (ProportionalResize)
				Size = new Size(Width, Height + oTitleHeight - previousTitleHeight);

			// Example: Height 40, title 27 and MinSize.Height 20 leave 13 for the body, which is
			// under 20, so Height becomes 67.
			if (Height - oTitleHeight < minHeight)
				Height += oTitleHeight;

			if (_titlePainter != null)
			{
				_titlePainter.RecalcTitle(this, oGraphicsPath, Theme);
			}
			UpdateTopLayerDimensions();
			if (Canvas != null)
				Canvas.Invalidate();
		}

		#endregion //Interface

		#region ITitled Members
		public virtual bool IsDrawingBorder
		{
			get { return true; }
		}

		public virtual Theme Theme
		{
			get { return (Content == null) ? null : Content.Theme; }
		}

		public bool IncludeHeaderInBorder
		{
			get { return _includeHeader; }
			set
			{
				_includeHeader = value;
			}
		}

		public SITextBox TitleBox
		{
			get { return oTitleBox; }
		}

		/// <summary>
		/// If set to true, then tooltip (property <see cref="Title" />) showed in title area of <see cref="GraphicElement" />
		/// otherwise tooltip is not shown (though it is probably set).
		/// </summary>
		public virtual bool ShowTitleBox
		{
			get
			{
				// Shown means the box is in the child list, not just that its Visible flag is set.
				return oObjects.Contains(oTitleBox) ;
			}
			set
			{
				if (value == true)
				{
					oTitleBox.Visible = true;
					if (oObjects.Contains(oTitleBox) == false)
					{
						// The height is recalculated only when the box is actually added, so
						// setting true twice does nothing extra.
						Add(oTitleBox);
						UpdateHeaderHeight();
					}
				}
				else
				{
					oTitleBox.Visible = false;
					if (oObjects.Contains(oTitleBox) == true)
					{
						// If the canvas text editor is editing this title, it is closed first so
						// it does not keep working on a box that is being removed.
						if(Canvas != null && Canvas.InnerTextBox != null && Canvas.InnerTextBox.CurrentTextBox == oTitleBox)
							Canvas.HideTextBox();
						Remove(oTitleBox);
						int titleHeight = oTitleHeight;
						// The old height is saved for the proportional shrink and then zeroed, so
						// UpdateHeaderHeight's hidden branch keeps the title height at 0.
						oTitleHeight = 0;
						if (ProportionalResize)
							Size = new Size(Width, Height - titleHeight);

						UpdateHeaderHeight();
					}
				}
			}
		}
		#endregion //ITitled Members

		#region Events

		// mouse down event
		public event MouseEventHandler MouseDownOnTitle;

		// mouse up event
		public event MouseEventHandler MouseUpOnTitle;

		// mouse hover event
		public event MouseEventHandler MouseHoverOnTitle;
		#endregion //Events

		#region Methods

		///<summary>
		/// Draws the title for this ContainerElemnt
		///</summary>
		///<param name="eg">The graphics object to draw on</param>
		protected void DrawTitle(ExtendedGraphics eg)
		{
			Theme theme = Theme;

			// nice shading on the title
			if (_titlePainter != null && theme != null)
				_titlePainter.FillBackground(this, oGraphicsPath, theme, eg);
		}

		public override bool AllowDrag(int x, int y)
		{
			if(Locked == true)
				return false;
			if(Canvas.FocusLessState == true)
				return false;
			// Dragging only starts in the title band, from BorderWidth up to but not including
			// TitleBottom; with no visible title the element cannot be dragged.
			bool titleClicked = false;
			if (TitleVisible)
			{
				if(y >= BorderWidth && y < TitleBottom)
					titleClicked = true;
			}
			return titleClicked;
		}

		public bool IsEditingTitle
		{
			get { return oTitleBox.IsEditing; }
		}

		public override string Title
		{
			get
			{
				return base.Title;
			}
			set
			{
				if (oTitleBox != null)
				{
					// The box text is updated before the base title so both show the same value.
					oTitleBox.Text = value;
				}
				base.Title = value;
			}
		}

		#endregion //Methods

		#region Event Handlers




		protected override void UpdateTopLayerDimensions()
		{
			if (!ShowTopLayer) 
				return;

			// The top layer fills the area under the title inside the borders; for size 200x100,
			// border 4 and title 27 it sits at (4,31) with size 192x69.
			_topLayerElement.Location = new Point(BorderWidth, TitleBottom);
			_topLayerElement.Size = Size - new Size(BorderWidth * 2, BorderWidth + TitleBottom);
		}
		#endregion //Event Handlers

		#region Creation/Disposal

		/// <summary>
		/// Disposes the object resources
		/// </summary>
		public override void Dispose()
		{
			// Owned title painter and title box are released only once, and base.Dispose is called
			// in either case.
			if (Disposed == false)
			{
				if (_titlePainter != null)
				{
					_titlePainter.Dispose();
					_titlePainter = null;
				}

				if (oTitleBox != null)
				{
					oTitleBox.Dispose();
					oTitleBox = null;
				}
			}
			base.Dispose();
		}
		#endregion //Creation/Disposal

		#region Events
		#region MouseEvents

		protected override void OnMouseDownOnContainer(MouseEventArgs e)
		{
			base.OnMouseDownOnContainer(e);
			// The title band here includes TitleBottom itself, one row more than AllowDrag
			// accepts.
			if(TitleVisible && (e.Y <= TitleBottom && e.Y >= BorderWidth && MouseDownOnTitle != null))
				MouseDownOnTitle(this, e); // call the MouseDownOnTitle event
		}

		protected override void OnMouseHoverOnGE(MouseEventArgs e)
		{
			// Hovers over the title are raised only as MouseHoverOnTitle and do not reach the base
			// handler.
			if (TitleVisible && (e.Y <= TitleBottom && e.Y >= BorderWidth))
			{
				if (MouseHoverOnTitle != null)
					MouseHoverOnTitle(this, e); // call the MouseHoverOnTitle event
			}
			else
				base.OnMouseHoverOnGE(e);
		}

		protected internal override void OnMouseUpOnContainer(MouseEventArgs e)
		{
			base.OnMouseUpOnContainer(e);
			if(TitleVisible && (e.Y <= TitleBottom && e.Y >= BorderWidth && MouseUpOnTitle != null))
				MouseUpOnTitle(this, e); // call the MouseUpOnTitle event
		}


		#endregion //MouseEvents
		#endregion //Events


		protected override void DrawObjectBorder(ExtendedGraphics eg)
		{
			Theme theme = Theme;
			// Nothing is drawn without both a painter and a theme.
			if (_titlePainter != null && theme != null)
				_titlePainter.DrawBorder(this, oGraphicsPath, theme, eg);
		}

		protected override void OnSizeChanged(SizeChangedEventArgs e)
		{
			base.OnSizeChanged(e);
			if (_titlePainter != null)
			{
				_titlePainter.RecalcTitle(this, oGraphicsPath, Theme);
			}
			if(oTitleBox != null)
			{
				Size size = e.NewSize;
				// Only a width change resizes the title box; a height-only change leaves it as it
				// is.
				if(size.Width != e.PreviousSize.Width)
				{
					oTitleBox.Width = Width - 2 - oTitleBox.X - _borderWidth;
				}
			}
		}

		#region Titled compatibility properties

		public virtual Corners RoundedCorners
		{
			get
			{
				return _roundedCorners;
			}
			set
			{
				_roundedCorners = value;
				// The outline path is rebuilt before the painter recalculates, because RecalcTitle
				// receives oGraphicsPath.
				PreCalcGraphicsPath();

				if (_titlePainter != null)
				{
					_titlePainter.RecalcTitle(this, oGraphicsPath, Theme);
				}
			}
		}

		public ITitlePainter TitlePainter
		{
			get
			{
				return _titlePainter;
			}
			set
			{
				
				// The element owns its painter: the previous one is disposed when it is replaced,
				// and the current one in Dispose.
				if (_titlePainter != null)
				{
					_titlePainter.Dispose();
				}
				_titlePainter = value;
				// update the tooltip
				UpdateHeaderHeight();
				

				if (_titlePainter != null)
				{
					_titlePainter.RecalcTitle(this, oGraphicsPath, Theme);
				}
				
			}
		}

		/// <summary>
		/// Sets the corder diameter for the title to begin with whenever it is drawn
		/// </summary>
		public virtual int CornerDiameter
		{
			get
			{
				return _corderDiameter;
			}
			set
			{
				if(value < 0)
					throw new System.ArgumentException("Border width must be non-negative number");

				_corderDiameter = value;
				PreCalcGraphicsPath();
				if (_titlePainter != null)
				{
					_titlePainter.RecalcTitle(this, oGraphicsPath, Theme);
				}

				if (ShowTopLayer)
					TopLayerElement.PreCalcGraphicsPath();
			}
		}

		/// <summary>
		/// Sets the element's border width - this value influence on BorderWidth of the element's header
		/// </summary>
		public virtual int BorderWidth
		{
			get
			{
				return _borderWidth;
			}
			set
			{
				if (value < 0)
					throw new System.ArgumentException("Border width must be non-negative number");

				_borderWidth = value;

				//Update the title location
				oTitleBox.Location = new Point(_headerHorizontalCoord + value, _headerVerticalCoord + value);
				// Example: Width 200 and border 4 put the box at X 6 with width 200 - 2 - 6 - 4 =
				// 188.
				oTitleBox.Width = Width - _headerHorizontalCoord - oTitleBox.X - _borderWidth;
				// A new border changes TitleBottom, so the header height and top layer are
				// recalculated before the path is rebuilt.
				UpdateHeaderHeight();

				PreCalcGraphicsPath();

				if (_titlePainter != null)
				{
					_titlePainter.RecalcTitle(this, oGraphicsPath, Theme);
				}
			}
		}

		public virtual ThemeColorDef TitleDef
		{
			get
			{
				if (Theme == null)
					return null;
				return Theme.TryGetColorDef(ThemeBodyColorDefs.WidgetHeader);
			}
		}

		public virtual ThemeBorderDef BorderDef
		{
			get
			{
				if (Theme == null)
					return null;
				return Theme.TryGetBorderDef(ThemeBorderDefs.Widget);
			}
		}

		public virtual ThemeColorDef BodyDef
		{
			get
			{
				if (Theme == null)
					return null;
				return Theme.TryGetColorDef(ThemeBodyColorDefs.WidgetHeader);
			}
		}

		public bool TitleVisible
		{
			get
			{
				return oTitleHeight > 0;
			}
		}

		public int TitleHeight
		{
			get
			{
				return oTitleHeight;
			}
		}

		public int TitleBottom
		{
			get
			{
				// The title is measured from the inner edge of the top border, so this is the y
				// where the element body begins.
				return oTitleHeight + BorderWidth;
			}
		}

		#endregion

		#region EventHandlers

		void oTitleBox_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			Size size = e.NewSize;
			// Only height changes matter here; width changes come from this element's own
			// resizing.
			if(size.Height != e.PreviousSize.Height)
			{
				UpdateHeaderHeight();
			}
		}

		protected virtual void oTitleBox_FocusGained(object sender, System.EventArgs e)
		{
			
		}

		protected virtual void oTitleBox_FocusLost(object sender, EventArgs e)
		{
			// An empty or null edit is discarded by restoring the current Title; a different
			// non-empty text is committed through the Title setter.
			if(oTitleBox.Text != null && !oTitleBox.Text.Equals(String.Empty))
			{
				if(oTitleBox.Text != Title)
					Title = oTitleBox.Text;
			}
			else
				oTitleBox.Text = Title;
		}

		void oTitleBox_TextChanged(object sender, EventArgs e)
		{
			if (_titlePainter != null)
			{
				_titlePainter.RecalcTitle(this, oGraphicsPath, Theme);
			}
		}
		#endregion

		public void UpdateTitleBoxColors()
		{
			Theme theme = Theme;
			if (theme == null)
				return;

			ThemeFontDef titleDef = theme[ThemeFontDefs.WidgetHeader];
			ThemeColorDef colorDef = theme[ThemeBodyColorDefs.WidgetHeader];

			oTitleBox.ForeColor = titleDef.Color;
			if (TitlePainter != null)
			{
				oTitleBox.ShadowColor = TitlePainter.GetTextShadowColor(colorDef.MainColor, titleDef.Color);
			}
			// With image caching on, the element is marked dirty so the cached image is redrawn
			// with the new colors.
			if (UseImageCaching)
				MakeDirty(false);
		}

		protected void UpdateTitleBoxFont()
		{
			Theme theme = Theme;
			if (theme == null)
				return;

			ThemeFontDef titleDef = theme[ThemeFontDefs.WidgetHeader];
			oTitleBox.Font = titleDef.Font;
			// The font and text alignment both come from the theme's WidgetHeader font definition.
			oTitleBox.TextAlign = titleDef.TextAlign;
		}

		protected void UpdateTitleBoxTextAlignment()
		{
			Theme theme = Theme;
			if (theme == null)
				return;

			ThemeFontDef titleDef = theme[ThemeFontDefs.WidgetHeader];
			oTitleBox.TextAlign = titleDef.TextAlign;
		}

		protected override void RecalcGraphicsPath()
		{
			if (oGraphicsPath != null)
				oGraphicsPath.Dispose();

			// The previous path is disposed above before being replaced, and its bounds are cached
			// in oPathBounds for later use.
			oGraphicsPath = CommonDrawingFunctions.GetRoundRectangle(LocalRectangle, CornerDiameter, _roundedCorners);
			oPathBounds = oGraphicsPath.GetBounds();


		}






		protected override void DrawObjectBody(global::LanveRel.Visualization.Canvas.Common.ExtendedGraphics eg)
		{
			// The body draws only the title background through the painter; subclasses add their
			// own content on top.
			DrawTitle(eg);
		}
	}
}
