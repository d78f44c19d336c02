using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Snapping;

using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.Common.Menus;

namespace LanveRel.Visualization.Canvas
{
    public partial class Canvas 
        : UserControl
        , LanveRel.Visualization.Canvas.Interfaces.IDropable
        , Prism.Runtime.Common.DragAndDrop.IDragSource
        , LanveRel.Visualization.Canvas.Interfaces.IScrollable
	{
        #region  Events
        internal virtual void OnBeforeDrop(CancelableEventArgs e)
        {
            if(this.BeforeDrop != null)
                this.BeforeDrop(this, e);
        }
        internal virtual void OnDragDropped(ControlBoxDropEventArgs e)
        {
            if(this.DragDropped != null) 
                this.DragDropped(this, e);

            // The canvas size is recalculated after the handlers have run, so it accounts for
            // elements they added.
            this.UpdateCanvasSize();
        }
        

        internal virtual void OnFilesDragDropped(StringArrayEventArgs e)
        {
            if(this.FilesDragDropped != null) 
                this.FilesDragDropped(this, e);
        }
        internal virtual void OnFilesDragEnter(CancelableStringArrayEventArgs e)
        {
            if(this.FilesDragEnter != null) 
                this.FilesDragEnter(this, e);
        }

        internal virtual void OnDragDropFromControlBox(ControlBoxDropEventArgs e)
        {
            if(this.DragDropFromControlBox != null) 
                this.DragDropFromControlBox(this, e);

            this.UpdateCanvasSize();
        }

        protected virtual void OnZoomFactorChanged(ZoomFactorChangedEventArgs e, bool invalidate)
        {
            // Open editors and attached controls are placed in client coordinates that no longer
            // match after a zoom, so they are closed before anything is recalculated.
            if(this.oTextBox != null) // a text box is open, hide it immediately no matter what
                this.HideTextBox();

            if(this.IsInRichEditMode)
                this.HideTXTextWrap();
            if(this._currControlContainer != null)
                this._currControlContainer.DettachControlFromCanvas(); // destroy the element associated in any case as well for colliding points

            if(this._currTip != null) 
                this.HideTooltip();

            // recalc scroll bars if necessary
            this.RecalcCustomScrollBars();

            // fire the event
            if(this.ZoomFactorChanged != null) 
                this.ZoomFactorChanged(this, e);

            this.oManager.CanvasHeader.Recalc();

            // In update mode the ZoomFactorChanged event and the header recalc above still run.
            // The session timer, the synthetic mouse move and ZoomSessionUpdate are skipped.
            if(this.oUpdating) // no painting or anything if the canvas is in no update mode
            {
                if(invalidate) 
                    this.Invalidate(true);
                    
                return;
            }

            // start zoom session timer, the timer raises event if no zoom changes occur after the
            // defined (property settable) time frame
            if(this._zoomSessionTimer == null)
                this.Timers_CreateZoomSessionTimer();

            // The timer is restarted on every zoom change, so its event fires only once the zoom
            // has stayed unchanged for the configured time frame.
            this._zoomSessionTimer.Restart();

            if(this.oPropagateEvents && !this.oSuspendDrawing)
            {
                // A synthetic mouse move at the current cursor position refreshes hover and cursor
                // state for whatever element now lies under the mouse at the new zoom.
                Point p = this.PointToClient(Control.MousePosition);
                this.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
            }
            // fire the event
            if(this.ZoomSessionUpdate != null)
                this.ZoomSessionUpdate(this, e);

            if(invalidate) 
                this.Invalidate(true);
        }

        protected virtual void OnPageSizeSettingsChanged()
        {
            // The page brush is regenerated even in update mode, so the page rectangle is painted
            // correctly once updating ends.
            if(this.Theme != null && this.SizeSettings != null)
            {
                ThemeColorDef.GenerateBrush(
                    this.Theme.GetColorDef(ThemeBodyColorDefs.Page),
                    this.SizeSettings.RectangleInPixels);
            }

            // In update mode neither the refit, the redraw nor the PageSizeSettingsChanged event
            // happen.
            if(this.oUpdating) // no painting or anything if the canvas is in no update mode
                return;

            LanveRel.Visualization.Canvas.Interfaces.IAutoSize asize;
            // Only elements that implement IAutoSize with an AutoSize other than None are refitted
            // to the new page size. All other elements keep their size.
            for (int i = 0; i < this.ElementsManager.Elements.Count; i++)
            {
                asize = this.ElementsManager.Elements[i] as LanveRel.Visualization.Canvas.Interfaces.IAutoSize;
                if(asize != null && asize.AutoSize != AutoSizeTypes.None)
                    asize.TryToFitContent();
            }

            this.Invalidate(true); // alwalys redraw here

            if(this.PageSizeSettingsChanged != null)
                this.PageSizeSettingsChanged(this, EventArgs.Empty);
        }
        #endregion

        #region DragNDrop
        /*******
         Note: in the OnDragDrop, OnDragOver and OnDragEnter I handle
         files drag and drop natively, cause they are a different 
         case from elements
        *******/
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            base.OnDragEnter (drgevent);

            // Hover state is cleared before the drag starts, so an element does not stay
            // highlighted as mouse-over during the drag.
            if(this.oMouseOver) // messy when dragging something over!
                this.OnMouseLeave(EventArgs.Empty);

            // The effect is set to None first, so every early return below refuses the drop. It
            // only becomes All once all the checks pass.
            drgevent.Effect = DragDropEffects.None;

            if(this.SizeSettings == null && drgevent.Data.GetData("FileDrop") == null) // can only have freezes dragged when a canvas does not have a page settings
                return; // to begin with

            if(this.oPropagateEvents == false)
                return;

            if(this.oDisposed)
                return;

            if(drgevent.Data == null)
                return;

            if(this.FocusLessState)
                return;

            if(this.IsSingleContainer)
                return;

            try
            {
                if(this.oTextBox != null) // a text box is open, hide it immediately no matter what
                    this.HideTextBox();
                if (this.IsInRichEditMode)
                    this.HideTXTextWrap();

                drgevent.Effect = DragDropEffects.All;
                
                // The mouse position is converted to canvas coordinates before it is handed to the
                // manager and the drag manager.
                Point rpoint = this.ConvertAbsoluteToCanvas(this.PointToClient(Control.MousePosition));
                this.oManager.OnCanvasMouseDrag(rpoint); // this will change cursors if the object behind the mouse is a droppable one

                this.oDragManager.DragEnterCanvas(drgevent, rpoint);

            }
            catch (Exception ex)
            {
                ErrorReporting.ReportException(
                    new PrismExceptionWrap( ex,true, "Canvas.DragEnter"));
            }
        }

        protected override void OnDragLeave(EventArgs e)
        {
            base.OnDragLeave (e);

            if(SizeSettings == null && this.oDragManager.CurrentDragType != DragTypes.Files) // can only have freezes dragged when a canvas
                return; // does not have a page settings to begin with

            if(this.oPropagateEvents == false)
                return;

            if(this.FocusLessState)
                return;

            if(this.IsSingleContainer)
                return;

            try
            {
                this.oDragManager.DragLeaveCanvas();
                this.Invalidate();
            }
            catch (Exception ex)
            {
                ErrorReporting.ReportException(
                    new PrismExceptionWrap( ex,true, "Canvas.DragLeave"));
            }
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop (drgevent);

            if(SizeSettings == null && this.oDragManager.CurrentDragType != DragTypes.Files) // can only have freezes dragged when a canvas
                return; // does not have a page settings to begin with

            if(this.oPropagateEvents == false)
                return;

            if(this.FocusLessState)
                return;

            if(this.IsSingleContainer)
                return;

            try
            {
                // it might be that the user reset the last mouse cache while dragging
                // quickly on top of a canvas, I need to revalidate that fact
                if(this.oLastMouseDown != null)
                {
                    MovableGraphicElement _e = this.oLastMouseDown.TopLevelElement;
                    if(_e == null)
                        this.ResetLastMouseDownElement();
                }

                // save state of internal or external drag an drop before processing it, cause it will get resetted on the drag drop layer
                bool internalDrag = this.oDragManager.IsDraggingMovables || 
                    (this.oDragManager.IsDraggingElements)  ||
                    (this.oDragManager.IsDraggingEdge)      ||
                    (this.oDragManager.IsDraggingControlData) ||
                    (this.oDragManager.IsDraggingData);

				Point p = this.PointToClient(Control.MousePosition);
                Point rpoint = this.ConvertAbsoluteToCanvas(p);

                this.oDragManager.DragDropOnCanvas(rpoint);

                // reset the last mousedown element so the dragdrop control won't get messed up
                this.ElementsManager.CurrentObject = null;

                // The mouse-down state is cleared after the drop so the next mouse move is not
                // taken as the continuation of the drag that started it.
                this.oMouseDown = false;
                this.oLastMouseDown = null;

                // A wait cursor set by the drop processing is kept. Only otherwise is the cursor
                // reset and the delayed mouse move scheduled to restore hover state.
                if(Cursor.Current != Cursors.WaitCursor)
                {
                    this.Cursor = Cursors.Default;
                    this.Timers_StartDelayedMouseMoveTimer();
                }

                // do we have to focus on the canvas in case it was focused from an intern drag in case 
                // the drop didn't throw this canvas out of focus with a new cto?
                if(internalDrag)
                    this.Focus();
            }
            catch (Exception ex)
            {
                ErrorReporting.ReportException(
                    new PrismExceptionWrap( ex,true, "Canvas.DragDrop"));
            }
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);

            if(this.oPropagateEvents == false)
                return;

            if(SizeSettings == null && this.oDragManager.CurrentDragType != DragTypes.Files) // can only have freezes dragged when a canvas
                return; // does not have a page settings

            if(this.FocusLessState)
                return;

            if(this.IsSingleContainer)
                return;

            ExceptionHandler eh = new ExceptionHandler("Canvas.DragOver", true, false);

            if(!eh.RunSafe(new NullHandler( delegate()
            {
                // The drag reached the canvas without going through the canvas' own mouse-drag
                // start, for example from another window, so each drag-over is treated like an
                // enter until the drag manager reports IsDragging.
                if(!this.DragManager.IsDragging) // one of the arrival methods are being used, not onmousedrag
                {
                    Point rpoint = this.ConvertAbsoluteToCanvas(this.PointToClient(Control.MousePosition));
                    this.oManager.OnCanvasMouseDrag(rpoint); // this will change cursors if the object behind the mouse is a droppable one

                    this.oDragManager.DragEnterCanvas(drgevent, rpoint);

                    return;
                }

                if(this.oDragManager.AllowDrop)
                    drgevent.Effect = DragDropEffects.Move;
                else
                    drgevent.Effect = DragDropEffects.None;

                Point p       = this.PointToClient(Control.MousePosition);
                Point rpoint2 = this.ConvertAbsoluteToCanvas(p);
                if (this.oDragManager.IsDraggingData || this.oDragManager.IsDraggingEdge)
                    this.oManager.OnCanvasMouseDrag(rpoint2);
              
                this.oDragManager.DraggingOverCanvas(rpoint2);

            })))
            {
                // On failure the report gets extra context: the offered data formats, the current
                // object type and the dropable sub element type. For example: "DataFormat#0:
                // FileDrop, DataFormat#1: X, Current Object: Y".
                StringBuilder sb = new StringBuilder();
                if(drgevent.Data != null)
                {
                    string[] names = drgevent.Data.GetFormats();
                    if(names == null || names.Length == 0)
                        sb.Append("DataFormat: No Formats");
                    else
                    {
                        for (int j = 0; j < names.Length; j++)
                        {
                            sb.Append("DataFormat#");
                            sb.Append(j.ToString());
                            sb.Append(": ");
                            sb.Append(names[j]);
                            sb.Append(", ");
                        }
                    }
                }
               
                if(this.oManager.CurrentObject != null)
                {
                    sb.Append("Current Object: ");
                    sb.Append(this.oManager.CurrentObject.GetType().Name);
                    sb.Append(Environment.NewLine);
                }

                if(this.oManager.CurrentDropableSubElement != null)
                {
                    sb.Append("Current SubElement: ");
                    sb.Append(this.oManager.CurrentDropableSubElement.GetType().Name);
                }
                eh.LastExceptionWrap.AdditionalInfo = sb.ToString();
                ErrorReporting.ReportException(eh.LastExceptionWrap);
            }
        }
        #endregion
        
        #region Cursors
        public override Cursor Cursor
        {
            get
            {
                return base.Cursor;
            }
            set
            {
                base.Cursor = value;
                // A wait cursor is also applied to a visible popup's element container, so the
                // wait state shows there too.
                if(value == Cursors.WaitCursor && this.PopupForm != null && this.PopupForm.Visible)
                    this.PopupForm.ElementContainer.Cursor = value;
            }
        }
        #endregion

        #region Canvas Drawing, Events Etc.
        public override RightToLeft RightToLeft
        {
            get
            {
                return base.RightToLeft;
            }
            set
            {
                base.RightToLeft = value;
                if(this.IsSingleContainer)
                    return;
                // Both scroll bars depend on the reading direction, so they are recalculated.
                // Single container canvases skip this.
                this.RecalcVScrollBar();
                this.RecalcHScrollBar();
                this.Invalidate();
            }
        }

        protected override void WndProc(ref Message m)
        {
            try
            {
                if(false == this.DesignMode)
                {
                    // Outside the designer, message 0x14 is rewritten to message 0 before it
                    // reaches the base procedure. The base handling for 0x14 therefore never runs
                    // at run time, while the designer still gets it unchanged.
                    if(m.Msg == 0x14)
                    {
                        m.Msg = 0x0000;
                    }
                    else if(m.Msg == Prism.Runtime.Base.Win32.Msgs.WM_MOUSEWHEEL)
                    {
                        // When ReEvaluateMouseWheel returns false the wheel message is swallowed
                        // here and never reaches base.WndProc.
                        if(!Prism.Runtime.Base.Win32.Tools.ReEvaluateMouseWheel(this, ref m))
                            return;
                    }
                }

                base.WndProc (ref m);
            }
            catch (System.Exception ex)
            {
                // Any exception from message processing is reported and not rethrown, so one
                // failing message does not take down the message loop.
                ErrorReporting.ReportException(
                    new PrismExceptionWrap(ex,true, this.GetType().Name+".WndProc"));
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            try
            {
                // Scroll mode and an ongoing scale are ended when focus is lost, so neither stays
                // active without mouse input.
                this.EndScrollMode();
                if(this.Scaler.IsScaling)
                    this.Scaler.OnScaleEnd();
            }
            catch(Exception ex)
            {
                ErrorReporting.ReportException(
                    new PrismExceptionWrap( ex,true, "Canvas.LostFocus"));
            }
        }
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged (e);
            try
            {
                if(this.IsInRichEditMode)
                    this.HideTXTextWrap();

                if(this.oTextBox != null)
                    this.HideTextBox();
                // The popup is anchored to canvas coordinates that a size change makes stale, so
                // it is closed.
                if(this.oPopupForm != null) // popups contain a docking port anchor for the canvas coordinates
                    this.ClosePopup(Point.Empty, false);

                if(this.IsSingleContainer)
                    return;

                // A zero width or height is skipped, so the background picture never gets an empty
                // size.
                if(this._backgroundPicture != null && this.Width > 0 && this.Height > 0)
                {
                    this._backgroundPicture.Size = new Prodige.Drawing.FSize(this.Size);
                    this.UpdateCanvasBackgroundImage();
                }

                this.RecalcCustomScrollBars();

                if(this.oSuspendDrawing)
                {
                    if(this._capture != null && this.SizeSettings != null)
                    {
                        // While drawing is suspended the canvas shows the capture, so a new one is
                        // taken at the new size.
                        this._capture.Dispose(); // recapture the current canvas state if required
                        this._capture = this.CaptureCanvas();
                    }
                }
            }
            catch(Exception ex)
            {
                ErrorReporting.ReportException(
                    new PrismExceptionWrap( ex,true, "Canvas.SizeChanged"));
            }
        }
        #endregion

        #region IDropable
        /// <summary>
        /// Gets a value indicating whether this instance can accept the specified drag data
        /// depending on the state it currently belongs to.
        /// </summary>
        /// <param name="dd">Drag data.</param>
        /// <param name="mousePos">Mouse position.</param>
        /// <returns>true if the specified dd can be accepted in the current state; otherwise, false.</returns>
        public bool AllowDrop(DragData dd, Point mousePos)
        {
            // The result depends only on the BeforeDrop handlers. The drop is allowed when Cancel
            // is unset after they run, starting from the value given to the constructor.
            Prism.Runtime.Common.CancelableEventArgs ce = new Prism.Runtime.Common.CancelableEventArgs(true);
            OnBeforeDrop(ce);
            return !ce.Cancel;
        }

        /// <summary>
        /// Method called while the drag data is being dragged over this instance.
        /// </summary>
        /// <param name="dd">Drag data.</param>
        /// <param name="mousePos">Mouse position.</param>
        public void DragOver(DragData dd, Point mousePos)
        {
        }

        /// <summary>
        /// Method called to inform that the drag and drop sequence has found that 
        /// this instance can accept the drag data.
        /// </summary>
        /// <param name="dd">Drag data.</param>
        public void DragEnter(DragData dd)
        {
        }

        /// <summary>
        /// Method called to inform that the mouse is leaving this accepting instance
        /// during a drag and drop procedure that before indicated that this instance
        /// was as accepting its dragged data.
        /// </summary>
        public void DragLeave()
        {
        }

        /// <summary>
        /// Method called to inform that the specified drag data has been dropped
        /// while the mouse was at the specified position. This instance have declared
        /// in previous calls that this instance could accept this data when such
        /// a drop sequence happens.
        /// </summary>
        /// <param name="dd">Drag data.</param>
        /// <param name="mousePos">Mouse position.</param>
        public void DragDrop(DragData dd, Point mousePos)
        {
            // A drop without drag data, or with empty data, is ignored and raises no event.
            if(dd == null)
                return;
            if(dd.Data == null)
                return;

            this.OnDragDropped(new LanveRel.Visualization.Canvas.Common.ControlBoxDropEventArgs(this, dd, mousePos));
        }

        public bool HasTheme
        {
            get
            {
                return this.Theme != null;
            }
        }

        public virtual Theme Theme
        {
            get
            {
                return this._theme;
            }
            set
            {
                this._theme = value;
            }
        }
        void IDragSource.DragDropped(DragData dd)
        {
        }

        void IDragSource.DragCanceled(DragData dd)
        {
        }
        #endregion
        
        #region Context Menu
        const string MENUHOOKMESSAGE = "CanvasCallbackMenu";
		private void ContextMenu_HandleMouseDown()
		{
            if(this._menuMouseHook.IsInstalled)
                this._menuMouseHook.Uninstall();
            this._isMenuPoppedUp = false;
		}
        private void Init_ContextMenu()
        {
            this._menuMouseHook = new MouseHook();
            this._menuMouseHook.MouseMove += new MouseHookEventHandler(mouseHook_MouseMove);
        }
        private void Dispose_ContextMenu()
        {
            if(this._menuMouseHook.IsInstalled)
                this._menuMouseHook.Uninstall();
            // Removing a newly created delegate works because delegates compare equal by target
            // and method. After this call the hook field is null, so the method must run once and
            // only after Init_ContextMenu.
            this._menuMouseHook.MouseMove -= new MouseHookEventHandler(mouseHook_MouseMove);
            this._menuMouseHook = null;
        }
        private void RegisterMenu(PrismCustomContextMenuItems items)
        {
            // While the flag is set the menu is considered open. It is cleared by MenuClosed
            // through the callback, or by ContextMenu_HandleMouseDown.
            this._isMenuPoppedUp = true;
            items.MenuClosedCallback = new System.EventHandler(this.MenuClosed);
            // install the hook
            if(!this._menuMouseHook.IsInstalled)
                this._menuMouseHook.Install(); 
        }

        public virtual PrismCustomContextMenuItems ShowPopupMenu(string menuName, Point position)
        {
            // In focus-less state no menu is registered, the hook is not installed and null is
            // returned.
            if(this.FocusLessState)
                return null;
            PrismCustomContextMenuItems menu = new PrismCustomContextMenuItems(MENUHOOKMESSAGE, MENUHOOKMESSAGE);
            this.RegisterMenu(menu);
            return menu;
        }
        public virtual void ShowPopupMenu (PrismCustomContextMenuItems items, Point position)
        {
            if(this.FocusLessState)
                return;
            this.RegisterMenu(items);
        }
        public virtual void ShowPopupMenu (string menuName, PrismCustomContextMenuItems items, Point position)
        {
            if(this.FocusLessState)
                return;
            this.RegisterMenu(items);
        }

        public virtual PrismCustomContextMenuItems ShowPopupMenu(string menuName)
        {
            if(this.FocusLessState)
                return null;
            PrismCustomContextMenuItems menu = new PrismCustomContextMenuItems(MENUHOOKMESSAGE, MENUHOOKMESSAGE);
            this.RegisterMenu(menu);
            return menu;
        }
        public virtual void ShowPopupMenu (PrismCustomContextMenuItems items)
        {
            if(this.FocusLessState)
                return;
            this.RegisterMenu(items);
        }
        public virtual void ShowPopupMenu (string menuName, PrismCustomContextMenuItems items)
        {
            if(this.FocusLessState)
                return;
            this.RegisterMenu(items);
        }

        // is the popup menu showing flag on? (the whole canvas and all other current cto's
        // are readonly while this flag is on
        public bool IsMenuPopped
        {
            get
            {
                return this._isMenuPoppedUp;
            }
        }

		protected virtual void MenuClosed(object sender, EventArgs e)
		{
			this._isMenuPoppedUp = false;
            this._menuMouseHook.Uninstall();

            // The highlight that was shown while the menu was open is cleared before the redraw
            // below.
            if(!this.Highlight.IsEmpty)
                this.Highlight.Clear();

            // raise event
			if(this.PopupMenuClosed != null) 
				this.PopupMenuClosed(this, EventArgs.Empty);

            // redraw
            this.Invalidate();
		}

		public event EventHandler PopupMenuClosed;

        // global windows hook, to setup tooltip behaviour and disable them for inner cto's if
        // a containing cto has an open popup window
        private void mouseHook_MouseMove(object sender, MouseHookEventArgs e)
        {
            // The hook reports screen coordinates. They are converted to client coordinates only
            // once the canvas under the cursor is known.
            Prism.Runtime.Base.Win32.POINT myP = new Prism.Runtime.Base.Win32.POINT();
            myP.x = e.X;
            myP.y = e.Y;

            // get the control that the mouse is currently on to it
            IntPtr p = Prism.Runtime.Common.Win32.Hwnds.WindowFromPoint(myP);

			if(p != IntPtr.Zero)
			{
				System.Windows.Forms.Control ctrl = System.Windows.Forms.Control.FromHandle(p);
				// Only canvases receive the forwarded mouse move. Moving from one canvas to
				// another, to a non-canvas window or to no window raises a mouse leave on the
				// previously tracked canvas.
				if(ctrl != null  && ctrl is Canvas)
                {
					Canvas c         = ctrl as Canvas;
                    Point p1 = c.PointToClient(new Point(e.X,e.Y));

					// move the popup window forward if necessary!
                    c.TriggerMouseMove(new MouseEventArgs(e.Button, 0, p1.X, p1.Y, 0), this); // there might be overlap error issues here
                    // dispose last
                    if(
                        this._currCanvas != null && this._currCanvas != c)
                        this._currCanvas.TriggerMouseLeave(this);
                    // set new
                    this._currCanvas = c;
				}
				else if(this._currCanvas != null)
				{
					this._currCanvas.TriggerMouseLeave(this);
					this._currCanvas = null;
				}
			}
			else if(this._currCanvas != null)
			{
				this._currCanvas.TriggerMouseLeave(this);
				this._currCanvas = null;
			}
        }
        #endregion
        
        #region Elements Add Remove etc.
        private void Init_Elements()
        {
            // init the drag n drop manager
            this.oDragManager = new DragDropManager(this);           
            // the itemsManager that handles all the elements inside the canvas
            this.oManager = new CanvasGEManager(this);
            // init the current seletion indicator
            this.oSelections = new Selections(this);
        }

        private void Dispose_Elements()
        {
            // dispose the manager
            if(this.oManager != null)
            {
                // In single container mode the elements are cleared but not disposed here. Only in
                // the other mode does the canvas dispose them.
                if(!IsSingleContainer)
                {
                    for (int i = 0; i < oManager.Elements.Count; i++)
                        oManager.Elements[i].Dispose();
                }
                
                this.oManager.Elements.Clear();
                this.oManager = null;
            }

            // The snapper is created lazily by the Snapper property, so it may never have existed.
            if(this._snapper != null)
            {
                this._snapper.Dispose();
                this._snapper = null;
            }

            // dispose the drag n drop man
            if(this.oDragManager != null)
            {
                this.oDragManager.Dispose();
                this.oDragManager = null;
            }
        }

        private void Remove_Internal(MovableGraphicElement element)
        {
            if(element == null)
                throw new NullReferenceException("Non null element to remove");
            
            // An element that is not in this canvas is only detached from it. It is neither
            // disposed nor removed from any selection.
            if(!this.oManager.Elements.Contains(element))
            {
                element.SetCanvas(null);
                return;
            }

            // Update mode is switched on here only if it was off, and only then switched off again
            // at the end. A caller already in update mode keeps it after this returns.
            bool disa = !this.oUpdating;

            if(disa)
                this.oUpdating = true;

            // remore canvas header if item to be removed is used for that 
            if((object)this.oManager.CanvasHeader.Element == (object)element)
            {
                this.oManager.CanvasHeader.Dettach(false);
                this.Cursor = Cursors.Default;
            }

            // remove mouseover setting
            if( element.MouseOver || element.MouseOverChildren)  
            {
                // The mouse leave is raised while the element is still in the collection, so its
                // handlers still see it attached.
                element.TriggerMouseLeave(EventArgs.Empty);
                this.Cursor = Cursors.Default;
            }

            this.oManager.Elements.Remove(element); // removes from collection as well as any selection upon calling dispose below

            if(this.oSelections.Contains(element))
                this.oSelections.Remove(element);

            if(this.oManager.CurrentObject != null && this.oManager.CurrentObject == (object)element)
                this.oManager.CurrentObject = null;

            // Focus is compared by top-level element, so focus on a child of the removed element
            // is cleared as well.
            if(this.FocusedElement != null && this.FocusedElement.TopLevelElement.Equals(element))
                this.FocusedElement = null;

            // A pending mouse-down on the removed element is cancelled, including its timer, so
            // the timer does not act on a disposed element.
            if(this.oLastMouseDown == element)
            {
                this.oLastMouseDown = null;
                this.oMouseDown = false;
                this._mouseDownTimer.Stop();
            }

            // Dispose comes last, after every reference from the header, selection, current
            // object, focus and mouse-down state has been cleared.
            element.Dispose();

            if(disa)
                this.oUpdating = false;
        }

        //********
        // looks kludgy to me which is why I am looking it over everyonce in a while (20080108)
        //********
        protected virtual void TriggerElementSelectionFromUI()
        {
            if(this.FocusLessState)
                return;

            // Without a mouse selection the collection is empty, so the step only clears
            // selections, ends nothing and redraws.
            GraphicElementsCollection elements = null;
            if(this.oMouseSelection != null)
                elements = this.oManager.GetContainedElements(this.oMouseSelection.SelectionRectangle);
            else
                elements = new GraphicElementsCollection();

            bool wehav = !elements.IsEmpty;

            // The test is for Ctrl alone. Ctrl combined with Shift or Alt also clears the previous
            // selection.
            if( (Control.ModifierKeys != Keys.Control) && (this.oSelections.Count > 0)) // clear if the user isn't holding entry keys for a multiple selection
                this.oSelections.Clear();

            // clear the edge selections as well
            if(this.oEdges.SelectionCount > 0)
                this.oEdges.ClearSelection(false);

            // Edge selections are always cleared above, even when the rectangle contains no
            // element.
            if(wehav)
                this.oSelections.AddRange(elements);

            // switch around focus again - focusing leads to selection states as well as of new 20071123!
            if(wehav)
            {
                if(this.FocusedElement != null)
                    this.FocusedElement.Focused = false;

                // Focus goes to the first contained element. The previously focused element is
                // unfocused first, so only one element is focused at a time.
                elements[0].Focused = true;
                this.FocusedElement = elements[0];
            }

            // dispose the mouse selection session
            if(this.oMouseSelection != null)
                this.oMouseSelection.EndSelection();

            this.Invalidate();
        }

        public LanveRel.Visualization.Canvas.Snapping.Snapper Snapper
        {
            get
            {
                // Created on first access. After Dispose_Elements it is null again, and the next
                // access creates a new one.
                if(this._snapper == null)
                    this._snapper = new LanveRel.Visualization.Canvas.Snapping.Snapper(this);
                return this._snapper;
            }
        }

        /// <summary>
        /// Currently attached control contrainer object.
        /// </summary>
        public MovableControlContainer AttachedControlContainer
        {
            get
            {
                return this._currControlContainer;
            }
        }

        /// <summary>
        /// Gets or sets the currently focused element.
        /// </summary>
        public GraphicElementBase FocusedElement
        {
            get
            {
                return this.oManager.FocusedElement;
            }
            set
            {
                this.oManager.FocusedElement = value;
            }
        }

        /// <summary>
        /// Gets a moveable graphic element over the canvas that is currently selected.
        /// (not to be confused with focused element)
        /// </summary>
        public virtual MovableGraphicElements SelectedElements
        {
            get
            {
                return this.oSelections.SelectedElements;
            }
        }

        /// <summary>
        /// Gets the internal drag & drop management for the elements of the canvas.
        /// </summary>
        public DragDropManager DragManager
        {
            get
            {
                return this.oDragManager;
            }
        }

        /// <summary>
        /// Gets the item manager of this canvas.
        /// </summary>
        public CanvasGEManager ElementsManager
        {
            get
            {
                return this.oManager;
            }
        }

        public void FocusOnElement(MovableGraphicElement element)
        {
            // The element is scrolled to with a 32 pixel margin to the top-left. For example, a
            // document left of -100 and an element X of 250 give dx = 100 + 250 - 32 = 318.
            int dx = -oDocumentRectangle.Left + element.X - 32;
            int dy = -oDocumentRectangle.Top + element.Y - 32;

            this.UpdateScrollPosition(new Point(dx, dy), true, true);
        }
        public void FocusOnElement(string eid)
        {
            PrismNullArgumentException.VerifyNotNull(eid, "eid");

            // The eid must name a top-level element of this canvas, since the indexer result is
            // passed on directly.
            this.FocusOnElement(this.oManager.Elements[eid]);
        }

        internal bool AttachControlContainer(MovableControlContainer container)
        {
            PrismNullArgumentException.VerifyNotNull(container, "container");

            // Attaching the container that is already attached, or one without a control, returns
            // false and changes nothing.
            if(container == this._currControlContainer)
                return false;

            if(container.Control == null)
                return false;
            // if has some control then dettach prev
            if(this._currControlContainer != null)
                this.DettachControlContainer();

            this.SuspendLayout();
            this._currControlContainer = container;
            this._currControlContainer.Control.Visible = true;
            // The control is placed in client coordinates converted from the container's canvas
            // rectangle, so it only matches the current zoom and scroll. OnZoomFactorChanged
            // detaches it for that reason.
            this._currControlContainer.Control.Location = 
                this.ConvertCanvasToAbsolute(this._currControlContainer.ControlRectangleInCanvasCoords.Location);
            this._currControlContainer.Control.LostFocus += 
                new EventHandler(Control_LostFocus);
            this.Controls.Add(this._currControlContainer.Control);
            // The control is sent behind the canvas' other child controls.
            this._currControlContainer.Control.SendToBack();
            this.ResumeLayout(false);
            return true;
        }

        internal bool DettachControlContainer()
        {
            if(this._currControlContainer == null)
                return false;

            // The LostFocus handler is removed before the control leaves the canvas, so hiding it
            // cannot call back into Control_LostFocus for a container that is no longer attached.
            this._currControlContainer.Control.LostFocus -= 
                new EventHandler(Control_LostFocus);
            this.SuspendLayout();
            this.Controls.Remove(this._currControlContainer.Control);
            this.ResumeLayout(false);
            this._currControlContainer.Control.Visible = false;
            this._currControlContainer = null;
            // Focus is returned to the canvas so keyboard input does not stay with the hidden
            // control.
            this.Focus(); // hacking this one :)
            return true;
        }

        public virtual void Add (MovableGraphicElement element)
        {
            if(element == null)
                throw new NullReferenceException("Non null params");

            bool disa = !this.oUpdating;

            if(disa)
                this.oUpdating = true;

            // The canvas size is recalculated inside update mode. The redraw happens after update
            // mode is restored.
            this.oManager.Elements.Add(element);
            this.UpdateCanvasSize();

            if(disa)
                this.oUpdating = false;

            this.Invalidate();
        }

        public virtual void Remove(string[] eids, bool fireEvent)
        {
            if(eids == null || eids.Length == 0)
                return ;

            // The whole removal is cancelled before any element is touched when a
            // BeforeElementsRemoval handler cancels it.
            bool cancel = false;
            if(fireEvent)
                cancel = this.OnBeforeElementsRemoval(new CancelableEIDSEventArgs(eids, false));
            
            if(cancel)
                return;

            // void has to disable internal update mode, it will be restored after eid update of the inheriting users
            int i;
            for (i = 0; i < eids.Length; i++)
            {
                // Ids not found in the canvas are skipped silently, unlike Remove(string, bool),
                // which throws.
                if(!this.oManager.Elements.Contains(eids[i]))
                    continue;

                this.Remove_Internal(this.oManager.Elements[eids[i]]);
            }

            // Only the size update runs in update mode here, since Remove_Internal already manages
            // update mode per element.
            bool disa = !this.oUpdating;
            if(disa)
                this.oUpdating = true;


            this.UpdateCanvasSize();

            if(disa)
                this.oUpdating = false;

            // Without fireEvent this overload does not redraw. ElementsRemoved reports every id
            // passed in, including ones that were skipped.
            if(fireEvent)
            {
                this.OnElementsRemoved(new EIDSEventArgs(eids));
                this.Invalidate();
            }

        }
        public virtual void Remove (string eid, bool fireEvent)
        {
            if(eid == null)
                throw new NullReferenceException("Non null EID");

            // An unknown eid throws here, while the array overload ignores it.
            if(!this.oManager.Elements.Contains(eid))
                throw new InvalidOperationException("Error occured when trying to remove element, Element not found in Canvas!");

            this.Remove(this.oManager.Elements[eid], fireEvent);
        }
        public virtual void Remove (MovableGraphicElement element, bool fireEvent)
        {
            if(element == null)
                throw new NullReferenceException("Non null element to remove");

            bool cancel = false;
            if(fireEvent)
                cancel = this.OnBeforeElementsRemoval(new CancelableEIDSEventArgs(new string[] { element.EID}, false));

            if(cancel)
                return;

            this.Remove_Internal(element);
            bool disa = !this.oUpdating;
            if(disa)
                this.oUpdating = true;

            this.UpdateCanvasSize();

            if(disa)
                this.oUpdating = false;

            this.Invalidate();

            // The event is raised after the redraw and carries the single id of the removed
            // element.
            if(fireEvent)
                this.OnElementsRemoved(new EIDSEventArgs(new string[] { element.EID}));
        }

        public virtual GraphicElementBase GetElementByEID (string ParentEID, string EID)
        {
            if (EID == null)
                throw Exceptions.NullReference("EID");
            if (ParentEID == null)
                throw Exceptions.NullReference("ParentEID");

            GraphicElementBase element = null;

            // Equal ids mean a top-level element. Otherwise EID is looked up among the children of
            // the top-level ParentEID.
            if(EID.Equals(ParentEID))
                element = this.oManager.Elements[EID];
            else
            {
                element = this.oManager.Elements[ParentEID].Children[EID];
            }

            return element;
        }

        public virtual void ResizeElement(string eid, Size newSize)
        {
            // Unknown ids and elements not in this canvas are ignored silently.
            if(!this.oManager.Elements.Contains(eid))
                return;

            MovableGraphicElement element = this.oManager.Elements[eid];

            bool disa = !this.oUpdating;
            if(disa)
                this.oUpdating = true;

            // The selection points are recalculated after the size change, so selection handles
            // follow the new bounds.
            element.Size = newSize;
            // recalc selection containers..
            this.oSelections.ReCalculatePoints();

            if(disa)
                this.oUpdating = false;

            this.Invalidate();
        }

        public virtual void ResizeElement(MovableGraphicElement element, Size newSize)
        {
            if(element == null)
                return;

            if(!this.oManager.Elements.Contains(element))
                return;

            bool disa = !this.oUpdating;
            if(disa)
                this.oUpdating = true;

            element.Size = newSize;
            // recalc selection containers..
            this.oSelections.ReCalculatePoints();

            if(disa)
                this.oUpdating = false;

            this.Invalidate();
        }

        public virtual void MoveElement(string eid, Point newLoc)
        {
            if(!this.oManager.Elements.Contains(eid))
                return;

            MovableGraphicElement element = this.oManager.Elements[eid];

            bool disa = !this.oUpdating;
            if(disa)
                this.oUpdating = true;

            element.Location = newLoc;

            if(disa)
                this.oUpdating = false;

            this.Invalidate();
        }

        public virtual void MoveElement(MovableGraphicElement element, Point newLoc)
        {
            if(element == null)
                return;
            if(!this.oManager.Elements.Contains(element))
                return;

            bool disa = !this.oUpdating;
            if(disa)
                this.oUpdating = true;

            element.Location = newLoc;

            if(disa)
                this.oUpdating = false;

            this.Invalidate();
        }

        public virtual void MoveSelectedElements(int dx, int dy)
        {
            // this might come in handy as well
            if(this.oSelections.IsEmpty)
                return;

            int i;
            for (i = 0; i < this.oSelections.Count; i++)
            {
                // Locked elements stay in place but remain selected.
                if(!this.oSelections[i].Locked)
                    this.oSelections[i].Move(dx, dy, false, false);
            }
            // recalc selection containers..
            this.oSelections.ReCalculatePoints();
            // check for canvas resize yadayada..
            if(!this.UpdateCanvasSize(false))
                this.Invalidate();

            // A synthetic mouse move refreshes hover state for what lies under the cursor after
            // the move.
            Point p = this.PointToClient(Control.MousePosition);
            this.OnMouseMove(new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0));
        }
        #endregion
	}
}
