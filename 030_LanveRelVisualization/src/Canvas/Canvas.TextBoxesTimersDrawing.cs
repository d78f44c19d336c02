/*
 * Part of the Canvas control that runs the inline text editors, the canvas timers and part of the
 * background painting. ShowTextBox and ShowTXTextWrap open a plain or rich-text edit session by
 * hooking mouse handlers and a message filter to the editor's window. HideTextBox and
 * HideTXTextWrap commit or roll back the text, undo those hooks and hand focus to the parent
 * element. Init_Timers creates the long-lived timers, others are created on demand, and
 * Dispose_Timers detaches and stops them all; their tick handlers replay wheel, hover, Alt key-up
 * and mouse-move input. The drawing helpers paint the cached background bitmap, page breaks, grid
 * lines and the scrollbar corner.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using LanveRel.Visualization.Canvas.Commands;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.RichEdit;
using LanveRel.Visualization.Canvas.Interfaces;

using Prism.Runtime.AES;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Timers;
using Prism.Runtime.Common.Win32;

namespace LanveRel.Visualization.Canvas
{
	/// <summary>
	/// Represents the visible Canvas that contains the Elements and handles all user interaction with it
	/// </summary>
	public partial class Canvas : UserControl, IDropable, IDragSource, IScrollable
	{
		#region Private Methods

		#region <TextBox Handling>
		/// <summary>
		/// Hides the CanvasTextBox
		/// </summary>
		protected internal virtual void HideTextBox()
		{
			if (IsDisposed || IsDisposing)
			{
				// The canvas can be disposed before the hint UITimer can be executed returning CanvasSelection to invalid state
				return;
			}

			// Each of these guards turns the call into a no-op when no plain-text session is
			// active, so it can be called repeatedly, for example from the SuspendDrawing setter.
			if (oTextBox == null)
			{
				return;
			}

			if (!oTextBox.Visible)
			{
				return;
			}

			if (oTextBox.CurrentTextBox == null)
			{
				return;
			}

			// The field is cleared before the text is committed and the box disposed, so from here
			// on InnerTextBox and IsInTextEditMode report no active session.
			CanvasTextBox textBox = oTextBox;
			SITextBox currentTexbox = textBox.CurrentTextBox;
			oTextBox = null;

			// An invalid edit restores the element's earlier text through RollBack; otherwise the
			// text is written back only when it differs, so an unchanged session never assigns
			// Text.
			if (textBox.InvalidText)
			{
				currentTexbox.RollBack();
			}
			else if (!currentTexbox.Text.Equals(textBox.Text))
			{
				currentTexbox.Text = textBox.Text;
			}

			// Delegates built from the same instance and method compare equal, so these removals
			// detach the handlers that ShowTextBox attached.
			textBox.MouseUp -= new MouseEventHandler(currentTexbox.oTextBox_MouseUp);
			textBox.MouseHover -= new EventHandler(currentTexbox.oTextBox_MouseHover);

			// The removal is wrapped in SuspendLayout and ResumeLayout(false) so that changing the
			// control collection does not run a layout pass.
			SuspendLayout();
			this.Controls.Remove(textBox);
			textBox.Dispose();
			ResumeLayout(false);

			if (currentTexbox != null)
			{
				// Focus moves from the edited element to its parent element, if it has one, and
				// the parent also becomes the manager's focused element.
				currentTexbox.Focused = false;
				if (currentTexbox == oManager.FocusedElement)
				{
					oManager.FocusedElement = null;
				}
			}

			if (currentTexbox.Parent != null)
			{
				currentTexbox.Parent.Focused = true;
				oManager.FocusedElement = currentTexbox.Parent;
			}

			// The filter registered in ShowTextBox is removed and its handle is set to zero, so it
			// no longer refers to the disposed box's window.
			Application.RemoveMessageFilter(oTextboxMessageFilter);
			oTextboxMessageFilter.TextBoxHandle = new IntPtr(0);

			// Focus the Canvas in order to remove to Focus from canvas TextBox
			// Make sure the whole Form isn't active before setting focus.
			if (!this.Focused)
			{
				this.Focus();
			}
			Invalidate();
		}
		#endregion //<TextBox Handling>

		#region <RichEditTextBox Handling>
		/// <summary>
		/// Hides the rich text editor
		/// </summary>
		protected internal virtual void HideTXTextWrap()
		{
			if (IsDisposed || IsDisposing)
			{
				// The canvas can be disposed before the hint UITimer can be executed returning CanvasSelection to invalid state
				return;
			}

			// The guards match HideTextBox, but here the RichEditWrap is kept for reuse and only
			// its bound element is released.
			if (_txTextWrap == null)
			{
				return;
			}

			if (!_txTextWrap.RTB.Visible)
			{
				return;
			}

			if (_txTextWrap.CurrentTextBox == null)
			{
				return;
			}

			RichEditElement currentTexbox = _txTextWrap.CurrentTextBox;

			// The element gets the edited content only when the session changed something, as both
			// plain text and RTF; RTF is read here because the control is cleared further down.
			if (_txTextWrap.IsDirty || _txTextWrap.HasRtfChangedInSession)
			{
				string rtf = _txTextWrap.RTB.Rtf;
				_txTextWrap.CurrentTextBox.OnTextUpdateSessionEnded(_txTextWrap.RTB.Text, rtf);
			}

			// Clearing CurrentTextBox is enough to make IsInRichEditMode false, and clearing the
			// RichTextBox means the next session starts empty.
			_txTextWrap.CurrentTextBox = null;
			_txTextWrap.RTB.MouseUp -= new MouseEventHandler(currentTexbox.oRichTextBox_MouseUp);
			_txTextWrap.RTB.MouseHover -= new EventHandler(currentTexbox.oRichTextBox_MouseHover);
			_txTextWrap.RTB.Clear();

			currentTexbox.Focused = false;
			if (currentTexbox == oManager.FocusedElement)
			{
				oManager.FocusedElement = null;
			}

			if (currentTexbox.Parent != null)
			{
				currentTexbox.Parent.Focused = true;
				oManager.FocusedElement = currentTexbox.Parent;
			}

			// This undoes the filter registration made in ShowTXTextWrap.
			Application.RemoveMessageFilter(oRichTextboxMessageFilter);
			oRichTextboxMessageFilter.TextBoxHandle = IntPtr.Zero;

			// Focus the Canvas in order to remove to Focus from canvas RichTextBox
			// Make sure the whole Form isn't active before setting focus.
			if (!this.Focused)
			{
				this.Focus();
			}
			Invalidate();
		}

		/// <summary>
		/// Opens a rich-text session for richEdit and does nothing in FocusLessState. The wrap is
		/// built on first use and then reused. Unless MouseDownBringToFront is set, the element's
		/// top-level element is moved to the front and the canvas header is attached to it when it
		/// owns one. HideTXTextWrap reverses the filter and handler registration made here.
		/// </summary>
		protected internal virtual void ShowTXTextWrap(RichEditElement richEdit)
		{
			if (FocusLessState)
				return;

			if (_txTextWrap == null)
			{
				_txTextWrap = new RichEditWrap(this);
			}

			_txTextWrap.CurrentTextBox = richEdit;

			if (richEdit.TopLevelElement != null && !MouseDownBringToFront)
			{
				richEdit.TopLevelElement.MoveToFront();
				if (richEdit.TopLevelElement is ICanvasHeaderOwner)
				{
					ICanvasHeaderOwner owner = richEdit.TopLevelElement as ICanvasHeaderOwner;
					// The header is attached only when a different owner holds it, so editing
					// again inside the same owner does not reattach it.
					if (oManager.CanvasHeader.Element != owner)
					{
						oManager.CanvasHeader.Attach(owner);
					}
				}
			}

			Cursor = Cursors.Default;

			// Reading RTB.Handle creates the window handle if needed, so the filter knows the
			// handle before it is added to the application's filters.
			oRichTextboxMessageFilter.TextBoxHandle = _txTextWrap.RTB.Handle;
			Application.AddMessageFilter(oRichTextboxMessageFilter);
			_txTextWrap.RTB.MouseUp += new MouseEventHandler(richEdit.oRichTextBox_MouseUp);
			_txTextWrap.RTB.MouseHover += new EventHandler(richEdit.oRichTextBox_MouseHover);

			ResetLastMouseDownElement();

			Invalidate();
		}

		#endregion //<RichEditTextBox Handling>

		/// <summary>
		/// Shows the CanvasTextBox
		/// </summary>
		protected internal virtual void ShowTextBox(SITextBox tBox)
		{
			// Each call creates a new CanvasTextBox, and HideTextBox disposes it; unlike the
			// rich-text path, the top-level element is not moved to the front here, and only the
			// header is attached.
			if (FocusLessState)
			{
				return;
			}

			oTextBox = new CanvasTextBox(this, tBox);

			if (tBox.TopLevelElement != null && !MouseDownBringToFront && tBox.TopLevelElement is ICanvasHeaderOwner)
			{
				ICanvasHeaderOwner owner = tBox.TopLevelElement as ICanvasHeaderOwner;
				if (oManager.CanvasHeader.Element != owner)
				{
					oManager.CanvasHeader.Attach(owner);
				}
			}

			Cursor = Cursors.Default;

			oTextBox.MouseUp += new MouseEventHandler(tBox.oTextBox_MouseUp);
			oTextBox.MouseHover += new EventHandler(tBox.oTextBox_MouseHover);

			ResetLastMouseDownElement();

			// Reading Handle creates the box's window before the box is added to Controls, so the
			// filter can be keyed to it.
			oTextboxMessageFilter.TextBoxHandle = oTextBox.Handle;
			Application.AddMessageFilter(oTextboxMessageFilter);

			// Adding, showing, raising and focusing the box all happen inside one SuspendLayout
			// and ResumeLayout(false) block.
			SuspendLayout();
			this.Controls.Add(oTextBox);

			Invalidate();
			oTextBox.Show();
			oTextBox.BringToFront();
			oTextBox.Focus();
			ResumeLayout(false);
		}

		#endregion //Private Methods

		#region Protected properties

		/// <summary>
		/// Provides access to the currently visible TextBox
		/// </summary>
		public LanveRel.Visualization.Canvas.GraphicElements.RichEdit.RichEditWrap InnerTXTextWrap
		{
			get
			{
				return _txTextWrap;
			}
		}

		/// <summary>
		/// Provides access to the currently visible TextBox
		/// </summary>
		[System.ComponentModel.DesignOnly(true)]
		public CanvasTextBox InnerTextBox
		{
			get
			{
				return oTextBox;
			}
		}

		#endregion //Protected properties

		#region Public Properties

		/// <summary>
		/// Indicates that the Canvas is in Rich Text Edit Mode
		/// </summary>
		[System.ComponentModel.DesignOnly(true)]
		public bool IsInRichEditMode
		{
			get
			{
				// All three conditions must hold, so clearing CurrentTextBox in HideTXTextWrap
				// ends rich edit mode on its own.
				return InnerTXTextWrap != null && InnerTXTextWrap.RTB.Visible && InnerTXTextWrap.CurrentTextBox != null;
			}
		}

		/// <summary>
		/// Indicates that the Canvas is in Text Edit Mode
		/// </summary>
		[System.ComponentModel.DesignOnly(true)]
		public bool IsInTextEditMode
		{
			get
			{
				// True for a visible plain text box or for rich edit mode, so one property covers
				// either editor.
				return (InnerTextBox != null && InnerTextBox.Visible) || IsInRichEditMode;
			}
		}

		/// <summary>
		/// Indicates that an element in the Canvas is focused and he's in Rich Text Edit Mode
		/// or Text Edit Mode
		/// </summary>
		[System.ComponentModel.DesignOnly(true)]
		public bool HasFocusedTextbox
		{
			get
			{
				return IsInTextEditMode || IsInRichEditMode;
			}
		}

		public RichEditTools RichEditTools
		{
			get
			{
				// Created on first access and then cached in _txCaptureBox.
				if (_txCaptureBox == null)
				{
					_txCaptureBox = new RichEditTools(this);
				}
				return _txCaptureBox;
			}
		}

		public ISynchronizeInvoke SafeInvokeHelper
		{
			get;
			set;
		}

		#endregion // Public Properties

		#region Timers Management

		/// <summary>
		/// Creates the timers that last as long as the canvas and points SafeInvokeHelper at the
		/// canvas itself. The zoom session and delayed mouse-move timers are created later by
		/// Timers_CreateZoomSessionTimer and Timers_StartDelayedMouseMoveTimer.
		/// Timers_StartToolTipTimer relies on this method having run.
		/// </summary>
		private void Init_Timers()
		{
			SafeInvokeHelper = this;
			_mouseDownTimer = new HiPerfTimer();
			_toolTipTimer = new UITimerWorker(_Tooltip_DefaultInterval);
			_toolTipTimer.Tick += new EventHandler(_toolTipTimer_Elapsed);
			_mouseWheelTimer = new UITimerWorker(5);
			_mouseWheelTimer.Tick += new EventHandler(_mouseWheelTimer_Elapsed);
			_altKeyTimer = new UITimerWorker(5);
			_altKeyTimer.Tick += new EventHandler(_altKeyTimer_Tick);
			_scrollModeTimer = new UITimerWorker(25);
			_scrollModeTimer.Tick += new EventHandler(_scrollModeTimer_Elapsed);
		}

		/// <summary>
		/// Each timer is detached from its handler, stopped and nulled. The null checks cover the
		/// lazily created timers that may never have existed and let later calls skip timers
		/// already released.
		/// </summary>
		private void Dispose_Timers()
		{
			_mouseDownTimer = null;

			if (_zoomSessionTimer != null)
			{
				_zoomSessionTimer.Tick -= new EventHandler(_zoomSessionTimer_Elapsed);
				_zoomSessionTimer.Stop();
				_zoomSessionTimer = null;
			}

			if (_altKeyTimer != null)
			{
				_altKeyTimer.Tick -= new EventHandler(_altKeyTimer_Tick);
				_altKeyTimer.Stop();
				_altKeyTimer = null;
			}

			if (_mouseWheelTimer != null)
			{
				_mouseWheelTimer.Tick -= new EventHandler(_mouseWheelTimer_Elapsed);
				_mouseWheelTimer.Stop();
				_mouseWheelTimer = null;
			}

			if (_delayedMouseMoveTimer != null)
			{
				_delayedMouseMoveTimer.Tick -= new EventHandler(_delayedMouseMoveTimer_Tick);
				_delayedMouseMoveTimer.Stop();
				_delayedMouseMoveTimer = null;
			}

			if (_scrollModeTimer != null)
			{
				_scrollModeTimer.Tick -= new EventHandler(_scrollModeTimer_Elapsed);
				_scrollModeTimer.Stop();
				_scrollModeTimer = null;
			}

			if (_toolTipTimer != null)
			{
				_toolTipTimer.Tick -= new EventHandler(_toolTipTimer_Elapsed);
				_toolTipTimer.Stop();
				_toolTipTimer = null;
			}
		}

		private void Timers_StartDelayedMouseMoveTimer()
		{
			// Created on first use and kept afterwards. Its tick handler stops it first, so each
			// start produces a single tick.
			if (_delayedMouseMoveTimer == null)
			{
				_delayedMouseMoveTimer = new UITimerWorker(5);
				_delayedMouseMoveTimer.Tick += new EventHandler(_delayedMouseMoveTimer_Tick);
			}

			_delayedMouseMoveTimer.Start();
		}

		private void Timers_CreateZoomSessionTimer()
		{
			// Only creates the timer, leaving it to the caller to start it; repeated calls keep
			// the existing instance.
			if (_zoomSessionTimer != null)
				return;

			_zoomSessionTimer = new UITimerWorker(_ZoomSessionInterval);
			_zoomSessionTimer.Tick += new EventHandler(_zoomSessionTimer_Elapsed);
		}

		private void Timers_StopZoomSessionTimer()
		{
			if (_zoomSessionTimer != null)
			{
				if (_zoomSessionTimer.Enabled)
				{
					_zoomSessionTimer.Stop();
				}
			}
		}

		protected void Timers_StopToolTipTimer()
		{
			// This is a no-op when the tooltip timer was never created or is not running.
			if (_toolTipTimer == null)
			{
				return;
			}

			if (!_toolTipTimer.Enabled)
			{
				return;
			}

			_toolTipTimer.Stop();
		}

		protected void Timers_StartToolTipTimer()
		{
			// An enabled timer is stopped and started again rather than left running from an
			// earlier call.
			if (_toolTipTimer.Enabled)
			{
				_toolTipTimer.Stop();
			}
			_toolTipTimer.Start();
		}

		private void _altKeyTimer_Tick(object sender, System.EventArgs e)
		{
			// The timer polls the modifier state while _isAltDown is set and stops itself once the
			// flag is clear.
			if (!_isAltDown)
			{
				_altKeyTimer.Stop();
				return;
			}

			if ((ModifierKeys & Keys.Alt) == 0)
			{
				// Alt Key was released but the KeyUp event never got to the canvas
				_altKeyTimer.Stop();
				_isAltDown = false;

				if (!IsFlyMode)
				{
					Cursor = Cursors.Default;
				}

				// A synthetic Alt KeyUp goes through OnKeyUp, as if the real event had arrived;
				// the cursor is reset only outside fly mode.
				KeyEventArgs keUp = new KeyEventArgs(Keys.Alt);
				this.OnKeyUp(keUp);
			}
		}

		/// <summary>
		/// Applies wheel input gathered in oAccumelatedWheelDelta once oWheeling reports the wheel
		/// at rest. The delta is either applied as zoom (Ctrl alone), handed to the current
		/// scrollable element, or used to scroll the canvas vertically (no modifier) or
		/// horizontally (Shift).
		/// </summary>
		protected virtual void _mouseWheelTimer_Elapsed(object sender, EventArgs e)
		{
			//If we're still scrolling wheel, exit 
			if (oWheeling)
				return;

			if (oDisposed)
				return;

			if (_mouseWheelTimer == null || !_mouseWheelTimer.Enabled)
				return;

			if (IsSingleContainer)
				return;

			#region Open/Close Popup

			// Open canvas popups are closed before any wheel input is applied.
			CloseAllCanvasPopups(MouseButtons.None);

			#endregion

			int delta = oAccumelatedWheelDelta;

			bool doRefresh = true;

			#region Zoom

			// Only Ctrl with no other modifier zooms, and only when oAllowZoom is set. The canvas
			// point under the cursor is measured before and after the zoom change, and the scroll
			// position is shifted by the difference so that point stays under the cursor.
			if (((ModifierKeys == Keys.Control) && (oAllowZoom)))
			{
				#region Zoom out / zoom in
				Point pPosition = ConvertAbsoluteToCanvas(PointToClient(Cursor.Position));

				// The factor grows by _ZoomDelta per wheel unit. Rounding amt*100 and dividing by
				// 100 keeps two decimals, so 1.126 becomes 1.13. The result is then clamped to the
				// _ZoomMin to _ZoomMax range.
				float amt = oZoomFactor + _ZoomDelta * delta;
				amt = (int)Math.Round(amt * 100) / (float)100;
				amt = Math.Min(Math.Max(amt, _ZoomMin), _ZoomMax);

				oZoomFactor = amt;
				OnZoomFactorChanged(new ZoomFactorChangedEventArgs(oZoomFactor), false);

				// Get new position of the point
				Point pPosition2 = ConvertAbsoluteToCanvas(PointToClient(Cursor.Position));

				// Apply compensation
				Point pSp = this.CustomScrollPosition;
				// For example, if the point under the cursor was at canvas x 400 before the zoom
				// and 360 after it, pSp.X is lowered by 40.
				pSp.X -= (pPosition.X - pPosition2.X);
				pSp.Y -= (pPosition.Y - pPosition2.Y);
				this.CustomScrollPosition = pSp;
				#endregion // Zoom out/Zoom in
			}
			else
			{
				bool handled = false;

				// The stored wheel event is rebuilt in canvas coordinates, and the accumulated
				// delta is used as its wheel amount.
				Point pAbs = ConvertAbsoluteToCanvas(oLastMouseWheelArgs.X, oLastMouseWheelArgs.Y);
				MouseEventArgs mea = new MouseEventArgs(oLastMouseWheelArgs.Button, oLastMouseWheelArgs.Clicks, pAbs.X, pAbs.Y, delta);

				// The current scrollable element takes the wheel only when events propagate and it
				// overflows in the requested direction: taller than its client area with no
				// modifier, or wider with Shift alone. Otherwise the canvas scrolls.
				IScrollable scrollable = oManager.CurrentIScrollable;
				if (scrollable != null && oPropagateEvents)
				{
					GraphicElementBase ge = scrollable as GraphicElementBase;
					if (ge != null)
					{
						Size cSize = scrollable.ClientSize;
						Size rSize = scrollable.RealSize;
						if (((rSize.Height > cSize.Height) && ModifierKeys == Keys.None) || ((rSize.Width > cSize.Width) && ModifierKeys == Keys.Shift))
						{
							GraphicElementBase geb = scrollable as GraphicElementBase;
							geb.TriggerMouseWheel(mea);
							handled = true;
						}
					}
				}

				if (!handled)
				{
					#region Scroll (Vertical / Horizontal)

					if (ModifierKeys == Keys.None)
					{
						#region Vertical scroll
						// With the scrollbar disabled there is nothing to scroll; the timer stops
						// and the accumulated delta is left untouched.
						if (!_vsbar.Enabled && _mouseWheelTimer.Enabled)
						{
							_mouseWheelTimer.Stop();
							return;
						}

						Point pSp = this.CustomScrollPosition;

						// Update value
						int newVer = pSp.Y + GetScrollValue(delta);
						// Canvas scroll positions run from 0 at the top down to -MaximumVScroll.
						// For example, pSp.Y -50 plus a step of 120 gives 70, which is clamped to
						// 0.
						if (newVer > 0)
							newVer = 0;
						if (newVer < (-1 * this.MaximumVScroll))
							newVer = (-1 * this.MaximumVScroll);

						UpdateScrollPosition(new Point(pSp.X, newVer), false, false);
						#endregion // Vertical scroll
					}
					else if (ModifierKeys == Keys.Shift)
					{
						#region Horizontal scroll
						// Horizontal scroll
						if (!_hsbar.Enabled && _mouseWheelTimer.Enabled)
						{
							_mouseWheelTimer.Stop();
							return;
						}

						Point pSp = this.CustomScrollPosition;

						// Update value
						int newHor = pSp.X + GetScrollValue(delta);
						// Same clamping as the vertical case: into the range -MaximumHScroll to 0.
						if (newHor > 0)
							newHor = 0;
						if (newHor < (-1 * this.MaximumHScroll))
							newHor = (-1 * this.MaximumHScroll);

						UpdateScrollPosition(new Point(newHor, pSp.Y), false, false);
						#endregion // Horizontal scroll
					}

					#endregion // Scroll (Vertical / Horizontal)
				}
			}

			#endregion // Zoom

			// If no wheel input arrived while this tick ran, the canvas is repainted and the timer
			// stops. Otherwise only the consumed part is subtracted: 120 taken while the total
			// grew to 240 leaves 120 for the next tick.
			if (delta == oAccumelatedWheelDelta)
			{
				if (doRefresh)
				{
					Invalidate(true);
					Update();
				}
				_mouseWheelTimer.Stop();
				return;
			}
			oAccumelatedWheelDelta -= delta;
		}


		protected virtual void _toolTipTimer_Elapsed(object sender, EventArgs e)
		{
			// One-shot: the timer is stopped, then a hover is raised at the last recorded mouse
			// position with the mouse buttons currently pressed.
			if (oDisposed)
			{
				return;
			}

			Timers_StopToolTipTimer();
			MouseEventArgs mea = new MouseEventArgs(Control.MouseButtons, 0, oLastMousePosition.X, oLastMousePosition.Y, 0);
			this.ElementsManager.TriggerMouseHover(mea);
		}

		/// <summary>
		/// Calculate scrolling delta value
		/// </summary>
		private int GetScrollModeDeltaValue(int delta, int maxScrollValue)
		{
			// Maps the pointer's offset from the anchor to a step on a quarter-sine curve. Below
			// 24 pixels the step is 0, and at 768 or more it reaches the full maxScrollValue. For
			// example, delta -384 gives v 0.5 and sin(315°) ≈ -0.707, so t ≈ 0.293; with
			// maxScrollValue 200 the result is -59.
			int absDelta = Math.Abs(delta);

			// Scrolling mouse dead zone
			if (absDelta < 24)
				return 0;

			
			int sign = Math.Sign(delta);

			// div by 768 = scroll at max speed when mouse/screen distance is 768
			float v = Math.Min(1, absDelta / 768f);
			// starting sin at 270 degrees means that the funcion will be always negative or 0 (0 <= v <= 1)
			// therefor the result of 1 + sin will go from 0 to 1 
			// so when v = 0 the mouse speed will be 0 
			// and when v = 1 the mouse speed will be 100% for the value passed in (maxScrollValue = scrollBar.Maximum / largechange)
			// decrease / increase angle to tematize the scroll effect smaller / shorter values lead to a more smooth curve
			float t = 1 + (float)Math.Sin((270 + v * 90) * Math.PI / 180);
			t = (int)Math.Round(t * maxScrollValue);

			// sign is applyied after the calc is done to increase performance eliminating potentially, 
			// unnecessary calcs if we bascially always remove the sign prior to aply calcs 
			t = sign * t;

			return ((int)t);
		}

		private void _scrollModeTimer_Elapsed(object sender, EventArgs e)
		{
			// The pointer is measured against _scrollModePosition. The target is the chosen
			// scrollable element when it can scroll, otherwise the canvas itself.
			Point p = PointToClient(Control.MousePosition);

			if (_scrollModeScrollable != null && _scrollModeScrollable.CanScroll)
			{
				int dx = GetScrollModeDeltaValue(p.X - _scrollModePosition.X, _scrollModeScrollable.MaxHorizontalValue);
				int dy = GetScrollModeDeltaValue(p.Y - _scrollModePosition.Y, _scrollModeScrollable.MaxVerticalValue);

				// Inside the dead zone nothing scrolls, and TickCount is reset to zero.
				if (dx == 0 && dy == 0)
				{
					_scrollModeTimer.TickCount = 0;
					return;
				}

				Point pt = _scrollModeScrollable.ScrollPosition;
				// ScrollPosition is stored negated, so it is flipped to positive, moved by the
				// step, clamped to 0..max and negated again. For example, Y -100, dy 30 and max
				// 500 give y 130 and a new Y of -130.
				int x = Math.Min(Math.Max(0, -pt.X + dx), _scrollModeScrollable.MaxHorizontalValue);
				int y = Math.Min(Math.Max(0, -pt.Y + dy), _scrollModeScrollable.MaxVerticalValue);
				_scrollModeScrollable.ScrollPosition = new Point(-x, -y);
			}
			else
			{
				Point pt = CustomScrollPosition;
				int dx = GetScrollModeDeltaValue(p.X - _scrollModePosition.X, MaximumHScroll);
				int dy = GetScrollModeDeltaValue(p.Y - _scrollModePosition.Y, MaximumVScroll);

				if (dx == 0 && dy == 0)
				{
					_scrollModeTimer.TickCount = 0;
					return;
				}

				// Same flip-and-clamp against the canvas limits, applied through
				// UpdateScrollPosition.
				int x = Math.Min(Math.Max(0, -pt.X + dx), MaximumHScroll);
				int y = Math.Min(Math.Max(0, -pt.Y + dy), MaximumVScroll);

				UpdateScrollPosition(new Point(-x, -y), true, true);
			}
		}

		private void _zoomSessionTimer_Elapsed(object sender, EventArgs e)
		{
			// While Ctrl is held the zoom session stays open and the fly-mode cursor is kept. The
			// first tick after Ctrl is released ends fly mode, stops the timer, raises the
			// end-of-session event and repaints.
			if ((ModifierKeys & Keys.Control) != 0)
			{
				if (Cursor != _flyModeCursor)
				{
					Cursor = _flyModeCursor;
				}
				return;
			}

			EndFlyMode();

			Timers_StopZoomSessionTimer();

			if (_evtEndZoomSession != null)
			{
				// The handler is copied to a local variable before it is invoked.
				EventHandler eh = _evtEndZoomSession;
				eh(this, EventArgs.Empty);
			}
			Invalidate();
		}

		private void _delayedMouseMoveTimer_Tick(object sender, EventArgs e)
		{
			// Stopping first makes this a single delayed tick, which replays a button-less mouse
			// move at the pointer's current client position.
			_delayedMouseMoveTimer.Stop();

			Point pt = PointToClient(Control.MousePosition);
			ConvertAbsoluteToCanvas(pt);
			this.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, pt.X, pt.Y, 0));
		}

		#endregion //Timers Management

		#region Drawing Management

		private void Dispose_Drawing()
		{
			// Releases the GDI objects created by Init_Drawing and UpdateCanvasBackgroundImage;
			// each field is nulled so later calls skip it.
			if (_timeline != null)
			{
				_timeline.Dispose();
				_timeline = null;
			}

			if (_backgroundImage != null)
			{
				_backgroundImage.Dispose();
				_backgroundImage = null;
			}

			if (_pageBreaksPen != null)
			{
				_pageBreaksPen.Dispose();
				_pageBreaksPen = null;
			}

			if (_gridLinesPen != null)
			{
				_gridLinesPen.Dispose();
				_gridLinesPen = null;
			}

			if (_backgroundPicture != null)
			{
				_backgroundPicture.Dispose();
				_backgroundPicture = null;
			}
		}

		private void Init_Drawing()
		{
			InitPens();
			InitBrushes();

			_timeline = new LanveRel.Visualization.Canvas.Timeline.Timeline(this);
			// The background picture exists only for canvases that are not single containers;
			// UpdateCanvasBackgroundImage and DrawCanvasBackground return before using it in that
			// case.
			if (!IsSingleContainer)
				_backgroundPicture = new CanvasBackground();

			_focusIndicator = new FocusIndicator(this);

			_scrollModeImage = ResourceExtractor.GetImage("Visualization.scroll_mode.png");
		}

		private void InitBrushes()
		{
		}

		private void InitPens()
		{
			// A pen of width 0 always draws one pixel wide whatever the Graphics transform; both
			// pens draw 2-on, 2-off dashes.
			_pageBreaksPen = new Pen(Color.Navy, 0);
			_pageBreaksPen.DashPattern = new float[] { 2, 2 };

			_gridLinesPen = new Pen(CanvasGridLinesColor, 0);
			_gridLinesPen.DashPattern = new float[] { 2, 2 };
		}

		/// <summary>
		/// Gets the Timeline control
		/// </summary>
		public LanveRel.Visualization.Canvas.Timeline.Timeline Timeline
		{
			get
			{
				return _timeline;
			}
		}

		/// <summary>
		/// Gets if the canvas is currently capturing
		/// </summary>
		public bool CapturingCanvas
		{
			get
			{
				return _capturingCanvas;
			}
		}

		public Color CanvasBackgroundColor
		{
			get
			{
				// The theme's Document main color is used when a theme is set, otherwise
				// _DefaultBackground.
				Color c = _DefaultBackground;
				if (Theme != null)
				{
					c = Theme.GetColorDef(ThemeBodyColorDefs.Document).MainColor;
				}

				return c;
			}
		}

		public bool SuspendDrawing
		{
			get
			{
				return oSuspendDrawing;
			}
			set
			{
				// Assigning the current value does nothing. Any change closes the tooltip, both
				// editors and the hint, detaches the header and disposes the old capture. When
				// suspending with SizeSettings present, a new capture is taken; an active mouse
				// selection is ended, and a visible popup's container receives the same value.
				if (value == oSuspendDrawing)
				{
					return;
				}

				_suspendDrawingCancelationPending = false;
				oSuspendDrawing = value;

				HideTooltip();
				HideTXTextWrap();
				HideTextBox();
				HideHint();

				oManager.CanvasHeader.Dettach(false);

				if (_capture != null)
				{
					_capture.Dispose();
					_capture = null;
				}

				if (value && (this.SizeSettings != null))
				{
					_capture = CaptureCanvas();
				}

				if (oMouseSelection != null)
				{
					if (this.MouseSelection.SelectionActive)
					{
						this.MouseSelection.EndSelection();
					}
				}

				if (this.PopupForm != null && this.PopupForm.Visible)
				{
					this.PopupForm.ElementContainer.SuspendDrawing = value;
				}

				Invalidate();
			}
		}

		internal bool SuspendDrawingCancelationPending
		{
			get
			{
				return _suspendDrawingCancelationPending;
			}
		}

		#endregion Drawing Management;

		#region Safe-Thread Invalidation
		/// <summary>
		/// Invalidates the part of the Canvas that contains the given Element safe to a different thread
		/// </summary>
		/// <param name="element">The element that's supposed to be contained in the region to be invalidated</param>
		public void Invalidate_Safe(GraphicElementBase element)
		{
			// Invoke runs Invalidate on the control's UI thread and waits for it to finish;
			// element must not be null.
			PrismNullArgumentException.VerifyNotNull(element, "element");

			Invoke(new SafeInvalidationHandler(Invalidate),
				new object[] { element.GetInvalidationRectangle() });
		}

		/// <summary>
		/// Invalidates the given region safe to a different thread
		/// </summary>
		/// <param name="rec">The region to be invalidated</param>
		public void Invalidate_Safe(Rectangle rec)
		{
			Invoke(new SafeInvalidationHandler(Invalidate),
				new object[] { rec });
		}

		#endregion Safe-Thread Invalidation

		#region Protected Methods
		private void UpdateCanvasBackgroundImage()
		{
			// The old bitmap is disposed first, so when the control is under 17 pixels in either
			// dimension, or is a single container, _backgroundImage stays null.
			if (_backgroundImage != null)
			{
				_backgroundImage.Dispose();
				_backgroundImage = null;
			}

			if (this.Height < 17 || this.Width < 17)
			{
				return;
			}

			if (IsSingleContainer)
				return;

			// The bitmap is one pixel larger than the control, in premultiplied ARGB, and
			// DrawCanvasBackground draws it at (-1, -1).
			Rectangle myArea = new Rectangle(Point.Empty, this.Size + new Size(1, 1));
			_backgroundImage = new Bitmap(myArea.Width, myArea.Height, PixelFormat.Format32bppPArgb);

			using (Graphics g = Graphics.FromImage(_backgroundImage))
			{
				_backgroundPicture.RenderTo(g);
			}
		}

		private void DrawBottomRightCorner(Graphics g)
		{
			// The corner between the scrollbars is painted only when both scrollbars exist and are
			// visible.
			if (_vsbar == null || !_vsbar.Visible)
			{
				return;
			}

			if (_hsbar == null || !_hsbar.Visible)
			{
				return;
			}

			Rectangle r = BottomRightRectangle;
			using (Brush b = new SolidBrush(CanvasBackgroundDark))
			{
				g.FillRectangle(b, r);
			}

			g.DrawRectangle(CPens.GetPen(0, ThemedColors.PanelDarkColor), r);
		}

		private void DrawPageBreaks(ExtendedGraphics eg)
		{
			if (!ShowPageBreaks)
			{
				return;
			}

			if (ReadOnly)
			{
				return;
			}

			// When the pen color is within 30 of the background by ColorDelta, it is inverted so
			// the lines stay visible; the pen keeps the inverted color for later paints.
			if (CColors.ColorDelta(_pageBreaksPen.Color, CanvasBackgroundColor) < 30)
			{
				_pageBreaksPen.Color = CColors.InvertColor(_pageBreaksPen.Color);
			}

			Rectangle canvasViewport = CurrentDisplayRectangleInCanvasWorld;

			Point pLt = new Point(LeftMargin, TopMargin);

			// In autosize mode the start point comes from SizeSettings, and a 6 by 6 marker square
			// is drawn centered on it.
			if (SizeSettings != null && SizeSettings.AutoSize)
			{
				pLt = SizeSettings.GetPrintAutosizeTopLeftPoint(_pageMargin);

				Point pSp = ConvertCanvasToAbsolute(pLt);
				Rectangle r = new Rectangle(pSp.X - 3, pSp.Y - 3, 6, 6);
				eg.Graphics.FillRectangle((CBrushes.GetSolidBrush(Color.FromArgb(100, Color.Silver))), r);
				eg.Graphics.DrawRectangle(Pens.Black, r);
			}

			int nx, ny;
			nx = this.NetPrintPageSize.Width;
			ny = this.NetPrintPageSize.Height;

			// In landscape, page width and height swap.
			if (IsLandscape)
			{
				int aux = nx;
				nx = ny;
				ny = aux;
			}

			// Lines start at pLt and advance one page at a time, but only those inside the
			// viewport in canvas coordinates are drawn, at full control height. For example, with
			// start 50, page 800 and viewport 700..1700, x 50 is skipped, 850 and 1650 are drawn,
			// and 2450 ends the loop.
			while (pLt.X <= canvasViewport.Right)
			{
				if (pLt.X >= canvasViewport.X)
				{
					Point pSp = ConvertCanvasToAbsolute(pLt);
					eg.Graphics.DrawLine(_pageBreaksPen,
						pSp.X, 0,
						pSp.X, this.Height);
				}

				pLt.X += nx;
			}

			while (pLt.Y <= canvasViewport.Bottom)
			{
				if (pLt.Y >= canvasViewport.Y)
				{
					Point pSp = ConvertCanvasToAbsolute(pLt);
					eg.Graphics.DrawLine(_pageBreaksPen,
						0, pSp.Y,
						this.Width, pSp.Y);
				}

				pLt.Y += ny;
			}
		}

		private void DrawCanvasGridLines(ExtendedGraphics eg)
		{
			if (!this.DrawGridLines)
			{
				return;
			}

			if (SizeSettings == null)
				return;

			// The transform is saved and reset so the lines are drawn in plain pixel coordinates,
			// and it is restored at the end.
			Matrix mtxOriginal = eg.Graphics.Transform.Clone();
			eg.Graphics.ResetTransform();

			if (CColors.ColorDelta(_gridLinesPen.Color, CanvasBackgroundColor) < 30)
			{
				_gridLinesPen.Color = CColors.InvertColor(_gridLinesPen.Color);
			}

			Rectangle rWorld = CurrentDisplayRectangleInCanvasWorld;
			int x, y, delta;

			// Lines start one GridSize inside the SizeSettings pixel rectangle and repeat every
			// five grid cells. For example, rectangle X 0 and GridSize 10 give x 10, 60, 110 and
			// so on, drawn only strictly inside the viewport.
			x = SizeSettings.RectangleInPixels.X + GridSize;
			y = SizeSettings.RectangleInPixels.Y + GridSize;
			delta = GridSize * 5;

			while (x < rWorld.Right)//Y & X are world coordinates
			{
				if (x > rWorld.X)
				{
					Point pAbs = ConvertCanvasToAbsolute(new Point(x, 0));//Absolute - really need to scroll pos
					eg.Graphics.DrawLine(_gridLinesPen, pAbs.X, 0, pAbs.X, this.Height);
				}
				x += delta;
			}

			while (y < rWorld.Bottom)
			{
				if (y > rWorld.Y)
				{
					Point pAbs = ConvertCanvasToAbsolute(new Point(0, y));
					eg.Graphics.DrawLine(_gridLinesPen, 0, pAbs.Y, this.Width, pAbs.Y);
				}
				y += delta;
			}

			eg.Graphics.Transform = mtxOriginal;
		}

		private void DrawCanvasBackground(Graphics g, bool forceDraw)
		{
			// Skipped for single containers and, unless forceDraw is set, when SizeSettings
			// autosizes; the cached bitmap is rebuilt on the first draw after it has been cleared.
			if (IsSingleContainer)
				return;

			if ((SizeSettings != null) && (SizeSettings.AutoSize) && (!forceDraw))
				return;

			if (_backgroundImage == null)
			{
				UpdateCanvasBackgroundImage();
			}

			if (_backgroundImage != null)
			{
				g.DrawImageUnscaled(_backgroundImage, new Point(-1, -1));
			}
		}


		#endregion // Protected Methods
	}
}
