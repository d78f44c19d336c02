namespace Prism.Runtime.Common.Controls
{


	#region NAMESPACES

	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	// DEVCOMPONENTS
	using DevComponents.DotNetBar;
	// PRISM.RUNTIME.COMMON
	using Prism.Runtime.Base;
	using Prism.Runtime.Base.Exceptions;
	using Prism.Runtime.Common;
	using Prism.Runtime.Common.Drawing;
	using Prism.Runtime.Common.Timers;
	using Prism.Runtime.Common.Win32;
using Prism.Runtime.Base.Win32;

	#endregion

	/// <summary>
	/// Layered tooltip window.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	[ToolboxItem(false)]
	public class PrismTooltip : LayeredForm
	{
		private const int _FadeInTicks = 10;
		private const int _FadeOutTicks = 14;
		private const int _SwitchSlideTicks = 15;
		private const int _HPadding = 8;
		private const int _VPadding = 8;
		private const int _ShadowVPadding = 5;
		private const byte _MinSlideOpacity = 235;

		private string DelayedHideTimerKey;
		private int _headerHeight = 22;
		private bool _isWpf = false;

		#region CTOR

		/// <summary>
		/// Initializes a new instance of the <see cref="PrismTooltip"/> class.
		/// </summary>
		/// <param name="host">The owner of the tooltip (either WinForms.Control or WPF.Window).</param>
		public PrismTooltip(IPopupOwnerWindow host)
		{

			// Validate.
			PrismNullArgumentException.VerifyNotNull(host, "host");

			// Save.
			_host = host;


				{
					// The key is built from the hash code so that each tooltip's delayed hide can
					// be cancelled without touching other instances.
					DelayedHideTimerKey = this.GetHashCode() + "HideDelay";
				}

			// Check if WPF.
			if (host is System.Windows.Window)
			{
				// Case 1: Tooltip inside a WPF window.
				InitWpf(host);
			}
			else
			{
				// Case 2: Tooltip inside a WinForms.Control.
				InitWinforms(host);
			}
		}

		/// <summary>
		/// Called by ctor when inside a <see cref="System.Windows.Forms"/>.
		/// </summary>
		private void InitWinforms(IPopupOwnerWindow host)
		{
			this.SetStyle(ControlStyles.ContainerControl, true);
			this.SetStyle(ControlStyles.Selectable, false);

			// Create triangle.
			_triangle = new Prism.Runtime.Common.Drawing.DialogBackgroundPicture();
			_triangle.ShowWhiteHighlight = false;

			// Set owner.
			if (host is Form)
			{
				// Add form.
				(host as Form).AddOwnedForm(this);
			}

			// Create body text.
			_bodyText = new LabelItem();
			_bodyText.BackColor = System.Drawing.Color.Transparent;
			_bodyText.WordWrap = true;
			_bodyText.Visible = true;
			try
			{
				_bodyText.Font = new System.Drawing.Font("Trebuchet MS", 10, System.Drawing.FontStyle.Regular);
			}
			catch (Exception ex)
			{
				_bodyText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9, System.Drawing.FontStyle.Regular);
			}
			_bodyText.DividerStyle = false;
			_bodyText.BorderType = eBorderType.None;
			_bodyText.BorderSide = eBorderSide.None;
			_bodyText.BeginGroup = false;
			_bodyText.TextLineAlignment = StringAlignment.Near;
			_bodyText.ThemeAware = false;
			_bodyText.TextAlignment = StringAlignment.Near;
			_bodyText.Stretch = false;
			_bodyText.ContainerControl = host as Control;

			// Create title text.
			_titleText = new LabelItem();
			_titleText.BackColor = System.Drawing.Color.Transparent;
			_titleText.WordWrap = false;
			_titleText.Visible = true;
			try
			{
				_titleText.Font = new System.Drawing.Font("Trebuchet MS", 8, System.Drawing.FontStyle.Regular);
			}
			catch (Exception ex)
			{
				_titleText.Font = new System.Drawing.Font("Microsoft Sans Serif", 8, System.Drawing.FontStyle.Regular);
			}
			_titleText.WordWrap = false;
			_titleText.DividerStyle = false;
			_titleText.BorderType = eBorderType.None;
			_titleText.BorderSide = eBorderSide.None;
			_titleText.BeginGroup = false;
			_titleText.TextLineAlignment = StringAlignment.Near;
			_titleText.ThemeAware = false;
			_titleText.TextAlignment = StringAlignment.Near;
			_titleText.Stretch = false;
			_titleText.ContainerControl = host as Control;
			_titleText.ForeColor = System.Drawing.Color.FromArgb(52, 75, 100);

			// Autohide timer
			_autoHideTimer = new Prism.Runtime.Common.Timers.UITimerWorker();
			_autoHideTimer.Tick += new EventHandler(_autoHideTimer_Elapsed);

			// Fade timer
			_fadeTimer = new Prism.Runtime.Common.Timers.ValueTimerWorker();
			_fadeTimer.Tick += (EventHandler)_fadeTimer_Elapsed;
			_fadeTimer.ReachedOne += new EventHandler(_fadeTimer_ReachedOne);
			_fadeTimer.ReachedZero += new EventHandler(_fadeTimer_ReachedZero);

			// Switch timer
			_switchTimer = new Prism.Runtime.Common.Timers.ValueTimerWorker();
			_switchTimer.Function = Prism.Runtime.Common.Timers.ValueTimerFunctions.SQRT_SIN_0to90;
			_switchTimer.Tick += (EventHandler)_switchTimer_Elapsed;
			_switchTimer.ReachedOne += new EventHandler(_switchTimer_ReachedOne);
			_switchTimer.TotalTicks = _SwitchSlideTicks;
			_switchTimer.State = ValueTimerState.Accending;
		}

		/// <summary>
		/// Called by ctor when inside a <see cref="System.Windows"/>.
		/// </summary>
		private void InitWpf(IPopupOwnerWindow host)
		{
			// Set flag.
			_isWpf = true;
		}

		#endregion


		#region PRIVATE METHODS

		#region RENDERING
		private void RenderBackground(TooltipData data, System.Drawing.Size prefferedSize)
		{
			// Cleanup
			if (_background != null)
			{
				_background.Dispose();
				_background = null;
			}

			// Compute rectangle.
			System.Drawing.Rectangle borderRect = new System.Drawing.Rectangle(
				1,
				1,
				prefferedSize.Width - 2,
				prefferedSize.Height - _ShadowVPadding - 2);
			System.Drawing.Rectangle highlightRect = new System.Drawing.Rectangle(
				2,
				2,
				prefferedSize.Width - 4,
				prefferedSize.Height - _ShadowVPadding - 4);

			// Some stuff that are common to both condition.
			_background = new System.Drawing.Bitmap(prefferedSize.Width, prefferedSize.Height);
			System.Drawing.Color borderColor = data.GetBorderColor();

			// Drawing.
			using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(_background))
			{
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
				g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;

				// Save current state.
				System.Drawing.Drawing2D.GraphicsState origState = g.Save();

				// Shadow & background.
				using (System.Drawing.Drawing2D.GraphicsPath clipPath = CommonDrawingFunctions.GetRoundRectangle(borderRect, _HPadding))
				{
					// Set clip path to prevent other background colors affecting background colors.
					g.SetClip(clipPath, System.Drawing.Drawing2D.CombineMode.Intersect);

					// Fill with white first.
					g.FillPath(System.Drawing.Brushes.White, clipPath);

					// Active symbol.
					_triangle.Size = new Prodige.Drawing.FSize(prefferedSize - new System.Drawing.Size(1, _ShadowVPadding + 1));
					_triangle.RenderTo(g);

					// Fill with background (2 ++ colors).
					Color[] bgColors = data.GetBackgroundColors();
					using (System.Drawing.Drawing2D.LinearGradientBrush background = new System.Drawing.Drawing2D.LinearGradientBrush(
						borderRect,
						bgColors[0], bgColors[1], System.Drawing.Drawing2D.LinearGradientMode.ForwardDiagonal))
					{
						g.FillPath(background, clipPath);
					}

					// Add fade on top on background colors.
					borderRect.Height /= 2;
					using (System.Drawing.Drawing2D.LinearGradientBrush whiteFade =
						new System.Drawing.Drawing2D.LinearGradientBrush(
						borderRect,
						System.Drawing.Color.FromArgb(80, System.Drawing.Color.White),
						System.Drawing.Color.Transparent,
						System.Drawing.Drawing2D.LinearGradientMode.Vertical))
					{
						g.FillRectangle(whiteFade, borderRect);
					}

					// Add fade on the title if exists.
					if (data.ShowTitle)
					{
						System.Drawing.Rectangle whiteBarRect = new System.Drawing.Rectangle(
							borderRect.X,
							borderRect.Y,
							borderRect.Width,
							_headerHeight);
						using (System.Drawing.Drawing2D.LinearGradientBrush whiteFade =
							new System.Drawing.Drawing2D.LinearGradientBrush(
							whiteBarRect,
							System.Drawing.Color.FromArgb(27, System.Drawing.Color.White),
							System.Drawing.Color.FromArgb(73, System.Drawing.Color.White),
							System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
						{
							// Fade the blend.
							whiteFade.SetBlendTriangularShape(0.5f, 1.0f);
							g.FillRectangle(whiteFade, whiteBarRect);
						}

						// Make the separator between the white color and the border.
						g.DrawLine(CPens.GetPen(0, System.Drawing.Color.FromArgb(160, System.Drawing.Color.White)), whiteBarRect.X, whiteBarRect.Bottom - 1, whiteBarRect.Right, whiteBarRect.Bottom - 1);
						g.DrawLine(CPens.GetPen(0, System.Drawing.Color.FromArgb(160, borderColor)), whiteBarRect.X, whiteBarRect.Bottom, whiteBarRect.Right, whiteBarRect.Bottom);
						g.DrawLine(CPens.GetPen(0, System.Drawing.Color.FromArgb(21, System.Drawing.Color.Black)), whiteBarRect.X, whiteBarRect.Bottom + 1, whiteBarRect.Right, whiteBarRect.Bottom + 1);
						g.DrawLine(CPens.GetPen(0, System.Drawing.Color.FromArgb(13, System.Drawing.Color.Black)), whiteBarRect.X, whiteBarRect.Bottom + 2, whiteBarRect.Right, whiteBarRect.Bottom + 2);
						g.DrawLine(CPens.GetPen(0, System.Drawing.Color.FromArgb(8, System.Drawing.Color.Black)), whiteBarRect.X, whiteBarRect.Bottom + 3, whiteBarRect.Right, whiteBarRect.Bottom + 3);
					}

					// Restore.
					g.Restore(origState);

					// Make shadow.
					if (data.DrawShadow)
					{
						g.DrawLine(CPens.GetPen(0, System.Drawing.Color.FromArgb(89, System.Drawing.Color.Black)),
							6, prefferedSize.Height - (_ShadowVPadding) + 0,
							prefferedSize.Width - 6, prefferedSize.Height - (_ShadowVPadding) + 0);
						g.DrawLine(CPens.GetPen(0, System.Drawing.Color.FromArgb(55, System.Drawing.Color.Black)),
							7, prefferedSize.Height - (_ShadowVPadding) + 1,
							prefferedSize.Width - 7, prefferedSize.Height - (_ShadowVPadding) + 1);
						g.DrawLine(CPens.GetPen(0, System.Drawing.Color.FromArgb(34, System.Drawing.Color.Black)),
							9, prefferedSize.Height - (_ShadowVPadding) + 2,
							prefferedSize.Width - 9, prefferedSize.Height - (_ShadowVPadding) + 2);
						g.DrawLine(CPens.GetPen(0, System.Drawing.Color.FromArgb(21, System.Drawing.Color.Black)),
							12, prefferedSize.Height - (_ShadowVPadding) + 3,
							prefferedSize.Width - 12, prefferedSize.Height - (_ShadowVPadding) + 3);
						g.DrawLine(CPens.GetPen(0, System.Drawing.Color.FromArgb((int)Math.Round(255 * .05), System.Drawing.Color.Black)),
							17, prefferedSize.Height - (_ShadowVPadding) + 4,
							prefferedSize.Width - 17, prefferedSize.Height - (_ShadowVPadding) + 4);
						g.DrawLine(CPens.GetPen(0, System.Drawing.Color.FromArgb((int)Math.Round(255 * .02), System.Drawing.Color.Black)),
							25, prefferedSize.Height - (_ShadowVPadding) + 5,
							prefferedSize.Width - 25, prefferedSize.Height - (_ShadowVPadding) + 5);
					}

					// Draw inner rectangle.
					using (System.Drawing.Drawing2D.GraphicsPath highlightPath = CommonDrawingFunctions.GetRoundRectangle(highlightRect, _HPadding))
					{
						g.DrawPath(CPens.GetPen(2.0f, System.Drawing.Color.FromArgb(43, System.Drawing.Color.White)), highlightPath);
					}

					// Draw rectangle border.
					g.DrawPath(CPens.GetPen(1.0f, borderColor), clipPath);
				}
				g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

				// Paint title if exist.
				if (data.ShowTitle)
				{
					System.Drawing.Point loc = this.TitleLocation;
					g.TranslateTransform(loc.X, loc.Y);
					_titleText.Paint(new DevComponents.DotNetBar.ItemPaintArgs(null, this, g, null));
					g.TranslateTransform(-loc.X, -loc.Y);
				}

				// Paint body text.
				{
					System.Drawing.Point loc = this.BodyLocation;
					g.TranslateTransform(loc.X, loc.Y);
					// The transform is not reset, which does not matter because the Graphics is
					// disposed right after.
					_bodyText.Paint(new DevComponents.DotNetBar.ItemPaintArgs(null, this, g, null));
				}
			}
		}
		#endregion

		#region BOUNDARY
		private bool TrySwitch(TooltipData prevData, System.Drawing.Size prevSize)
		{
			// Safety checksy...
			// Case 0
			if (!_visible || prevData == null)
			{
				return false;
			}

			// Case 1
			if (!prevData.CanSwitchTo(_data) || !_data.CanSwitchFrom(prevData))
			{
				return false;
			}

			// Case 2
			// More computation...
			if (_data.ActualHorizontalAlignment == TooltipHorizontallAlignment.Right &&
				prevData.ActualHorizontalAlignment == TooltipHorizontallAlignment.Right)
			{
				// Keeps the right edges lined up when both tooltips are right aligned. For
				// example, prev width 300 and new width 200 shift the start X by +100, so the
				// slide starts from where the old right edge was.
				_prevLocation.X += prevSize.Width - _size.Width;
			}
			else if (_data.ActualHorizontalAlignment == TooltipHorizontallAlignment.Center &&
				prevData.ActualHorizontalAlignment == TooltipHorizontallAlignment.Center)
			{
				// For centered alignment the shift is half the width difference. For example, (300
				// - 200) / 2 = 50, which keeps the centers lined up.
				_prevLocation.X += (prevSize.Width - _size.Width) / 2;
			}

			if (_data.ActualVerticalAlignment == TooltipVerticalAlignment.Bottom &&
				prevData.ActualVerticalAlignment == TooltipVerticalAlignment.Bottom)
			{
				_prevLocation.Y += prevSize.Height - _size.Height;
			}
			else if (_data.ActualVerticalAlignment == TooltipVerticalAlignment.Center &&
				prevData.ActualVerticalAlignment == TooltipVerticalAlignment.Center)
			{
				_prevLocation.Y += (prevSize.Height - _size.Height) / 2;
			}

			int dx = _newLocation.X - _prevLocation.X;
			int dy = _newLocation.Y - _prevLocation.Y;
			double dist = Math.Sqrt(dx * dx + dy * dy);
			// A switch is only animated when the start and end points are at most 400 px apart.
			// Beyond that, the caller hides and shows afresh.
			if (dist > 400.0)
			{
				// Too far away.
				// No switch essentially.
				return false;
			}

			// Move to new location and update image.
			_switchTimer.Stop();
			// The slide starts at the same opacity the slide ticks begin from. If a fade-in is
			// still running, its current opacity is kept instead, so the window does not jump in
			// brightness.
			byte newAlpha = _MinSlideOpacity;
			if (_fadeTimer.Enabled)
			{
				newAlpha = (byte)Math.Round(255 * _fadeTimer.Value);
				_fadeTimer.Stop();
			}
			// Places the new bitmap and size at the old (alignment-adjusted) position. The switch
			// timer then moves it toward _newLocation.
			UpdateImage(newAlpha,
				_prevLocation,
				_size,
				BoundsSpecified.All);

			// Restart.
			_switchTimer.Start();
			if (_data.AutoHideInterval > 0)
			{
				_autoHideTimer.Interval = TimeSpan.FromMilliseconds(_data.AutoHideInterval);
				_autoHideTimer.Start();
			}

			// Success.
			return true;
		}

		/// <summary>
		/// This is the only method that should modify the bitmap.
		/// </summary>
		private void UpdateImage(byte alpha, System.Drawing.Point location, System.Drawing.Size size, System.Windows.Forms.BoundsSpecified boundsToUpdate)
		{
			// Update bitmap.
			SetBitmap(_background, alpha, location.X, location.Y);

			// Move window if necessary.
			if (boundsToUpdate != BoundsSpecified.None)
			{
				this.SetBounds(location.X, location.Y, size.Width, size.Height, boundsToUpdate);
			}
		}
		#endregion

		private Point TitleLocation
		{
			get
			{
				System.Drawing.Point p = System.Drawing.Point.Empty;

				if (_data != null && _data.ShowTitle)
				{
					p.X = _HPadding;
					p.Y = _VPadding - 3;
				}

				return p;
			}
		}

		private Point BodyLocation
		{
			get
			{
				System.Drawing.Point p = new System.Drawing.Point(_HPadding, _VPadding);

				if (_data != null && _data.ShowTitle)
				{
					p.Y += _headerHeight;
				}

				return p;
			}
		}

		private int GetXWithRespectToScreen(int x, TooltipData data, System.Drawing.Size prefferedSize, System.Drawing.Rectangle screenBounds)
		{
			data.IsUsingOtherHorizontalLocation = false;

			bool xBeyondLeft = (x < screenBounds.X);
			bool xBeyondRight = (x + prefferedSize.Width > screenBounds.Right);
			if (!xBeyondLeft && !xBeyondRight)
			{
				return x;
			}

			int newX;

			// Try to put beside OtherLocation
			System.Drawing.Point otherLocation = data.OtherLocation;
			if (otherLocation.X != int.MinValue)
			{
				// When the requested spot leaves the screen, the alternative point is tried with
				// its own alignment. The flag records this for later switch decisions.
				x = this.GetXWithRespectToAlignment(data.OtherLocation.X, prefferedSize, data.OtherHorizontalAlignment);
				data.IsUsingOtherHorizontalLocation = true;
			}

			xBeyondLeft = (x < screenBounds.X);
			xBeyondRight = (x + prefferedSize.Width > screenBounds.Right);

			if (xBeyondRight)
			{
				newX = screenBounds.Right - prefferedSize.Width;
				// Snaps to the right edge only if the tooltip still fits, so the left edge does
				// not go past the screen. Too wide a tooltip keeps the out-of-range x.
				if (newX >= screenBounds.Left)
				{
					x = newX;
				}
			}
			else if (xBeyondLeft)
			{
				x = screenBounds.X;
			}

			return x;
		}

		private int GetYWithRespectToScreen(int y, TooltipData data, System.Drawing.Size prefferedSize, System.Drawing.Rectangle screenBounds)
		{
			data.IsUsingOtherVerticalLocation = false;

			bool yBeyondUp = (y < screenBounds.Y);
			bool yBeyondDown = (y + prefferedSize.Height > screenBounds.Bottom);
			if (!yBeyondUp && !yBeyondDown)
			{
				return y;
			}

			// Try to put beside OtherLocation
			System.Drawing.Point otherLocation = data.OtherLocation;
			if (otherLocation.Y != int.MinValue)
			{
				y = this.GetYWithRespectToAlignment(data.OtherLocation.Y, prefferedSize, data.OtherVertialAlignment);
				data.IsUsingOtherVerticalLocation = true;
			}

			yBeyondUp = (y < screenBounds.Y);
			yBeyondDown = (y + prefferedSize.Height > screenBounds.Bottom);

			if (yBeyondDown)
			{
				// Unlike the horizontal case there is no fit check here: too tall a tooltip is
				// pinned to the bottom and may extend above the working area.
				y = screenBounds.Bottom - prefferedSize.Height;
			}
			else if (yBeyondUp)
			{
				y = screenBounds.Y;
			}

			return y;
		}

		/// <summary>
		/// Adjustment with respect to alignment (because tooltip by default is shown on the top-left corner of the given point.
		/// </summary>
		private int GetXWithRespectToAlignment(int x, System.Drawing.Size prefferedSize, TooltipHorizontallAlignment hAlign)
		{
			if (hAlign == TooltipHorizontallAlignment.Center)
			{
				x -= prefferedSize.Width / 2;
			}
			else if (hAlign == TooltipHorizontallAlignment.Right)
			{
				x -= prefferedSize.Width;
			}

			return x;
		}

		/// <summary>
		/// Adjustment with respect to alignment (because tooltip by default is shown on the top-left corner of the given point.
		/// </summary>
		private int GetYWithRespectToAlignment(int y, System.Drawing.Size prefferedSize, TooltipVerticalAlignment vAlign)
		{
			if (vAlign == TooltipVerticalAlignment.Bottom)
			{
				y -= prefferedSize.Height;
			}
			else if (vAlign == TooltipVerticalAlignment.Center)
			{
				y -= prefferedSize.Height / 2;
			}

			return y;
		}

		private System.Drawing.Point GetTooltipLocation(TooltipData data, System.Drawing.Size prefferedSize)
		{
			// Get actual point.
			int x = data.Location.X;
			int y = data.Location.Y;
			// int.MinValue in either coordinate means no point was given, so the tooltip follows
			// the mouse.
			if (x == int.MinValue || y == int.MinValue)
			{
				// Use mouse position.
				System.Drawing.Point point = Control.MousePosition;
				x = point.X;
				y = point.Y;
			}

			// Adjustment with respect to alignment (because tooltip by default is shown on the top-left corner of the given point).
			x = this.GetXWithRespectToAlignment(x, prefferedSize, data.HorizontalAlignment);
			y = this.GetYWithRespectToAlignment(y, prefferedSize, data.VerticalAlignment);

			// Find screen.
			Screen ownerScreen = Screen.FromPoint(Control.MousePosition);

			// Set adjusted point to x and y
			x = GetXWithRespectToScreen(x, data, prefferedSize, ownerScreen.WorkingArea);
			y = GetYWithRespectToScreen(y, data, prefferedSize, ownerScreen.WorkingArea);

			// Check if we can move by one row to avoid being too near the cursor.
			System.Drawing.Point mousePos = Control.MousePosition;
			// When the tooltip would cover the cursor, it moves down by its own height, or up when
			// there is no room below. The screen clamping is not repeated afterward.
			if (!data.AllowMouseOver && IsOver(mousePos, x, y, prefferedSize.Width, prefferedSize.Height))
			{
				// Move by one row.
				int otherY = y + prefferedSize.Height;
				if (otherY + prefferedSize.Height > ownerScreen.WorkingArea.Bottom)
				{
					otherY = y - prefferedSize.Height;
				}
				y = otherY;
			}

			return new System.Drawing.Point(x, y);
		}

		/// <summary>
		/// The edges count as inside, so a cursor on the border counts as over the tooltip.
		/// </summary>
		private bool IsOver(System.Drawing.Point p, int x, int y, int width, int height)
		{
			// Outside to the left.
			if (p.X < x)
			{
				return false;
			}

			// Outside to the top.
			if (p.Y < y)
			{
				return false;
			}

			// Outside to the right.
			if (p.X > (x + width))
			{
				return false;
			}

			// Outside to the bottom.
			if (p.Y > (y + height))
			{
				return false;
			}

			// Inside.
			return true;
		}
		#endregion

		#region PUBLIC_PROPERTIES
		public bool Hiding
		{
			get
			{
				return _fadeTimer != null && _fadeTimer.Enabled && _fadeTimer.State == ValueTimerState.Descending;
			}
		}

		public bool Showing
		{
			get
			{
				return _fadeTimer != null && _fadeTimer.Enabled && _fadeTimer.State == ValueTimerState.Accending;
			}
		}

		public bool TooltipVisible
		{
			get
			{
				return _visible;
			}
		}

		public TooltipData TooltipData
		{
			get
			{
				return _data;
			}
		}
		#endregion

		#region PUBLIC METHODS
		#region WPF_EDGES
		private void ShowTooltipWpf(TooltipData data)
		{
			// Hide first.
			this.HideTooltipWpf();

			// Create tooltip.
			_wpfTooltip = new System.Windows.Controls.ToolTip();
			_wpfTooltip.HasDropShadow = true;
			_wpfTooltip.Placement = System.Windows.Controls.Primitives.PlacementMode.Mouse;

			// Replace HTML with XAML.
			int tagEndIndex = 0;
			// For div-wrapped text, removes the length of the closing "</div>", so the content ends
			// just before that tag.
			int bodyTextLength = data.BodyText.Length;
			if (data.BodyText.StartsWith("<div", StringComparison.Ordinal) && data.BodyText.EndsWith("</div>", StringComparison.Ordinal))
			{
				tagEndIndex = data.BodyText.IndexOf(">") + 1;
				bodyTextLength -= 6; // </div>
			}
			string processed = data.BodyText.Substring(tagEndIndex, bodyTextLength - tagEndIndex);
			processed = @"<TextBlock xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"">" + processed + "</TextBlock>";
			processed = processed.Replace("<b>", "");
			processed = processed.Replace("</b>", "");
			processed = processed.Replace("<i>", "");
			processed = processed.Replace("</i>", "");
			processed = processed.Replace("<br></br>", "<LineBreak />");
			processed = processed.Replace("<font color", "<Run Foreground");
			processed = processed.Replace("size=", "FontSize=");
			processed = processed.Replace("</font>", "</Run>");
			System.IO.StringReader sr = new System.IO.StringReader(processed);
			using (System.Xml.XmlTextReader xtr = new System.Xml.XmlTextReader(sr))
			{
				// No DTDs and no resolver, so loading the text cannot pull in external entities.
				xtr.DtdProcessing = System.Xml.DtdProcessing.Prohibit;
				xtr.XmlResolver = null;
				_wpfTooltip.Content = System.Windows.Markup.XamlReader.Load(xtr);
			}

			// Show
			_wpfTooltip.IsOpen = true;

			// Set flag to true.
			_visible = true;
		}

		private void HideTooltipWpf()
		{
			// Safety.
			if (_wpfTooltip == null)
			{
				return;
			}

			// Close tooltip.
			_wpfTooltip.Dispatcher.Invoke(new NullHandler(delegate()
				{
					_wpfTooltip.IsOpen = false;
					_wpfTooltip = null;
					_visible = false;
				}));
		}

		private void Hide_InternalWpf(TooltipData dataToHide, bool resetData, bool fireHiddenEvent)
		{
			// Close tooltip.
			this.HideTooltipWpf();
		}
		#endregion

		public void HideTooltip()
		{

			if (_isWpf)
			{
				this.HideTooltipWpf();
				return;
			}

			// Safety checks.
			if (_disposed)
			{
				return;
			}

			// Safety checks.
			if (this.InvokeRequired)
			{
				this.Invoke(new NullHandler(this.HideTooltip));
				return;
			}

			// Do nothing when already hiding or hidden.
			if (this.Hiding || !this.TooltipVisible)
			{
				return;
			}

			// Stop autohide.
			if (_autoHideTimer.Enabled)
			{
				_autoHideTimer.Stop();
			}

			// Stop switch.
			if (_switchTimer.Enabled)
			{
				_switchTimer.Stop();
			}

			// Delay using timers.
			TimerService.Run(TimeSpan.FromMilliseconds(100), System.Windows.Threading.DispatcherPriority.DataBind,
				delegate(object t)
				{
					this.Hide_Internal(dataToHide: _data, resetData: true, fireHiddenEvent: true);
					System.Windows.Forms.Application.DoEvents();
					// Returning false ends the timer after this single run.
					return false; // Run once only.
				}, DelayedHideTimerKey);
		}

		private void Hide_Internal(TooltipData dataToHide, bool resetData, bool fireHiddenEvent)
		{
			// Check state.
			if (_isWpf)
			{
				this.Hide_InternalWpf(dataToHide, resetData, fireHiddenEvent);
				return;
			}

			// Safety checks.
			if (_fadeTimer != null && _fadeTimer.Enabled)
			{
				// BUGFIX started 22-09-2009:
				// Need to stop fade timer because middle-clicking the mouse scroll tooltip tends to 
				// cause showing issue after so many tries.
				_fadeTimer.Stop();
			}

			// Do nothing if not showing / shown.
			// (still visible but being destroyed and still had not set Visible property to false)
			if (_data == null || !_visible || !this.Visible)
			{
				return;
			}

			// Hide to cause container form to be inactive.
			// [BUGFIX] on 01-10-2009:
			// To prevent tooltip being hidden behind.
			this.Hide();

			// Set position to minimum so that it's outside screen.
			// [BUGFIX] on 01-10-2009:
			// To prevent tooltip being hidden behind.
			this.SetBounds(int.MinValue, int.MinValue, 0, 0, BoundsSpecified.All);

			// Trigger.
			_host.TriggerAfterPopupClose(this);

			// Destroy handle to save memory.
			// [BUGFIX] on 01-10-2009. To prevent tooltip being hidden behind.
			// CASE 1: Maintaining this handle will cause the tooltip to be displayed behind
			//         the window that hosts it.
			//         ... after gaining right after the first time that the program get inactive
			//             (due to another main window goes to foreground).
			this.DestroyHandle();

			// Hide old data.
			if (dataToHide != null)
			{
				dataToHide.Host = null;
				if (fireHiddenEvent && this.TooltipHidden != null)
				{
					this.TooltipHidden(dataToHide);
				}
			}

			// Destroy data.
			if (resetData)
			{
				_data = null;
				_visible = false;
				_newLocation = DrawingConstants.MinPoint;
				_prevLocation = DrawingConstants.MinPoint;
				_currSwitchLocation = DrawingConstants.MinPoint;
			}
		}

		public void ShowTooltip(TooltipData data)
		{
			// Safety checks.
			if (_disposed)
			{
				return;
			}

			// Safety checks.
			if (this.InvokeRequired)
			{
				this.Invoke(
					(TooltipHandler)ShowTooltip,
					new object[1] { data });
				return;
			}

			// Dispatch.
			if (_isWpf)
			{
				this.ShowTooltipWpf(data);
				return;
			}

			// Null argument check.
			PrismNullArgumentException.VerifyNotNull(data, "data");

			// Check if disposed.
			if (_disposed)
			{
				throw new InvalidOperationException("Cannot show tooltip when already disposed");
			}

			// [BUGFIX] Prevent that tooltip to be hidden before showing.
			// Stop delayed hide first.
			TimerService.Kill(this.DelayedHideTimerKey);

			// Stop autohide.
			if (_autoHideTimer.Enabled)
			{
				_autoHideTimer.Stop();
			}

			// Save old value.
			TooltipData logicalPrevData = _data;
			// The previous target becomes the start of a possible slide. It is also saved before
			// _data and _size are overwritten.
			_prevLocation = _newLocation;
			System.Drawing.Size prevSize = _size;

			// Save the new tooltip data.
			_data = data;
			_data.Host = this;

			// Adapt to MaxWidth.
			if (data.MaxWidth > 0)
			{
				// Wraps the body in a width-limited div. The text is changed on the data object
				// itself, so showing the same data again wraps it a second time.
				data.BodyText = "<div width=\"" + data.MaxWidth + "\">" + data.BodyText + "</div>";
			}

			// Assign text & get size.
			_titleText.Text = string.Empty;
			_bodyText.Text = data.BodyText;
			_bodyText.RecalcSize();
			// Adds padding on both sides plus 2 px for the border, and the shadow strip below. For
			// example, a 100x40 body gives (100+18)x(40+16+5+2) = 118x63.
			_size = _bodyText.Size + new System.Drawing.Size(_HPadding * 2 + 2, _VPadding * 2 + _ShadowVPadding + 2);

			// Draw title last because we need to make grow with respect to the title.
			if (data.ShowTitle)
			{
				_titleText.Text = "<font color=\"#1A2E36\" size=\"=8\">" + data.TitleText + "</font>";
				_titleText.RecalcSize();
				// The title may widen the tooltip but never narrows it below the body width. The
				// header then adds _headerHeight to the height.
				_size.Width = Math.Max(_size.Width, _titleText.Size.Width + 2 + _VPadding * 2);
				_size.Height += _headerHeight;
			}

			// Both dimensions are capped at 1024 px.
			_size.Height = Math.Min(1024, _size.Height);
			_size.Width = Math.Min(1024, _size.Width);

			// Get new location.
			_newLocation = this.GetTooltipLocation(_data, _size);

			// Draw the background.
			// Render background first because we pass it to the size screen checker.
			this.RenderBackground(_data, _size);

			// Before returning, make the logical previous undisplayed.
			if (logicalPrevData != null)
			{
				logicalPrevData.Host = null;
			}

			// Boundary check.
			// First try to switch.
			if (this.TrySwitch(logicalPrevData, prevSize))
			{
				// Success, not hiding.
				return;
			}
			else
			{
				// If visible, hide old data first.
				if (this.Visible || _visible)
				{
					// Hide and reset old data.
					// Set tooltip to invisible because this.Hide() won't tell us that the window is invisible.
					// Secondly because if showing, the fadeTimer will check again when it hides.
					this.Hide_Internal(dataToHide: logicalPrevData, resetData: false, fireHiddenEvent: true);
				}
			}

			// Set visible.
			_visible = true;

			// Trigger
			_host.TriggerBeforePopupOpen(this);

			// Create handle if not created (after being destroyed).
			if (!this.IsHandleCreated)
			{
				this.CreateHandle();
			}

			// Update image with new location.
			this.UpdateImage(0, _newLocation, _size, BoundsSpecified.All);

			// Show but not activate, only at the topmost.  
			Hwnds.ShowWindow(this.Handle, (int)Hwnds.ShowWindowCommands.SHOWNOACTIVATE);

			// Start fade ~ very fast show (between 1-3 ms).
			if (_fadeTimer.TickCount == 0)
			{
				_fadeTimer.TickCount = 1; // Mega speed.
			}
			_fadeTimer.TotalTicks = 6;
			_fadeTimer.State = ValueTimerState.Accending;
			_fadeTimer.Function = ValueTimerFunctions.Sin_0to90;
			_fadeTimer.Start();
		}

		#region Events handlers
		public event TooltipHandler TooltipHidden;
		#endregion
		#endregion

		#region OVERRIDES
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (!_disposed)
				{
					// Flag disposed.
					_disposed = true;

					// Dispose components.
					if (_bodyText != null)
					{
						_bodyText.Dispose();
						_bodyText = null;
					}

					if (_titleText != null)
					{
						_titleText.Dispose();
						_titleText = null;
					}

					// Unregister autoHideTimer timer.
					if (_autoHideTimer != null)
					{
						// The timers are unsubscribed and dropped, but not disposed here.
						_autoHideTimer.Tick -= new EventHandler(_autoHideTimer_Elapsed);
						_autoHideTimer = null;
					}

					// Unregister fade timer.
					if (_fadeTimer != null)
					{
						_fadeTimer.Tick -= new EventHandler(_fadeTimer_Elapsed);
						_fadeTimer.ReachedOne -= new EventHandler(_fadeTimer_ReachedOne);
						_fadeTimer.ReachedZero -= new EventHandler(_fadeTimer_ReachedZero);
						_fadeTimer = null;
					}

					// Unregister switch timer.
					if (_switchTimer != null)
					{
						_switchTimer.Tick -= new EventHandler(_switchTimer_Elapsed);
						_switchTimer.ReachedOne -= new EventHandler(_switchTimer_ReachedOne);
						_switchTimer = null;
					}

					// Dispose background.
					if (_background != null)
					{
						_background.Dispose();
						_background = null;
					}
				}
			}

			// Always call base.
			base.Dispose(disposing);
		}

		protected override void WndProc(ref System.Windows.Forms.Message m)
		{

			// Prevents the tooltip from stealing the active window which is the target.
			if (m.Msg == (int)Hwnds.WindowsMessages.WM_NCHITTEST)
			{
				// When mouse-over is not allowed and no slide is running, the window is
				// click-through and a hit test also starts hiding it. During a slide it stays
				// click-through but does not hide, so moving the window under the cursor does not
				// close it.
				if (_data != null && !_data.AllowMouseOver && !_switchTimer.Enabled)
				{
					// HTTRANSPARENT sends mouse input to the window underneath.
					m.Result = new IntPtr(DrawingConstants.HTTRANSPARENT);
					this.HideTooltip();
					return;
				}
				else if (_data != null && (_data.AllowMouseOver || (_switchTimer != null && _switchTimer.Enabled)))
				{
					m.Result = new IntPtr(DrawingConstants.HTTRANSPARENT);
					return;
				}
			}
			else if (m.Msg == (int)Hwnds.WindowsMessages.WM_ACTIVATEAPP)
			{
				// Hides the tooltip when the application loses activation. It is skipped while a
				// fade-out is already running, so the hide is not requested twice.
				if (m.WParam == new IntPtr(Hwnds.WA_INACTIVE) && _visible && !this.Hiding)
				{
					this.HideTooltip();
				}
			}
			else if (m.Msg == (int)Hwnds.WindowsMessages.WM_SETFOCUS)
			{
				// Reports focus as handled without passing it to the base, so the tooltip never
				// takes focus from the window it describes.
				m.Result = new IntPtr(1);
				return;
			}

			base.WndProc(ref m);
		}
		#endregion

		#region PRIVATE EVENT HANDLERS

		#region FADE

		private void _fadeTimer_ReachedZero(object sender, EventArgs e)
		{
			// Hide old data.
			this.Hide_Internal(dataToHide: _data, resetData: true, fireHiddenEvent: true);

		}

		private void _fadeTimer_ReachedOne(object sender, EventArgs e)
		{
			// Set opacity and stop fade a bit because de slow FPS (effect ~ 15-17 ms).
			this.SetBitmap(_background, 255, _newLocation.X, _newLocation.Y);
			// The timer is stopped explicitly on reaching one, so no later tick changes the
			// opacity set here.
			if (_fadeTimer.Enabled)
			{
				_fadeTimer.Stop();
			}

			// Kick of autohide.
			if (_data.AutoHideInterval > 0)
			{
				_autoHideTimer.Interval = TimeSpan.FromMilliseconds(_data.AutoHideInterval);
				_autoHideTimer.Start();
			}
		}

		private void _fadeTimer_Elapsed(object sender, EventArgs e)
		{
			// Safety check.
			if (_data == null)
			{
				return;
			}

			// Change image.
			// Buy some time and see if we don't have to do this.
			if (_fadeTimer.State == ValueTimerState.Descending && _fadeTimer.TickCount < _FadeInTicks)
			{
				return;
			}

			this.SetBitmap(_background,
				(byte)Math.Round(255 * _fadeTimer.Value),
				_newLocation.X,
				_newLocation.Y);
		}
		#endregion

		private void _autoHideTimer_Elapsed(object sender, EventArgs e)
		{
			this.HideTooltip();
		}

		private void _switchTimer_ReachedOne(object sender, EventArgs e)
		{
			this.SetBitmap(_background, 255, _newLocation.X, _newLocation.Y);
			// Width and height are ignored here because only the location is specified.
			this.SetBounds(_newLocation.X, _newLocation.Y, 0, 0, BoundsSpecified.Location);

			// Kick of autohide.
			if (_data.AutoHideInterval > 0)
			{
				_autoHideTimer.Interval = TimeSpan.FromMilliseconds(_data.AutoHideInterval);
				_autoHideTimer.Start();
			}
		}

		private void _switchTimer_Elapsed(object sender, EventArgs e)
		{
			// Redraw background and set location.
			int dx = _newLocation.X - _prevLocation.X;
			int dy = _newLocation.Y - _prevLocation.Y;
			// Interpolates from the start point to the target by the eased timer value. For
			// example, dx = 100 at Value 0.5 gives prev.X + 50. Value 1 lands exactly on
			// _newLocation.
			_currSwitchLocation.X = _prevLocation.X + (int)Math.Round(dx * _switchTimer.Value);
			_currSwitchLocation.Y = _prevLocation.Y + (int)Math.Round(dy * _switchTimer.Value);

			// Slide opacity runs from 235 at Value 0 to 255 at Value 1 (235 + round(20 * 1)). The
			// sum must stay within 255, so raising _MinSlideOpacity above 235 needs the factor 20
			// lowered by the same amount, or the byte cast wraps.
			byte alpha = (byte)(_MinSlideOpacity + Math.Round(20 * _switchTimer.Value));
			// Passes an empty size with BoundsSpecified.Location, so only the position changes and
			// the window keeps the size set when the slide started.
			this.UpdateImage(alpha, _currSwitchLocation, System.Drawing.Size.Empty, BoundsSpecified.Location);
		}
		#endregion

		#region Fields
		private System.Windows.Controls.ToolTip _wpfTooltip;
		private System.Drawing.Bitmap _background;
		private LabelItem _bodyText;
		private LabelItem _titleText;
		private DialogBackgroundPicture _triangle;
		private TooltipData _data;
		private IPopupOwnerWindow _host;
		private ValueTimerWorker _fadeTimer;
		private ValueTimerWorker _switchTimer;
		private UITimerWorker _autoHideTimer;
		private bool _visible = false;
		private bool _disposed = false;
		private System.Drawing.Size _size;
		private System.Drawing.Point _prevLocation;
		private System.Drawing.Point _newLocation; // Final location (respects screen boundaries).
		private System.Drawing.Point _currSwitchLocation;
		#endregion
	}
}
