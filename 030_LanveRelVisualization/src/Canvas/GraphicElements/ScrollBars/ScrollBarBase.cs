using System;
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Interfaces;
using StandardColors=Prism.Runtime.Common.Drawing.CColors;
using StandardBrushes=Prism.Runtime.Common.Drawing.CBrushes;
using StandardPens=Prism.Runtime.Common.Drawing.CPens;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Timers;
using Prism.Runtime.AES.IntelliTheme;
using LanveRel.Visualization.Canvas.Themes;
namespace LanveRel.Visualization.Canvas.GraphicElements.ScrollBars
{
	/// <summary>
	/// This class represents a base class for all scroll bar classes. It contains a number of properties/methods required by all
	/// scroll bars
	/// </summary>
	public abstract class ScrollBarBase : GraphicElementBase
	{
		/// <summary>
		/// Width and height of each square arrow button area; the full bar thickness adds one pixel
		/// of margin on each side.
		/// </summary>
		internal const int _AbsInternalSize=14;
		public const int _AbsScrollBarSize = _AbsInternalSize+2;
		internal const int _AbsInternalMargin=1;
		/// <summary>
		/// The face track starts just past the back arrow, so every track length below subtracts
		/// this from ForwardButtonLocation.
		/// </summary>
		internal static readonly int _AbsFirstLocation=_AbsInternalSize+_AbsInternalMargin;
		/// <summary>
		/// Timer intervals in milliseconds: repeat scrolling starts near the maximum and eases down
		/// to the minimum as ticks accumulate.
		/// </summary>
		internal const int _MinTickInterval=25;
		internal const int _MaxTickInterval=100;

		#region Static private instance constructor
		static ScrollBarBase()
		{
			_up = ResourceExtractor.GetImage("Visualization.scrollbar_up.png");
			_down = ResourceExtractor.GetImage("Visualization.scrollbar_down.png");
			_left = ResourceExtractor.GetImage("Visualization.scrollbar_left.png");
			_right = ResourceExtractor.GetImage("Visualization.scrollbar_right.png");	
		}
		#endregion

		#region Static private data
		private static Image _up;
		private static Image _down;
		private static Image _left;
		private static Image _right;		
		#endregion

		#region Protected instance data
		/// <summary>
		/// Counts timer ticks while a button or the track is held; reset to zero whenever the timer
		/// stops, which restarts the acceleration.
		/// </summary>
		int oTicks = 0;
		protected int oCurrPos = 0;
		protected ScrollBarArrow oForwardArrow;
		protected ScrollBarArrow oBackArrow;
		protected ScrollBarFaceBase oFace;
		protected int oMinValue = 0;
		protected int oMaxValue;
		protected int oScrollSize = 1;
		protected int oPageSize = 1;
		/// <summary>
		/// When true, mouse points are passed through the canvas zoom before hit testing.
		/// </summary>
		protected bool oDezoomedWorld = true;
		protected int oSmallChange = 20;
		protected int oLargeChange = 100;
		protected System.Drawing.Point oMouseDownPoint = System.Drawing.Point.Empty;
		protected UITimerWorker oMouseDownTimer;
		/// <summary>
		/// Face position from the last drag step, clamped to the track before it is applied.
		/// </summary>
		int _accFacePosition;
		protected int _mouseDistanceFromFacePosition;
		protected IScrollable _container;

		#endregion

		#region Public events
		/// <summary>
		/// Raised when the scroll position reaches the end of the scrollable range
		/// </summary>
		public event EventHandler ScrolledAtBottom;
		#endregion

		#region Public instance properties
		/// <summary>
		/// Indicates if the world is dezoomed
		/// </summary>
		public bool DezoomedWorld
		{
			get{return oDezoomedWorld;}
			set{oDezoomedWorld=value;}
		}

		/// <summary>
		/// Returns true if the face object is scrolling, false otherwise
		/// </summary>
		public bool IsFaceScrolling
		{
			// Both conditions are needed: the face keeps its MouseDown status until a mouse up
			// reaches the bar, so the physical button state is checked too.
			get{return Control.MouseButtons==MouseButtons.Left && oFace.MouseStatus==MouseStatus.MouseDown;}
		}
		
		/// <summary>
		/// Gets the upper range of the scrollbar
		/// </summary>
		public int Maximum
		{
			get{return oMaxValue;}
		}

		/// <summary>
		/// Gets the lower range of the scrollbar
		/// </summary>
		public int Minimum
		{
			get{return oMinValue;}
		}


		/// <summary>
		/// Gets the amount of pixels with which the scroll wheel is scrolled by
		/// </summary>
		public int SmallChange
		{
			get{return oSmallChange;}
		}

		/// <summary>
		/// Specifies the amount of pixels with which the scroll wheel or button should be scrolled by
		/// </summary>
		public int LargeChange
		{
			get{return oLargeChange;}
			set
			{
				oLargeChange=value;
				// Small change is a fifth of the large change and never below 1, e.g. 100 gives 20
				// and 3 gives 1.
				oSmallChange=Math.Max(value/5,1);
			}
		}


		/// <summary>
		/// Gets/Sets the current position of the scrollbar's face object
		/// </summary>
		public int CurrentPosition
		{
			get{return oCurrPos;}
			set
			{
				// Clamped into [Minimum, Maximum] before the face is moved.
				oCurrPos=Math.Min(Math.Max(value,oMinValue),oMaxValue);
				UpdateFacePosition(true);
			}
		}

	
		/// <summary>
		/// Specifies the total control size being scrolled
		/// </summary>
		public int ScrollSize
		{
			get{return oScrollSize;}
			set
			{
				oScrollSize=Math.Max(value,0);
				// The maximum is scroll size minus page size, never below the minimum; e.g. 1000
				// and 300 give 700, and a page larger than the content gives 0.
				oMaxValue=Math.Max(oScrollSize-oPageSize,oMinValue);
				UpdateFaceSize();
				UpdateFacePosition(true);
			}
		}

		/// <summary>
		/// Specifies the total size by which the scroll view moves
		/// </summary>
		public int PageSize
		{
			get{return oPageSize;}
			set
			{
				oPageSize=Math.Max(value,0);
				oMaxValue=Math.Max(oScrollSize-oPageSize,oMinValue);
				UpdateFaceSize();
				UpdateFacePosition(true);
			}
		}


		/// <summary>
		/// Gets the type of scrollbar
		/// </summary>
		public abstract ScrollBarType ScrollbarType
		{
			get;
		}

		
		#endregion

		#region Internal Properties
		/// <summary>
		/// Specifies the face's graphics size (width or height, depending on the scroll bar type)
		/// </summary>
		internal int FaceSize
		{
			get{return oFace.Size;}
			set{oFace.Size=value;}
		}
		#endregion

		#region Internal abstract definitions
		internal abstract bool IsOverScrollBar(System.Drawing.Point p);
		internal abstract int ForwardButtonLocation{get;}
		#endregion

		#region Protected abstract definitions
		protected abstract int GetMouseDistanceFromFacePosition(System.Drawing.Point p);
		protected abstract int GetFacePositionFromMouse(System.Drawing.Point p);
		protected abstract void DrawScrollbarBody(ExtendedGraphics eg,ScrollbarDef def);
		protected abstract void TranslateToForwardButton(System.Drawing.Graphics g);
		protected abstract void TranslateBackFromForwardButton(System.Drawing.Graphics g);
		#endregion

		#region Internal instance constructor
		internal ScrollBarBase(Canvas canvas,IScrollable container):base(canvas)
		{
			PrismNullArgumentException.VerifyNotNull(container,"container");
			// The bar draws no shadow, border or hover outline; everything it shows comes from
			// Draw.
			AllowFocus=false;
			oDrawShadow=false;
			oBorderPen=null;
			oMouseOverPen=null;
			_container=container;
			oParent=container as GraphicElementContainer;
		}
		#endregion

		#region Public Instance Methods

		/// <summary>
		/// Releases the resources used by the scrollbar
		/// </summary>
		public override void Dispose()
		{
			if(Disposed)
				return;
			base.Dispose();
			if(oMouseDownTimer!=null)
			{
				((System.Windows.Threading.DispatcherTimer)oMouseDownTimer).Tick-=new EventHandler(MouseDownTimerTick);
				oMouseDownTimer.Stop();
				oMouseDownTimer=null;
			}
			oFace=null;
			oForwardArrow=null;
			oBackArrow=null;
		}
	
		/// <summary>
		/// Updates the scrollbar's current position
		/// </summary>
		/// <param name="value">The position to use</param>
		/// <param name="invalidate">True to invalidate the scrollbar (redraw it)</param>
		public void UpdateCurrentPosition(int value,bool invalidate)
		{
			// Nothing happens when the value is unchanged, so no redraw is triggered.
			if(oCurrPos!=value)
			{
				CurrentPosition=value;
				
				if(invalidate)
					Invalidate();
			}
		}

		/// <summary>
		/// Performs a backward movement in the scrollbar
		/// </summary>
		/// <param name="val">The value with which to move backward</param>
		/// <param name="silent">Passed on to the container when the position changes</param>
		public virtual bool MoveBack(int val,bool silent)
		{
			if(!Enabled)
				return false;
			int old=oCurrPos;
			// The new position is clamped, so a step past either end lands exactly on it and
			// reports a change only if the position actually moved.
			oCurrPos=Math.Max(Minimum,Math.Min(Maximum,oCurrPos-val));
			bool changed=old!=oCurrPos;
			if(changed)
			{
				UpdateFacePosition(true);
				// The face is placed before the container is told, so listeners see a consistent
				// face.
				_container.TriggerScrollPositionChanged(ScrollbarType,silent);
			}
			return changed;
		}

		/// <summary>
		/// Performs a forward movement in the scrollbar
		/// </summary>
		/// <param name="val">The value with which to move forward</param>
		/// <param name="silent">Passed on to the container when the position changes</param>
		public virtual bool MoveForward(int val,bool silent)
		{
			if(!Enabled)
				return false;
			int old=oCurrPos;
			oCurrPos=Math.Max(Minimum,Math.Min(Maximum,oCurrPos+val));
			bool changed=old!=oCurrPos;
			if(changed)
			{
				UpdateFacePosition(true);
				_container.TriggerScrollPositionChanged(ScrollbarType,silent);
			}
			return changed;
		}

		/// <summary>
		/// Asks the container to redraw the scrollbar
		/// </summary>
		public override void Invalidate()
		{
			_container.InvalidateScrollBars(ScrollbarType);
		}

		/// <summary>
		/// Draws the whole scrollbar
		/// </summary>
		/// <param name="eg">The extended graphics object</param>
		public override void Draw(ExtendedGraphics eg)
		{
			if(!Visible || Width==0 || Height==0)
				return;
			ScrollbarDef def=null;
			// A themed container's own scrollbar definition wins; the canvas theme is the
			// fallback, and with neither the fixed theme colours are used.
			if(_container is IThemedVisual && !(_container is Canvas))
			{
				IThemedVisual themedContainer=_container as IThemedVisual;
				if(themedContainer.Theme!=null && themedContainer.Theme.CustomDefinitions.Contains("Scrollbar"))
					def=themedContainer.Theme["Scrollbar"] as ScrollbarDef;
			}
			if(def==null && this.Canvas.Theme!=null && this.Canvas.Theme.CustomDefinitions.Contains("Scrollbar"))
				def=this.Canvas.Theme.CustomDefinitions["Scrollbar"] as ScrollbarDef;

			// Button drawing translates the graphics, so the transform is saved here and restored
			// at the end.
			Matrix oldTransform=eg.Graphics.Transform.Clone();
			eg.Graphics.FillRectangle(StandardBrushes.GetSolidBrush(GetBackColor(def)),LocalRectangle);
			DrawScrollbarBody(eg,def);
			// Buttons are drawn at the origin; the forward button is reached by translating, then
			// translating back.
			DrawScrollbarButton(eg,GetArrowBackColor(def),oBackArrow.ArrowType,oBackArrow.ScrollButtonStat);
			TranslateToForwardButton(eg.Graphics);
			DrawScrollbarButton(eg,GetArrowBackColor(def),oForwardArrow.ArrowType,oForwardArrow.ScrollButtonStat);
			TranslateBackFromForwardButton(eg.Graphics);
			if(Enabled)
				oFace.Draw(eg,GetFaceBackColor(def));
			else
				eg.Graphics.FillRectangle(StandardBrushes.GetSolidBrush(Color.FromArgb(_MaxTickInterval,188,188,188)),LocalRectangle);
			eg.Graphics.Transform=oldTransform;
		}
		#endregion

		#region Protected Instance Properties
		#region Section concerning drawing parameters
		/// <summary>
		/// Gets the body's background color (shared by all scroll bars)
		/// </summary>
		public static Color BodyBackColor{get{
											  // Any theme not listed returns Color.Empty.
											  System.Drawing.Color colorBackBase=System.Drawing.Color.Empty;
											  switch(ThemedColors.CurrentTheme)
											  {
												  case ThemeColor.Office2007Aqua:
													  colorBackBase=Color.FromArgb(244,241,236);
													  break;
												  case ThemeColor.Office2007Black:
													  colorBackBase=Color.FromArgb(88,88,88);
													  break;
												  case ThemeColor.Office2007Silver:
													  colorBackBase=Color.FromArgb(236,239,244);
													  break;
											  }
											  return colorBackBase;}}

		/// <summary>
		/// Gets the color behind the scrollbar arrows (shared by all scroll bar types)
		/// </summary>
		public static Color ArrowBackColor{get{
												  System.Drawing.Color colorBackArrow=System.Drawing.Color.Empty;
												  switch(ThemedColors.CurrentTheme)
												  {
													  case ThemeColor.Office2007Aqua:
														  colorBackArrow=Color.FromArgb(190,211,248);
														  break;
													  case ThemeColor.Office2007Black:
														  colorBackArrow=Color.FromArgb(0,0,0);
														  break;
													  case ThemeColor.Office2007Silver:
														  colorBackArrow=Color.FromArgb(184,186,203);
														  break;
												  }
												  return colorBackArrow;}}
		
		/// <summary>
		/// Gets the face background (shared by all scroll bar faces)
		/// </summary>
		public static Color FaceBackColor{get
										  {
											  System.Drawing.Color colorFbk=System.Drawing.Color.Empty;
											  switch(ThemedColors.CurrentTheme)
											  {
												  case ThemeColor.Office2007Aqua:
													  colorFbk=Color.FromArgb(190,211,248);
													  break;
												  case ThemeColor.Office2007Black:
													  colorFbk=Color.FromArgb(46,46,46);
													  break;
												  case ThemeColor.Office2007Silver:
													  colorFbk=Color.FromArgb(184,186,203);
													  break;
											  }
											  return colorFbk;}}

		/// <summary>
		/// Gets the face background color when a themedefinition is passed
		/// </summary>
		/// <param name="def"></param>
		/// <returns></returns>
		public static Color GetFaceBackColor(ScrollbarDef def)
		{
			return def==null ? FaceBackColor : def.FaceBack.MainColor;
		}
		/// <summary>
		/// Gets the body's background color when a themedefinition is passed
		/// </summary>
		/// <param name="def"></param>
		/// <returns></returns>
		public static Color GetBackColor(ScrollbarDef def)
		{
			return def==null ? BodyBackColor : def.BodyBack.MainColor;
		}
		/// <summary>
		/// Gets the arrows' background color when a themedefinition is passed
		/// </summary>
		/// <param name="def"></param>
		/// <returns></returns>
		public static Color GetArrowBackColor(ScrollbarDef def)
		{
			return def==null ? ArrowBackColor : def.ArrowBack.MainColor;
		}

		/// <summary>
		/// Draws the arrows shared by all scrollbar objects
		/// </summary>
		/// <param name="eg">Extended grapchis object</param>
		/// <param name="baseColor">The base color to use for the arrows</param>
		/// <param name="type">The arrow type</param>
		/// <param name="mouseStatus">The status of the arrow</param>
		public static void DrawScrollbarButton(ExtendedGraphics eg,Color baseColor,ArrowType type,Prism.Runtime.Common.Drawing.MouseStatus mouseStatus)
		{
			PrismNullArgumentException.VerifyNotNull(eg,"eg");
			Image imgArrows=null;
			Rectangle rectToFill=Rectangle.Empty;
			Rectangle rectImgArrows=Rectangle.Empty;
			// An arrow type other than the four handled leaves the image null, and the image size
			// is read below.
			switch(type)
			{
				case LanveRel.Visualization.Canvas.Common.ArrowType.Down:
					rectToFill=new Rectangle(0,0,_AbsInternalSize,_AbsInternalSize);
					imgArrows=_down;
					break;
				case LanveRel.Visualization.Canvas.Common.ArrowType.Up:
					imgArrows=_up;
					rectToFill=new Rectangle(0,0,_AbsInternalSize,_AbsInternalSize);
					break;
				case LanveRel.Visualization.Canvas.Common.ArrowType.Left:
					rectToFill=new Rectangle(0,0,_AbsInternalSize,_AbsInternalSize);
					imgArrows=_left;
					break;
				case LanveRel.Visualization.Canvas.Common.ArrowType.Right:
					rectToFill=new Rectangle(0,0,_AbsInternalSize,_AbsInternalSize);
					imgArrows=_right;
					break;
			}
			eg.Graphics.FillRectangle(StandardBrushes.GetSolidBrush(baseColor),rectToFill);
			// Hover and pressed states are translucent overlays on the base colour, not
			// replacement colours.
			if(mouseStatus==MouseStatus.MouseOver)
				eg.Graphics.FillRectangle(StandardBrushes.GetSolidBrush(Color.FromArgb(_MaxTickInterval,Color.White)),rectToFill);
			else if(mouseStatus==MouseStatus.MouseDown)
				eg.Graphics.FillRectangle(StandardBrushes.GetSolidBrush(Color.FromArgb(_MaxTickInterval,Prism.Runtime.Common.Drawing.CColors.ControlDarkDark)),rectToFill);

			rectImgArrows=new Rectangle(Point.Empty,imgArrows.Size);
			// The image is drawn at its own size from the top-left of the button cell.
			eg.Graphics.DrawImage(imgArrows,rectImgArrows,rectImgArrows,GraphicsUnit.Pixel);
		}
		
		#endregion
		#endregion

		#region Protected instance methods
		/// <summary>
		/// Computes the current position from the face's graphic position
		/// </summary>
		protected void UpdateCurrentPosition()
		{
			float facePosition=oFace.GraphicPosition;
			// The distance the face can travel; e.g. a 200 wide bar has ForwardButtonLocation 186
			// and track start 15, so with a face of 40 the track is 186-1-15-40 = 130.
			float trackLength=Math.Max(0,ForwardButtonLocation-1-_AbsFirstLocation-oFace.Size);
			if(IsRightToLeft())
				facePosition=Math.Max(0,ForwardButtonLocation-1-oFace.GraphicPosition-oFace.Size-_AbsFirstLocation);
			// With the example track of 130 and a maximum of 700, a face at 65 maps to position
			// 350. A zero track length maps to position 0.
			oCurrPos=trackLength>0?(int)(facePosition/trackLength*oMaxValue):0;
		}

		/// <summary>
		/// Computes the face's size from the page size and the scroll size
		/// </summary>
		protected void UpdateFaceSize()
		{
			int pageSize=oPageSize;
			// The face takes the page's share of the track; e.g. page 300 of 1000 over a track of
			// 170 gives ceil(51) = 51.
			oFace.Size=oScrollSize==0?(ForwardButtonLocation-1-_AbsFirstLocation):(int)Math.Ceiling((float)pageSize/(float)oScrollSize*(ForwardButtonLocation-1-_AbsFirstLocation));
		}

		/// <summary>
		/// Computes the face's graphic position from the current position
		/// </summary>
		/// <param name="updateCurrentPosition">True to clamp the current position when the face goes past the track</param>
		protected virtual void UpdateFacePosition(bool updateCurrentPosition)
		{
			int firstLocation=_AbsFirstLocation;
			int facePosition=0;
			if(oMaxValue==0)
				facePosition=0;
			else
				facePosition=Math.Max(0,(int)Math.Ceiling((float)oCurrPos/(float)oMaxValue*(ForwardButtonLocation-1-firstLocation-oFace.Size)));
			// If the face would pass the forward button, the position is clamped and the method
			// recurses once with clamping off, so it cannot loop.
			if(updateCurrentPosition && facePosition+oFace.Size>ForwardButtonLocation-1)
			{
				oCurrPos=Math.Min(Math.Max(oCurrPos,oMinValue),oMaxValue);
				UpdateFacePosition(false);
				return;
			}
			if(facePosition!=oFace.GraphicPosition)
			{
				// The end-of-range check runs only when the face pixel position actually changes.
				OnScrolledAtBottom();
				oFace.GraphicPosition=facePosition;
			}
		}

		/// <summary>
		/// Resets the arrows that are pressed to their mouse over or normal state
		/// </summary>
		/// <param name="mousePos">The mouse position</param>
		protected void ResetArrowsStatus(System.Drawing.Point mousePos)
		{
			// Only pressed arrows are reset; hovering state of unpressed arrows is left to mouse
			// move handling.
			if(oForwardArrow.ScrollButtonStat==MouseStatus.MouseDown)
			{
				if(oForwardArrow.IsOver(mousePos))
					oForwardArrow.ScrollButtonStat=MouseStatus.MouseOver;
				else
					oForwardArrow.ScrollButtonStat=MouseStatus.Normal;
			}
			if(oBackArrow.ScrollButtonStat==MouseStatus.MouseDown)
			{
				if(oBackArrow.IsOver(mousePos))
					oBackArrow.ScrollButtonStat=MouseStatus.MouseOver;
				else
					oBackArrow.ScrollButtonStat=MouseStatus.Normal;
			}
		}

		/// <summary>
		/// Gets the change to apply, increasing with the number of timer ticks
		/// </summary>
		/// <param name="baseValue">The base change</param>
		/// <returns>The accelerated change</returns>
		protected int GetCurrentChange(int baseValue)
		{
			// Acceleration follows a sine ramp that reaches its peak after 30 ticks (30*3 = 90
			// degrees), after which the step is double the base value.
			double acceleration=Math.Sin(Math.Min(oTicks*3,90)*Math.PI/180d);
			return (int)Math.Round((1d+acceleration)*baseValue);
		}

		/// <summary>
		/// Gets the timer interval, decreasing with the number of timer ticks
		/// </summary>
		/// <returns>The interval in milliseconds</returns>
		protected int GetCurrentInterval()
		{
			// Interval goes from 100 ms at tick 0 down to 25 ms at tick 30 and stays there.
			return (int)Math.Round(_MaxTickInterval-Math.Sin(Math.Min(oTicks*3,90)*Math.PI/180d)*(_MaxTickInterval-_MinTickInterval));
		}

		/// <summary>
		/// Raises the ScrolledAtBottom event when the position is near the end
		/// </summary>
		protected virtual void OnScrolledAtBottom()
		{
			float maximum=Maximum;
			if(maximum>0f)
			{
				float ratio=(float)CurrentPosition/(float)Maximum;
				// Fires for every face move while the position is above 95% of the maximum, not
				// only once.
				if(ratio>0.95 && ScrolledAtBottom!=null)
					ScrolledAtBottom(this,EventArgs.Empty);
			}
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			StopButtonsTimer();
			oMouseDownPoint=System.Drawing.Point.Empty;
			// Entering or leaving the bar cancels any repeat scrolling and any face drag in
			// progress.
			oFace.MouseStatus=MouseStatus.Normal;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if(oForwardArrow.MouseOver)
				oForwardArrow.MouseOver=false;
			if(oBackArrow.MouseOver)
				oBackArrow.MouseOver=false;
			StopButtonsTimer();
			oMouseDownPoint=System.Drawing.Point.Empty;
			oFace.MouseStatus=MouseStatus.Normal;
		}

		protected override void OnMouseUpOnGE(MouseEventArgs e)
		{
			base.OnMouseUpOnGE(e);
			if(!Enabled)
				return;
			ResetArrowsStatus(new System.Drawing.Point(e.X,e.Y));
			StopButtonsTimer();
			oFace.MouseStatus=MouseStatus.Normal;
			oMouseDownPoint=System.Drawing.Point.Empty;
		}

		protected override void OnMouseDownOnGE(MouseEventArgs e)
		{
			base.OnMouseDownOnGE(e);
			if(!Enabled)
				return;
			System.Drawing.Point p=new System.Drawing.Point(e.X,e.Y);
			// The point is zoomed before hit testing so it matches the coordinates the arrows and
			// face use.
			if(DezoomedWorld)
				p=oCanvas.Zoom(p);
			oMouseDownPoint.X=p.X;
			oMouseDownPoint.Y=p.Y;
			if(oForwardArrow.IsOver(p))
			{
				oForwardArrow.ScrollButtonStat=MouseStatus.MouseDown;
				MoveForward(GetCurrentChange(oSmallChange),false);
				// Arrows move one accelerated small step at once, then repeat after 200 ms; track
				// clicks wait 400 ms before repeating.
				StartMouseDownTimer(MouseDownAreas.TimerTickOnForwardArrow,200);
				return;
			}
			if(oBackArrow.IsOver(p))
			{
				oBackArrow.ScrollButtonStat=MouseStatus.MouseDown;
				MoveBack(GetCurrentChange(oSmallChange),false);
				StartMouseDownTimer(MouseDownAreas.TimerTickOnBackArrow,200);
				return;
			}
			// Hit tests run in order: arrows, the track before the face, the rest of the track,
			// and only then the face itself.
			if(oFace.IsAboveFace(p))
			{
				MoveBack(oLargeChange,false);
				StartMouseDownTimer(MouseDownAreas.Above,400);
				return;
			}
			if(IsOverScrollBar(p))
			{
				MoveForward(oLargeChange,false);
				StartMouseDownTimer(MouseDownAreas.Below,400);
				return;
			}
			oFace.MouseStatus=MouseStatus.MouseDown;
			// The grab offset keeps the face from jumping under the cursor while it is dragged.
			_mouseDistanceFromFacePosition=GetMouseDistanceFromFacePosition(p);
		}

		protected override void OnMouseMoveOnGE(MouseEventArgs e)
		{
			base.OnMouseMoveOnGE(e);
			if(!Enabled)
				return;
			System.Drawing.Point p=new System.Drawing.Point(e.X,e.Y);
			if(DezoomedWorld)
				p=oCanvas.Zoom(p);
			if(IsFaceScrolling)
			{
				// An empty mouse down point means the press did not start on this bar, so dragging
				// is ignored.
				if(!oMouseDownPoint.IsEmpty)
				{
					_accFacePosition=GetFacePositionFromMouse(p);
					if(_accFacePosition<0)
						_accFacePosition=0;
					else if(_accFacePosition+oFace.Size>ForwardButtonLocation-1-_AbsFirstLocation)
						_accFacePosition=Math.Max(0,ForwardButtonLocation-1-_AbsFirstLocation-oFace.Size);
					oFace.GraphicPosition=_accFacePosition;
					UpdateCurrentPosition();
					_container.TriggerScrollPositionChanged(ScrollbarType,false);
					Invalidate();
					if(oCanvas!=null)
						oCanvas.Update();
				}
				return;
			}
			bool faceChanged=false;
			bool backChanged=false;
			bool forwardChanged=false;
			// The face is tested first; the arrows are only tested if the face does not claim the
			// point.
			if(oFace.CheckMouseMovement(p,out faceChanged))
				Cursor=Cursors.Default;
			else if(oForwardArrow.CheckMouseMovement(p,out forwardChanged) || oBackArrow.CheckMouseMovement(p,out backChanged))
				Cursor=Cursors.Hand;
			else
				Cursor=Cursors.Default;
			if(backChanged || faceChanged || forwardChanged)
				Invalidate();
			// While repeating, the tracked point follows the mouse so the timer can stop once the
			// face reaches the cursor.
			if(oMouseDownTimer!=null && oMouseDownTimer.Enabled)
			{
				oMouseDownPoint.X=p.X;
				oMouseDownPoint.Y=p.Y;
			}
		}

		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
		}

		protected override void DrawObjectBorder(ExtendedGraphics eg)
		{
		}

		protected override void RecalcGraphicsPath()
		{
			// The old path is disposed before being replaced.
			if(oGraphicsPath!=null)
				oGraphicsPath.Dispose();
			oGraphicsPath=new GraphicsPath();
			oGraphicsPath.AddRectangle(LocalRectangle);
			oPathBounds=oGraphicsPath.GetBounds();
		}
		#endregion

		#region Timer handling
		/// <summary>
		/// Stops the timer used for repeated scrolling
		/// </summary>
		internal void StopButtonsTimer()
		{
			if(oMouseDownTimer==null)
				return;
			oTicks=0;
			oMouseDownTimer.Stop();
		}

		private void StartMouseDownTimer(MouseDownAreas area,int interval)
		{
			if(oMouseDownTimer==null)
			{
				oMouseDownTimer=new UITimerWorker();
				((System.Windows.Threading.DispatcherTimer)oMouseDownTimer).Tick+=new EventHandler(MouseDownTimerTick);
			}
			oMouseDownTimer.Tag=area;
			((System.Windows.Threading.DispatcherTimer)oMouseDownTimer).Interval=TimeSpan.FromMilliseconds(interval);
			oMouseDownTimer.Start();
		}

		private void MouseDownTimerTick(object sender,EventArgs e)
		{
			// A disposed bar has no face; the tick stops the timer instead of scrolling.
			if(oFace==null)
			{
				StopButtonsTimer();
				return;
			}
			if(!oMouseDownTimer.Enabled)
				return;
			// The area is read from the timer tag set in StartMouseDownTimer.
			MouseDownAreas area=(MouseDownAreas)(sender as UITimerWorker).Tag;
			switch(area)
			{
				case MouseDownAreas.Above:
					// Track repeat stops once the face has moved up to the held point, so it never
					// scrolls past the cursor.
					if(!oFace.IsAboveFace(oMouseDownPoint))
					{
						StopButtonsTimer();
						return;
					}
					MoveBack(GetCurrentChange(oLargeChange),false);
					((System.Windows.Threading.DispatcherTimer)oMouseDownTimer).Interval=TimeSpan.FromMilliseconds(GetCurrentInterval());
					break;
				case MouseDownAreas.Below:
					if(oFace.IsAboveFace(oMouseDownPoint) || oFace.IsOver(oMouseDownPoint))
					{
						StopButtonsTimer();
						return;
					}
					MoveForward(GetCurrentChange(oLargeChange),false);
					((System.Windows.Threading.DispatcherTimer)oMouseDownTimer).Interval=TimeSpan.FromMilliseconds(GetCurrentInterval());
					
					break;
				case MouseDownAreas.TimerTickOnBackArrow:
					MoveBack(GetCurrentChange(oSmallChange),false);
					((System.Windows.Threading.DispatcherTimer)oMouseDownTimer).Interval=TimeSpan.FromMilliseconds(GetCurrentInterval());
					break;
				case MouseDownAreas.TimerTickOnForwardArrow:
					MoveForward(GetCurrentChange(oSmallChange),false);
					((System.Windows.Threading.DispatcherTimer)oMouseDownTimer).Interval=TimeSpan.FromMilliseconds(GetCurrentInterval());
					break;
			}
			oTicks++;
		}		

		private enum MouseDownAreas
		{
			None=0,
			TimerTickOnBackArrow=1,
			TimerTickOnForwardArrow=2,
			Above=3,
			Below=4
		}
		#endregion
	}

	

}
