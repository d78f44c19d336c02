#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Diagnostics;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.InteropServices;

using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.CustomControls;
using DragEventArgs = System.Windows.Forms.DragEventArgs;
using Point = System.Drawing.Point;
using Microsoft.Win32;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.Common.Win32;

#endregion

namespace LanveRel.Visualization.Canvas
{
	/// <summary>
	/// This class represents the Netron Canvas.
	/// The Canvas allows the use of preconfigured working modes, like the CreationMode, the SelectionMode etc.
	/// Messages are also forwarded to these working modes.
	/// The working modes can also be configured by adding Interaction Modes, which extend their default
	/// behaviour with extra functionality, like the ContextMenuMode and the ToolTipMode.
	/// The Canvas is however, capable of using user defined/constructed working modes.
	/// Netron also allows the additional configuration of the critical modes with Critical Moda, which
	/// takes control of the messages before the (crtical) mode gets the chance to respond. One example of 
	/// a critical mode is the CreationMode.
	/// </summary>
	public partial class Canvas : UserControl, IDropable, IDragSource, IScrollable
	{
		#region Popup Related
		// This is the main windows forms instance representing the popup window.
		// Note that it could be null - to check use PopupForm!
		protected PopupForm oPopupForm;
		// This represents the sub canvas.
		protected SubCanvas oSubCanvas;
		// A message filter that determines that popups get closed
		// appropriately
		protected CanvasPopupMessageFilter oPopupMessageFilter;
		// The popup owner will be informed as soon as the popup is closed.
		// Note however, that this could also be 'null' - uses the same
		// constraint as the PopupForm method!
		protected IPopupOwner oPopupOwner;

		#endregion

		#region Popup Related Methods

		private void Dispose_Popups()
		{
			// Fetch the (top) host form (if any)
			Form tFrm = FindForm();

			// Each form is removed from the host's owned forms before it is disposed. The fields
			// are nulled, so a second call does nothing.
			if (oPopupForm != null)
			{
				if(tFrm != null)
				{
					// Remove popup from host form
					tFrm.RemoveOwnedForm(oPopupForm);
				}
				// Dispose
				oPopupForm.Dispose();
				oPopupForm = null;
			}
			if (oSubCanvas != null)
			{
				if (tFrm != null)
				{
					// Remove popup from owner...
					tFrm.RemoveOwnedForm(oSubCanvas);
					// and dispose
				}
				oSubCanvas.Dispose();
				oSubCanvas = null;
			}
			// Application message filters stay registered and keep receiving messages until
			// removed.
			if (oPopupMessageFilter != null)
			{
				// Remove message filter
				Application.RemoveMessageFilter(oPopupMessageFilter);
				oPopupMessageFilter = null;
			}
		}
		/// <summary>
		/// Since popups never get a parent, we need to
		/// use the real parent of the container.
		/// </summary>
		/// <returns>Handle to the first parent window, if non found any handle.</returns>
		private IntPtr GetTopLevelHandler()
		{
			// Use the parent...
			Form tFrm = FindForm();
			if (tFrm == null)
			{
				return new IntPtr(AppDomain.CurrentDomain.Id);
			}
			return tFrm.Handle;
		}
		/// <summary>
		/// Used to update a particular popup form with the corresponding information.
		/// </summary>
		/// <param name="element">Element to be used in the popup form.</param>
		/// <param name="minSize">The minimum size for the popup form.</param>
		/// <param name="maxSize">The maximum size for the popup form.</param>
		/// <param name="title">The title for the popup form.</param>
		private void UpdatePopupForm(ElementContainer element, Size minSize, Size maxSize, string title)
		{
			// Any visible popup or sub-canvas is closed before reuse. The hidden instance is
			// reused rather than recreated.
			if (PopupForm != null)
			{
				// Close 'stacked' popup...
				ClosePopup(Cursor.Position, false);
			}
			if (oPopupForm == null)
			{
				oPopupForm = new PopupForm(this, GetTopLevelHandler());
			}
			// The cursor and drawing state are reset before the element is handed to the popup.
			element.Cursor = System.Windows.Forms.Cursors.Default;
			element.SuspendDrawing = false;
			oPopupForm.UpdateConainedElement(element, minSize, maxSize, title, true);
		}
		/// <summary>
		/// Updates the given sub canvas with the given element. Note that
		/// we also need to provide a give title (no default title allowed!).
		/// </summary>
		/// <param name="element"></param>
		/// <param name="title"></param>
		private void UpdateSubCanvas(ElementContainer element, string title)
		{
			// Same rule as UpdatePopupForm: a visible popup of either kind is closed first, and
			// the existing instance is reused.
			if (PopupForm != null)
			{
				// Close 'stacked' popup...
				ClosePopup(Cursor.Position, false);
			}
			if (oSubCanvas == null)
			{
				oSubCanvas = new SubCanvas(this, GetTopLevelHandler());
			}
			element.Cursor = System.Windows.Forms.Cursors.Default;
			element.SuspendDrawing = false;
			((ElementContainerForm)oSubCanvas).UpdateConainedElement(element, false, false, title, true);
		}
		/// <summary>
		/// Actually display the popup...
		/// </summary>
		/// <param name="form">Popup</param>
		/// <param name="location">Target-location (upper-left corner)</param>
		/// <param name="popupOwner">The popup's owner instance (used for binding popup-state).</param>
		protected void ShowPopup(PopupForm form, Point location, IPopupOwner popupOwner)
		{
			// Quick dispose check!
			if (form.IsDisposed)
			{
				// For a disposed form the popup references are dropped and nothing is shown. No
				// closing notification later goes to an owner whose popup never appeared.
				if (form == oSubCanvas)
				{
					oSubCanvas = null;
				}
				else
				{
					oPopupForm = null;
				}
				oPopupOwner = null;
				return;
			}
			// Enable application-based message filter for popups
			oPopupMessageFilter.Popup = form;
			// Requires oPopupMessageFilter to be assigned. Popup is set before the filter is
			// added, so the filter never runs without a target.
			Application.AddMessageFilter(oPopupMessageFilter);

			// Form/popup to be displayed at a given location on the screen
			form.StartPosition = FormStartPosition.Manual;
			// ...so we can use our 'smart' check for appearing
			// on the screen (e.g. considering taskbar and other obstacles).
			Rectangle workingArea = Screen.FromHandle(this.Handle).WorkingArea;
			// The location comes in canvas coordinates. It is converted to absolute and then to
			// screen coordinates, so every comparison with workingArea uses screen pixels.
			location = PointToScreen(ConvertCanvasToAbsolute(location));

			// well, we have a problem - determines whether we have
			// extended the right 'margin' in the second try.
			bool bAdapted = false;

			// form.Right => form.Left + form.Width !!!
			if (location.X + form.Width > workingArea.Right)
			{
				// We will try to put it on its owner's left side...
				Point owner = this.PointToScreen(ConvertCanvasToAbsolute(popupOwner.PopupBounds.Right, 0));
				location.X = owner.X - form.Width;
				// Now check if we are now going over the right margin as well...
				if (location.X + form.Width > workingArea.Right)
				{
					// Well, that didn't work either, luckily we have marked
					// this try as an 'adapted'-try.
					bAdapted = true;
					// So what about pushing it even futher to the left side
					// anyways? It might overlap the owneright now but this problem
					// is easier handled on the canvas' site.
					owner = this.PointToScreen(ConvertCanvasToAbsolute(popupOwner.PopupBounds.X, 0));
					location.X = owner.X - form.Width;
				}
				// The horizontal result never goes left of screen X 1, even if the popup is wider
				// than the space left of the owner.
				if (location.X < 1)
				{
					// Check if we don't exceed left margin
					location.X = 1;
				}
			}

			// ^^ this check stops here since if we now exceed our upper/lower screen borders
			// after performing the right side's heuristic too, the control will simply get
			// adapted to the visible area...

			if (location.Y + form.Height > workingArea.Bottom)
			{
				// After a left-side placement, the popup's bottom edge lines up with the owner's
				// bottom. Otherwise its bottom edge goes to the owner's top, so it sits above the
				// owner.
				if (bAdapted)
				{
					// Move up to the bottom of the owner's bounds
					location.Y = PointToScreen(ConvertCanvasToAbsolute(0, popupOwner.PopupBounds.Bottom)).Y - form.Height;
				}
				else
				{
					// In here we can also run into a problem since we might
					// overlap our owner. We could get it just by following
					// the left-right (x-coordinate) heuristic but leaving
					// it to a simple adapt is fine too.
					location.Y = PointToScreen(ConvertCanvasToAbsolute(0, popupOwner.PopupBounds.Y)).Y - form.Height;
				}
				// As with X, the vertical result is clamped to 1. A popup taller than the space
				// above stays at the top and may cover the owner.
				if (location.Y < 1)
				{
					location.Y = 1;
				}
			}
			// Finally set the location...
			form.Location = location;

			// We need to find the parent of the popup, to which it will be
			// attached. For VIS-5539 we have to obtain the parent of 'us'; if we
			// cannot find that, we simply use our canvas as the fall-back instance.
			IPopupOwnerWindow tFrm = (FindForm() as IPopupOwnerWindow);
			// A canvas nested inside a popup has no IPopupOwnerWindow form of its own, so the root
			// canvas's form is used. ClosePopup uses the same lookup, so the open and close
			// triggers reach the same window.
			if (tFrm == null && Parent is PopupForm)
			{
				tFrm = (((PopupForm)Parent).RootCanvas.FindForm() as IPopupOwnerWindow);
			}
			if (tFrm != null)
			{
				tFrm.TriggerBeforePopupOpen(form);
				// Show
				form.Show(tFrm);
			}
			else
			{
				// Finally... Make sure the top-parent is actually this! We'll do that using
				// the now owner-less TopLevelHandler by checking its ancestry...
				IntPtr hwnd = Hwnds.GetAncestor(Handle, (uint)(GetAncestorFlags.GetRootOwner));

				// That didn't work out - just use the old version instead...
				if (hwnd == IntPtr.Zero)
				{
					// Show
					Hwnds.ShowWindow(form.Handle, (int)ShowWindowFlags.Show);
				}
				else
				{
					// Resolve parent form...
					Control tParentCtrl = Control.FromHandle(hwnd);
					if (tParentCtrl == null)
					{
						// Show
						Hwnds.ShowWindow(form.Handle, (int)ShowWindowFlags.Show);
					}
					else
					{
						// Show, ...
						form.Show(tParentCtrl);
					}
				}
			}
			// ...and give it the needed focus in order to handle
			// all messages (we will revert this later).
			form.Activate();
			form.Focus();
		}
		/// <summary>
		/// Hides the popup form if one exists and resets it reference accord internally.
		/// </summary>
		/// <param name="mousePos">Mouse position used to determine if user actually hit a popup button, like the optional retainer.</param>
		/// <param name="refresh">Indicates is popup owner has to refresh its content.</param>
		/// <returns><c>True</c> if the mouse clicred on the retainer button.</returns>
		internal bool ClosePopup(Point mousePos, bool refresh)
		{
			// Get popup
			PopupForm popup = this.PopupForm;
			// PopupForm resolves only a visible form. A hidden or not-yet-shown form counts as no
			// popup, and the filter and owner are left untouched.
			if (popup == null)
			{
				// Nothing there, nothing to retain...
				return false;
			}

			// We need to find the parent of the popup, to which it will is/was attached.
			IPopupOwnerWindow tFrm = (FindForm() as IPopupOwnerWindow);
			if (tFrm == null && Parent is PopupForm)
			{
				tFrm = (((PopupForm)Parent).RootCanvas.FindForm() as IPopupOwnerWindow);
			}
			if (tFrm != null)
			{
				tFrm.TriggerAfterPopupClose(popup);
			}

			// The return value used here is needed for the popup-retainer debacle.
			bool ret = false;

			// Remove application-based message filter for popups
			oPopupMessageFilter.Popup = null;
			Application.RemoveMessageFilter(oPopupMessageFilter);

			// Check if we are dealing with a sub-canvas (we must make sure that
			// possible sub-popups are handled too!).
			if (popup is SubCanvas)
			{
				ElementContainer tContainer = ((SubCanvas)popup).ElementContainer;

				// All 'safe' so far...
				if (tContainer != null)
				{
					// Get actual popup...
					PopupForm tPopup = tContainer.PopupForm;
					if (tPopup != null && tPopup.Visible)
					{
						// Let the sub-container handle it (to make sure that popup
						// retainer code gets used as well!). We don't refresh, since that
						// makes no sense anyway (the canvas itself is identical).
						tContainer.ClosePopup(mousePos, false);
					}
				}
			}
			// Remove owner relationship
			Form myForm = FindForm();
			if (myForm != null)
			{
				myForm.RemoveOwnedForm(popup);
			}
			// Hide
			Hwnds.ShowWindow(popup.Handle, (int)ShowWindowFlags.Hide);
			// Set the containing canvas (which is equal to this canvas) as
			// function parameter since popup-related code (like in VSDiagram!)
			// might pick some stuff from the element's root canvas - usually
			// we are dealing with the right canvas, but just in case it's not...
			OnPopupClosed(new PopupClosedEventArgs(popup));

			// Reset popup...
			((ElementContainerForm)popup).UpdateConainedElement(null, false, false, null, true);
			// Notify popup-owner that it is closed
			if (oPopupOwner != null)
			{
				// Check for retainer...
				if (!mousePos.Equals(Point.Empty))
				{
					// Make sure that the popup gets closed before refresh is called
					// since this might lead to problems with the graphixUnit resource pool
					// and the corresponding DC's.
					ret = oPopupOwner.PopupBounds.Contains(ConvertAbsoluteToCanvas(PointToClient(mousePos)));
				}
				// The owner is cleared right after notification, so each owner is told at most
				// once per popup.
				oPopupOwner.PopupClosed(refresh ? _popupOwnerRefreshCallback : null);
				oPopupOwner = null;
			}
			return ret;
		}
		#endregion

		#region Interface Accessors

		/// <summary>
		/// Determines whether a tooltip is currently displayed.
		/// </summary>
		public bool IsTooltipVisible
		{
			get
			{
				return _currTip != null;
			}
		}
		/// <summary>
		/// Determins whether a loading priority popup is currently
		/// being loaded.
		/// </summary>
		public bool IsLoadingPopup
		{
			get
			{
				// A form that exists but is not visible counts as loading. Because ClosePopup
				// hides and keeps its form, this also reports true after a popup has closed, until
				// Dispose_Popups runs.
				if (oPopupForm != null && !oPopupForm.Visible) return true;
				if (oSubCanvas != null && !oSubCanvas.Visible) return true;
				return false;
			}
		}

		/// <summary>
		/// Fetches the first visible popup form instance. This method will automatically resolve
		/// the form or <c>null</c> if such doesn't exist - or it's not visible.
		/// </summary>
		public PopupForm PopupForm
		{
			get
			{
				PopupForm ret = null;
				// oPopupForm takes priority when both forms are visible.
				if (oPopupForm != null && oPopupForm.Visible)
				{
					ret = oPopupForm;
				}
				else
				{
					if (oSubCanvas != null && oSubCanvas.Visible)
					{
						ret = oSubCanvas;
					}
				}
				return ret;
			}
		}
		/// <summary>
		/// Provides access to the data displayed by the active tooltip (if any).
		/// </summary>
		public TooltipData CurrentTooltip
		{
			get
			{
				return _currTip;
			}
		}

		#endregion

		#region Popup Handling

		/// <summary>
		/// Will display a sub-canvas as a popup. This method uses a form displaying a read-only
		/// version of a given element. Note that care should be taken to make sure that the element
		/// parameter doesn't get in conflict with Disposal comformance tests performed by the Canvas
		/// itself (in between or deferred).
		/// </summary>
		/// <param name="element">Instance of element to be used (cannot be null).</param>
		/// <param name="location">Source location for popup, the top-left corner.</param>
		/// <param name="popupOwner">The owner of this new popup, will receive a notification as soon as the popup is gone.</param>
		/// <param name="title">The title to be displayed at the popup's title bar (can be null).</param>
		/// <returns>The window handle of the SubCanvas that is used for this popup.</returns>
		public IntPtr ShowSubCanvas(ElementContainer element, Point location, IPopupOwner popupOwner, string title)
		{
			if (element == null)
			{
				// A null element returns IntPtr.Zero, and no existing popup is closed.
				return IntPtr.Zero;
			}

			UpdateSubCanvas(element, title);
			// The owner is assigned only after UpdateSubCanvas, because that call may close a
			// stacked popup through ClosePopup, which notifies oPopupOwner and then clears it.
			// Assigning first would tell the new owner that the old popup closed and then drop the
			// new owner.
			oPopupOwner = popupOwner;
			ShowPopup(oSubCanvas, location, popupOwner);
			return oSubCanvas != null ? oSubCanvas.Handle : IntPtr.Zero;
		}
		/// <summary>
		/// Shows a popup for a specified element using location, x argument as absolute canvas coordinate.
		/// </summary>
		/// <param name="element">Visual Diagram to be displayed as PopupForm.</param>
		/// <param name="location">Screen Coordinates where the PopupForm needs to be shown.</param>
		/// <param name="popupOwner">
		/// The parent ShapesContainer from the visual diagram from whom the popup form is displayed. 
		/// Cannot be <c>null</c>.
		/// </param>
		public void ShowPopup(ElementContainer element, Point location, IPopupOwner popupOwner)
		{
			ShowPopup(element, location, Size.Empty, Size.Empty, popupOwner);
		}
		/// <summary>
		/// Shows a popup for a specified element using location x argument as absolute canvas position.
		/// </summary>
		/// <param name="element">Visual Diagram to be displayed as PopupForm.</param>
		/// <param name="location">Screen Coordinates where the PopupForm needs to be shown.</param>
		/// <param name="minSize">
		/// The minimum size to which the PopupForm will resize in both height and width.
		/// </param>
		/// <param name="popupOwner">
		/// The parent ShapesContainer from the visual diagram from whom the popup form is displayed. 
		/// Cannot be <c>null</c>.
		/// </param>
		public void ShowPopup(ElementContainer element, Point location, Size minSize, IPopupOwner popupOwner)
		{
			ShowPopup(element, location, minSize, Size.Empty, popupOwner);
		}
		/// <summary>
		/// Shows a popup for a specified element using location, x argument as absolute canvas position.
		/// Additionally minimum and  maximum size is also passed. If 0,0 is passed, it won't apply any restrictions.
		/// </summary>
		/// <param name="element">Visual diagram to be displayed as PopupForm.</param>
		/// <param name="location">Screen coordinates where the PopupForm needs to be shown.</param>
		/// <param name="minSize">The minimum size to which the PopupForm will resize in both height and width.</param>
		/// <param name="maxSize">The maximum size to which the PopupForm will resize in both height and width.</param>
		/// <param name="popupOwner">
		/// The parent ShapesContainer from the visual diagram from whom the popup form is displayed. 
		/// Cannot be <c>null</c>.
		/// </param>
		/// <returns>The window handle of the PopupForm that is used for this popup.</returns>
		public IntPtr ShowPopup(ElementContainer element, Point location, Size minSize, Size maxSize, IPopupOwner popupOwner)
		{
			if (element == null)
			{
				return IntPtr.Zero;
			}

			// A disposed element is rejected before any existing popup is closed.
			if (element.IsDisposed)
			{
				return IntPtr.Zero;
			}
			UpdatePopupForm(element, minSize, maxSize, null);
			// Same order as in ShowSubCanvas: UpdatePopupForm may close the previous popup and
			// clear oPopupOwner, so the new owner is stored after it.
			oPopupOwner = popupOwner;
			ShowPopup(oPopupForm, location, popupOwner);

			return oPopupForm != null ? oPopupForm.Handle : IntPtr.Zero;
		}

		/// <summary>
		/// Closes any method that was opened previously and resets the reference accordingly.
		/// </summary>
		public void ClosePopupForm()
		{
			// Point.Empty means no retainer test, and the owner gets the refresh callback.
			ClosePopup(Point.Empty, true);
		}
		/// <summary>
		/// Renders a tooltip at the current possition and with the content provided.
		/// Note that we will set the cursor's new position into the TooltipData structure,
		/// if not present already, and store those tooltip data to later act on mouse movements
		/// in a tooltip owner's context. The method <see cref="ITooltipOwner.OnMouseMove"/>
		/// returns a boolean-flag that determines whether the current tooltip should be
		/// hidden or not.
		/// </summary>
		/// <param name="tooltip">
		/// An instance of <see cref="TooltipData"/> which holds all information
		/// relevant to the tooltip to be rendered (image and content).
		/// </param>
		public virtual void ShowTooltip(TooltipData tooltip)
		{
			_currTip = tooltip;
			_ignoreNextMouseMove = true;
		}

		/// <summary>
		/// Renders a tooltip at the current possition and with the content provided.
		/// Note that we will set the cursor's new position into the TooltipData structure,
		/// if not present already, and store those tooltip data to later act on mouse movements
		/// in a tooltip owner's context. The method <see cref="ITooltipOwner.OnMouseMove"/>
		/// returns a boolean-flag that determines whether the current tooltip should be
		/// hidden or not.
		/// </summary>
		/// <param name="tooltip">
		/// An instance of <see cref="TooltipData"/> which holds all information
		/// relevant to the tooltip to be rendered (image and content).
		/// </param>
		/// <param name="interval">
		/// The amount of miliseconds to wait before showing a tooltip.
		/// </param>
		public virtual void ShowTooltipDelayed(TooltipData tooltip, int interval)
		{
			_currTip = tooltip;
		}

		/// <summary>
		/// Determines whether a tooltip is currently displayed *AND* it is
		/// displayed for the specified object.
		/// </summary>
		/// <param name="o">Checked object.</param>
		/// <returns><c>True</c> if tooltip is displayed for object, <c>false</c> otherwise.</returns>
		public bool IsTooltipVisibleFor(object o)
		{
			// Compared by reference. A null object never matches.
			return (_currTip != null && o != null && _currTip.Source == o);
		}
		/// <summary>
		/// Hides the currently displayed tooltip.
		/// </summary>
		public virtual void HideTooltip()
		{
			_currTip = null;
			// Special case for showing tooltips using a timer.
			if (_toolTipTimer.Enabled)
			{
				// The timer is stopped only if it is running, so a pending delayed tooltip does
				// not appear after hiding.
				Timers_StopToolTipTimer();
			}
		}
		/// <summary>
		/// Simple event handler for refreshing the parent if needed.
		/// </summary>
		/// <param name="sender">Sender instance (usually the parent).</param>
		/// <param name="e">Event arguments.</param>
		private void PopupForm_Closed_Refresh(object sender, System.EventArgs e)
		{
			// We have to ensure that the parent get's refreshed after the
			// popup is gone... that's what we are doing here.
			Form pParent = FindForm();
			// Without a host form nothing is refreshed.
			if (pParent != null)
			{
				pParent.Refresh();
			}
		}
		#endregion

		#region Properties

		/// <summary>
		/// Determines or sets whether the canvas will be layed out in landscape mode.
		/// </summary>
		public bool IsLandscape
		{
			get
			{
				return _isLandscape;
			}
			set
			{
				_isLandscape = value;
			}
		}

		/// <summary>
		/// Gets or sets the netPrintPageSize property
		/// </summary>
		public Size NetPrintPageSize
		{
			get
			{
				return _printPageSize;
			}
			set
			{
				_printPageSize = value;
			}
		}
		/// <summary>
		/// Gets or sets the showPageMargins property.
		/// This indicates whether the page margins will be drawn
		/// as solid lines on the canvas.
		/// </summary>
		public bool ShowPageMargins
		{
			get
			{
				return _showPageMargins;
			}
			set
			{
				_showPageMargins = value;
				Invalidate();
			}
		}
		/// <summary>
		/// Gets or sets the showPageBreaks property.
		/// This indicates whether the page breaks will be drawn
		/// using dashed (vertical) lines on the canvas.
		/// </summary>
		public bool ShowPageBreaks
		{
			get
			{
				return _showPageBreaks;
			}
			set
			{
				_showPageBreaks = value;
				Invalidate();
			}
		}
		/// <summary>
		/// Gets or sets the rightMargin property.
		/// </summary>
		public int RightMargin
		{
			get
			{
				return _rightMargin;
			}
			set
			{
				_rightMargin = value;
			}
		}
		/// <summary>
		/// Gets or sets the bottomMargin property.
		/// </summary>
		public int BottomMargin
		{
			get
			{
				return _bottomMargin;
			}
			set
			{
				_bottomMargin = value;
			}
		}
		/// <summary>
		/// Gets or sets the topMargin property.
		/// </summary>
		public int TopMargin
		{
			get
			{
				return _topMargin;
			}
			set
			{
				_topMargin = value;
			}
		}
		/// <summary>
		/// Gets or sets the leftMargin property.
		/// </summary>
		public int LeftMargin
		{
			get
			{
				return _leftMargin;
			}
			set
			{
				_leftMargin = value;
			}
		}
		/// <summary>
		/// Gets or sets the allowFocus property.
		/// </summary>
		public bool AllowFocus
		{
			get
			{
				return _allowFocus;
			}
			set
			{
				_allowFocus = value;
			}
		}
		/// <summary>
		/// Gets or sets the gridSize property.
		/// </summary>
		public int GridSize
		{
			get
			{
				return _gridSize;
			}
			set
			{
				_gridSize = value;
				OnGridSizeChanged();
				Invalidate();
			}
		}
		/// <summary>
		/// Gets or sets the pageMargin property.
		/// </summary>
		public int PageMargin
		{
			get
			{
				return _pageMargin;
			}
			set
			{
				_pageMargin = value;
			}
		}
		/// <summary>
		/// Determines defaults settings for canvas (page, gridline, margins and level of detail).
		/// </summary>
		public virtual PageSizeSettings SizeSettings
		{
			get
			{
				return oSizeSettings;
			}
			set
			{
				oSizeSettings = value;
				// Update available size...
				UpdateCanvasSize();
				// any other situations to update canvas during different mode
				OnPageSizeSettingsChanged();
			}
		}
		/// <summary>
		/// Determins zoom factor from the view.
		/// </summary>
		public virtual float ZoomFactor
		{
			get
			{
				return oZoomFactor;
			}
			set
			{
				// When zoom is disallowed the request is dropped silently and no event is raised.
				// Otherwise the event fires even if the clamped value equals the current one.
				if (!oAllowZoom)
					return;
				// Example: with _ZoomMin 0.25 and _ZoomMax 4, a request of 8 stores 4 and a
				// request of 0.1 stores 0.25.
				float adjustedZoom = Math.Min(Math.Max(value, _ZoomMin), _ZoomMax);
				oZoomFactor = adjustedZoom;
				// Inform subscribers about change in size
				OnZoomFactorChanged(new ZoomFactorChangedEventArgs(oZoomFactor), true);
			}
		}
		/// <summary>
		/// Gets or sets the drawGridLines property.
		/// </summary>
		public bool DrawGridLines
		{
			get
			{
				return _drawGridLines;
			}
			set
			{
				_drawGridLines = value;
				Invalidate();
			}
		}
		/// <summary>
		/// Gets or sets if the resizehandles are resposive (the user may resize the
		/// selected shape by dragging a resizehandle).
		/// </summary>
		public virtual bool AllowResizeDrag
		{
			get
			{
				return _allowResizeDrag;
			}
			set
			{
				_allowResizeDrag = value;
			}
		}
		/// <summary>
		/// Gets or sets whether an element will be brought the front of its hosting canvas
		/// as soon as a mouse-down event has been received.
		/// </summary>
		public virtual bool MouseDownBringToFront
		{
			get
			{
				return oMouseDownBringToFront;
			}
			set
			{
				oMouseDownBringToFront = value;
			}
		}
		/// <summary>
		/// Allow flying of items with cursor keys
		/// </summary>
		public virtual bool SupportFlyMode
		{
			get
			{
				return _supportFlyMode;
			}
			set
			{
				_supportFlyMode = value;
			}
		}
		/// <summary>
		/// Gets or sets the canvas's readonly state. Canvases marked readonly will
		/// only display their content.
		/// </summary>
		public virtual bool ReadOnly
		{
			get
			{
				return _readOnly;
			}
			set
			{
				_readOnly = value;
				// Only switching to read-only triggers cleanup. Setting false restores nothing.
				if (value)
				{
					// We have to hide the active tetbox if existing...
					if (IsInTextEditMode)
					{
						HideTextBox();
					}
					// Hide further multiline windows if existing...
					if (IsInRichEditMode)
					{
						HideTXTextWrap();
					}
					// Special case: A shape has the focus...
					if (oManager.CanvasHeader.HasElement)
					{
						// Switch from detached 'header' state into attached state to
						// force correct drawing. We need to make sure that the header
						// will be disposed correctly.
						ICanvasHeaderOwner element = oManager.CanvasHeader.Element;
						// Dettach but dot't dispose
						oManager.CanvasHeader.Dettach(false);
						// Attach again with new state.
						oManager.CanvasHeader.Attach(element);
					}
				}
			}
		}
		/// <summary>
		/// Gets or sets whether zoom is allowed (for now, to disallow zoom is enough to
		/// make all edits based on real measures).
		/// </summary>
		public virtual bool AllowZoom
		{
			get
			{
				return oAllowZoom;
			}
			set
			{
				oAllowZoom = value;
			}
		}
		/// <summary>
		/// Controls the display of edges. <c>True</c> if supports edges
		/// otherwise <c>false</c>.
		/// </summary>
		public virtual bool SupportEdges
		{
			get
			{
				return oSupportEdges;
			}
			set
			{
				oSupportEdges = value;
			}
		}
		/// <summary>
		/// Controls the display/editing of edges. <c>True</c> if edges
		/// are enabled, otherwise <c>false</c>
		/// </summary>
		public virtual bool EnableEdges
		{
			get
			{
				return oEnableEdges;
			}
			set
			{
				oEnableEdges = value;
			}
		}
		/// <summary>
		/// Gets or sets whether the element's content must be displayed
		/// while beeing dragged.
		/// </summary>
		public virtual bool ShowElementContentWhileDragging
		{
			get
			{
				return oShowContentWhileDragging;
			}
			set
			{
				oShowContentWhileDragging = value;
			}
		}
		#endregion

		#region ScrollBar Handling

		/// <summary>
		/// Initializes the custom scrollbar control and adds it to the controls collection
		/// </summary>
		private void Init_ScrollBars()
		{
			// This is our check against no-scrollbar mode!
			if (IsSingleContainer)
			{
				return;
			}
			InsertVScrollBar();
			InsertHScrollBar();
		}
		/// <summary>
		/// This removes the existing scroll bars.
		/// </summary>
		private void Dispose_Scrollbars()
		{
			RemoveVScrollBar();
			RemoveHScrollBar();
		}

		/// <summary>
		/// Used to temporarily suspend the callback that is used to push updates for
		/// the scroll positions to the parent container.
		/// </summary>
		internal bool DisableSbarsInvalidation
		{
			get
			{
				return oDisableSbarsInvalidation;
			}
			set
			{
				oDisableSbarsInvalidation = value;
			}
		}
		/// <summary>
		/// This property is used to access the scroller area.
		/// </summary>
		protected internal virtual Size CustomScrollSize
		{
			get
			{
				return oCustomScrollArea;
			}
		}
		/// <summary>
		/// Removes the HorizontalscrollBar from the controls collection.
		/// </summary>
		protected virtual void RemoveHScrollBar()
		{
			if (_hsbar != null)
			{
				CustomHorizontalScrollbar hsbar = _hsbar;
				// The field is cleared before Controls.Remove and Dispose, so code reached during
				// removal finds no scrollbar. The handlers are detached so the disposed bar holds
				// no reference back to the canvas.
				_hsbar = null;
				hsbar.MouseEnter -= MouseEnterScrollBars;
				hsbar.MouseLeave -= MouseLeaveScrollBars;
				this.Controls.Remove(hsbar);
				hsbar.Dispose();
			}
		}
		/// <summary>
		/// Removes the VerticalscrollBar from the controls collection.
		/// </summary>
		protected virtual void RemoveVScrollBar()
		{
			if (_vsbar != null)
			{
				CustomVerticalScrollbar vsbar = _vsbar;
				// Same order as RemoveHScrollBar: clear the field, detach handlers, remove,
				// dispose.
				_vsbar = null;
				vsbar.MouseEnter -= MouseEnterScrollBars;
				vsbar.MouseLeave -= MouseLeaveScrollBars;
				this.Controls.Remove(vsbar);
				vsbar.Dispose();
			}
		}
		/// <summary>
		/// Initializes the custom horizontal scrollbar control and adds it to the controls collection
		/// </summary>
		protected virtual void InsertHScrollBar()
		{
			// Does nothing if a bar already exists, so repeated initialization never adds a second
			// one.
			if (_hsbar == null)
			{
				// Suspend layout...
				this.SuspendLayout();
				_hsbar = new CustomHorizontalScrollbar(this);
				_hsbar.MouseEnter += MouseEnterScrollBars;
				_hsbar.MouseLeave += MouseLeaveScrollBars;
				this.Controls.Add(_hsbar);
				this.ResumeLayout(false);
			}
		}
		/// <summary>
		/// Initializes the custom vertical scrollbar control and adds it to the controls collection
		/// </summary>
		protected virtual void InsertVScrollBar()
		{
			if (_vsbar == null)
			{
				this.SuspendLayout();
				_vsbar = new CustomVerticalScrollbar(this);
				_vsbar.MouseEnter += MouseEnterScrollBars;
				_vsbar.MouseLeave += MouseLeaveScrollBars;
				this.Controls.Add(_vsbar);
				this.ResumeLayout(false);
			}
		}
		/// <summary>
		/// This method allows to set the custom scrollable area. A parameter determines whether
		/// to recalculate scroll sizes accordingly; optionally a redraw (for canvas and scrollbars)
		/// is started too.
		/// </summary>
		/// <param name="value">Scrollarea.</param>
		/// <param name="recalculateScrollbars">Indicates whether sbars will be recalculated or not.</param>
		/// <param name="invalidateScrollbars">Indicates whether sbars will be invalidated per see.</param>
		/// <param name="invalidateCanvas">Indicates whether ther parent will 'also' be invalidated (recommended).</param>
		internal void UpdateScrollSize(Size value, bool recalculateScrollbars, bool invalidateScrollbars, bool invalidateCanvas)
		{
			// Both axes are compared before the new size is stored. Only a changed axis is
			// recalculated or repainted.
			bool horzChanged = (value.Width != oCustomScrollArea.Width);
			bool vertChanged = (value.Height != oCustomScrollArea.Height);

			oCustomScrollArea = value;
			if (recalculateScrollbars)
			{
				if (horzChanged)
				{
					RecalcHScrollBar();
				}
				if (vertChanged)
				{
					RecalcVScrollBar();
				}
			}
			if (invalidateCanvas)
			{
				if (horzChanged || vertChanged)
				{
					// Without this the scrollbars will be out-of-sync
					Invalidate();
				}
			}
			if (invalidateScrollbars)
			{
				// We have to do this specialy since a mere invalidate on scrollbars
				// won't trigger a redraw if the action was performed from another
				// control then the scrollbars per see. We can actually only do this
				// if the changes are really needed otherwise we will get a ton of
				// useless redraws...
				if (horzChanged && _hsbar != null)
				{
					_hsbar.Invalidate();
				}
				if (vertChanged && _vsbar != null)
				{
					_vsbar.Invalidate();
				}
			}
			// Trigger size property changed...
			if (CustomScrollSizeChanged != null)
			{
				CustomScrollSizeChanged(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Updates the CustomScrollPosition. If invalidateScrollbars is true, it invalidates the scrollbars and updates appropriately.
		/// </summary>
		/// <param name="value">The new position of the scrollbar.</param>
		/// <param name="invalidateScrollbars">
		/// Boolean, determines whether the bars will be forced to repaint immediately or not.
		/// </param>
		/// <param name="invalidateCanvas">
		/// Boolean, determines whether the canvas will be forced to repaint immediately or not.
		/// </param>
		public void UpdateScrollPosition(Point value, bool invalidateScrollbars, bool invalidateCanvas)
		{
			bool changed = false;

			if (_hsbar != null)
			{
				// Scroll positions are the negated view origin. An origin of (-120, -40) puts the
				// horizontal bar at 120 and the vertical bar at 40.
				int pos = -value.X;
				// A disabled bar is forced to 0 whatever origin is requested.
				if (!_hsbar.Enabled)
				{
					// Force scroll position to be at zero...
					pos = 0;
				}
				else if (RightToLeft == RightToLeft.Yes)
				{
					// Right-to-left mirrors only the horizontal bar. With Maximum 500, an origin X
					// of -120 becomes bar position 380, and the CustomScrollPosition getter maps
					// 380 back to -120.
					pos = _hsbar.Scrollbar.Maximum - pos;
				}
				if (pos != _hsbar.Scrollbar.CurrentPosition)
				{
					changed = true;
					_hsbar.Scrollbar.UpdateCurrentPosition(pos, invalidateScrollbars);
				}
			}

			if (_vsbar != null)
			{
				int pos = -value.Y;
				// Adapt out of bounds-stuff
				if (!_vsbar.Enabled)
				{
					// Force scroll position to be at zero...
					pos = 0;
				}
				if (pos != _vsbar.Scrollbar.CurrentPosition)
				{
					changed = true;
					_vsbar.Scrollbar.UpdateCurrentPosition(pos, invalidateScrollbars);
				}
			}
			// Check redraw...
			if (changed)
			{
				if (invalidateCanvas)
				{
					// Without this the scrollbars will be out-of-sync
					Invalidate();
				}
			}
			// Trigger scroll position changed...
			OnScrollPositionChanged(new ScrollChangedEventArgs(CustomScrollPosition, ScrollBarType.None, false));
		}
		/// <summary>
		/// Recalculates the custom horizontal ScrollBar.
		/// </summary>
		internal virtual void RecalcHScrollBar()
		{
			if (_hsbar == null)
				return;

			_hsbar.SuspendLayout();

			// The bars are 16 pixels thick. For an 800x600 canvas with a visible vertical bar, the
			// horizontal bar sits at top 584 with width 784.
			int top = Height - 16;
			int width = Width;

			if (_vsbar != null && _vsbar.Visible)
			{
				width -= 16;
			}

			bool updateBounds = false;
			if (top != _hsbar.Top)
			{
				updateBounds = true;
			}
			if (width != _hsbar.Width)
			{
				updateBounds = true;
			}
			if (updateBounds)
			{
				// Keep Left/Right correspondence
				_hsbar.SetBounds(_hsbar.Left, top, width, 16);
			}

			// Forcing Dezoom to prevent rounding problems between Zoom multiplier and ScrollSize
			_hsbar.Scrollbar.PageSize = DeZoom(CustomClientSize.Width);
			_hsbar.Scrollbar.ScrollSize = oCustomScrollArea.Width;
			bool enabled = true;

			// A position beyond the current Maximum is pulled back to it.
			if (_hsbar.Scrollbar.CurrentPosition > MaximumHScroll)
			{
				_hsbar.Scrollbar.CurrentPosition = MaximumHScroll;
			}
			// Disable the scrollbar, need to be before the event raise to prevent selection issues
			// because TextBox and scrollbar at the same tlt and the textbox OnKeyUp event is raised after the CustomHorizontalScrollbar.OnKeyUp
			if (DeZoom(CustomClientSize.Width) >= oCustomScrollArea.Width)
			{
				enabled = false;
				_hsbar.Scrollbar.CurrentPosition = 0;
			}
			if (enabled != _hsbar.Enabled)
			{
				_hsbar.Enabled = enabled;
			}
			_hsbar.ResumeLayout(false);
		}
		/// <summary>
		/// Recalculates the custom vertical ScrollBar.
		/// </summary>
		internal virtual void RecalcVScrollBar()
		{
			if (_vsbar == null)
				return;

			_vsbar.SuspendLayout();

			int left = Width - 16;
			int height = Height;

			if (_hsbar != null && _hsbar.Visible)
			{
				height -= 16;
			}

			// In right-to-left layout the vertical bar sits at the left edge.
			if (RightToLeft == RightToLeft.Yes)
			{
				left = 0;
			}
			bool updateBounds = false;
			if (left != _vsbar.Left)
			{
				updateBounds = true;
			}
			if (height != _vsbar.Height)
			{
				updateBounds = true;
			}
			if (updateBounds)
			{
				// Keep Top and Height correspondence
				_vsbar.SetBounds(left, _vsbar.Top, 16, height);
			}

			// Forcing Dezoom to prevent rounding problems between Zoom multiplier and ScrollSize
			_vsbar.Scrollbar.PageSize = DeZoom(CustomClientSize.Height);
			_vsbar.Scrollbar.ScrollSize = oCustomScrollArea.Height;
			bool enabled = true;

			if (_vsbar.Scrollbar.CurrentPosition > MaximumVScroll)
			{
				_vsbar.Scrollbar.CurrentPosition = MaximumVScroll;
			}
			// Disable the scrollbar, need to be before the event raise to prevent selection issues
			// because TextBox and scrollbar at the same tlt and the textbox OnKeyUp event is raised after the CustomHorizontalScrollbar.OnKeyUp
			if (DeZoom(CustomClientSize.Height) >= oCustomScrollArea.Height)
			{
				enabled = false;
				_vsbar.Scrollbar.CurrentPosition = 0;
			}
			if (enabled != _vsbar.Enabled)
			{
				_vsbar.Enabled = enabled;
			}
			_vsbar.ResumeLayout(false);
		}
		/// <summary>
		/// This method recalculates the size of the scrollbars and adapat their bounds correctly.
		/// </summary>
		internal virtual void RecalcCustomScrollBars()
		{
			// Since we are running this method in a threaded environment we
			// need to save the recalculation for later (end-of-thread).
			if (this.InvokeRequired)
			{
				// Invoke is synchronous, so the calling thread waits until the UI thread has
				// finished the recalculation.
				this.Invoke(new MethodInvoker(RecalcCustomScrollBars));
				return;
			}
			// Allowing proper layout after resizing
			this.SuspendLayout();
			// The horizontal width depends on whether the vertical bar is visible, and the
			// vertical height depends on the horizontal one.
			RecalcVScrollBar();
			RecalcHScrollBar();
			this.ResumeLayout(false);
		}
		/// <summary>
		/// Returns the scroll value - based on the given baseValue - and factors it with the current
		/// user-preference snumber for mouse scroll lines.
		/// </summary>
		/// <param name="baseValue">Base value.</param>
		/// <returns>Modified base value.</returns>
		public int GetScrollValue(int baseValue)
		{
			// Example: 3 wheel lines and a base value of 1 give 3 * 1 * 16 = 48.
			return SystemInformation.MouseWheelScrollLines * baseValue * 16;
		}
		/// <summary>
		/// This property allows access to the 'integrated' custom vertical scrollbar if found.
		/// </summary>
		[Browsable(false)]
		public CustomVerticalScrollbar VerticalScrollbar
		{
			get
			{
				return _vsbar;
			}
		}
		/// <summary>
		/// This property allows access to the 'integrated' custom horizontal scrollbar if found.
		/// </summary>
		[Browsable(false)]
		public CustomHorizontalScrollbar HorizontalScrollbar
		{
			get
			{
				return _hsbar;
			}
		}
		/// <summary>
		/// Represents the Current CustomScrollposition
		/// </summary>
		[Browsable(false)]
		public virtual Point CustomScrollPosition
		{
			get
			{
				int hpos = 0;
				int vpos = 0;
				if (_hsbar != null)
				{
					hpos = -_hsbar.Scrollbar.CurrentPosition;
					if (RightToLeft == RightToLeft.Yes)
					{
						// Inverse of the mapping in UpdateScrollPosition. Bar position 380 with
						// Maximum 500 gives -(500 - 380) = -120.
						hpos = -(_hsbar.Scrollbar.Maximum - _hsbar.Scrollbar.CurrentPosition);
					}
				}
				if (_vsbar != null)
				{
					vpos = -_vsbar.Scrollbar.CurrentPosition;
				}
				return new Point(hpos, vpos);
			}
			set
			{
				// Update scrollbars
				UpdateScrollPosition(value, true, true);
			}
		}
		/// <summary>
		/// This property allows access to the size of the area wherein the canvas' content will
		/// be displayed. The returned size depends on the availability of a both scrollbars and
		/// adapts size accordingly.
		/// </summary>
		[Browsable(false)]
		public virtual Size CustomClientSize
		{
			get
			{
				int width = Width;
				int height = Height;
				if (_vsbar != null && _vsbar.Visible)
				{
					// Each visible bar takes its width plus one pixel. For 800x600 with both
					// 16-pixel bars, the result is 783x583.
					width -= _vsbar.Width + 1;
				}
				if (_hsbar != null && _hsbar.Visible)
				{
					height -= _hsbar.Height + 1;
				}
				return new Size(width, height);
			}
		}
		/// <summary>
		/// Returns maximum vertical scroll value. Returns 0 if no 
		/// scroll bar is available.
		/// </summary>
		[Browsable(false)]
		public virtual int MaximumVScroll
		{
			get
			{
				if (_vsbar == null)
					return 0;
				return _vsbar.Scrollbar.Maximum;
			}
		}
		/// <summary>
		/// Returns minimal vertical scroll value (zero).
		/// </summary>
		[Browsable(false)]
		public virtual int MinimumVScroll
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// Returns minimal horizontal scroll value (zero).
		/// </summary>
		[Browsable(false)]
		public virtual int MinimumHScroll
		{
			get
			{
				return 0;
			}
		}
		/// <summary>
		/// Returns maximum horizontal scroll value. Returns 0 if no 
		/// scroll bar is available.
		/// </summary>
		[Browsable(false)]
		public virtual int MaximumHScroll
		{
			get
			{
				if (_hsbar == null)
					return 0;
				return _hsbar.Scrollbar.Maximum;
			}
		}
		/// <summary>
		/// Moves the scroller to the next page down.
		/// </summary>
		public virtual void CustomScrollPageDown()
		{
			if (_vsbar != null && _vsbar.Enabled)
			{
				// Positions are negated, so subtracting LargeChange moves down. At position 100
				// with LargeChange 50, the new origin Y is -150 and the bar goes to 150.
				UpdateScrollPosition(new Point(CustomScrollPosition.X,
											  -_vsbar.Scrollbar.CurrentPosition - _vsbar.Scrollbar.LargeChange), true, true);
			}
		}
		/// <summary>
		/// Moves the scroller to the next page up.
		/// </summary>
		public virtual void CustomScrollPageUp()
		{
			if (_vsbar != null && _vsbar.Enabled)
			{
				UpdateScrollPosition(new Point(CustomScrollPosition.X,
											  -_vsbar.Scrollbar.CurrentPosition + _vsbar.Scrollbar.LargeChange), true, true);
			}
		}
		/// <summary>
		/// This event fires when the size of the scrollable area changes.
		/// </summary>
		public event EventHandler CustomScrollSizeChanged;
		/// <summary>
		/// This event fires when the scroll position changes.
		/// </summary>
		public event ScrollHandler ScrollPositionChanged;

		/// <summary>
		/// Sends a Customscrollposition changed message
		/// </summary>
		protected virtual void OnScrollPositionChanged(ScrollChangedEventArgs e)
		{
			if (oTextBox != null)
			{
				HideTextBox();
			}
			if (IsInRichEditMode)
			{
				HideTXTextWrap();
			}
			if (_currControlContainer != null)
			{
				_currControlContainer.DettachControlFromCanvas();
			}
			if (_currTip != null)
			{
				HideTooltip();
			}
			// just used when the update is done explicitly, see IScrollable.ScrollPosition
			if (oUpdating)
				return;
			if (ScrollPositionChanged != null)
			{
				ScrollPositionChanged(this, e);
			}
		}
		/// <summary>
		/// Mouseenter over scrollbars, triggers the mouseleave of the (last) ControlMode
		/// This implementation takes care that the CursorRenderers gets hidden if the mouse leaves the
		/// Canvas
		/// </summary>
		/// <param name="sender">The object that raised this event.</param>
		/// <param name="e">A System.EventArgs that contains the event data</param>
		protected virtual void MouseEnterScrollBars(object sender, EventArgs e)
		{
			if (oManager.CurrentObject != null)
			{
				// CurrentObject is cleared after its mouse-leave, so the canvas holds no object
				// under the cursor while the pointer is over a bar.
				oManager.CurrentObject.TriggerMouseLeave(EventArgs.Empty);
				oManager.CurrentObject = null;
			}
		}

		/// <summary>
		/// Mouseleave over scrollbars, triggers the mouseenter of the (last) ControlMode
		/// This implementation takes care that the CursorRenderers gets visible again if the mouse gets into the 
		/// Canvas
		/// </summary>
		/// <param name="sender">The object that raised this event.</param>
		/// <param name="e">A System.EventArgs that contains the event data</param>
		protected virtual void MouseLeaveScrollBars(object sender, EventArgs e)
		{
			if (oManager.CurrentObject != null)
			{
				// Reentering the canvas
				oManager.CurrentObject.TriggerMouseEnter(EventArgs.Empty);
			}
		}
		
		/// <summary>
		/// Indicates if scrollbars are enabled or not.
		/// </summary>
		public bool CanScroll
		{
			get
			{
				return (_vsbar != null || _hsbar != null);
			}
		}

		/// <summary>
		/// Gets the maximum vertical value of the scroll bars.
		/// </summary>
		public int MaxVerticalValue
		{
			get
			{
				return MaximumVScroll;
			}
		}
		/// <summary>
		/// Gets the maximum horizontal value of the scroll bars.
		/// </summary>
		public int MaxHorizontalValue
		{
			get
			{
				return MaximumHScroll;
			}
		}
		/// <summary>
		/// Event raised when a scroll bar event occurs
		/// </summary>
		/// <param name="type">The type of scroll bar raised in the ScrollEvent</param>
		/// <param name="silent">
		/// <c>True</c> if events are to fire normally, otherwise <c>false</c>. A silent (true) event
		/// forces the canvas to trigger a <c>ScrollPositionChanged</c> only once at the
		/// end of a multiple event run.
		/// </param>
		public void TriggerScrollPositionChanged(ScrollBarType type, bool silent)
		{
			// Close popup forms...
			if (oPopupForm != null)
			{
				// oPopupForm may exist while hidden. ClosePopup then returns at once.
				ClosePopup(Point.Empty, false);
			}
			// In a silent run the event carries false and no repaint happens. The caller is
			// expected to end the run with a non-silent call.
			OnScrollPositionChanged(new ScrollChangedEventArgs(CustomScrollPosition, type, !silent && !oDisableSbarsInvalidation));
			if (!silent && !oDisableSbarsInvalidation)
			{
				// This is executed after all scrollings are done (independently of the judgement to
				// allow to launch the scrolling using MouseWheel, buttons or other triggers)
				Invalidate(true);
				Update();
			}
		}
		/// <summary>
		/// Invalidates the scrollbars and updates them to the current position
		/// </summary>
		/// <param name="type">ScrollBarType enum choice.</param>
		public void InvalidateScrollBars(ScrollBarType type)
		{
			// Only the bar matching the type is invalidated. ScrollBarType.None invalidates
			// neither.
			if (_vsbar != null && _vsbar.Visible && type == ScrollBarType.Vertical)
			{
				_vsbar.Invalidate();
			}
			if (_hsbar != null && _hsbar.Visible && type == ScrollBarType.Horizontal)
			{
				_hsbar.Invalidate();
			}
		}
		/// <summary>
		/// Need to be called by an external object (IScrollable implementation) after the container size is changed
		/// </summary>
		public void UpdateScrollBars()
		{
			RecalcCustomScrollBars();
		}
		/// <summary>
		/// Scrollarea is the size defined for the scroll, example a container that support scrollbars
		/// is a container but as we want to show partial information, we indicate a scrollArea
		/// that should be greater than the container
		/// </summary>
		public Size RealSize
		{
			get
			{
				return CustomScrollSize;
			}
			set
			{
				// Setting RealSize recalculates and repaints both the scrollbars and the canvas
				// for any axis that changed.
				UpdateScrollSize(value, true, true, true);
			}
		}
		/// <summary>
		/// Area displayed in the control
		/// </summary>
		public Size ClientSize
		{
			get
			{
				return CustomClientSize;
			}
		}
		/// <summary>
		/// Origin of the Scrolled view
		/// </summary>
		public Point ScrollPosition
		{
			get
			{
				return CustomScrollPosition;
			}
			set
			{
				// Update scrollbars
				UpdateScrollPosition(value, true, true);
			}
		}
		#endregion

		#region Textboxes

		// This is the capture password textbox (see RedrawPaste...). It's only purpose is
		// to indicate a 'textual context copy' situation...
		private GraphicElements.RichEdit.RichEditTools _txCaptureBox;
		// This represents a mode-specific message-pump...
		private CanvasTextboxMessageFilter oTextboxMessageFilter;
		private CanvasRichTextboxMessageFilter oRichTextboxMessageFilter;
		#region TX Handling

		/// <summary>
		/// Initializes the controls used for edit the text
		/// </summary>
		private void Init_Textboxes()
		{
			// The filters are only created here. Dispose_Textboxes removes them from the
			// application list.
			oTextboxMessageFilter = new CanvasTextboxMessageFilter(this);
			oRichTextboxMessageFilter = new CanvasRichTextboxMessageFilter(this);
		}
		/// <summary>
		/// Removes the text components
		/// </summary>
		private void Dispose_Textboxes()
		{
			if (_txCaptureBox != null)
			{
				_txCaptureBox.Dispose();
				_txCaptureBox = null;
			}
			if (_txTextWrap != null)
			{
				// The wrap editor is hidden before it is disposed.
				HideTXTextWrap();
				_txTextWrap.Dispose();
				_txTextWrap = null;
			}
			if (oTextBox != null)
			{
				HideTextBox();
			}
			if (oTextboxMessageFilter != null)
			{
				// Remove message filter
				Application.RemoveMessageFilter(oTextboxMessageFilter);
				oTextboxMessageFilter = null;
			}
			if (oRichTextboxMessageFilter != null)
			{
				// Remove message filter
				Application.RemoveMessageFilter(oRichTextboxMessageFilter);
				oRichTextboxMessageFilter = null;
			}
		}
		#endregion

		#endregion
	}
}
