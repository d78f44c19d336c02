using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.AES.IntelliTheme;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Win32;

namespace LanveRel.Visualization.CustomControls 
{
	/// <summary>
	/// CustomScrollableControl is a Control that provides event driven scrollbars, 
	/// with custom sizing and position calcultations.
	/// </summary>
	public class CustomScrollableControl : UserControl , IScrollable 
	{
		private bool					oMouseDown;
        private bool                    oDrawBorder					= true;
		private Pen						oBorderPen;
		private CustomHorizontalScrollbar	_hsbar;
		private CustomVerticalScrollbar		_vsbar;
		private Size					oCustomScrollArea			= new Size(0,0);
        private Theme                   _theme;
		private bool					_dragOver	= false;
		private bool					oAllowFocus					= true;


		public CustomScrollableControl():base()
		{
			// Native scrolling stays off; all scrolling goes through the custom bars and
			// CustomScrollPosition.
			base.AutoScroll			= false;
			
			SetStyle(ControlStyles.AllPaintingInWmPaint,true);
			SetStyle(ControlStyles.DoubleBuffer,true);
			SetStyle(ControlStyles.OptimizedDoubleBuffer , true);
			SetStyle(ControlStyles.UserPaint,true);
			SetStyle(ControlStyles.ResizeRedraw,true);
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);

			// Create the border pen, with border color set to ControlBorder.
			oBorderPen				= new Pen(ThemedColors.ControlBorder, 1);
			// Inset keeps the 1-pixel border inside the bounds, matching the 1-pixel offsets the
			// bars are laid out with.
			oBorderPen.Alignment	= System.Drawing.Drawing2D.PenAlignment.Inset;

			// Bars are created while _theme is still null; the Theme setter pushes a theme down
			// later.
			InsertVScrollBar();
			InsertHScrollBar();
		}

		/// <summary>
		/// Bars are removed from Controls and disposed; the border pen is owned here and disposed
		/// with the control.
		/// </summary>
		protected override  void Dispose(bool disposing) 
		{
			if(disposing) 
			{
				if(_hsbar != null)
				{
					RemoveHScrollBar();
				}

				if(_vsbar != null)
				{
					RemoveVScrollBar();
				}

				if(oBorderPen != null)
				{	
					oBorderPen.Dispose();
				}
			}

			base.Dispose(disposing);
		}

        public Theme Theme
        {
            get
            {
                return _theme;
            }
            set
            {
                // Stored even when a bar is absent, because the Insert methods apply _theme to
                // bars created later.
                _theme = value;

				if(_vsbar != null)
				{
					_vsbar.Theme = value;
				}

				if(_hsbar != null)
				{
					_hsbar.Theme = value;
				}
            }
        }

		/// <summary>
		/// Gets/Sets whether the control allows focus on mouse down events
		/// </summary>
		public bool AllowFocus
		{
			get { return oAllowFocus;}
			set{ oAllowFocus = value;}
		}

		/// <summary>
		/// Get whether the left button is down.
		/// </summary>
		public bool IsMouseDown 
		{
			get { return oMouseDown;}
		}

		/// <summary>
		/// Set whether the border should be painted
		/// </summary>
		[DefaultValue(true),Description("Set whether the border should be painted"),Category("Drawing")]
		public virtual bool DrawBorder
		{
			get{return oDrawBorder;}
			set{oDrawBorder = value;}
		}

		/// <summary>
		/// Set the border color
		/// </summary>
		[Description("Set the border color"),Category("Drawing")]
		public virtual Color BorderColor
		{
			get{ return oBorderPen.Color;}
			set
			{
				oBorderPen.Color								= value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Set the border dash style
		/// </summary>

		[DefaultValue(System.Drawing.Drawing2D.DashStyle.Solid),
		Category("Drawing"),
		Description("Set the Border DashStyle")]
		public virtual System.Drawing.Drawing2D.DashStyle BorderDashStyle
		{
			get{ return oBorderPen.DashStyle;	}
			set
			{
				oBorderPen.DashStyle			= value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Returns the vertical custom scrollbar
		/// </summary>
		[Browsable(false)]
		public CustomVerticalScrollbar VerticalScrollbar		{ get {return _vsbar;}}

		/// <summary>
		/// Returns the horizontal scroll bar
		/// </summary>
		[Browsable(false)]
		public CustomHorizontalScrollbar  HorizontalScrollbar	    { get {return _hsbar;}}

		/// <summary>
		/// Gets/Sets the actual world size the of scrollbars area
		/// </summary>
		[Description("The actual world size the of scrollbars area"),Category("Scrollbars")]
		public virtual Size CustomScrollSize
		{
			get
			{ 
				return oCustomScrollArea;
			}
			set
			{
				int					w						= value.Width;
				int					h						= value.Height;

				oCustomScrollArea							= new Size(w,h);
				
				RecalcCustomScrollBars();
			}
		}

		/// <summary>
		/// Gets/Sets the top left point of the visible custom scroll window.
		/// </summary>
		[Browsable(false)]
		public virtual Point CustomScrollPosition
		{
			// Bar positions are returned negated: a vertical position of 30 gives y = -30. In
			// right-to-left layout x counts from the far end, so Maximum 200 and position 50 give
			// x = -150.
			get
			{
				int x=0;
				int y=0;
				if(_hsbar != null)
				{
					x = -_hsbar.Scrollbar.CurrentPosition;
					if (RightToLeft == RightToLeft.Yes)
						x = -(_hsbar.Scrollbar.Maximum - _hsbar.Scrollbar.CurrentPosition);
				}
				if(_vsbar != null)
					y = -_vsbar.Scrollbar.CurrentPosition;
				
				
				return     new Point(x, y);
			}
			// Coordinates are negated back into bar positions, and the event below is raised on
			// every set, even when nothing moved.
			set
			{
				if(_hsbar != null)
				{
					_hsbar.Scrollbar.CurrentPosition		= -value.X;
					if (RightToLeft == RightToLeft.Yes)
						_hsbar.Scrollbar.CurrentPosition	= _hsbar.Scrollbar.Maximum + value.X;
					else
						_hsbar.Scrollbar.CurrentPosition	= -value.X;
				}
				if(_vsbar != null)
				{
					_vsbar.Scrollbar.CurrentPosition		= -value.Y;
				}

				OnScrollPositionChanged(new ScrollChangedEventArgs(new Point(_hsbar != null ? _hsbar.Scrollbar.CurrentPosition : 0,_vsbar != null ? _vsbar.Scrollbar.CurrentPosition : 0),ScrollBarType.None,false));
			}
		}

		/// <summary>
		/// Gets / Sets the area that could be shown at a specific time
		/// </summary>
		[Browsable(false)]
		public virtual Size CustomClientSize
		{
			get
			{
				int					w						= this.Width;
				int					h						= this.Height;

				// Each visible bar costs its width plus one separator pixel: 300 wide with a
				// 16-pixel vertical bar gives 283.
				if(_vsbar != null && _vsbar.Visible)
					w										-= _vsbar.Width+1;
				if(_hsbar != null	&& _hsbar.Visible)
					h										-= _hsbar.Height+1;

				return		new Size(w,h);
			}
		}

		/// <summary>
		/// Get the maximum vertical scrollable custom value
		/// </summary>
		[Browsable(false)]
		public virtual int MaximumVScroll
		{
			get{ 
				// Returns 0 when the bar is absent, so wheel clamping then pins the position at 0.
				if(_vsbar == null)return 0;
				return _vsbar.Scrollbar.Maximum;	
			}
		}

		/// <summary>
		/// Get the minimum vertical scrollable custom value
		/// </summary>
		[Browsable(false)]
		public virtual int MinimumVScroll			{ get { return 0;}}
		/// <summary>
		/// Get the minimum horizontal scrollable custom value
		/// </summary>
		[Browsable(false)]
		public virtual int MinimumHScroll				{ get { return 0;}}

		/// <summary>
		/// Get the maximum horizontal custom value
		/// </summary>
		[Browsable(false)]
		public virtual int MaximumHScroll					{ get { if(_hsbar != null)return _hsbar.Scrollbar.Maximum; return 0;} }



		/// <summary>
		/// Sets the scroll position down to next page
		/// </summary>
		public virtual void CustomScrollPageDown()
		{
			// Clamped to Maximum; a hidden bar is left untouched, so content that fits is never
			// paged.
			if(_vsbar != null && _vsbar.Visible)
				_vsbar.Scrollbar.CurrentPosition			= Math.Min(_vsbar.Scrollbar.CurrentPosition + _vsbar.Scrollbar.LargeChange,_vsbar.Scrollbar.Maximum);

		}
		
		/// <summary>
		/// Sets the scroll position up to previuos page
		/// </summary>
		public virtual void CustomScrollPageUp()
		{
			// Clamped to Minimum so repeated paging stops at the start.
			if(_vsbar != null && _vsbar.Visible)
				_vsbar.Scrollbar.CurrentPosition			= Math.Max(_vsbar.Scrollbar.CurrentPosition - _vsbar.Scrollbar.LargeChange,_vsbar.Scrollbar.Minimum);

		}
		
		/// <summary>
		/// Sets the scroll position right to next page
		/// </summary>
		public virtual void CustomScrollPageRight()
		{
			if(_hsbar != null  && _hsbar.Visible)
				_hsbar.Scrollbar.CurrentPosition			= Math.Min(_hsbar.Scrollbar.CurrentPosition + _hsbar.Scrollbar.LargeChange,_hsbar.Scrollbar.Maximum);
			
		}
		
		/// <summary>
		/// Sets the scroll position left to previous page
		/// </summary>
		public virtual void CustomScrollPageLeft()
		{
			if(_hsbar != null  && _hsbar.Visible)
				_hsbar.Scrollbar.CurrentPosition			= Math.Max(_hsbar.Scrollbar.CurrentPosition - _hsbar.Scrollbar.LargeChange,_hsbar.Scrollbar.Minimum);
			
		}
		
		/// <summary>
		/// Sets the scroll position down to next line
		/// </summary>
		public virtual void CustomScrollLineDown()
		{
			// Same clamping as paging, with SmallChange as the step.
			if(_vsbar != null && _vsbar.Visible)
				_vsbar.Scrollbar.CurrentPosition			= Math.Min(_vsbar.Scrollbar.CurrentPosition + _vsbar.Scrollbar.SmallChange,_vsbar.Scrollbar.Maximum);

		}
		
		/// <summary>
		/// Sets the scroll position up to previous line
		/// </summary>
		public virtual void CustomScrollLineUp()
		{
			if(_vsbar != null && _vsbar.Visible)
				_vsbar.Scrollbar.CurrentPosition			= Math.Max(_vsbar.Scrollbar.CurrentPosition - _vsbar.Scrollbar.SmallChange,_vsbar.Scrollbar.Minimum);

		}
		
		/// <summary>
		/// Sets the scroll position right to next line
		/// </summary>
		public virtual void CustomScrollLineRight()
		{
			if(_hsbar != null  && _hsbar.Visible)
				_hsbar.Scrollbar.CurrentPosition			= Math.Min(_hsbar.Scrollbar.CurrentPosition+_hsbar.Scrollbar.SmallChange,_hsbar.Scrollbar.Maximum);
			
		}
		
		/// <summary>
		/// Sets the scroll position left to previous line
		/// </summary>
		public virtual void CustomScrollLineLeft()
		{
			if(_hsbar != null  && _hsbar.Visible)
				_hsbar.Scrollbar.CurrentPosition			= Math.Max(_hsbar.Scrollbar.CurrentPosition-_hsbar.Scrollbar.SmallChange,_hsbar.Scrollbar.Minimum);
			
		}





		public event ScrollHandler ScrollPositionChanged;

		/// <summary>
		/// Fires the ScrollPositionChanged event, since a change has been made in the ScrollPosition
		/// </summary>
		/// <param name="e">Event arguments that include information on the ScrollBar type</param>
		protected virtual void OnScrollPositionChanged(ScrollChangedEventArgs e)
		{
			if (ScrollPositionChanged != null)
				ScrollPositionChanged(this, e);
		}



		/// <summary>
		/// Remove the horizontal custom scroll bar
		/// </summary>
		protected virtual void RemoveHScrollBar()
		{ 
			if(_hsbar != null)
			{
				// The field is cleared before the bar is removed and disposed, so code reached
				// during disposal sees no bar.
				CustomHorizontalScrollbar	h				= _hsbar;
				_hsbar										= null;

				this.Controls.Remove(h);
				h.Dispose();
			}
		}

		/// <summary>
		/// Remove the vertical custom scroll bar
		/// </summary>
		protected virtual void RemoveVScrollBar()
		{ 
			if(_vsbar != null)
			{
				CustomVerticalScrollbar	v				= _vsbar;
				_vsbar										= null;
				
				this.Controls.Remove(v);
				v.Dispose();
			}
		}
		
		/// <summary>
		/// Insert the horizontal custom scroll bar
		/// </summary>
		protected virtual void InsertHScrollBar()
		{
			
			if(_hsbar == null)
			{
				// ResumeLayout(false) skips an immediate layout pass; bounds are set by the Recalc
				// methods, not here.
				this.SuspendLayout();

				_hsbar										= new CustomHorizontalScrollbar(this);
                _hsbar.Theme                                = _theme;
				this.Controls.Add(_hsbar);

				this.ResumeLayout(false);
			}
		}

		/// <summary>
		/// Insert the vertical custom scroll bar
		/// </summary>
		protected virtual void InsertVScrollBar()
		{
			if(_vsbar == null)
			{
				this.SuspendLayout();

				_vsbar										= new CustomVerticalScrollbar(this);
                _vsbar.Theme                                = _theme;
				this.Controls.Add(_vsbar);

				this.ResumeLayout(false);
			}
		}
		
		/// <summary>
		/// Recalculate the horizontal scroll bar position and params
		/// </summary>
		protected virtual void RecalcHScrollBar()
		{
			
			if(_hsbar != null)
			{
				// A zero-width control hides the bar and leaves its bounds and sizes unchanged.
				if (this.Width < 1)
				{	
					//this throw exceptions if occurs when control is beeing iwnitialised.
					_hsbar.Visible									= false;
					return;
				}
				int					x						= 0;
				int					v						= 0;

				// The width depends on whether the vertical bar is visible, so visibility must be
				// decided before this runs.
				if(_vsbar != null && _vsbar.Visible)
					v										= _vsbar.Width;

				// subtract for border.
				int							w				= this.ClientRectangle.Width  - v- 2;;


				// Since we want to slightly overlap the sides of the border we
				// modify the 
				x											= 1;
				// In right-to-left layout the vertical bar is on the left, so the horizontal bar
				// starts after it, at x = 16 + 1 = 17. Example width: client 300 - 16 - 2 = 282.
				if (RightToLeft == RightToLeft.Yes)
				{
					// need to account.
					x										= v+1;
				}

				// The height is fixed at 16 whatever _hsbar.Height is, one pixel above the bottom
				// border.
				_hsbar.SetBounds(x
					, this.Height - _hsbar.Height - 1
					, w
					, 16);  

				// The page is the visible width without the vertical bar; the scroll size is the
				// full world width. The position is then pulled back if Maximum shrank below it.
				_hsbar.Scrollbar.PageSize							= CustomClientSize.Width;
				_hsbar.Scrollbar.ScrollSize						= oCustomScrollArea.Width;

				// review the actual scroll position to see if its reseted.
				if(_hsbar.Scrollbar.CurrentPosition > MaximumHScroll)
					_hsbar.Scrollbar.CurrentPosition	=	MaximumHScroll;
				
				
			}
		}

		/// <summary>
		/// Recalculate the vertical scroll bar position and params
		/// </summary>
		protected virtual void RecalcVScrollBar()
		{
			
			if(_vsbar != null)
			{
				// A zero-height control hides the bar and leaves its bounds and sizes unchanged.
				if (this.Height < 1)
				{	
					//this throw exceptions if occurs when control is beeing iwnitialised.
					_vsbar.Visible									= false;
					return;
				}

				int x =0;

				int					h						= 0;

				if(_hsbar != null	&& _hsbar.Visible)
					h										= _hsbar.Height;

				// One pixel in from the right border, or from the left border in right-to-left
				// layout. Example height: 200 - 16 - 2 = 182 when the horizontal bar is visible.
				x=this.Width - _vsbar.Width - 1; 
				if (RightToLeft == RightToLeft.Yes)
					x = 1;


				_vsbar.SetBounds(x //this results in smaller rect so a scroll bar can be fit.
					, 1
					, 16
					, this.Height - h -2);

				_vsbar.Scrollbar.PageSize							= CustomClientSize.Height;
				_vsbar.Scrollbar.ScrollSize							= oCustomScrollArea.Height;

				// review the actual scroll position to see if its reseted.
				if(_vsbar.Scrollbar.CurrentPosition > MaximumVScroll)
					_vsbar.Scrollbar.CurrentPosition	=	MaximumVScroll;
			}
		}




		
		/// <summary>
		/// Recalc to display the scrollbars. Aprox. desplaying both
		/// if needed.
		/// </summary>
		protected virtual void RecalcCustomScrollBars()
		{
			// Requires both bars to be present. The first pass sets each bar from the client size;
			// a bar that is hidden is reset to position 0.
			Size		oClient		= CustomClientSize;
			if(oClient.Height < oCustomScrollArea.Height)
				_vsbar.Visible	= true;
			else
			{
				_vsbar.Visible	= false;
				_vsbar.Scrollbar.CurrentPosition = 0;
			}

			// CustomClientSize is read again, so a vertical bar shown just above narrows the width
			// tested here (300 becomes 283).
			if(CustomClientSize.Width < oCustomScrollArea.Width)
				_hsbar.Visible	= true;
			else
			{
				_hsbar.Visible	= false;
				_hsbar.Scrollbar.CurrentPosition		= 0;
			}

            // The second pass only turns bars on, using DisplayRectangle, so a bar shown in the
            // first pass is never hidden again.
            Size        oScrollClient       = this.DisplayRectangle.Size;

            if(oScrollClient.Height < oCustomScrollArea.Height )
				_vsbar.Visible	= true;
            if(oScrollClient.Width < oCustomScrollArea.Width )
				_hsbar.Visible	= true;

			// Visibility is fully decided before bounds are computed, since each bar's bounds
			// depend on whether the other is visible.
			RecalcVScrollBar();
			RecalcHScrollBar();
		}

		public Rectangle ScrollbarsToControl(Rectangle r)
		{
			return new Rectangle(ScrollbarsToControl(r.Location),r.Size);
		}

		public Rectangle ControlToScrollbars(Rectangle r)
		{
			return new Rectangle(ControlToScrollbars(r.Location),r.Size);
		}


		/// <summary>
		/// converts a control position to a scroll area position.
		/// </summary>
		/// <param name="p">control position (pixel)</param>
		/// <returns>scroll area position at p</returns>
		public Point ControlToScrollbars(Point p)
		{
			return ControlToScrollbars(p.X,p.Y);
		}

		/// <summary>
		/// converts a control position to a scroll area position.
		/// </summary>
		/// <param name="x">control x position (pixel)</param>
		/// <param name="y">control y position (pixel)</param>
		/// <returns>scroll area position at (x, y)</returns>
		public virtual Point ControlToScrollbars(int x, int y)
		{
			// Subtracting the negated position adds the offset: control x 10 with a horizontal
			// position of 40 maps to 50.
			Point p		= this.CustomScrollPosition;
			x			-= p.X;
			y			-= p.Y;

			// The fixed 17 matches the 16-pixel bar width set in the Recalc methods plus one
			// pixel.
			if (RightToLeft == RightToLeft.Yes && _vsbar != null && _vsbar.Visible)
			{
				// Account for vscrollbar.
				x		-= 17;
			}

			return new Point(x,y);
		}

		/// <summary>
		/// converts a scroll area position to a control position.
		/// </summary>
		/// <param name="p">scroll area position</param>
		/// <returns>pixel position in the control</returns>
		public Point ScrollbarsToControl(Point p)
		{
			return ScrollbarsToControl(p.X,p.Y);
		}

		/// <summary>
		/// converts a scroll area position to a control position.
		/// </summary>
		/// <param name="x">scroll area x position</param>
		/// <param name="y">scroll area y position</param>
		/// <returns>pixel position in the control</returns>
		public virtual Point ScrollbarsToControl(int x, int y)
		{
			// Inverse mapping: scroll-area x 50 with a position of 40 maps back to 10.
			Point p		= this.CustomScrollPosition;
			x			+= p.X;
			y			+= p.Y;

			if (RightToLeft == RightToLeft.Yes && _vsbar != null && _vsbar.Visible)
			{
				// Account for vscrollbar.
				x		+= 17;
			}

			return new Point(x,y);
		}
		
		protected virtual void DrawControlBorder(PaintEventArgs e) 
		{
			// Draw the border.
			if(!oDrawBorder)return;
			e.Graphics.DrawRectangle(oBorderPen, 0, 0, this.Width - 1, this.Height - 1);
		}

		protected virtual void DrawBottomRightCorner(PaintEventArgs e)
		{
			// Filled only when both bars are visible, covering the square where their ends meet.
			if(_vsbar != null && _vsbar.Visible && _hsbar != null && _hsbar.Visible )
			{
				Rectangle	rect		= new Rectangle(1,1,_vsbar.Width,_hsbar.Height);
				if (RightToLeft == RightToLeft.No)
					rect.Location				= new Point(Width - _vsbar.Width - 1, Height - _hsbar.Height - 1);
				e.Graphics.FillRectangle(SystemBrushes.Control, rect);
			}
		}

        /// <summary>
        /// Designer Reset method for BorderColor; it restores a fixed color, not the themed
        /// ControlBorder the constructor uses.
        /// </summary>
        public void ResetBorderColor()  
        {
            BorderColor									= Prism.Runtime.Common.Drawing.CColors.ControlDarkDark;
        }


		protected override void OnCursorChanged(EventArgs e)
		{
			base.OnCursorChanged (e);
			// Only the wait and default cursors are copied to the visible bars; other cursors stay
			// on the content area.
			if (this.Cursor == Cursors.WaitCursor ||
				this.Cursor == Cursors.Default)
			{
				if (VerticalScrollbar != null &&
					VerticalScrollbar.Visible)
				{
					VerticalScrollbar.Cursor = this.Cursor;
				}
				if (HorizontalScrollbar != null &&
					HorizontalScrollbar.Visible)
				{
					HorizontalScrollbar.Cursor = this.Cursor;
				}
			}
		}

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			// A disabled control gets a flat disabled fill over its whole size instead of the
			// normal background.
			if (Enabled)
			{
				base.OnPaintBackground (pevent);
				return;
			}
			pevent.Graphics.FillRectangle(CBrushes.DisabledBrush, 0, 0, Width, Height);
		}

        protected override  void OnMouseDown(MouseEventArgs e)
        {
			// With AllowFocus false the base handler and its MouseDown event are skipped, but
			// IsMouseDown is still tracked.
			if (oAllowFocus)
	            base.OnMouseDown(e);
			oMouseDown			= true;
        }

        protected override  void OnMouseUp(MouseEventArgs e)
        {
			if (oAllowFocus)
	            base.OnMouseUp(e);

			oMouseDown			= false;
        }

        protected override  void OnMouseClick(MouseEventArgs e)
        {
			if (oAllowFocus)
	            base.OnMouseClick(e);
        }

        protected override  void OnDoubleClick(EventArgs e)
        {
			if (oAllowFocus)
	            base.OnDoubleClick (e);
        }

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			// Leaving the control clears IsMouseDown, so a button released outside cannot leave it
			// stuck true.
			oMouseDown			= false;
		}

        protected override  void OnPaint(PaintEventArgs e)
        {
           // The corner and border are painted after the base paint, so they sit on top of the
           // Paint handlers' content.
           base.OnPaint(e);
           DrawBottomRightCorner(e);
           DrawControlBorder(e);
		}



        #region IScrollable Members

		/// <summary>
		/// Return true if there is any scroolbar visible.
		/// </summary>
		public bool CanScroll
		{
			get
			{
				return (_vsbar != null && _vsbar.Visible) || (_hsbar != null && _hsbar.Visible);
			}
		}


        public int MaxVerticalValue
        {
            get
            {
                return MaximumVScroll;
            }
        }

        public int MaxHorizontalValue
        {
            get
            {
                return MaximumHScroll;
            }
        }

		public void TriggerScrollPositionChanged(ScrollBarType type, bool silent)
		{
			OnScrollPositionChanged(new ScrollChangedEventArgs(CustomScrollPosition, type, silent));
			// A silent change still raises the event but skips repainting the control and its
			// children.
			if (!silent)
				this.Invalidate(true);
		}

		public void InvalidateScrollBars(ScrollBarType type)
		{
			// Only the bar matching the type is invalidated; ScrollBarType.None invalidates
			// neither.
			if (_vsbar != null && _vsbar.Visible && type == ScrollBarType.Vertical)
				_vsbar.Invalidate();
			if (_hsbar != null && _hsbar.Visible && type == ScrollBarType.Horizontal)
				_hsbar.Invalidate();
		}

		public void UpdateScrollBars()
		{
			RecalcCustomScrollBars();
		}

        public Size RealSize
        {
            get
            {
                return CustomScrollSize;
            }
            set
            {
                CustomScrollSize = value;
            }
        }

        public Size ClientSize
        {
            get
            {
                return CustomClientSize;
            }
        }

        public Point ScrollPosition
        {
            get
            {
                return CustomScrollPosition;
            }
            set
            {
                CustomScrollPosition = value;
            }
        }

		void IScrollable.Invalidate()
		{
			this.Invalidate();
		}

        #endregion


		protected virtual void oHScroll_ValueChanged(object sender, EventArgs e)
		{
			OnScrollPositionChanged(new ScrollChangedEventArgs(CustomScrollPosition, ScrollBarType.Horizontal, true));
			this.Invalidate();
		}

		protected virtual void oVScroll_ValueChanged(object sender, EventArgs e)
		{
			OnScrollPositionChanged(new ScrollChangedEventArgs(CustomScrollPosition, ScrollBarType.Vertical, true));
			this.Invalidate();
		}

		/// <summary>
		/// Hides the base property: it always reads false and ignores writes, keeping native
		/// scrolling off.
		/// </summary>
		public new bool AutoScroll
		{
			get
			{
				return false;
			}
			set
			{
			}
		}


		#region Windows procedures override

		protected override void WndProc (ref Message m) 
		{
			// Exceptions thrown while handling a message are reported and not rethrown, so they
			// never leave WndProc.
			try
			{
				if(m.Msg == Msgs.WM_MOUSEWHEEL)
				{
					//to resolve bug ( no mouse message so he routes to parents to be intercepted)
					if (!Prism.Runtime.Base.Win32.Tools.ReEvaluateMouseWheel(this, ref m))
						return;
				}

				base.WndProc(ref m);
			}
			catch(Exception ex)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap(ex,true,GetType().Name + ".WndProc")
				{
					AdditionalInfo = "Name: " + Name + " Message: " + m.ToString()
				});
			}
		}

		protected override  void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
		
			// The plain wheel scrolls vertically and Shift+wheel horizontally; any other modifier
			// combination is ignored.
			if(Control.ModifierKeys ==  Keys.None)
			{
				if(VerticalScrollbar != null && VerticalScrollbar.Visible == true)
				{
					Point p = CustomScrollPosition;
					// Each notch moves MouseWheelScrollLines * 20 pixels by the sign of the delta
					// alone. With 3 lines, a position of -100 scrolled down becomes -160, kept
					// within [-MaximumVScroll, 0].
					int newValue = p.Y + SystemInformation.MouseWheelScrollLines*20*Math.Sign(e.Delta);
					
					// keep the new value inside the scroll range
					if(newValue >0 )newValue = 0;
					if(newValue < -1*(MaximumVScroll))newValue = -1*(MaximumVScroll);
					
					CustomScrollPosition = new  Point(p.X, newValue );
				}
			}
			else if(Control.ModifierKeys ==  Keys.Shift)
			{
				if(HorizontalScrollbar != null &&  HorizontalScrollbar.Visible == true)
				{
					Point p = CustomScrollPosition;
					// Same step and clamping as the vertical case, within [-MaximumHScroll, 0].
					int newValue = p.X + SystemInformation.MouseWheelScrollLines*20*Math.Sign(e.Delta);
					
					// keep the new value inside the scroll range
					if(newValue >0 )newValue = 0;
					if(newValue < -1*(MaximumHScroll))newValue = -1*(MaximumHScroll);
					
					CustomScrollPosition = new  Point(newValue, p.Y );
				}
			}
		}
	
		#endregion
		#region OnSizeChanged

		protected override  void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
            
			// A resize can change which bars are needed and where they sit.
			RecalcCustomScrollBars();
		}
		#endregion
	}
}
