/*
 * Embeds a WPF element in the canvas as a graphic element and paints it by rendering the WPF tree
 * to a bitmap, not through a live window. The nested WpfElementHost owns a HostedWpfControl, and
 * the user's FrameworkElement is placed inside that control through Content. Canvas zoom and
 * scroll events keep the host's location, the control's size and its scale transform in step with
 * the element. WinForms mouse input the canvas delivers is turned into synthetic WPF routed events
 * raised on the control. The control's own preview and key handlers send some input back to the
 * host element or canvas. Tools holds the size, bitmap and mouse-button conversions both
 * directions need.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Security.Principal;
using System.Security.Permissions;

using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Integration;

using Prism.Runtime.Common;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Win32;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;

using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Win32GDI = Prism.Runtime.Common.Win32.Win32GDI;

namespace LanveRel.Visualization.Canvas.GraphicElements {
	public class WpfHost:GraphicElementBase {
		private WpfElementHost _wpfhost;
		private HostedWpfControl _content;
		private CompositionTarget _visualTarget;

		/// <summary>
		/// Set by mouse move and cleared by mouse leave; down and click are forwarded to the WPF
		/// content only while it is set.
		/// </summary>
		private bool _mouseOverContent = false;
		/// <summary>
		/// Pairs a forwarded mouse down with its mouse up so the content never gets an up without a
		/// matching down.
		/// </summary>
		private bool _mouseDownOnContent = false;
		
		/// <summary>
		/// The base is built with no canvas and SetCanvas runs last, because SetCanvas calls
		/// UpdateLocation, UpdateSize and UpdateScale, which return early while _content or
		/// _wpfhost are still null.
		/// </summary>
		public WpfHost(Canvas canvas):base((Canvas)null) {
			DrawShadow=false;
			GetOutOfBoundsMouseUp=true;
			BorderPen=MouseOverPen=null;
			MouseOverBackColor=BackColor=System.Drawing.Color.Empty;
			UseImageCaching=true;
			IsRenderingScaleGraphics=false;
			ShowLoadingIndication=true;

			_content=new HostedWpfControl(this);
			_content.Background=System.Windows.Media.Brushes.White;
			_content.BorderThickness=new Thickness(0);
			_content.BorderBrush=null;
			_content.FocusVisualStyle=null;
			_content.Padding=new Thickness(0);
			_content.Margin=new Thickness(0);
			_content.Visibility=Visibility.Visible;
			_content.HorizontalAlignment=System.Windows.HorizontalAlignment.Left;
			_content.VerticalAlignment=VerticalAlignment.Top;

			CompositionTarget.Rendering+=new EventHandler(CompositionTarget_Rendering);

			_wpfhost=new WpfElementHost(this);
			_wpfhost.Child=_content;

			SetCanvas(canvas);
		}

		private void CompositionTarget_Rendering(object sender,EventArgs e) {
		}
		
		/// <summary>
		/// False when the host is disposed, the element has no canvas, there is no top-level
		/// element, or the top-level element has ShowTopLayer set; every forwarding handler checks
		/// this first.
		/// </summary>
		private bool ShouldPropagateEvents() {
			if(_wpfhost==null) {
				return false;
			}

			if(Canvas==null) {
				return false;
			}

			MovableGraphicElement mge=this.TopLevelElement;
			if(mge==null || mge.ShowTopLayer) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// The getter returns the wrapping HostedWpfControl, not the element last assigned; the
		/// setter stretches the assigned element so it fills the control's fixed Width and Height.
		/// </summary>
		public FrameworkElement Content {
			get { return _content; }
			set {
				_content.Content=value;
				if (value != null) {
					value.HorizontalAlignment=System.Windows.HorizontalAlignment.Stretch;
					value.VerticalAlignment=VerticalAlignment.Stretch;
				}
			}
		}
		public override void Dispose() {
			base.Dispose();

			if(_wpfhost!=null && _wpfhost.IsHandleCreated) {
				_wpfhost.Dispose();
			}
			// A new delegate over the same instance method compares equal to the one added in the
			// constructor, so this removes that subscription.
			CompositionTarget.Rendering-=new EventHandler(CompositionTarget_Rendering);
			_wpfhost=null;
			_content=null;
		}

		public override void SetCanvas(Canvas canvas) {
			if(oCanvas!=null) {
				bool created=oCanvas.IsHandleCreated;

				oCanvas.ZoomFactorChangedInternal-=new ZoomFactorChangedHandler(oCanvas_ZoomFactorChangedInternal);
				oCanvas.ScrollPositionChanged-=new ScrollHandler(oCanvas_ScrollPositionChanged);
			}
		
			base.SetCanvas(canvas);

			// UpdateSize runs before UpdateScale so the scale transform centres on the control's
			// current Width and Height.
			if(oCanvas!=null) {
				UpdateLocation();
				UpdateSize();
				UpdateScale();

				oCanvas.ZoomFactorChangedInternal+=new ZoomFactorChangedHandler(oCanvas_ZoomFactorChangedInternal);
				oCanvas.ScrollPositionChanged+=new ScrollHandler(oCanvas_ScrollPositionChanged);
			}
		}
		protected override void OnSizeChanged(LanveRel.Visualization.Canvas.Common.SizeChangedEventArgs e) {
			base.OnSizeChanged(e);
			
			if(_content!=null) {
				UpdateSize();
			}
		}
		/// <summary>
		/// The base handler runs before the ProcessMouseEvent check, so the element itself still
		/// reacts even when the content is kept out of the event.
		/// </summary>
		protected override void OnMouseDownOnGE(System.Windows.Forms.MouseEventArgs e) {
			if(!ShouldPropagateEvents()) {
				return;
			}
			
			base.OnMouseDownOnGE(e);
			if(TopLevelElement.ProcessMouseEvent==false) {
				return;
			}

			if(_mouseOverContent) {
				_wpfhost.TriggerMouseDown(e);
				_mouseDownOnContent=true;
			}
		}
		protected override void OnMouseWheel(System.Windows.Forms.MouseEventArgs e) {
			if(ShouldPropagateEvents()) {
				return;
			}
			base.OnMouseWheel(e);
		}

		/// <summary>
		/// When forwarding is off the down/up pairing is reset, so a later mouse up cannot reach
		/// the content for a down it did not see.
		/// </summary>
		protected override void OnMouseUpOnGE(System.Windows.Forms.MouseEventArgs e) {
			if(!ShouldPropagateEvents()) {
				_mouseDownOnContent=false;
				return;
			}

			if(_mouseDownOnContent) {
				_wpfhost.TriggerMouseUp(e);
				_mouseDownOnContent=false;
			}
			base.OnMouseUpOnGE(e);
		}
		/// <summary>
		/// Clearing _mouseOverContent here means the next down or click goes to the content only
		/// after a fresh mouse move.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e) {
			if(!ShouldPropagateEvents()) {
				return;
			}
			if(_mouseOverContent) {
				_wpfhost.TriggerMouseLeave(e);
				_mouseOverContent=false;
			}
			base.OnMouseLeave(e);
		}
		protected override void OnMouseEnter(EventArgs e) {
			if(!ShouldPropagateEvents()) {
				return;
			}
			base.OnMouseEnter(e);
			_wpfhost.TriggerMouseEnter(e);
		}
		protected override void OnMouseClickOnGE(System.Windows.Forms.MouseEventArgs e) {
			if(!ShouldPropagateEvents()) {
				return;
			}
			if(_mouseOverContent) {
				_wpfhost.TriggerMouseClick(e);
			}
			
			base.OnMouseClickOnGE (e);
		}

        protected override void OnMouseMoveOnGE(System.Windows.Forms.MouseEventArgs e)
        {
            if (!ShouldPropagateEvents())
            {
                return;
            }

            base.OnMouseMoveOnGE(e);
            if (TopLevelElement.ProcessMouseEvent == false)
            {
                return;
            }

            // Any move that passes both checks marks the pointer as over the content, since the
            // element's path is its full rectangle.
            _mouseOverContent = true;
            _wpfhost.TriggerMouseMove(e);
        }


		/// <summary>
		/// The hit path is the plain rectangle from the origin to Size, with its bounds cached in
		/// oPathBounds.
		/// </summary>
		protected override void RecalcGraphicsPath() {
			oGraphicsPath=new GraphicsPath();
			oGraphicsPath.AddRectangle(new Rectangle(System.Drawing.Point.Empty,Size));
			
			oPathBounds=oGraphicsPath.GetBounds();
		}

		/// <summary>
		/// Nothing is drawn for an empty size or when no element has been assigned through Content.
		/// </summary>
		protected override void DrawObjectBody(ExtendedGraphics eg) {
			if(Width<1 || Height<1 || _content.Content==null) { 
				return;
			}
			
			// Measure and UpdateLayout make DesiredSize and ActualWidth/ActualHeight current
			// before RenderScaled reads them.
			Content.Measure(Tools.Convert(Size));
			Content.UpdateLayout();
			// The rendered bitmap is already zoomed, so it is copied pixel for pixel with equal
			// source and target rectangles, and the GDI copy is disposed after drawing.
			using(System.Drawing.Bitmap gdibmp=Tools.Convert((BitmapSource)Tools.RenderScaled(Content,ZoomFactor))) {
				Rectangle r=new Rectangle(0,0,gdibmp.Width,gdibmp.Height);
				eg.Graphics.DrawImage(gdibmp,r,r,GraphicsUnit.Pixel);
			}
		}
		
		public void UpdateScale() {
			if(this.Canvas==null){ return; }
			if(_content==null){ return; }
			
			_content.UpdateScale(Canvas.ZoomFactor);
		}

		public void UpdateSize() {
			if(this.Canvas==null){ return; }
			if(_content==null){ return; }

			_content.UpdateSize(Size);
		}

		/// <summary>
		/// Maps the element's world location to absolute canvas coordinates; the constructor leaves
		/// the host far off-screen until this runs.
		/// </summary>
		public void UpdateLocation() {
			if(this.Canvas==null){ return; }
			if(_wpfhost==null){ return; }

			_wpfhost.Location=Canvas.ConvertCanvasToAbsolute(this.CanvasWorldLocation);
		}

		/// <summary>
		/// Zoom changes location, size and scale together, in the same order SetCanvas uses;
		/// scrolling only moves the host.
		/// </summary>
		private void oCanvas_ZoomFactorChangedInternal(object sender, LanveRel.Visualization.Canvas.Common.ZoomFactorChangedEventArgs e) {
			if(_wpfhost==null){ return; }
		
			UpdateLocation();
			UpdateSize();
			UpdateScale();
		}

		private void oCanvas_ScrollPositionChanged(object sender, LanveRel.Visualization.Canvas.Common.ScrollChangedEventArgs e) {
			if(_wpfhost==null){ return; }
			UpdateLocation();
		}
		
		#region Tools
		static public class Tools {
			static public System.Windows.Size Convert(System.Drawing.Size size) {
				return new System.Windows.Size(size.Width,size.Height);
			}
			static public SizeF Convert(System.Windows.Size size) {
				return new SizeF((float)size.Width,(float)size.Height);
			}
			/// <summary>
			/// Pixel size is the desired size times scale, rounded up: a desired width of 150.3 at
			/// scale 1.5 gives 225.45, so 226 pixels.
			/// </summary>
			static public RenderTargetBitmap RenderScaled(FrameworkElement lmnt,float scale) {
				int width=(int)Math.Ceiling(scale*lmnt.DesiredSize.Width);
				int height=(int)Math.Ceiling(scale*lmnt.DesiredSize.Height);

				// Reached when scale or desired size is zero or so small that a dimension rounds
				// to under one pixel.
				if(width<1 || height<1) {
					// in case we are scaling something smaller than 1, just return a dummy 1x1 that will get disposed anyway
					return new RenderTargetBitmap(1,1,96d,96d,PixelFormats.Pbgra32);
				} else {
					DrawingVisual dv=new DrawingVisual();
					// The brush draws the element at its actual size and the visual's transform
					// scales it, so the output fills the width and height computed above.
					dv.Transform=new ScaleTransform((double)scale,(double)scale);
					using(DrawingContext dc=dv.RenderOpen()) {
						dc.DrawRectangle(new VisualBrush(lmnt),null,new Rect(0,0,lmnt.ActualWidth,lmnt.ActualHeight));
					}

					// The bitmap uses 96 DPI for both axes, matching the pixel size computed above
					// and the 1x1 fallback.
					RenderTargetBitmap bmp=new RenderTargetBitmap(width,height,96d,96d,PixelFormats.Pbgra32);
					bmp.Render(dv);

					return bmp;
				}
			}
			/// <summary>
			/// Assumes a 32-bit premultiplied BGRA source such as RenderScaled returns, since the
			/// pixels are read as Format32bppPArgb.
			/// </summary>
			unsafe static public System.Drawing.Bitmap Convert(BitmapSource wpfbmp) {
				// Bytes per row, rounded up to whole bytes: 10 pixels at 32 bits gives (320+7)/8 =
				// 40.
				int stride=((wpfbmp.PixelWidth*wpfbmp.Format.BitsPerPixel)+7)/8;
				byte[] buffer=new byte[stride*wpfbmp.PixelHeight];
				wpfbmp.CopyPixels(buffer,stride,0);
				System.Drawing.Bitmap gdibmp=null;
				fixed(byte* pBuffer=buffer) {
					// The pinned bitmap only wraps the managed buffer while it is fixed, so new
					// Bitmap(pinned) copies the pixels into a bitmap that owns its memory before
					// the pin ends.
					using(System.Drawing.Bitmap pinned=new System.Drawing.Bitmap(wpfbmp.PixelWidth,wpfbmp.PixelHeight,stride,System.Drawing.Imaging.PixelFormat.Format32bppPArgb,new IntPtr(pBuffer))) {
						gdibmp=new System.Drawing.Bitmap(pinned);
					}
				}
				return gdibmp;
			}
			
			/// <summary>
			/// Returns only the first pressed button, checked in the order left, middle, right, X1,
			/// X2; with none pressed it gives None.
			/// </summary>
			static public System.Windows.Forms.MouseButtons Convert(System.Windows.Input.MouseButtonEventArgs e) {
				if(e.LeftButton==MouseButtonState.Pressed) { return System.Windows.Forms.MouseButtons.Left; }
				if(e.MiddleButton==MouseButtonState.Pressed) { return System.Windows.Forms.MouseButtons.Middle; }
				if(e.RightButton==MouseButtonState.Pressed) { return System.Windows.Forms.MouseButtons.Right; }
				if(e.XButton1==MouseButtonState.Pressed) { return System.Windows.Forms.MouseButtons.XButton1; }
				if(e.XButton2==MouseButtonState.Pressed) { return System.Windows.Forms.MouseButtons.XButton2; }
				return System.Windows.Forms.MouseButtons.None;
			}
			static public System.Windows.Forms.MouseButtons Convert(System.Windows.Input.MouseButton wpf) {
				switch(wpf) {
				case System.Windows.Input.MouseButton.Left :
					return System.Windows.Forms.MouseButtons.Left;
				case System.Windows.Input.MouseButton.Middle :
					return System.Windows.Forms.MouseButtons.Middle;
				case System.Windows.Input.MouseButton.Right :
					return System.Windows.Forms.MouseButtons.Right;
				case System.Windows.Input.MouseButton.XButton1 :
					return System.Windows.Forms.MouseButtons.XButton1;
				case System.Windows.Input.MouseButton.XButton2 :
					return System.Windows.Forms.MouseButtons.XButton2;
				default :
					return System.Windows.Forms.MouseButtons.None;
				}
			}
			/// <summary>
			/// Any value not listed, including None and combined flags, falls to XButton2.
			/// </summary>
			static public System.Windows.Input.MouseButton Convert(System.Windows.Forms.MouseButtons winforms) {
				switch(winforms) {
				case System.Windows.Forms.MouseButtons.Left :
					return System.Windows.Input.MouseButton.Left;
				case System.Windows.Forms.MouseButtons.Middle :
					return System.Windows.Input.MouseButton.Middle;
				case System.Windows.Forms.MouseButtons.Right :
					return System.Windows.Input.MouseButton.Right;
				case System.Windows.Forms.MouseButtons.XButton1 :
					return System.Windows.Input.MouseButton.XButton1;
				default :
					return System.Windows.Input.MouseButton.XButton2;
				}
			}
		}
		#endregion

		#region WpfElementHost
		internal class WpfElementHost:ElementHost {
			private WpfHost _host;
			internal WpfElementHost(WpfHost host) {
				_host=host;
				AutoSize=true;
				
				BackColorTransparent=false;
				BackColor=System.Drawing.Color.White;

				Margin=Padding.Empty;
				Padding=Padding.Empty;

				// Starts far outside any visible area; UpdateLocation later moves it to the
				// element's position.
				Location=new System.Drawing.Point(-100000,-100000);
			}

			protected override void OnPaint(PaintEventArgs e) {
				base.OnPaint(e);
			}

			protected override void OnInvalidated(InvalidateEventArgs e) {
				base.OnInvalidated(e);
			}

			protected override void WndProc(ref Message m) {
				Console.WriteLine(m);
				base.WndProc(ref m);
			}

			/// <summary>
			/// Each trigger raises a synthetic routed event directly on the child with the primary
			/// mouse device and a timestamp cast from the clock ticks; only the preview variant of
			/// move, down, up and wheel is raised.
			/// </summary>
			internal void TriggerMouseMove(System.Windows.Forms.MouseEventArgs e) {
				if(Child==null){ return; }

				System.Windows.Input.MouseEventArgs arg=new System.Windows.Input.MouseEventArgs(Mouse.PrimaryDevice,(int)DateTime.Now.Ticks);
				arg.RoutedEvent=UIElement.PreviewMouseMoveEvent;
				arg.Source=Child;
				Child.RaiseEvent(arg);
			}

			internal void TriggerMouseDown(System.Windows.Forms.MouseEventArgs e) {
				if(Child==null){ return; }

				MouseButtonEventArgs arg=new MouseButtonEventArgs(Mouse.PrimaryDevice,(int)DateTime.Now.Ticks,Tools.Convert(e.Button));
				arg.RoutedEvent=UIElement.PreviewMouseDownEvent;
				arg.Source=Child;
				Child.RaiseEvent(arg);
			}
			internal void TriggerMouseUp(System.Windows.Forms.MouseEventArgs e) {
				if(Child==null){ return; }

				MouseButtonEventArgs arg=new MouseButtonEventArgs(Mouse.PrimaryDevice,(int)DateTime.Now.Ticks,Tools.Convert(e.Button));
				arg.RoutedEvent=UIElement.PreviewMouseUpEvent;
				arg.Source=Child;
				Child.RaiseEvent(arg);
			}
			internal void TriggerMouseWheel(System.Windows.Forms.MouseEventArgs e) {
				if(Child==null){ return; }

				MouseWheelEventArgs arg=new MouseWheelEventArgs(Mouse.PrimaryDevice,(int)DateTime.Now.Ticks,e.Delta);
				arg.RoutedEvent=UIElement.PreviewMouseWheelEvent;
				arg.Source=Child;
				Child.RaiseEvent(arg);
			}
			internal void TriggerMouseEnter(System.EventArgs e) {
				if(Child==null){ return; }

				System.Windows.Input.MouseEventArgs arg=new System.Windows.Input.MouseEventArgs(Mouse.PrimaryDevice,(int)DateTime.Now.Ticks);
				arg.RoutedEvent=UIElement.MouseEnterEvent;
				arg.Source=Child;
				Child.RaiseEvent(arg);
			}
			internal void TriggerMouseLeave(System.EventArgs e) {
				if(Child==null){ return; }

				System.Windows.Input.MouseEventArgs arg=new System.Windows.Input.MouseEventArgs(Mouse.PrimaryDevice,(int)DateTime.Now.Ticks);
				arg.RoutedEvent=UIElement.MouseLeaveEvent;
				arg.Source=Child;
				Child.RaiseEvent(arg);
			}
			/// <summary>
			/// Click and key triggers call the host control's own WinForms handlers rather than
			/// raising anything on the WPF child.
			/// </summary>
			internal void TriggerMouseClick(System.Windows.Forms.MouseEventArgs e) {
				OnMouseClick(e);
			}
			internal void TriggerKeyDown(System.Windows.Forms.KeyEventArgs e) {
				OnKeyDown(e);
			}
			internal void TriggerKeyUp(System.Windows.Forms.KeyEventArgs e) {
				OnKeyUp(e);
			}
			internal void TriggerKeyPress(System.Windows.Forms.KeyPressEventArgs e) {
				OnKeyPress(e);
			}
		}
		#endregion

		#region HostedWpfControl
		internal class HostedWpfControl:ContentControl {
			private WpfHost _host;
			internal HostedWpfControl(WpfHost host) {
				_host=host;
				Background=null;
				BorderBrush=null;
				BorderThickness=new Thickness(0);
			}
		
			internal void UpdateSize(System.Drawing.Size size) {
				Width=size.Width;
				Height=size.Height;
			}
			/// <summary>
			/// The transform is created once and reused; centring on half of Width and Height makes
			/// scaling grow or shrink around the control's middle.
			/// </summary>
			internal void UpdateScale(float zoomFactor) {
				if(!(RenderTransform is ScaleTransform)) {
					RenderTransform=new ScaleTransform();
				}
				(RenderTransform as ScaleTransform).ScaleX=zoomFactor;
				(RenderTransform as ScaleTransform).ScaleY=zoomFactor;
				(RenderTransform as ScaleTransform).CenterX=Width/2;
				(RenderTransform as ScaleTransform).CenterY=Height/2;
			}

			protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e) {
				base.OnPropertyChanged(e);

				Console.WriteLine(e.Property);
			}

			/// <summary>
			/// Input is swallowed when the host would not propagate events or its top-level element
			/// does not process mouse events.
			/// </summary>
			protected override void OnPreviewMouseDown(System.Windows.Input.MouseButtonEventArgs e) {
				if(!_host.ShouldPropagateEvents()) {
					e.Handled=true;
					return;
				}
			
				MovableGraphicElement movableElement=_host.TopLevelElement;

				if(!movableElement.ProcessMouseEvent) {
					e.Handled=true;
					return;
				}

				// When the top-level element is not selected, a WinForms mouse down at the cursor,
				// converted to canvas coordinates, goes to the host first, with a wheel delta of
				// zero.
				if(movableElement.Canvas.Selections.Contains(movableElement)==false) {
					System.Drawing.Point p=_host.Canvas.ConvertAbsoluteToCanvas(_host.Canvas.PointToClient(System.Windows.Forms.Cursor.Position));
					_host.TriggerMouseDown(new System.Windows.Forms.MouseEventArgs(Tools.Convert(e),e.ClickCount,p.X,p.Y,0));
				}

				base.OnPreviewMouseDown(e);
			}
			protected override void OnPreviewMouseUp(System.Windows.Input.MouseButtonEventArgs e) {
				base.OnPreviewMouseUp(e);

				// Unlike mouse down, the cursor point goes to the canvas in client coordinates
				// without canvas conversion, with a delta of one.
				System.Drawing.Point p=_host.Canvas.PointToClient(System.Windows.Forms.Cursor.Position);
				_host.Canvas.OnMouseUpOnCanvas(new System.Windows.Forms.MouseEventArgs(Tools.Convert(e.ChangedButton),e.ClickCount,p.X,p.Y,1));
			}

			protected override void OnPreviewMouseWheel(System.Windows.Input.MouseWheelEventArgs e) {
				// Only Ctrl with no other modifier sends the wheel to the canvas and marks it
				// handled; otherwise the content gets the wheel as usual.
				if(Keyboard.Modifiers==ModifierKeys.Control) {
					System.Drawing.Point p=_host.Canvas.PointToClient(System.Windows.Forms.Cursor.Position);
					_host.Canvas.TriggerMouseWheel(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.None,0,p.X,p.Y,e.Delta));
					e.Handled=true; 
				}

				base.OnPreviewMouseWheel(e);
			}

			protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e) {
				base.OnKeyDown(e);
				// Keys the content already handled stay with it; only unhandled Delete and arrow
				// keys are passed to the canvas as the matching WinForms key.
				if(e.Handled){ 
					return;
				}

				if(e.Key==Key.Delete) { 
					_host.Canvas.TriggerKeyDown(new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Delete)); 
					e.Handled=true; 
				}

				if(e.Key==Key.Up) { 
					_host.Canvas.TriggerKeyDown(new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Up)); 
					e.Handled=true; 
				}
				if(e.Key==Key.Down) { 
					_host.Canvas.TriggerKeyDown(new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Down)); 
					e.Handled=true; 
				}
				if(e.Key==Key.Right) { 
					_host.Canvas.TriggerKeyDown(new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Right)); 
					e.Handled=true; 
				}
				if(e.Key==Key.Left) { 
					_host.Canvas.TriggerKeyDown(new System.Windows.Forms.KeyEventArgs(System.Windows.Forms.Keys.Left)); 
					e.Handled=true; 
				}
			}
		}
		#endregion
	}
}
