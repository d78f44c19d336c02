using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.ScrollBars;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;
using System.ComponentModel;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Timers;

namespace LanveRel.Visualization.Canvas
{
    /// <summary>
    /// User control to display the Canvas, supports zooming and scrolling.
    /// </summary>
    public partial class Canvas : System.Windows.Forms.UserControl, IDropable, IDragSource, IScrollable
    {
        #region Private Methods

        private MouseEventArgs GenerateCanvasMouseEvent()
        {
            Point p = this.PointToClient(Cursor.Position);
            p = ConvertAbsoluteToCanvas(p);
            // Reports the buttons held right now, with zero clicks and zero wheel delta, in canvas
            // coordinates.
            return new MouseEventArgs(Control.MouseButtons, 0, p.X, p.Y, 0);
        }

        #endregion

        //************************ MOUSE PROPERTIES ***********************
        internal GraphicElementBase LastMouseDownElement
        {
            get { return oLastMouseDown; }
        }

        /// <summary>
        /// In canvas coordinates, and reset to empty whenever the mouse enters.
        /// </summary>
        protected internal Point MouseMovementDelta
        {
            get { return oMouseMoveDelta; }
        }

        public double MouseDownDuration
        {
            get { return _mouseDownTimer.Duration; }
        }

        public bool MouseOver
        {
            get { return oMouseOver; }
        }

        //*****************************************************************
        /// <summary>
        /// Checks if the given point, which is relative to the window, 
        /// is outside the Canvas viewable area.
        /// </summary>
        /// <param name="p">Absolute point over the screen.</param>
        /// <returns>ScaleType- With all the directions relevant to the point.</returns>
        public ScaleType GetMouseOutDirection(Point p)
        {
            p = this.PointToClient(p);
            ScaleType s = ScaleType.None;
            // Directions combine as flags. A point above and to the left returns Left | Up. Points
            // on the right or bottom edge count as inside.
            if (p.X < 0)
            {
                s = s | ScaleType.Left;
            }
            if (p.Y < 0)
            {
                s = s | ScaleType.Up;
            }

            Size clientSize = CustomClientSize;

            if (p.X > clientSize.Width)
            {
                s = s | ScaleType.Right;
            }
            if (p.Y > clientSize.Height)
            {
                s = s | ScaleType.Down;
            }

            return s;
        }       

        /// <summary>
        /// Check if the given point, which is relative to the window, 
        /// are inside the Canvas viewable area.
        /// </summary>
        /// <param name="p">Absolute point over the screen.</param>
        /// <returns>True if the point is inside the Canvas, false otherwise.</returns>
        public bool IsOverCanvas(Point p)
        {
            p = this.PointToClient(p);
            // Bounds are inclusive and use CustomClientSize, so a point at exactly the width or
            // height counts as over the canvas.
            if (p.X < 0 || p.Y < 0)
                return false;
            Size clientSize = CustomClientSize;
            if (p.X > clientSize.Width || p.Y > clientSize.Height)
                return false;
            return true;
        }


        //*****************************************************************
        #region Fly Mode Management

        //************* FLY MODE METHODS ************
        private void StartFlyMode()
        {
            _isFlyMode = true;
            _flyModeAccDelta = Point.Empty;
            Cursor = _flyModeCursor;
            // The fly anchor is in screen coordinates, unlike the canvas-coordinate positions used
            // elsewhere.
            _lastFlyPosition = Cursor.Position;
            oManager.CanvasHeader.Dettach(true);
            
        }
        private void EndFlyMode()
        {
            _isFlyMode = false;
            // If Alt is still held, the Alt cursor stays and no hover refresh happens, because Alt
            // mode keeps elements out of hover.
            if (_isAltDown)
                Cursor = _altModeCursor;
            else
            {
                Cursor = Cursors.Default;
                // Sends a synthetic move at the current cursor position so hover state matches
                // whatever now lies under the cursor after panning.
                oManager.OnCanvasMouseMove(GenerateCanvasMouseEvent());
            }
        }

        private bool IsFlyMode
        {
            get { return _isFlyMode; }
        }

        private bool GetFlyModeNextScrollPosition(ref Point currentScrollPosition, int maxHorizontalValue, int maxVerticalValue)
        {
            // Sets the pan cursor again on every step so other code cannot replace it while
            // panning.
            Cursor = _flyModeCursor;
            Point lCursorPosition = Cursor.Position;
            // Accumulates screen-pixel movement since the last applied fly position. The result
            // then goes through DeZoom before the threshold test.
            _flyModeAccDelta.X += lCursorPosition.X - _lastFlyPosition.X;
            _flyModeAccDelta.Y += lCursorPosition.Y - _lastFlyPosition.Y;
            bool lModified = false;
            _flyModeAccDelta = DeZoom(_flyModeAccDelta);

            // Moves on an axis only once the accumulated value exceeds 1. The last position is
            // advanced only on the axis that moved, so small motion on the other axis keeps
            // building up.
            if (Math.Abs(_flyModeAccDelta.X) > 1)
            {
                _lastFlyPosition.X = lCursorPosition.X;

                currentScrollPosition.X += _flyModeAccDelta.X;
                _flyModeAccDelta.X = 0;
                // Scroll positions stay between -maxHorizontalValue and 0. With a maximum of 200,
                // -180 plus -40 clamps to -200, and -50 plus 80 clamps to 0.
                currentScrollPosition.X = Math.Max(Math.Min(0, currentScrollPosition.X), -maxHorizontalValue);
                lModified = true;
            }

            if (Math.Abs(_flyModeAccDelta.Y) > 1)
            {
                _lastFlyPosition.Y = lCursorPosition.Y;
                currentScrollPosition.Y += _flyModeAccDelta.Y;
                _flyModeAccDelta.Y = 0;
                currentScrollPosition.Y = Math.Max(Math.Min(0, currentScrollPosition.Y), -maxVerticalValue);
                lModified = true;
            }

            return lModified;
        }

        private void PerformNextFlyMode(MouseEventArgs e)
        {
            Point currentPosition = Point.Empty;
            int maxH = 0;
            int maxV = 0;

            currentPosition = CustomScrollPosition;
            maxV = MaximumVScroll;
            maxH = MaximumHScroll;
            if (GetFlyModeNextScrollPosition(ref currentPosition, maxH, maxV) == true)
            {
                UpdateScrollPosition(currentPosition, true, true);
                // After the surface scrolls, the point under the cursor changes. Resyncing here
                // keeps the scroll jump out of the next MouseMovementDelta.
                oLastMousePosition = ConvertAbsoluteToCanvas(PointToClient(Control.MousePosition));
            }
        }
        #endregion
        //*****************************************************************

        private void InitiateScrollMode(IScrollable scrollable, Point p)
        {
            // A second start while active keeps the original anchor point and scrollable.
            if (_scrollMode) //already in scroll mode
                return;

            Cursor = Cursors.Default;
            _scrollMode = true;
            _scrollModeScrollable = scrollable;
            _scrollModePosition = p;
            _scrollModeTimer.Start();
            Invalidate();
        }
        private bool EndScrollMode()
        {
            if (!_scrollMode)
                return false;
            _scrollMode = false;
            _scrollModeTimer.Stop();
            Invalidate();
            return true;
        }

        //************************ EVENT HANDLERS ******************
        private void Init_Popups()
        {
            oTextboxMessageFilter = new CanvasTextboxMessageFilter(this);
            oRichTextboxMessageFilter = new CanvasRichTextboxMessageFilter(this);
            oPopupMessageFilter = new CanvasPopupMessageFilter(this);
            _popupOwnerRefreshCallback = new EventHandler(PopupForm_Closed_Refresh);
        }

        /// <summary>
        /// trigger mouse move event for the canvas
        /// this is used when the mouse move is recieved on parent canvas
        /// </summary>
        /// <param name="e"></param>
        public void TriggerMouseMove(MouseEventArgs e, Canvas sender)
        {
            if (sender == null)
            {
                throw new NullReferenceException("Non null canvas");
            }
            // Enter is raised first so mouse-over state and drag cleanup happen before the
            // forwarded move. The sender is only checked for null.
            if (!MouseOver)
            {
                OnMouseEnter(EventArgs.Empty);
            }

            OnMouseMove(e);
        }
        public void TriggerMouseLeave(Canvas sender)
        {
            if (sender == null)
            {
                throw new NullReferenceException("Non null canvas");
            }
            if (MouseOver)
            {
                OnMouseLeave(System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// mouse wheel event for the canvas
        /// this is used when the mouse is recieved on parent canvas
        /// </summary>
        /// <param name="e"></param>
        public void TriggerMouseWheel(MouseEventArgs e)
        {
            OnMouseWheel(e);
        }

        internal void TriggerMouseUp(MouseEventArgs e)
        {
            OnMouseUp(e);
        }




        #region Mouse Drag and Drop Events

        /// <summary>
        /// Event arising whenever the mouse is moved over the Canvas.
        /// </summary>
        public event System.Windows.Forms.MouseEventHandler MouseMoveOnCanvas;

        /// <summary>
        /// Event arising whenever the mouse button is meddled over the Canvas.
        /// </summary>
        public event System.Windows.Forms.MouseEventHandler MouseDownOnCanvas;

        /// <summary>
        /// Event arising whenever the mouse button is released on the Canvas.
        /// </summary>
        public event System.Windows.Forms.MouseEventHandler MouseUpOnCanvas;

        /// <summary>
        /// Event arises when mouse points over an element for a given time.
        /// </summary>
        public event System.Windows.Forms.MouseEventHandler MouseHoverOnCanvas;

        /// <summary>
        /// event arising whenever when the mouse is down with multiselection
        /// </summary>
        public event EventHandler RightClickOnMultiSelection;
        /// <summary>
        /// handler to raise the right click on multi event
        /// </summary>
        protected internal virtual void OnRightClickOnMultiSelection()
        {
            // Suppressed in focusless state and while updating, like the other canvas-level
            // events.
            if (FocusLessState)
            {
                return;
            }
            if (oUpdating)
            {
                return;
            }
            if (RightClickOnMultiSelection != null)
            {
                RightClickOnMultiSelection(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Handler call back of raising the mouse move event.
        /// Dragging the mouse over elements will not fire any "MouseMoveOnCanvas" events, since all elements are consuming the event.
        /// For example, aince all the elements move with the cursor reporting a mouse position is redundunt. 
        /// Dragging the mouse over empty areas with fire this event, since the Canvas element is the one consuming it.
        /// </summary>
        /// <param name="e">Mouse-Move event arguments.</param>
        /// <param name="p">The position of the cursor in canvas coordinates.</param>
        protected virtual void OnMouseMoveOnCanvas(MouseEventArgs e, Point p)
        {
            if (oUpdating)
                return;
            if (SizeSettings == null)
            {
                Cursor = Cursors.Default;
                return;
            }
            // Mouse moves go to one of three places: the active rubber band, the pressed element
            // if it holds focus or is a scrollbar, or the manager for hover. MouseMoveOnCanvas is
            // raised in all three cases.
            if (oMouseSelection != null && oMouseSelection.SelectionActive)
            {
                oMouseSelection.UpdateSelection(p, oMouseMoveDelta, Zoom(16f));
            }
            else if (oLastMouseDown != null && (oLastMouseDown == FocusedElement || oLastMouseDown is ScrollBarBase))
            {
                // The pressed element receives the move in its own local coordinates.
                Point pt = oLastMouseDown.CanvasToLocalCoordinate(p);
                var newArgs = new MouseEventArgs(e.Button, e.Clicks, pt.X, pt.Y, e.Delta);

                oLastMouseDown.TriggerMouseMoveFromCanvas(newArgs);
            }
            else
            {
                Timers_StartToolTipTimer();
                oManager.OnCanvasMouseMove(e);
            }
            if (MouseMoveOnCanvas != null)
            {
                MouseMoveOnCanvas(this, e);
            }
        }
        /// <summary>
        /// Handler call back of raising the mouse down event.
        /// Mouse down on elements will not fire any "MouseDownOnCanvas" events, since all elements are consuming the event.
        /// Mouse down on empty areas with fire this event, since the Canvas element is the one consuming it.
        /// </summary>
        /// <param name="e">Mouse-Down event arguments.</param>
        protected virtual void OnMouseDownOnCanvas(MouseEventArgs e)
        {
            if (FocusLessState)
            {
                return;
            }
            if (oUpdating)
                return;
            if (MouseDownOnCanvas != null)
            {
                MouseDownOnCanvas(this, e);
            }
        }
        /// <summary>
        /// Handler call back of raising the mouse up event.
        /// Mouse up on elements will not fire any "MouseUpOnCanvas" events, since all elements are consuming the event.
        /// Mouse up on empty areas with fire this event, since the Canvas element is the one consuming it.
        /// </summary>
        /// <param name="e">Mouse-Up event arguments.</param>
        protected internal virtual void OnMouseUpOnCanvas(MouseEventArgs e)
        {
            if (FocusLessState)
            {
                return;
            }
            if (oUpdating)
                return;
            if (MouseUpOnCanvas != null)
            {
                MouseUpOnCanvas(this, e);
            }
        }



        /// <summary>
        /// Raises the mouse hover event
        /// </summary>
        /// <param name="e">Mouse-Hover event arguments</param>
        protected virtual void OnMouseHoverOnCanvas(MouseEventArgs e)
        {
            if (FocusLessState)
            {
                return;
            }
            if (oUpdating)
                return;
            if (MouseHoverOnCanvas != null)
            {
                MouseHoverOnCanvas(this, e);
            }
        }

        #endregion

        #region Mouse returns over an element


        /// <summary>
        /// Mouse up event handler - passes mouse up event to all the elements
        /// </summary>
        /// <param name="e">Mouse-Up event arguments.</param>
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            // The outer finally clears the pressed state and ends fly mode on every path,
            // including early returns and reported exceptions.
            base.OnMouseUp(e);
            try
            {
                try
                {
                    _mouseDownTimer.Stop();
                    Timers_StopToolTipTimer();

                    // global canvas point
                    Point p = ConvertAbsoluteToCanvas(e.X, e.Y);
                    // global canvas mouse arguments
                    MouseEventArgs pMouseArgs =
                        new MouseEventArgs(e.Button, _lastmouseDownClickCount, p.X, p.Y, e.Delta);

                    // When propagation or drawing is suspended, the pressed element still gets its
                    // mouse up, so it is not left in a pressed state. No canvas-level up event is
                    // raised on this path.
                    if (!oPropagateEvents || oSuspendDrawing)
                    {
                        if (oLastMouseDown != null)
                        {
                            // An element receives the up only if the cursor is still over it or it
                            // opts in through GetOutOfBoundsMouseUp.
                            if (oLastMouseDown.MouseOver || oLastMouseDown.GetOutOfBoundsMouseUp)
                            {
                                // Sub-elements receive the up through the manager rather than
                                // directly.
                                if (oLastMouseDown == oManager.CurrentSubElement)
                                {
                                    oManager.TriggerMouseUp(pMouseArgs);
                                }
                                else
                                {
                                    oLastMouseDown.TriggerMouseUp(pMouseArgs);
                                }
                            }
                        }
                        oMouseDown = false;
                        ResetLastMouseDownElement();
                        return;
                    }

                    if (IsSingleContainer)
                        return;
                    //return if outside the canvas

                    if (BottomRightRectangle.Contains(e.X, e.Y))
                        return;
                    // A release with no accepted press is ignored, for example a press outside the
                    // canvas followed by a release inside it.
                    if (!oMouseDown)
                        return;
                    if (_zoomSessionTimer != null && _zoomSessionTimer.Enabled)
                    {
                        if (_isFlyMode)
                            EndFlyMode();
                        return;
                    }

                    if (_isAltDown)
                    {
                        if (_isFlyMode)
                            EndFlyMode();
                        return;
                    }
                    if (oScaler != null && oScaler.IsScaling)
                    {
                        oScaler.OnScaleEnd();
                        return;
                    }
                    // IsModified means the rubber band actually changed. A press and release
                    // without dragging goes to the element path instead.
                    bool lHasSelection = oMouseSelection != null && oMouseSelection.IsModified;
                    if (lHasSelection && oManager.CurrentObject != null && oManager.CurrentObject.IsOver(p, MouseStatus.Click))
                    {                                            
                        //Move Mouse inside the current object (To make sure styles are applied correctly)
                        //when exiting a movement state.
                        oManager.CurrentObject.TriggerMouseEnter(EventArgs.Empty);
                    }
                    // Only the left button completes a rubber band selection. Other buttons fall
                    // through to element handling.
                    if (lHasSelection && e.Button == MouseButtons.Left)
                    {
                        TriggerElementSelectionFromUI();
                        OnMouseUpOnCanvas(pMouseArgs);
                    }
                    else
                    {
                        bool lHandledByElement = false;
                        if (oLastMouseDown != null)
                        {
                            if (oLastMouseDown.MouseOver || oLastMouseDown.GetOutOfBoundsMouseUp)
                            {
                                // On this path MouseUpOnCanvas is raised before the element
                                // receives its up.
                                OnMouseUpOnCanvas(pMouseArgs);
                                if (oLastMouseDown == oManager.CurrentSubElement)
                                {
                                    oManager.TriggerMouseUp(pMouseArgs);

                                }
                                else
                                {
                                    oLastMouseDown.TriggerMouseUp(pMouseArgs);
                                }
                                lHandledByElement = true;
                            }
                        }

                        if (!lHandledByElement)
                        {
                            OnMouseUpOnCanvas(pMouseArgs);
                            bool lEdgeActive = false;
                            // The manager gets the up only when no current edge consumed it.
                            if (oEdges.CurrentEdge != null)
                            {
                                lEdgeActive = oEdges.OnCanvasMouseUp(e);
                            }
                            if (lEdgeActive == false)
                            {
                                oManager.TriggerMouseUp(pMouseArgs);
                            }
                        }

                    }

                    //Check if there is a selection and end it 
                    if (this.MouseSelection.SelectionActive)
                    {
                        this.MouseSelection.EndSelection();
                        this.Invalidate();
                        
                    }
                }
                catch (Exception ex)
                {
                    ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Canvas.MouseUp"));
                }
            }
            finally
            {
                oMouseDown = false;
                ResetLastMouseDownElement();
                if (_isFlyMode)
                    EndFlyMode();
            }
        }



        /// <summary>
        /// Mouse move event handler - passes mouse move events to all elements.
        /// </summary>
        /// <param name="e">Mouse-Move event arguments.</param>
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            try
            {
                // One-shot flag. A single move is dropped without updating the last position.
                if (_ignoreNextMouseMove)
                {
                    _ignoreNextMouseMove = false;
                    return;
                }
                Timers_StopToolTipTimer();
                // global canvas point
                Point p = ConvertAbsoluteToCanvas(e.X, e.Y);
                // global canvas mouse arguments
                MouseEventArgs pMouseArgs = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
                if (!oPropagateEvents)
                    return;
                if (oSuspendDrawing)
                    return;

                if (IsOverDisabledScrollBars(e.X, e.Y))
                {
                    return;
                }
                if (_scrollMode)
                    return;



                // The delta is in canvas coordinates. While propagation or drawing is suspended or
                // scroll mode is on, the last position is not updated, so the first delta
                // afterwards spans the whole movement.
                oMouseMoveDelta = new Point(p.X - oLastMousePosition.X, p.Y - oLastMousePosition.Y);
                oLastMousePosition = p;
                //return if it is a SingleContainer
                if (IsSingleContainer)
                    return;

                if (oDragManager.IsDragging)
                    return;


                if (IsFlyMode)
                {
                    PerformNextFlyMode(pMouseArgs);
                    return;
                }


                if (_isAltDown ||
                    (_zoomSessionTimer != null && _zoomSessionTimer.Enabled))
                {
                    Cursor = _altModeCursor;
                    // During Alt mode or a zoom session, no element keeps hover state.
                    oManager.ForceMouseLeaveCurrentObject();
                    return;
                }
                if (this.Scaler.IsScaling)
                {
                    this.Scaler.OnScaling(pMouseArgs);
                    return;
                }


                OnMouseMoveOnCanvas(pMouseArgs, p);
            }

            catch (Exception ex)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Canvas.MouseMove"));
            }
        }


        /// <summary>
        /// Mouse down event handler - passes mouse down events to all elements.
        /// </summary>
        /// <param name="e">Mouse-Down event arguments.</param>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            // Without AllowFocus, base.OnMouseDown is skipped, so MouseDown subscribers are not
            // notified, and focus goes to the parent instead.
            if (AllowFocus)
            {
                base.OnMouseDown(e);
            }
            else
            {
                if ((Parent != null) && (!Parent.Focused))
                {
                    Parent.Focus();
                }
            }
           
            try
            {
                Timers_StopToolTipTimer();
                // Popups close and the context menu is handled before any suspension check, so
                // even a swallowed press dismisses them.
                CloseAllCanvasPopups(e.Button);
                if (IsMenuPopped)
                {
                    ContextMenu_HandleMouseDown();
                }
                // global canvas point
                Point p = ConvertAbsoluteToCanvas(e.X, e.Y);

                // global canvas mouse arguments
                MouseEventArgs pMouseArgs =
                    new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);

                // One-shot flag. Exactly one press is swallowed, then normal handling resumes.
                if (_suspendNextMouseDown)
                {
                    //eg : plugin is active - use this flag to suspend mouse down and press twice
                    _suspendNextMouseDown = false;
                    return;
                }
                _suspendNextMouseDown = false;
                
                if (!oPropagateEvents)
                    return;
                if (oSuspendDrawing)
                    return;

                if (BottomRightRectangle.Contains(e.X, e.Y))
                    return;

                if (MouseSelection.SelectionActive)
                    return;

                if (IsSingleContainer)
                    return;

                if (IsOverDisabledScrollBars(e.X, e.Y))
                {
                    return;
                }

                if (!oMouseOver)
                {
                    return;
                }

                // EndScrollMode reports whether scroll mode was active. Any press while it is
                // active just ends it and then goes on as an ordinary press. Only a middle press
                // outside scroll mode starts it.
                if (!EndScrollMode())
                {
                    if (e.Button == MouseButtons.Middle)
                    {
                        InitiateScrollMode(oManager.CurrentIScrollable, new Point(e.X, e.Y));
                        // This returns before oMouseDown is set, so the matching mouse up is
                        // ignored by the oMouseDown check in OnMouseUp.
                        return;
                    }
                }


                // Everything past this point counts as an accepted press. OnMouseUp acts only when
                // this flag is set.
                oMouseDown = true;
                // Kept so the mouse up can report the same click count as the press.
                _lastmouseDownClickCount = e.Clicks;

                // During a zoom session or while Alt is held, a press starts panning and never
                // reaches elements. OnMouseUp mirrors this by ending fly mode without delivering
                // an up.
                if (_zoomSessionTimer != null && _zoomSessionTimer.Enabled)
                {
                    if (!_isFlyMode)
                    {
                        StartFlyMode();
                    }
                    return;
                }

                if (_isAltDown)
                {
                    if (_isFlyMode == false)
                        StartFlyMode();
                    return;
                }

                bool lEdgeActive = oManager.TriggerMouseDown(pMouseArgs);
                if (lEdgeActive == false)
                {
                    lEdgeActive = oEdges.OnCanvasMouseDown(e);
                }

                // In read-only mode, a left press on an empty area clears the selection and pans
                // instead of starting a rubber band. Setting lEdgeActive keeps the empty-area
                // block below from running.
                if (lEdgeActive == false &&
                    ReadOnly &&
                    oManager.CurrentObject == null &&
                    e.Button == MouseButtons.Left)
                {
                    //if no modifier button down - clear selection
                    if (Control.ModifierKeys != Keys.Control)
                    {
                        if (oSelections.Count > 0)
                        {
                            oSelections.Clear();
                        }
                        Invalidate();
                    }


                    StartFlyMode();
                    lEdgeActive = true;
                }


                // An empty-area press in an editable canvas detaches the header, drops edge and
                // focus state, and raises MouseDownOnCanvas. It then starts a rubber band
                // selection at the canvas point.
                if (!FocusLessState && (lEdgeActive == false && SizeSettings != null))
                {
                    oManager.CanvasHeader.Dettach(true);
                    if (oEdges.SelectionCount > 0)
                        oEdges.ClearSelection(false);
                    if (FocusedElement != null)
                    {
                        FocusedElement.Focused = false;
                        FocusedElement = null;
                    }

                    OnMouseDownOnCanvas(pMouseArgs);

                    //if no modifier button down - clear selection
                    if (Control.ModifierKeys != Keys.Control)
                    {
                        if (oSelections.Count > 0)
                        {
                            oSelections.Clear();
                        }
                        Invalidate();
                    }
                    if (!ReadOnly)
                        oMouseSelection.StartSelection(p);
                }
                // MouseDownDuration is measured from here, so it covers only presses that got this
                // far.
                _mouseDownTimer.Start();
            }
            catch (Exception ex)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Canvas.MouseDown"));
            }
        }

        /// <summary>
        /// Mouse wheel event handler - passes mouse wheel events to all elements.
        /// </summary>
        /// <param name="e">Mouse-Wheel event arguments.</param>
        protected override void OnMouseWheel(System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                EndScrollMode();

                PopupForm popupForm = PopupForm;
                if (popupForm != null)
                {
                    //pass on mouse wheel to the popup in case of dropdown
                    popupForm.TriggerMouseWheel(e);
                    return;
                }

                if (SizeSettings == null)
                {
                    base.OnMouseWheel(e);
                    return;
                }
                if (!oPropagateEvents || oSuspendDrawing)
                {
                    base.OnMouseWheel(e);
                    return;
                }

                // Wheel positions outside the control's bounds, edges included as inside, are
                // passed to base without accumulating.
                if (e.X < 0 || e.X > Width
                    || e.Y < 0 || e.Y > Height)
                {
                    base.OnMouseWheel(e);
                    return;
                }
                oWheeling = true;
                if (!_mouseWheelTimer.Enabled)
                {

                    // First notch of a burst. The accumulator restarts at the sign of the delta
                    // (-1, 0 or 1), not the raw delta, so the wheel's step size never scales the
                    // result.
                    oLastMouseWheelArgs = e;
                    _mouseWheelTimer.Start();
                    oAccumelatedWheelDelta = Math.Sign(e.Delta);
                }

                else
                {
                    // Each further notch restarts the timer, so the burst lasts as long as notches
                    // keep coming.
                    _mouseWheelTimer.Restart();
                    // A notch against the running direction adds only a plain ±1 with no
                    // acceleration, so reversing the wheel first slows the accumulated value down.
                    // While the accumulator is 0, any non-zero notch counts as a reversal and adds
                    // 1.
                    if (Math.Sign(e.Delta) != (Math.Sign(oAccumelatedWheelDelta)))
                    {
                        oAccumelatedWheelDelta += Math.Sign(e.Delta);
                    }
                    else
                    {

                        // Accelerates same-direction notches that arrive while the wheel timer
                        // keeps running. The angle is TickCount * 4 degrees, capped at 90. A
                        // TickCount of 5 gives 1 + sin(20°) ≈ 1.34, which rounds to a step of 1. A
                        // TickCount of 10 gives 1 + sin(40°) ≈ 1.64, which rounds to 2. From 23 on
                        // the angle stays at 90°, so the step is 2.
                        double lDiminishingFactor = 1 + (float)Math.Sin(Math.Min(_mouseWheelTimer.TickCount * 4, 90) * Math.PI / 180);
                        double y = Math.Round(Math.Sign(e.Delta) * lDiminishingFactor);
                        oAccumelatedWheelDelta += (Int32)y;
                    }
                }
                oWheeling = false;
            }

            catch (Exception ex)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Canvas.MouseWheel"));
            }
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Mouse leave event handler - passes mouse leave events to all elements.
        /// </summary>
        /// <param name="e">Mouse-Leave event arguments.</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            // While the hint is shown and the cursor is still within the canvas bounds, the leave
            // is ignored and hover state is kept.
            if (IsHintVisible)
            {
                bool p = IsOverCanvas(Cursor.Position);
                if (p)
                    return;
            }


            base.OnMouseLeave(e);
            try
            {
                if (_currTip != null)
                {
                    HideTooltip();
                }
                Timers_StopToolTipTimer();
                // MouseOver is cleared before the propagation checks, so it tracks the cursor even
                // while events are suspended.
                oMouseOver = false;
                if (!oPropagateEvents)
                    return;


                if (IsSingleContainer)
                    return;

                if ((oManager != null) && (oManager.CanvasHeader.HasElement))
                {
                    oManager.CanvasHeader.Dettach(true);
                }

                if (oMouseSelection != null)
                {
                    if (oMouseSelection.SelectionActive)
                        oMouseSelection.EndSelection();

                }

                if (oScaler != null && oScaler.IsScaling)
                {
                    oScaler.OnScaleEnd();
                }

                if (oMouseDown)
                {
                    oMouseDown = false;
                    oLastMouseDown = null;
                }

                Cursor = Cursors.Default;
                if (oManager != null && oManager.CurrentObject != null)
                {
                    GraphicElementBase lCurrent = oManager.CurrentObject;
                    // The current object is cleared before it gets its leave, so handlers reading
                    // CurrentObject no longer see it.
                    oManager.CurrentObject = null;
                    lCurrent.TriggerMouseLeave(e);

                    if (IsInTextEditMode)
                    {
                        Cursor = Cursors.IBeam;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Canvas.MouseLeave"));
            }
        }

        /// <summary>
        /// Mouse enter event handler - passes mouse enter events to all elements.
        /// </summary>
        /// <param name="e">Mouse-Enter event arguments.</param>  
        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            // With the hint visible, MouseOver is not set and no other enter handling runs.
            if (IsHintVisible)
                return;

            try
            {
                //On Mouse Enter, if we're in the middle od drag source operation (the mouse button IS down)
                // Cancel the drag-source operation.
                oDragManager.CancelOnDragSource();

                var buttons = MouseButtons;
                // If no button is down on entry, the button was released outside the canvas. Any
                // press, pan or rubber band carried over from before is stale and is dropped.
                if (buttons == MouseButtons.None)
                {
                    if (oLastMouseDown != null)
                    {
                        oMouseDown = false;
                        oLastMouseDown = null;
                    }
                    if (IsFlyMode)
                    {
                        EndFlyMode();
                    }
                    if (MouseSelection.SelectionActive)
                    {
                        MouseSelection.EndSelection();
                    }

                }



                oMouseOver = true;

                oMouseMoveDelta = Point.Empty;

                // A wait cursor already showing is left in place.
                if (Cursor.Current != Cursors.WaitCursor)
                {
                    Cursor.Current = Cursors.Default;
                }
                oDragManager.StopTimer();
                //So that edge control will start drawing when mouse is down,drag and enter.
                oDragManager.EdgeStartPoint = null;

                _toolTipTimer.Stop();

                if (!oPropagateEvents || oSuspendDrawing)
                    return;

                if (IsSingleContainer)
                    return;

                if (oManager.CurrentObject != null && !oManager.CurrentObject.MouseOverContainer)
                    oManager.CurrentObject.TriggerMouseEnter(EventArgs.Empty);


            }
            catch (Exception ex)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Canvas.MouseEnter"));
            }
        }


        /// <summary>
        /// Mouse click event handler - passes mouse click events to all elements.
        /// </summary>
        /// <param name="e">Mouse-Click event arguments.</param>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);

            try
            {

                // global canvas point
                Point p = ConvertAbsoluteToCanvas(PointToClient(Cursor.Position));
                // global canvas mouse arguments
                MouseEventArgs pMouseArgs =
                    new MouseEventArgs(e.Button, 1, p.X, p.Y, 0);

                if (_suspendNextMouseDown)
                {
                    return;
                }

                if (!oPropagateEvents)
                    return;
                if (oSuspendDrawing)
                    return;

                if (BottomRightRectangle.Contains(e.X, e.Y))
                    return;
                if (MouseSelection.SelectionActive)
                    return;

                if (IsSingleContainer)
                    return;
                var lIsOverDisabledScrollbars = IsOverDisabledScrollBars(e.X, e.Y);
                if (lIsOverDisabledScrollbars)
                {
                    return;
                }

                if (_isAltDown)
                    return;

                oManager.TriggerMouseClick(pMouseArgs);
            }
            catch (Exception ex)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Canvas.MouseClick"));
            }
        }

        /// <summary>
        /// Mouse double click event handler - passes mouse double click events to all elements.
        /// </summary>
        /// <param name="e">Mouse-Double-Click event arguments.</param>
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            try
            {
                // global canvas point
                Point p = ConvertAbsoluteToCanvas(PointToClient(Cursor.Position));
                // global canvas mouse arguments
                MouseEventArgs pMouseArgs =
                    new MouseEventArgs(e.Button, 2, p.X, p.Y, 0);

                if (_suspendNextMouseDown)
                {
                    return;
                }


                if (!oPropagateEvents)
                    return;
                if (oSuspendDrawing)
                    return;

                if (BottomRightRectangle.Contains(e.X, e.Y))
                    return;

                if (MouseSelection.SelectionActive)
                    return;

                if (IsSingleContainer)
                    return;

                //If double click on alt - do nothing
                if (_isAltDown)
                    return;
                bool lIsOverDisabledScrollbars = IsOverDisabledScrollBars(e.X, e.Y);
                if (lIsOverDisabledScrollbars)
                {
                    //If over disabled scollbars - don't pass on the mouse dbl click event
                    return;
                }
                oManager.TriggerMouseClick(pMouseArgs);
            }
            catch (Exception ex)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Canvas.MouseDblClick"));
            }
        }

        internal virtual void MouseDownOnElement(object sender, MouseEventArgs e)
        {
            // The pressed element is recorded even in focusless state, so mouse move and mouse up
            // routing still target it.
            oLastMouseDown = (GraphicElementBase)sender;
            if (FocusLessState)
            {
                return;
            }
            // Panels are recorded as pressed but never selected.
            if (oLastMouseDown is IPanel)
                return;

            GraphicElementBase lTemp = oLastMouseDown;
            MovableGraphicElement lMovable;
            bool lIsMovable = true;
            if (lTemp is MovableGraphicElement && !(lTemp is MovableControlContainer))
            {
                //all pure movables are infact its own top level elements
                lMovable = sender as MovableGraphicElement;
            }
            else
            {
                //MovablecontrolContainer (i.e. top level control container) and it's contained elements: DataGrids, Labels, TextBox etc
                lIsMovable = false;
                lMovable = lTemp.TopLevelElement;

                if (lMovable == null)
                    return;

                var lElementUnderCursor = lTemp.Parent;
                // Walks up from the pressed element to the first ancestor that can take focus for
                // this click count. It stops at the root even if the root cannot take focus.
                if (!lTemp.CanGetFocus(e.Clicks))
                {
                    lElementUnderCursor = lTemp.Parent;
                    while (!lElementUnderCursor.CanGetFocus(e.Clicks) &&
                           lElementUnderCursor.Parent != null)
                    {
                        lElementUnderCursor = lElementUnderCursor.Parent;
                    }
                    lTemp = lElementUnderCursor;
                }
            }

            // The header is re-attached only when its owner changes.
            if (lMovable is ICanvasHeaderOwner && oManager.CanvasHeader.Element != lMovable)
            {
                oManager.CanvasHeader.Attach(lMovable as ICanvasHeaderOwner);
            }
            // lIsMovable is true only for pure movables, which are their own top-level element.
            // Containers and their contents select through TopLevelElement.
            TriggerElementSelectionFromUI(lIsMovable, lMovable, lTemp, e.Clicks);
        }
        #endregion
    }
}
