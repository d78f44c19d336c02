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
using LanveRel.Visualization.Canvas.Themes;
namespace LanveRel.Visualization.Canvas.GraphicElements.ScrollBars
{
	/// <summary>
	/// This class represents an horizontal scroll bar
	/// </summary>
	public class HorizontalScrollBar: ScrollBarBase
	{
		/// <summary>
		/// Shared by all horizontal bars; it is one pixel wide and the full bar height, so it
		/// repeats horizontally across the body.
		/// </summary>
		private static LinearGradientBrush _gradientbrush;

		#region Static private instance constructor
		static HorizontalScrollBar()
		{
			_gradientbrush=new LinearGradientBrush(new Rectangle(0,0,1,_AbsInternalSize+_AbsInternalMargin+_AbsInternalMargin),Color.White,Color.White,LinearGradientMode.Vertical);
			ColorBlend blend=new ColorBlend();
			blend.Colors=new Color[] {System.Drawing.Color.FromArgb(10,System.Drawing.Color.Silver),System.Drawing.Color.FromArgb(30,StandardColors.ControlDark),System.Drawing.Color.FromArgb(80,Color.White),System.Drawing.Color.FromArgb(10,Color.Silver)};
			// Silver at the edges with a dark band near 40% and a light line at 50%, all
			// translucent over the body colour.
			blend.Positions=new float[]{0f,.4f,.5f,1};
			_gradientbrush.InterpolationColors=blend;
		}
		#endregion

		
		#region Public instance constructor
		public HorizontalScrollBar(Canvas canvas, IScrollable ge):base(canvas, ge)
		{
			oBackArrow=new ScrollBarArrow(this,ArrowType.Left);
			oForwardArrow=new ScrollBarArrow(this,ArrowType.Right);
			oFace=new HorizontalScrollBarFace(this);
			// Width 1 is a placeholder; the height is fixed at the bar thickness by the Width
			// setter.
			Size=new Size(1,_AbsScrollBarSize);
		}
		#endregion

		
		#region Public instance properties
		/// <summary>
		/// Gets/Sets the scrollbar object's size
		/// </summary>
		public override Size Size
		{
			get{return base.Size;}
			set
			{
				// Only the width is taken; the height always stays at the bar thickness.
				Width=value.Width;
			}
		}

		/// <summary>
		/// Scroll bar height cannot be changed, it's an internal width used for real scroll bar's width
		/// </summary>
		public override int Height
		{
			get
			{
                return base.Height;
			}
			// Writes are ignored so the thickness cannot change.
			set
			{
			}
		}

		/// <summary>
		/// Scroll bar width is to be changed
		/// </summary>
		public override int Width
		{
			get
			{
				return base.Width;	
			}
			set
			{
				// Guards against re-entry while the face is resized and repositioned below.
				if(oIsResizing)
					return;
				if(oInternalResizing)
					return;
				oIsResizing=true;
				oSize=new Size(value,_AbsScrollBarSize);
				RecalcGraphicsPath();
				// Face size must be recomputed before its position, since the position uses the
				// face size.
				UpdateFaceSize();
				UpdateFacePosition(true);
				oIsResizing=false;
			}
		}
		#endregion

		#region Public instance methods
		public override bool MoveBack(int val,bool silent)
		{
			if(!Enabled)
				return false;
			if(!IsRightToLeft())
				return base.MoveBack (val, silent);
			else
			{
				int old=oCurrPos;
				// In right-to-left layout the visual back button increases the position, mirroring
				// the base method.
				oCurrPos=Math.Max(Minimum,Math.Min(Maximum,oCurrPos+val));
				bool changed=old!=oCurrPos;
				if(changed)
				{
					((IScrollable)oParent).TriggerScrollPositionChanged(ScrollBarType.Horizontal,silent);
					UpdateFacePosition(true);
				}
				return changed;
			}
		}
		
		public override bool MoveForward(int val,bool silent)
		{
			if(!Enabled)
				return false;
			if(!IsRightToLeft())
				return base.MoveForward (val,silent);
			else
			{
				int old=oCurrPos;
				oCurrPos=Math.Max(Minimum,Math.Min(Maximum,oCurrPos-val));
				bool changed=old!=oCurrPos;
				if(changed)
				{
					((IScrollable)oParent).TriggerScrollPositionChanged(ScrollBarType.Horizontal,silent);
					UpdateFacePosition(true);
				}
				return changed;
			}
		}
		#endregion
		
		#region Protected instance methods

		protected override void UpdateFacePosition(bool updateCurrentPosition)
		{
			base.UpdateFacePosition(updateCurrentPosition);
			if(IsRightToLeft())
				oFace.GraphicPosition=Math.Max(0,ForwardButtonLocation-oFace.GraphicPosition-oFace.Size-_AbsFirstLocation-1);
		}
		/// <summary>
		/// Gets the distance between the face and the mouse position
		/// </summary>
		/// <param name="p">The mouse' position</param>
		/// <returns>The distance</returns>
		protected override int GetMouseDistanceFromFacePosition(Point p)
		{
			// Offset of the grab point inside the face, kept for the whole drag.
			return p.X-oFace.GraphicPosition;
		}

		/// <summary>
		/// Gets the face position from the mouse' position
		/// </summary>
		/// <param name="p">The mouse position</param>
		/// <returns>The face position</returns>
		protected override int GetFacePositionFromMouse(Point p)
		{
			return p.X-_mouseDistanceFromFacePosition;
		}

		/// <summary>
		/// Draws the scrollbar's body
		/// </summary>
		/// <param name="eg">The extended graphics object</param>
		/// <param name="def"></param>
		protected override void DrawScrollbarBody(ExtendedGraphics eg,ScrollbarDef def)
		{
			eg.Graphics.FillRectangle(_gradientbrush,LocalRectangle);
		}

		/// <summary>
		/// Translates the graphics back from the forward button position
		/// </summary>
		/// <param name="g">The graphics object to use for the translation</param>
		protected override void TranslateBackFromForwardButton(System.Drawing.Graphics g)
		{
			g.TranslateTransform(-ForwardButtonLocation,0);
		}
		
		/// <summary>
		/// Translates the graphics object to the forward button position
		/// </summary>
		/// <param name="g">The graphics object to use for the translation</param>
		protected override void TranslateToForwardButton(System.Drawing.Graphics g)
		{
			g.TranslateTransform(ForwardButtonLocation,0);
		}
		#endregion

		#region Public Instance Properties
		public override ScrollBarType ScrollbarType
		{
			get
			{
				return ScrollBarType.Horizontal;
			}
		}
		internal override bool IsOverScrollBar(System.Drawing.Point p)
		{
			// Anything left of the forward button that is not the face counts as track past the
			// face; the back arrow and the part before the face are caught earlier in the mouse
			// down tests.
			return p.X<ForwardButtonLocation && !oFace.IsOver(p);
		}
		internal override int ForwardButtonLocation
		{
			get
			{
				// The forward button occupies the last button width of the bar, e.g. 186 for a bar
				// 200 wide.
				return Width-_AbsInternalSize;
			}
		}
		#endregion

	}

}
