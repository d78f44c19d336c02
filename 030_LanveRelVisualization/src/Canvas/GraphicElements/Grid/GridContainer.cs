using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements.ScrollBars;
using LanveRel.Visualization.Canvas.GraphicElements.Titles;
using LanveRel.Visualization.SIGrid;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Timers;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using LanveRel.Visualization.Canvas.GraphicElements.Grid;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.CanvasHeader;
using SE = LanveRel.Visualization.Canvas.GraphicElements.ScrollBars;

namespace LanveRel.Visualization.Canvas.GraphicElements.Grid
{
    /// <summary>
    /// Hosts a CanvasGrid inside a bordered, titled frame. It sizes itself to the grid, draws its
    /// own scrollbars and forwards input to the grid in grid coordinates. RegisterControl and
    /// UnregisterControl throw unless the hosted control is a CanvasGrid.
    /// </summary>
    public class GridContainer : MovableControlContainer, IScrollable, IDropable
    {
        #region Fields

        #region Public Event Handlers

        public delegate void TextSessionHandler(object prms, string text);
        #endregion

        #region Private

        private UITimerWorker _scrollSessionTimer;
        private AutoSizeTypes oAutoSize;
        #endregion

        #region Protected

        protected VerticalScrollBar oVScroll;
        protected HorizontalScrollBar oHScroll;
        private SITextBox _editBox;
        private string _editBoxTextBackup;
        private object _sourceprms;
        private bool lockUI;

        #endregion

        #region Event Handler variables

        private TextSessionHandler _TextSessionHandler;

        private EventHandler _AutoSizedEventHandler;

        private EventHandler _AutoSizeCanceledEventHandler;

        private ScrollbarStatusChangedHandler _ScrollbarsChangedEventHandler;

        private ScrollHandler _ScrollingEventHandler;
        #endregion

        #region Private Members

        private bool _updatingGrid;
        #endregion

        #region Control References
        private ScrollBarBase oCurrScrollBar;
        private bool oMouseOverGrid;
        #endregion

        private bool _inResize;
        #endregion

        #region Constructors

        public GridContainer(Canvas canvas, string eid)
            : base(canvas, eid)
        {
            #region Scrollbars

            oVScroll = new VerticalScrollBar(canvas, this);
            oVScroll.DezoomedWorld = false;
            oHScroll = new HorizontalScrollBar(canvas, this);
            oHScroll.DezoomedWorld = false;
            #endregion
            IsRenderingScaleGraphics = true;
            oAutoSize = Prism.Runtime.Base.AutoSizeTypes.Both;

            BorderWidth = 4;
            MinSize = new Size(64, 32);
            MaxSize = new Size(Int32.MaxValue, Int32.MaxValue);
            GetOutOfBoundsMouseUp = true;

            TitlePainter = new SolidTitle();

            #region EditBox
            _editBox = new SITextBox(canvas);
            _editBox.AutoSize = false;
            _editBox.MultiLine = true;
            _editBox.AllowFocus = true;
            _editBox.AcceptReturn = false;
            _editBox.AutoUpdateWidth = false;

            _editBox.MouseOverBackColor = _editBox.FocusedBackColor = _editBox.BackColor = Color.White;
            _editBox.MouseOverPen = _editBox.BorderPen = null;
            _editBox.MouseOverGradient = false;
            _editBox.ReadOnlyWhenCanvasIs = false;
            _editBox.WordWrap = true;

            _editBox.Visible = false;

            _editBox.FocusLost += new EventHandler(_editBox_FocusLost);
            Add(_editBox);
            #endregion

            if (canvas != null)
            {
                canvas.ZoomSessionEnded += new EventHandler(canvas_ZoomSessionEnded);
            }
        }
        #endregion
        #region Public Methods

        public override void Dispose()
        {
            if (Disposed)
            {
                return;
            }

            // The grid handlers are detached first, while the grid is still attached. A repeated
            // Dispose returns at the Disposed check.
            if (oControl != null)
            {
                UnregisterControl();
            }

            #region Event handlers

            if (this.Canvas != null)
            {
                this.Canvas.ZoomSessionEnded -= new EventHandler(canvas_ZoomSessionEnded);
            }
            #endregion

            #region Scrollbars
            if (oVScroll != null)
            {
                oVScroll.Dispose();
                oVScroll = null;
            }

            if (oHScroll != null)
            {
                oHScroll.Dispose();
                oHScroll = null;
            }
            #endregion

            #region Editbox
            if (_editBox != null)
            {
                _editBox.FocusLost -= new EventHandler(_editBox_FocusLost);
                _editBox.Dispose();
                _editBox = null;
            }
            #endregion

            #region Timer

            if (_scrollSessionTimer != null)
            {
                _scrollSessionTimer.Stop();
                _scrollSessionTimer.Tick -= _scrollSessionTimer_Elapsed;
                _scrollSessionTimer = null;
            }

            #endregion

            base.Dispose();
        }

        /// <summary>
        /// Estimates the number of rows that fit in the view, using the height of the first
        /// non-fixed row. For example, a grid height of 300, headers of 20 and a row height of 20
        /// give floor(280 / 20) = 14. Returns 0 with no control or no rows.
        /// </summary>
        private int GetMissingRowTicks()
        {
            if (oControl == null)
            {
                return 0;
            }

            CanvasGrid grid = Grid;
            if (grid.Rows.Count < 1)
            {
                return 0;
            }

            int fixedIdx = Math.Min(grid.Rows.Count - 1, grid.FixedRows);
            int fixedRowHeight = grid.Rows[fixedIdx].Height;
            // Math.Max keeps the visible height at least 1 when the headers fill the whole grid.
            int maxFullViewHeight = Math.Max(1, grid.Height - grid.HeadersHeight);
            float absMissingAreaRowsCount = (float)maxFullViewHeight / (float)fixedRowHeight;
            int missingTicks = (int)Math.Floor(absMissingAreaRowsCount);
            return missingTicks;
        }
        /// <summary>
        /// Counts the columns that lie after the one found at the content width minus the view
        /// width. For example, with 10 columns and index 6 found there, the result is 10 - 6 - 1 =
        /// 3. A miss is raised to index 0.
        /// </summary>
        private int GetMissingColumnTicks()
        {
            if (oControl == null)
            {
                return 0;
            }

            CanvasGrid grid = Grid;
            float maxWidhtContents = grid.ScrollArea.Width;
            int viewableIdx = Math.Max(0, grid.Columns.ColumnAtPoint((int)(maxWidhtContents - ControlRectangle.Width), true));
            int missingTicks = grid.Columns.Count - viewableIdx - 1;
            return missingTicks;
        }
        /// <summary>
        /// When the canvas does not auto-size, the limit is the space from this element's X,Y to
        /// the canvas's right and bottom edges. For example, a canvas bottom at 600 and Y at 100
        /// caps the height at 500. A non-positive value leaves MaxSize in place.
        /// </summary>
        private Size GetRestrictedSize()
        {
            var maxSizeVal = MaxSize;

            if (oCanvas != null && !oCanvas.SizeSettings.AutoSize)
            {
                // as tall as space allows
                int canvasMaxHeight = oCanvas.SizeSettings.RectangleInPixels.Bottom - Y;
                if (canvasMaxHeight > 0)
                {
                    maxSizeVal.Height = canvasMaxHeight;
                }

                // as wide as space allows
                int canvasMaxWidth = oCanvas.SizeSettings.RectangleInPixels.Right - X;
                if (canvasMaxWidth > 0)
                {
                    maxSizeVal.Width = canvasMaxWidth;
                }
            }

            return maxSizeVal;
        }
        /// <summary>
        /// Only the axes that auto-size take the smaller of the suggested and the restricted value.
        /// The other axes keep the current Size. For example, with Both, suggested 500x400 and
        /// restricted 300x1000, the result is 300x400.
        /// </summary>
        private Size RestrictSize(Size suggestedSize, Size restrictedSize)
        {
            Size autoSizedVal = Size;

            if (oAutoSize == AutoSizeTypes.Horizontally || oAutoSize == AutoSizeTypes.Both)
            {
                autoSizedVal.Width = Math.Min(suggestedSize.Width, restrictedSize.Width);
            }

            if (oAutoSize == AutoSizeTypes.Vertically || oAutoSize == AutoSizeTypes.Both)
            {
                autoSizedVal.Height = Math.Min(suggestedSize.Height, restrictedSize.Height);
            }

            return autoSizedVal;
        }
        /// <summary>
        /// Works out the auto size and which scrollbars it needs. A horizontal bar adds height,
        /// which can leave too little room for the rows, so the vertical check runs after it. A
        /// vertical bar takes width, so the horizontal check runs again at the end. Reversing or
        /// dropping a step can leave content hidden with no bar to reach it.
        /// </summary>
        private Size GetAutoSizeValueWithScrollbarsRespect()
        {
            if (Control == null)
            {
                return Size.Empty;
            }

            // hide scrollbars to have fresh metrics
            oVScroll.Visible = false;
            oHScroll.Visible = false;

            // Get real space
            var realSpaceSize = Grid.ScrollArea + new Size(0, Grid.HeadersHeight);
            // Get autosize reult 
            var idealSize = GetAutoSizeValue();

            // remove borders and title to see if we have enough space for canvasing as is 
            var canvasingArea = idealSize
                - new Size(BorderWidth * 2, TitleBottom + BorderWidth);

            // see if we need horizontal scrollbar
            if (canvasingArea.Width < realSpaceSize.Width)
            {
                // yes! allocated cool space for it
                oHScroll.Visible = true;
                idealSize.Height += GetScrollBarSize();

                //readjusting canvasing area 
                canvasingArea = idealSize
                    - new Size(BorderWidth * 2, TitleBottom + BorderWidth);
            }

            // see if we need vertical too 
            if (canvasingArea.Height < realSpaceSize.Height)
            {
                // yes! allocated cool space for it
                oVScroll.Visible = true;
                idealSize.Width += GetScrollBarSize();

                //readjusting canvasing area
                canvasingArea = idealSize
                    - new Size(BorderWidth * 2, TitleBottom + BorderWidth);
            }

            // This second horizontal check catches the case where adding the vertical bar made the
            // width too small.
            if (canvasingArea.Width < realSpaceSize.Width && !oHScroll.Visible)
            {
                oHScroll.Visible = true;
                idealSize.Height += GetScrollBarSize();
            }

            // Is Ideal size would be larger than control restriction allows ? 
            return RestrictSize(idealSize, GetRestrictedSize());
        }
        private Size GetAutoSizeValue()
        {
            if (Control == null)
            {
                return Size.Empty;
            }

            var realSize = Grid.ScrollArea + new Size(0, Grid.HeadersHeight);

            var autoSizedVal = realSize
                + new Size(BorderWidth * 2, TitleBottom + BorderWidth);
            return RestrictSize(autoSizedVal, GetRestrictedSize());
        }

        /// <summary>
        /// Auto-fit runs only when some axis auto-sizes and no top-layer element is set. The bars
        /// are then recalculated and the canvas repainted.
        /// </summary>
        private void ResizeToFitGrid()
        {
            if (oControl == null)
            {
                return;
            }

            if (oAutoSize != AutoSizeTypes.None && TopLayerElement == null)
            {
                OnAutoSized();
            }

            UpdateScrollBars();

            if (oCanvas != null)
            {
                Canvas.Invalidate();
            }
        }
        /// <summary>
        /// Clamps each visible bar to 0..Maximum and pushes the result to the grid only if a bar
        /// actually moved. The return value tells the ScrollPosition setter whether a repaint is
        /// needed. For example, with Maximum 40 a request of 55 becomes 40, and a request of -3
        /// becomes 0.
        /// </summary>
        private bool SetScrollPosition(System.Drawing.Point value)
        {
            _updatingGrid = true;

            #region update scrollbars

            var vValue = 0;
            var hValue = 0;
            bool wasChanged = false;

            if (oVScroll.Visible)
            {
                vValue = Math.Max(0, Math.Min(oVScroll.Maximum, value.Y));
                if (vValue != oVScroll.CurrentPosition)
                {
                    wasChanged = true;

                    oVScroll.CurrentPosition = vValue;
                }
            }
            if (oHScroll.Visible)
            {
                hValue = Math.Max(0, Math.Min(oHScroll.Maximum, value.X));

                if (hValue != oHScroll.CurrentPosition)
                {
                    wasChanged = true;

                    oHScroll.CurrentPosition = hValue;
                }
            }
            #endregion

            // updating grid

            if (wasChanged)
            {
                // The grid gets a mouse leave only when no button is held, so a stale hover is
                // cleared without breaking a drag or selection that is still in progress.
                if (oMouseOverGrid && System.Windows.Forms.Control.MouseButtons == System.Windows.Forms.MouseButtons.None)
                {
                    Grid.InvokeMouseLeave(EventArgs.Empty);
                }

                LocalScrollPositionToGridScrollPosition();
            }

            _updatingGrid = false;
            return wasChanged;
        }
        /// <summary>
        /// Copies the bar positions into Grid.CustomScrollIndex as (column, row). The row index is
        /// offset by FixedRows so that scrolling starts below the frozen rows. With 2 fixed rows,
        /// vertical position 5 becomes row 7.
        /// </summary>
        private void LocalScrollPositionToGridScrollPosition()
        {
            var i = 0;
            if (oVScroll != null && oVScroll.Visible)
            {
                i = oVScroll.CurrentPosition;
            }
            var j = 0;
            if (oHScroll != null && oHScroll.Visible)
            {
                j = oHScroll.CurrentPosition;
            }

            i += Grid.FixedRows;
            // Both indices are clamped to real rows and columns. On an empty grid Count - 1 is -1,
            // so Math.Min gives -1 and Math.Max then gives 0.
            j = Math.Max(0, Math.Min(Grid.Columns.Count - 1, j));
            i = Math.Max(0, Math.Min(Grid.Rows.Count - 1, i));

            Grid.CustomScrollIndex = new Point(j, i);
        }

        private void CreateScrollTimer()
        {
            _scrollSessionTimer = new UITimerWorker(900);
            _scrollSessionTimer.Tick += new EventHandler(_scrollSessionTimer_Elapsed);
        }

        /// <summary>
        /// Returns the scroll bar with the specified point
        /// </summary>
        /// <param name="mousePos"></param>
        /// <returns></returns>
        protected ScrollBarBase GetScrollBarByMousePos(System.Drawing.Point mousePos)
        {
            ScrollBarBase result = null;

            var isRightToLeft = IsRightToLeft();

            // check the horizontal scrollbar
            if (oHScroll.Visible && mousePos.Y >= oHScroll.Y && mousePos.X >= oHScroll.X)
            {
                result = oHScroll;
            }

            // and the vertical one
            if (oVScroll.Visible && (isRightToLeft ? mousePos.X < oVScroll.X + ScrollBarLengthInZoomedWorld() : mousePos.X >= oVScroll.X) && mousePos.Y >= oVScroll.Y)
            {
                result = oVScroll;
            }

            return result;
        }
        /// <summary>
        /// Returns the scollbar size
        /// </summary>
        /// <returns></returns>
        protected int GetScrollBarSize()
        {
            return 16;
        }
        /// <summary>
        /// Returns the scrollbar length respecting zoom
        /// </summary>
        /// <returns></returns>
        protected int ScrollBarLengthInZoomedWorld()
        {
            return 16;
        }
        /// <summary>
        /// The location of the vertical scrollbar
        /// </summary>
        protected System.Drawing.Point VSBarLocation
        {
            get
            {
                int x = BorderWidth;
                int y = TitleBottom;

                if (oControl != null)
                {
                    y += Grid.HeadersHeight;
                }

                if (!IsRightToLeft())
                {
                    x = Width - ScrollBarLengthInZoomedWorld() - BorderWidth;
                }

                return new System.Drawing.Point(x, y);
            }
        }
        /// <summary>
        /// The location of the horizontal scrollbar
        /// </summary>
        protected System.Drawing.Point HSBarLocation
        {
            get
            {
                int x = BorderWidth;
                int y = Height - ScrollBarLengthInZoomedWorld() - BorderWidth;
                return new System.Drawing.Point(x, y);
            }
        }
        /// <summary>
        /// Convert the Local coordinate point to an scroll equivalent coordinate point
        /// </summary>
        /// <param name="p">The local coordinate point</param>
        internal System.Drawing.Point ConvertPointToScrollersCoordinates(System.Drawing.Point p)
        {
            var currPos = ScrollPosition;
            return new System.Drawing.Point(p.X + currPos.X, p.Y + currPos.Y);
        }
        /// <summary>
        /// Convert the Local coordinate point to an scroll equivalent coordinate point
        /// </summary>
        /// <param name="x">The x local coordinate</param>
        /// <param name="y">The y local coordinate</param>
        internal System.Drawing.Point ConvertPointToScrollersCoordinates(int x, int y)
        {
            var currPos = ScrollPosition;
            return new System.Drawing.Point(x + currPos.X, y + currPos.Y);
        }
        /// <summary>
        /// Updates the vertical scroll bars of this ColumnsGrid
        /// </summary>
        protected virtual void UpdateVerticalScrollBar(int prevPosition)
        {
            if (oControl == null)
            {
                return;
            }

            var cArea = ClientSize;
            var rSize = RealSize;

            // cannot create scrollbars if the control client size is invalid
            if (cArea.Width < 1 || cArea.Height < 1)
            {
                oVScroll.Visible = false;
                return;
            }

            // if the grid size is larger than the client size, then show the scrollbars
            if (rSize.Height > cArea.Height)
            {
                #region Vertical ScrollBar

                // Showing the bar reduces the room left for the grid. The control is laid out
                // again and ClientSize is read again before the bar's range is computed.
                if (!oVScroll.Visible)
                {
                    // to know if thescrollbar is visible, the control must be redrawn
                    oVScroll.Visible = true;
                    UpdateControlLocation();
                    UpdateControlDimensions();
                    cArea = ClientSize;
                }

                // Minimum and Maximum are readonly, so we need to desable the layout first
                oVScroll.SuspendLayout();

                // Update the orientation and size of the vertical scrollbar first.
                oVScroll.Location = VSBarLocation;
                // The bar runs from below the title and headers down to the inner bottom border.
                oVScroll.Height = Height - oVScroll.Y - BorderWidth;

                var missingRowsTicks = GetMissingRowTicks();

                oVScroll.PageSize = missingRowsTicks;
                oVScroll.ScrollSize = Grid.ScrollableRowsCount;
                oVScroll.CurrentPosition = prevPosition;

                // Hack to update the thmb value
                oVScroll.LargeChange = 5;

                oVScroll.ResumeLayout();
                #endregion
            }
            else
            {
                // Hide the vertical scrollbar
                if (oVScroll.Visible)
                {
                    oVScroll.Visible = false;
                    UpdateControlLocation();
                    UpdateControlDimensions();
                }
            }

            LocalScrollPositionToGridScrollPosition();
        }
        private void LoadHScrollbar()
        {
        }
        /// <summary>
        /// Updates the horizontal scroll bars of this GridCanvaser
        /// </summary>
        public virtual void UpdateHorizontalScrollBar()
        {
            UpdateHorizontalScrollBar(this.oHScroll != null ? this.oHScroll.CurrentPosition : 0);
        }
        /// <summary>
        /// Updates the horizontal scroll bars of this container
        /// </summary>
        protected virtual void UpdateHorizontalScrollBar(int prevPosition)
        {
            if (oControl == null)
            {
                return;
            }

            var cArea = ClientSize;
            var rSize = RealSize;

            // cannot create scrollbars if the control client size is invalid
            if (cArea.Width < 1 || cArea.Height < 1)
            {
                oHScroll.Visible = false;
                return;
            }

            // if the grid size is larger than the client size, then show the scrollbars
            if (rSize.Width > cArea.Width)
            {
                #region Horizontal ScrollBar
                // As with the vertical bar, showing this one changes the client size, so both
                // sizes are read again after relayout.
                if (!oHScroll.Visible)
                {
                    // to know if the scrollbar is visible, the control must be redrawn
                    oHScroll.Visible = true;
                    UpdateControlLocation();
                    UpdateControlDimensions();
                }
                cArea = ClientSize;
                rSize = RealSize;

                // Minimum and Maximum are readonly, so we need to desable the layout first
                oHScroll.SuspendLayout();

                // Update the orientation and size of the horizontal scrollbar first.
                oHScroll.Location = HSBarLocation;
                // The width runs from the left border to the right border, less one pixel.
                oHScroll.Width = Width - oHScroll.X - BorderWidth - 1;

                var missingColsTicks = GetMissingColumnTicks();

                oHScroll.PageSize = missingColsTicks;
                oHScroll.ScrollSize = Grid.Columns.Count;
                oHScroll.CurrentPosition = prevPosition;

                // Hack to update the thmb value
                oHScroll.LargeChange = 5;

                oHScroll.ResumeLayout();
                #endregion
            }
            else
            {
                #region Hide Scrollbars

                if (oHScroll.Visible)
                {
                    oHScroll.Visible = false;
                    UpdateControlLocation();
                    UpdateControlDimensions();
                }

                #endregion
            }
        }
        /// <summary>
        /// Forces the container to update its scrollbars. Also checks size, in case there are any changes.
        /// </summary>
        public virtual void UpdateScrollBars()
        {
            if (oVScroll == null || oHScroll == null)
            {
                return;
            }

            #region Save Previous Position

            var vPos = 0;
            if (oVScroll.Visible)
            {
                vPos = oVScroll.CurrentPosition;
            }
            var hPos = 0;
            if (oHScroll.Visible)
            {
                hPos = oHScroll.CurrentPosition;
            }
            #endregion

            #region Check Scrollbars

            //Check for the current size
            UpdateVerticalScrollBar(vPos);
            UpdateHorizontalScrollBar(hPos);

            // Verify again after all the calculation, since it may be needed
            if (oHScroll.Visible)
            {
                UpdateVerticalScrollBar(vPos);
            }

            #endregion

            #region Ajust sizes
            var scrollBarLen = GetScrollBarSize();
            var scrollBarLengthInZoomedWorld = ScrollBarLengthInZoomedWorld();

            // A bar whose range came out negative has nothing to scroll, so it is hidden.
            if (oVScroll.Visible && oVScroll.Maximum < 0)
            {
                oVScroll.Visible = false;
            }
            if (oHScroll.Visible && oHScroll.Maximum < 0)
            {
                oHScroll.Visible = false;
            }

            // When both bars are shown they would overlap in the corner. Each one is shortened by
            // its thickness plus 2, and in right-to-left layout the horizontal bar also shifts
            // right past the vertical one.
            if (oVScroll.Visible && oHScroll.Visible)
            {
                if (IsRightToLeft())
                {
                    oHScroll.X += scrollBarLengthInZoomedWorld;
                }

                oHScroll.Width -= scrollBarLen + 2;
            }
            if (oHScroll.Visible && oVScroll.Visible)
            {
                oVScroll.Height -= scrollBarLen + 2;
            }
            #endregion
        }
        /// <summary>
        /// Enables non-AlwaysOnMouse based events for normal works that require it.
        /// </summary>
        /// <remarks>
        /// Because of how delicate is the current MouseOver event, we need to control smartly 
        /// when the scrollbars are visible and when they are not.
        /// </remarks>
        private bool ShouldPropagateEvents()
        {
            if (oControl == null)
            {
                return false;
            }
            if (lockUI)
            {
                return false;
            }
            if (UseImageCaching)
            {
                return false;
            }
            if (ShowTopLayer)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Overriden Properties
        /// <summary>
        /// The space between the outside of the control and the inside of the scrollbar
        /// </summary>
        public System.Windows.Forms.Padding InnerPadding
        {
            get
            {
                var barWidth = ScrollBarLengthInZoomedWorld();
                var top = TitleBottom;
                var left = BorderWidth;
                var bottom = BorderWidth;
                var right = BorderWidth;

                if (oVScroll.Visible)
                {
                    right += barWidth;
                }

                if (oHScroll.Visible)
                {
                    bottom += barWidth;
                }
                return new System.Windows.Forms.Padding(left, top, right, bottom);
            }
        }
        /// <summary>
        /// Stops the control from receiving further <see cref="LanveRel.Visualization.Canvas.Common.MouseOverStatus"/>
        /// </summary>
        public bool LockUI
        {
            get
            {
                return lockUI;
            }
            set
            {
                lockUI = value;
            }
        }

        /// <summary>
        /// This property is <b>True</b> if the grid is in the middle of a scroll session.<br/>
        /// In case of a scroll session, additional redraws are suspended until the end of the session
        /// </summary>
        public bool IsInScrollSession
        {
            get
            {
                return _scrollSessionTimer != null && _scrollSessionTimer.Enabled;
            }
        }
        /// <summary>
        /// Gets or Sets the AutoSize property of this GridCanver
        /// </summary>
        public AutoSizeTypes AutoSize
        {
            get
            {
                return oAutoSize;
            }
            set
            {
                oAutoSize = value;

                // set the element size and position
                if (value != AutoSizeTypes.None)
                {
                    ResizeToFitGrid();
                }
            }
        }
        /// <summary>
        /// Gets the <b>IGrid</b> that is actually being used in this <b>GridContainer</b>
        /// </summary>
        public CanvasGrid Grid
        {
            get
            {
                CanvasGrid result = null;
                if (oControl != null)
                {
                    result = (CanvasGrid)oControl;
                }
                return result;
            }
        }
        /// <summary>
        /// Gets the rows and columns excluded from the current view
        /// </summary>
        public Size InvisibleTicks
        {
            get
            {
                return Grid.GetInvisibleTicks();
            }
        }

        #endregion

        #region Public Event Handlers
        /// <summary>
        /// Executed after the editbox has lost the focus
        /// </summary>
        public event TextSessionHandler EditboxTextChanged
        {
            // Adds a handler using a lock-free compare-exchange loop. If another thread replaces
            // the delegate between the read and the exchange, the loop retries with the new value,
            // so no subscription is lost. The other event accessors below follow the same pattern.
            add
            {
                TextSessionHandler handler2;
                TextSessionHandler editBoxTextChanged = _TextSessionHandler;
                do
                {
                    handler2 = editBoxTextChanged;
                    TextSessionHandler handler3 = (TextSessionHandler)Delegate.Combine(handler2, value);
                    editBoxTextChanged = Interlocked.CompareExchange<TextSessionHandler>(ref _TextSessionHandler, handler3, handler2);
                }
                while (editBoxTextChanged != handler2);
            }
            remove
            {
                TextSessionHandler handler2;
                TextSessionHandler editBoxTextChanged = _TextSessionHandler;
                do
                {
                    handler2 = editBoxTextChanged;
                    TextSessionHandler handler3 = (TextSessionHandler)Delegate.Remove(handler2, value);
                    editBoxTextChanged = Interlocked.CompareExchange<TextSessionHandler>(ref _TextSessionHandler, handler3, handler2);
                }
                while (editBoxTextChanged != handler2);
            }
        }

        /// <summary>
        /// Occurs after the container automatically adjusts to fit its content
        /// </summary>
        public event EventHandler AutoSized
        {
            add
            {
                EventHandler handler2;
                var autoSized = _AutoSizedEventHandler;
                do
                {
                    handler2 = autoSized;
                    EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                    autoSized = Interlocked.CompareExchange<EventHandler>(ref _AutoSizedEventHandler, handler3, handler2);
                }
                while (autoSized != handler2);
            }
            remove
            {
                EventHandler handler2;
                var autoSized = _AutoSizedEventHandler;
                do
                {
                    handler2 = autoSized;
                    EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                    autoSized = Interlocked.CompareExchange<EventHandler>(ref _AutoSizedEventHandler, handler3, handler2);
                }
                while (autoSized != handler2);
            }
        }
        /// <summary>
        /// Resizes the container to fit its content and raises <see cref="AutoSized"/>
        /// </summary>
        protected virtual void OnAutoSized()
        {
            // Size is set before the canvas is asked to update its own size, so the canvas
            // measures the new bounds.
            Size = GetAutoSizeValueWithScrollbarsRespect();
            if (oCanvas != null)
            {
                oCanvas.UpdateCanvasSize(Canvas.SizeSettings.AutoSize);
            }
            if (_AutoSizedEventHandler != null)
            {
                _AutoSizedEventHandler(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Occurs after the container ends its persisting session and the control size restores to its values
        /// </summary>
        public event EventHandler AutoSizeCanceled
        {
            add
            {
                EventHandler handler2;
                var autoSizeCanceled = _AutoSizeCanceledEventHandler;
                do
                {
                    handler2 = autoSizeCanceled;
                    EventHandler handler3 = (EventHandler)Delegate.Combine(handler2, value);
                    autoSizeCanceled = Interlocked.CompareExchange<EventHandler>(ref _AutoSizeCanceledEventHandler, handler3, handler2);
                }
                while (autoSizeCanceled != handler2);
            }
            remove
            {
                EventHandler handler2;
                var autoSizeCanceled = _AutoSizeCanceledEventHandler;
                do
                {
                    handler2 = autoSizeCanceled;
                    EventHandler handler3 = (EventHandler)Delegate.Remove(handler2, value);
                    autoSizeCanceled = Interlocked.CompareExchange<EventHandler>(ref _AutoSizeCanceledEventHandler, handler3, handler2);
                }
                while (autoSizeCanceled != handler2);
            }
        }
        /// <summary>
        /// Fired when auto size is cancaled
        /// </summary>
        protected virtual void OnAutoSizeCanceled()
        {
            if (_AutoSizeCanceledEventHandler != null)
            {
                _AutoSizeCanceledEventHandler(this, EventArgs.Empty);
            }
        }
        /// <summary>
        ///  Occurs when the visible state of one of the scrollbars changes (visible/not)
        /// </summary>
        public event ScrollbarStatusChangedHandler ScrollBarsChanged
        {
            add
            {
                ScrollbarStatusChangedHandler handler2;
                var scrollbarsChanged = _ScrollbarsChangedEventHandler;
                do
                {
                    handler2 = scrollbarsChanged;
                    ScrollbarStatusChangedHandler handler3 = (ScrollbarStatusChangedHandler)Delegate.Combine(handler2, value);
                    scrollbarsChanged = Interlocked.CompareExchange<ScrollbarStatusChangedHandler>(ref _ScrollbarsChangedEventHandler, handler3, handler2);
                }
                while (scrollbarsChanged != handler2);
            }
            remove
            {
                ScrollbarStatusChangedHandler handler2;
                var scrollbarsChanged = _ScrollbarsChangedEventHandler;
                do
                {
                    handler2 = scrollbarsChanged;
                    ScrollbarStatusChangedHandler handler3 = (ScrollbarStatusChangedHandler)Delegate.Remove(handler2, value);
                    scrollbarsChanged = Interlocked.CompareExchange<ScrollbarStatusChangedHandler>(ref _ScrollbarsChangedEventHandler, handler3, handler2);
                }
                while (scrollbarsChanged != handler2);
            }
        }
        /// <summary>
        /// Occurs when a <see cref="ScrollBarBase">scrollbar</see> changes the visible status.<br/>
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnScrollBarsChanged(ScrollbarStatusChangedEventArgs e)
        {
            if (_ScrollbarsChangedEventHandler != null)
            {
                _ScrollbarsChangedEventHandler(this, e);
            }
        }
        /// <summary>
        /// Occurs after the value in a scrollbar is changed by either the user or the program
        /// </summary>
        public event ScrollHandler ScrollPositionChanged
        {
            add
            {
                ScrollHandler handler2;
                var scrollingEventHandler = _ScrollingEventHandler;
                do
                {
                    handler2 = scrollingEventHandler;
                    ScrollHandler handler3 = (ScrollHandler)Delegate.Combine(handler2, value);
                    scrollingEventHandler = Interlocked.CompareExchange<ScrollHandler>(ref _ScrollingEventHandler, handler3, handler2);
                }
                while (scrollingEventHandler != handler2);
            }
            remove
            {
                ScrollHandler handler2;
                var scrollingEventHandler = _ScrollingEventHandler;
                do
                {
                    handler2 = scrollingEventHandler;
                    ScrollHandler handler3 = (ScrollHandler)Delegate.Remove(handler2, value);
                    scrollingEventHandler = Interlocked.CompareExchange<ScrollHandler>(ref _ScrollingEventHandler, handler3, handler2);
                }
                while (scrollingEventHandler != handler2);
            }
        }
        /// <summary>
        /// Occurs when the scroll bars of a grid container execute a value-changed operation.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnScrollPositionChanged(ScrollChangedEventArgs e)
        {
            if (oControl == null)
            {
                return;
            }
            if (e.ScrollBarType == ScrollBarType.None)
            {
                return;
            }

            // _updatingGrid is set while the grid index is synced and listeners are notified. A
            // silent change skips the repaint.
            _updatingGrid = true;
            LocalScrollPositionToGridScrollPosition();
            if (oMouseOverGrid && System.Windows.Forms.Control.MouseButtons == MouseButtons.None)
            {
                Grid.InvokeMouseLeave(EventArgs.Empty);
            }
            if (!e.Silent)
            {
                Canvas.Invalidate(GetInvalidationRectangle());
            }

            // dispatch the event
            if (_ScrollingEventHandler != null)
            {
                _ScrollingEventHandler(this, e);
            }
            _updatingGrid = false;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Forces the canvasgrid to autosize
        /// </summary>
        /// <param name="autoSize"></param>
        /// <param name="autoFitAfterUpdate"></param>
        public void UpdateAutoSize(AutoSizeTypes autoSize, bool autoFitAfterUpdate)
        {
            oAutoSize = autoSize;

            if (autoFitAfterUpdate)
            {
                ResizeToFitGrid();
            }
        }
        /// <summary>
        /// Gets the EditBox associated with the grid
        /// </summary>
        public SITextBox EditBox
        {
            get
            {
                return _editBox;
            }
        }
        /// <summary>
        /// Shows the <see cref="EditBox"/> of the container.
        /// </summary>
        /// <param name="font">The font for the new editbox value.</param>
        /// <param name="rec">The boundaries of the editbox, in canvas units</param>
        /// <param name="text">Its value.</param>
        /// <param name="sourceprms">The parameters that were sent to the textchange handler</param>
        public void ShowEditbox(System.Drawing.Font font, Rectangle rec, string text, object sourceprms)
        {
            if (Control == null)
            {
                return;
            }

            if (text == null)
            {
                text = String.Empty;
            }

            if (font == null)
            {
                font = DrawingConstants.DefaultFont;
            }

            // The source parameters are stored so the FocusLost handler can pass them back with
            // the edited text.
            _sourceprms = sourceprms;
            _editBoxTextBackup = text;
            _editBox.Font = font;
            _editBox.Text = text;
            // The rectangle is given relative to the grid, so it is offset by the left border and
            // the title to land in element space.
            _editBox.Location = new Point(rec.Left + BorderWidth, rec.Top + TitleBottom);
            _editBox.Size = rec.Size;
            _editBox.Visible = true;
            _editBox.Focused = true;
            Canvas.InnerTextBox.SelectAll();
        }
        /// <summary>
        /// Gets whether the<see cref="GridContainer"/> control can scroll because there are scrollbars
        /// </summary>
        public bool CanScroll
        {
            get
            {
                return oVScroll.Visible || oHScroll.Visible;
            }
        }
        /// <summary>
        /// Gets the maximum vertical scroll position
        /// </summary>
        public int MaxVerticalValue
        {
            get
            {
                if (!oVScroll.Visible)
                {
                    return 0;
                }

                return oVScroll.Maximum;
            }
        }
        /// <summary>
        /// Gets the maximum horizontal scroll position
        /// </summary>
        public int MaxHorizontalValue
        {
            get
            {
                if (!oHScroll.Visible)
                {
                    return 0;
                }

                return oHScroll.Maximum;
            }
        }
        /// <summary>
        /// Manually triggers the execution of <see cref="OnScrollPositionChanged"/>.
        /// </summary>
        /// <param name="type">The scrollbar that issues the event.</param>
        /// <param name="silent">If True, the canvas will not be updated.</param>
        public void TriggerScrollPositionChanged(ScrollBarType type, bool silent)
        {
            var hPos = 0;
            var vPos = 0;

            if (oHScroll.Visible)
            {
                hPos = oHScroll.CurrentPosition;
            }
            if (oVScroll.Visible)
            {
                vPos = oVScroll.CurrentPosition;
            }

            OnScrollPositionChanged(new ScrollChangedEventArgs(new System.Drawing.Point(hPos, vPos), type, silent));
        }
        /// <summary>
        /// Invalidates a scrollbar, forcing a redraw.
        /// </summary>
        /// <param name="type">The type of scrollbar being invalidated</param>
        public void InvalidateScrollBars(ScrollBarType type)
        {
            ScrollBarBase sb;
            if (type == ScrollBarType.Vertical)
            {
                sb = oVScroll;
            }
            else
            {
                sb = oHScroll;
            }

            if (sb == null)
            {
                // Bar rectangles are local, so they are offset by this element's bounds before
                // being converted for invalidation.
                return;
            }

            var thisrect = Bounds;
            var rect = sb.Rectangle;

            rect.X += thisrect.X;
            rect.Y += thisrect.Y;

            Canvas.Invalidate(oCanvas.ConvertCanvasToAbsolute(rect));
        }

        #endregion
        #region Movable element overriden properties

        /// <summary>
        /// Gets the component real size
        /// </summary>
        public Size RealSize
        {
            get
            {
                if (oControl == null)
                {
                    return Size.Empty;
                }
                // The height excludes the headers, so it can be compared with ClientSize, which
                // also excludes them.
                return new Size(Grid.Columns.Right, Grid.Rows.Bottom - Grid.HeadersHeight);
            }
            set
            {
                throw new NotImplementedException("Operation not supported");
            }
        }
        /// <summary>
        /// Gets the client size. Takes into account borders, scrollbars and padding
        /// </summary>
        public Size ClientSize
        {
            get
            {
                int imgWidth = oSize.Width - 2 * BorderWidth;
                int imgHeight = oSize.Height - BorderWidth - TitleBottom;

                // account for the header
                imgHeight -= Grid.HeadersHeight;

                if (oHScroll.Visible)
                {
                    imgHeight -= GetScrollBarSize();
                }
                if (oVScroll.Visible)
                {
                    imgWidth -= GetScrollBarSize();
                }

                return new Size(imgWidth, imgHeight);
            }
        }
        /// <summary>
        /// Gets or Sets the position of the current scroll bars.
        ///</summary>
        public System.Drawing.Point ScrollPosition
        {
            get
            {
                if (oControl == null)
                {
                    return Point.Empty;
                }
                int vPos = 0;
                int hPos = 0;

                if (oVScroll.Visible)
                {
                    vPos = oVScroll.CurrentPosition;
                }
                if (oHScroll.Visible)
                {
                    hPos = oHScroll.CurrentPosition;
                }
                return new System.Drawing.Point(hPos, vPos);
            }
            set
            {
                if (oControl == null)
                {
                    return;
                }
                if (SetScrollPosition(value))
                {
                    Invalidate();
                }
            }
        }

        #endregion

        #region Drag and Drop Methods

        /// <summary>
        /// Determines whether the component is available to drop the current <see cref="DragData">DragData</see> 
        /// on the current mouse position
        /// </summary>
        /// <param name="dd">The current DragData</param>
        /// <param name="mousePos"></param>
        /// <returns>True if can drop false otherwise</returns>
        public virtual bool AllowDrop(DragData dd, System.Drawing.Point mousePos)
        {
            if (ShowTopLayer || oControl == null || !IsOverControl(mousePos))
            {
                return false;
            }
            return (Grid != null) && Grid.IsDropAllowed(dd, PointToControl(mousePos));
        }
        /// <summary>
        /// Occurs when a dragover affecting the component is started
        /// </summary>
        /// <param name="dd">The dragging data</param>
        /// <param name="mousePos">The mouse position</param>
        public virtual void DragOver(DragData dd, System.Drawing.Point mousePos)
        {
            if (ShowTopLayer || oControl == null || !IsOverControl(mousePos))
            {
                return;
            }
            if (Grid != null)
            {
                Grid.DraggingOver(dd, PointToControl(mousePos));
            }
        }
        /// <summary>
        /// Ocurs when a dragover affecting the component has just began
        /// </summary>
        /// <param name="dd">The dragging data</param>
        public virtual void DragEnter(DragData dd)
        {
        }
        /// <summary>
        /// Occurs when the component is no longer dragged over
        /// </summary>
        public virtual void DragLeave()
        {
            if (!ShowTopLayer && Grid != null)
            {
                Grid.DragLeave();
            }
        }
        /// <summary>
        /// Occurs when there is a drop affecting the control
        /// </summary>
        /// <param name="dd">The dragging data</param>
        /// <param name="mousePos">The mouse position</param>
        public virtual void DragDrop(DragData dd, System.Drawing.Point mousePos)
        {
            if (oControl == null || !IsOverControl(mousePos))
            {
                return;
            }
            if (Grid != null)
            {
                Grid.DragDrop(dd, PointToControl(mousePos));
            }
        }

        #endregion

        #region Top Layer

        /// <summary>
        /// Gets or sets the element to be displayed when the <see cref="MovableControlContainer{0}.ShowTopLayer" /> is enabled.
        /// </summary>        
        public GraphicElementContainer EmptyElement
        {
            get
            {
                return TopLayerElement as GraphicElementContainer;
            }
            set
            {
                TopLayerElement = value;
            }
        }
        /// <summary>
        /// Gets the value of <see cref="MovableControlContainer{0}.ShowTopLayer" />. Setting it has no effect.
        /// </summary>
        public bool ShowEmptyElement
        {
            get
            {
                return ShowTopLayer;
            }
            set
            {
            }
        }

        #endregion
        #region Public Overriden Methods

        public override void BeginRender(bool renderUsingHostingCanvas)
        {
            base.BeginRender(renderUsingHostingCanvas);
            if (oVScroll != null)
            {
                oVScroll.BeginRender(renderUsingHostingCanvas);
            }
            if (oHScroll != null)
            {
                oHScroll.BeginRender(renderUsingHostingCanvas);
            }
        }

        public override void EndRender()
        {
            base.EndRender();
            if (oVScroll != null)
            {
                oVScroll.EndRender();
            }
            if (oHScroll != null)
            {
                oHScroll.EndRender();
            }
        }

        public override void SetCanvas(Canvas canvas)
        {
            // The zoom handler is removed from the old canvas before the base class swaps
            // canvases, so only the current canvas stays subscribed.
            if (this.Canvas != null)
            {
                this.Canvas.ZoomSessionEnded -= new EventHandler(canvas_ZoomSessionEnded);
            }
            base.SetCanvas(canvas);
            if (this.Canvas != null)
            {
                this.Canvas.ZoomSessionEnded += new EventHandler(canvas_ZoomSessionEnded);
            }

            if (oVScroll != null)
            {
                oVScroll.SetCanvas(canvas);
            }
            if (oHScroll != null)
            {
                oHScroll.SetCanvas(canvas);
            }
        }
        #endregion

        #region Public Overriden Properties

        public override bool Focused
        {
            get
            {
                return base.Focused;
            }
            set
            {
                base.Focused = value;

                // Setting focus to true moves keyboard focus into the hosted control. Setting it
                // to false returns focus to the canvas.
                if (Canvas == null)
                {
                    return;
                }

                if (oControl != null)
                {
                    if (value)
                    {
                        oControl.Focus();
                    }
                    else
                    {
                        oCanvas.Focus();
                    }
                }
            }
        }

        #endregion
        #region Public Mouse Events

        /// <summary>
        /// With Shift held the wheel scrolls horizontally; otherwise it scrolls vertically. A
        /// positive Delta moves back. For example, 3 wheel lines and a Delta of 120 call
        /// MoveForward(-3).
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (!ShouldPropagateEvents())
            {
                return;
            }

            ScrollBarBase sb = null;

            // select correct scroll bar
            if (System.Windows.Forms.Control.ModifierKeys == Keys.Shift)
            {
                sb = oHScroll;
            }
            else
            {
                sb = oVScroll;
            }

            // move by N ticks
            if (sb != null)
            {
                sb.MoveForward(SystemInformation.MouseWheelScrollLines * -1 *
                    Math.Sign(e.Delta), true);
                // A synthetic mouse move refreshes the hover state for whatever is now under the
                // cursor after the content has moved.
                OnMouseMoveOnGE(e);

                Canvas.Invalidate(GetInvalidationRectangle());
            }

            // do everything else 
            base.OnMouseWheel(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            // important: if we release the mouse, we won't have received the event. this is ok
            if (oCurrScrollBar != null)
            {
                oCurrScrollBar.TriggerMouseLeave(EventArgs.Empty);
                oCurrScrollBar = null;
            }

            if (oControl != null)
            {
                // A leave is also sent when a press on the grid is still active, so the grid can
                // end its drag state.
                if (oMouseOverGrid || Grid.MouseDownOnGrid)
                {
                    Grid.InvokeMouseLeave(e);
                }

                oMouseOverGrid = false;
            }

            // Redraw for hover effect
            Invalidate();
        }
        /// <summary>
        /// A press on a visible scrollbar goes only to that bar and returns early, so the grid
        /// never sees it. This does not happen while the top layer is shown.
        /// </summary>
        protected override void OnMouseDownOnGE(MouseEventArgs e)
        {
            bool processMouseEvent = ProcessMouseEvent;

            ScrollBarBase scrBar = GetScrollBarByMousePos(new System.Drawing.Point(e.X, e.Y));

            // Should we move down the scrollbars?
            if (!ShowTopLayer)
            {
                if (processMouseEvent && scrBar != null)
                {
                    scrBar.TriggerMouseDown(e);
                    return;
                }
            }

            // Evaluated before the base handler runs, so the decision reflects the state at the
            // moment of the press.
            bool eventsAllowed = (ShouldPropagateEvents() && processMouseEvent != false && IsOverControl(e.X, e.Y));

            // if the mouse is not over a scrollbar its over the grid
            // propagate the down action
            base.OnMouseDownOnGE(e);
            if (eventsAllowed)
            {
                var pos = PointToControl(new System.Drawing.Point(e.X, e.Y));
                // The coordinates are converted into grid space before forwarding. Button, click
                // count and delta are copied unchanged.
                var shiftEvent = new MouseEventArgs(e.Button, e.Clicks, pos.X, pos.Y, e.Delta);
                Grid.InvokeMouseDown(shiftEvent);
            }
        }
        /// <summary>
        /// The base handler always runs first. Forwarding depends on ProcessMouseEvent and
        /// ShouldPropagateEvents.
        /// </summary>
        protected override void OnMouseUpOnGE(MouseEventArgs e)
        {
            //we need this behavior because the behavior of base does not change for the mouseUp event
            base.OnMouseUpOnGE(e);

            if (!ProcessMouseEvent)
            {
                return;
            }

            if (ShouldPropagateEvents()) //otherwise won´t propagate it
            {
                // in case somebody leaves the grid mouse pressed
                if (IsOverControl(e.X, e.Y) || Grid.MouseDownOnGrid)
                {
                    var pos = PointToControl(new System.Drawing.Point(e.X, e.Y));
                    var shiftEvent = new MouseEventArgs(e.Button, e.Clicks, pos.X, pos.Y, e.Delta);
                    Grid.InvokeMouseUp(shiftEvent);
                }
                else if (oCurrScrollBar != null)
                {
                    // A bar that was disposed since it was tracked is dropped instead of being
                    // called.
                    if (oCurrScrollBar.Disposed)
                    {
                        oCurrScrollBar = null;
                        return;
                    }
                    oCurrScrollBar.TriggerMouseUp(e);
                }
            }
        }
        protected override void OnMouseMoveOnGE(MouseEventArgs e)
        {
            base.OnMouseMoveOnGE(e);

            if (!ProcessMouseEvent)
            {
                return;
            }

            ScrollBarBase scrBar;

            // Scrollbar hover tracking is skipped while a button is held on the grid, so a drag
            // that crosses a bar stays with the grid.
            if (ShouldPropagateEvents() && !Grid.MouseDownOnGrid)
            {
                scrBar = GetScrollBarByMousePos(new System.Drawing.Point(e.X, e.Y));

                // get the corresponding scrollbar and forward the event to it
                if (scrBar != null)
                {
                    // When the cursor moves onto a different bar, the previous bar and the
                    // previous current object get a leave before the new bar gets an enter.
                    if (oCurrScrollBar != scrBar)
                    {
                        if (oCurrScrollBar != null)
                        {
                            oCurrScrollBar.TriggerMouseLeave(EventArgs.Empty);
                        }

                        if (oCurrentObject != null)
                        {
                            oCurrentObject.TriggerMouseLeave(EventArgs.Empty);
                        }

                        oCurrentObject = scrBar;
                        oCurrScrollBar = scrBar;
                        oCurrScrollBar.TriggerMouseEnter(e);
                    }
                    else
                    {
                        oCurrScrollBar.TriggerMouseMove(e);
                    }
                    Canvas.Cursor = oCurrScrollBar.Cursor;
                    return;
                }
                else
                {
                    // we're not over any scrollbar
                    if (oCurrScrollBar != null)
                    {
                        oCurrScrollBar.TriggerMouseLeave(EventArgs.Empty);
                        oCurrScrollBar = null;
                        oCurrentObject = null;
                        // After leaving a bar, the container raises its own enter again so the
                        // grid can pick up hover again.
                        OnMouseEnter(EventArgs.Empty);
                    }
                }
            }

            //  if we do not have a scrollbar, continue with the grid events              
            var cGrid = Grid;
            if (ShouldPropagateEvents())
            {
                // if we're not over a scrollbar at this point, then we pass the event to the grid
                if (cGrid.MouseDownOnGrid || IsOverControl(e.X, e.Y))
                {
                    Canvas.Cursor = Cursor;
                    // The first move over the grid sends an enter and sets oMouseOverGrid. Later
                    // moves are forwarded as moves.
                    if (oMouseOverGrid || Grid.MouseDownOnGrid)
                    {
                        var pos = PointToControl(new System.Drawing.Point(e.X, e.Y));
                        var shiftEvent = new MouseEventArgs(e.Button, e.Clicks, pos.X, pos.Y, e.Delta);
                        Grid.InvokeMouseMove(shiftEvent);
                        return;
                    }
                    else
                    {
                        Grid.InvokeMouseEnter(EventArgs.Empty);
                        oMouseOverGrid = true;
                        return;
                    }
                }
            }

            // is all failed, means we're not over anything so do the default stuff
            if (CurrentObject == null)
            {
                Cursor = System.Windows.Forms.Cursors.Default;
            }

            // The pointer is over neither a bar nor the grid, so any grid hover is ended and the
            // element repainted.
            if (oMouseOverGrid)
            {
                Grid.InvokeMouseLeave(EventArgs.Empty);
                oMouseOverGrid = false;
                Invalidate();
            }
        }
        #endregion

        #region Keyboard Events

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // not handled by ge, invoke the grid event
            if (ShouldPropagateEvents() && !e.Handled)
            {
                Grid.InvokeKeyDown(e);
            }
        }
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            // not handled by ge, invoke the grid event
            if (ShouldPropagateEvents() && !e.Handled)
            {
                Grid.InvokeKeyPress(e);
            }
        }
        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // not handled by ge, invoke the grid event
            if (ShouldPropagateEvents() && !e.Handled)
            {
                Grid.InvokeKeyUp(e);
            }
        }
        #endregion

        #region Focus Events

        protected override void OnFocusGained(EventArgs e)
        {
            // enter the  grid
            base.OnFocusGained(e);
            if (oControl != null)
            {
                Grid.InvokeGotFocus(e);
            }
        }
        protected override void OnFocusLost(EventArgs e)
        {
            // leave the grid
            base.OnFocusLost(e);
            if (oControl != null)
            {
                Grid.InvokeLostFocus(e);
            }
        }
        #endregion

        /// <summary>
        /// Calls after the control grid is resized!!
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            // the grid changed, update its size 
            UpdateControlLocation();
            UpdateControlDimensions();
            UpdateScrollBars();
        }

        /// <summary>
        /// Draws and paints the container and the scale surrounding it
        /// </summary>
        /// <param name="eg">The graphics being used to scale the object</param>
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            // empty grid is handled by our parent container
            if (LockUI || ShowTopLayer || oControl == null
                || Grid.RowsCount == 0 || Grid.ColumnsCount == 0)
            {
                DrawTitle(eg);

                // draw the loading label
                if (LockUI && !ShowTopLayer && !IsRendering)
                {
                    // make to add the needed borderwidth and titlebottom offset

                    Matrix oldMatrix = eg.Graphics.Transform.Clone();
                    Color frontColor = Color.WhiteSmoke;

                    if (Theme != null)
                    {
                        var backColorDef = Theme.GetColorDef(ThemeBodyColorDefs.Header);
                        frontColor = backColorDef.MainColor;
                    }
                    eg.Graphics.TranslateTransform(4 + Canvas.Zoom(BorderWidth), Canvas.Zoom(TitleBottom) + 4);

                    Rectangle frontRec = new Rectangle(0, 0, 54, 17);
                    using (var path = CommonDrawingFunctions.GetRoundRectangle(frontRec, 2))
                    {
                        eg.Graphics.FillPath(frontColor.GetSolidBrush(), path);
                    }

                    var textColor = frontColor.BlackOrWhite();

                    // Centers the default font vertically in the 17-pixel-high label box.
                    Point p = new Point(2, (17 - DrawingConstants.DefaultFont.Height) / 2);
                    eg.Graphics.DrawString("Loading..", DrawingConstants.DefaultFont, textColor.GetSolidBrush(), p);

                    eg.Graphics.Transform = oldMatrix;
                }
                return;
            }

            // draw the title, the outer surrounding and the IE style Borders
            base.DrawObjectBody(eg);

            #region Scrollbars

            Rectangle invalidationRectangle = new Rectangle(BorderWidth, TitleBottom,
                Width - BorderWidth * 2, Height - BorderWidth - TitleBottom);
            // Scrollbars are not drawn when the inner area is under 46 pixels high or 32 pixels
            // wide.
            if (invalidationRectangle.Height < 46 || invalidationRectangle.Width < 32)
            {
                // dont't draw scrollbars of this grid if the client size is too small, added 46 as a valid min value
                return;
            }

            if (ShowTopLayer || LockUI)
            {
                // dont't draw scrollbars while the grid is covered or locked
                return;
            }

            if (IsRendering && !IsRenderingUsingHostingCanvas)
            {
                return;
            }

            // save old settings
            var oldSM = eg.Graphics.SmoothingMode;

            // make sure it's no smoothing because there's no round ticks
            eg.Graphics.SmoothingMode = SmoothingMode.None;
            eg.Graphics.SmoothingMode = oldSM;

            // make sure all changes are temporal
            var oldScrollMatrix = eg.Graphics.Transform.Clone();

            #region Vertical ScrollBar
            if (oVScroll != null && oVScroll.Visible)
            {
                // translate the basic matrix
                eg.Graphics.TranslateTransform(oVScroll.X, oVScroll.Y);

                // draw the element scrollbar
                oVScroll.Draw(eg);

                // undo transformations
                eg.Graphics.Transform = oldScrollMatrix;
            }
            #endregion
            #region Horizontal ScrollBar
            if (oHScroll != null && oHScroll.Visible)
            {
                // translate the basic matrix
                eg.Graphics.TranslateTransform(oHScroll.X, oHScroll.Y);

                // draw the element scrollbar
                oHScroll.Draw(eg);

                // undo transformations
                eg.Graphics.Transform = oldScrollMatrix;
            }
            #endregion
            #endregion
        }
        /// <summary>
        /// Returns the area of the control inside the container
        /// </summary>
        public override Rectangle ControlRectangle
        {
            get
            {
                // Removes the visible bars plus one pixel from the control area, so the grid is
                // not placed under them.
                Rectangle result = base.ControlRectangle;

                // get rid of the scroll bars, which are supposed to be placed on top
                if (oHScroll != null && oHScroll.Visible)
                {
                    result.Height -= ScrollBarLengthInZoomedWorld() + 1;
                }

                if (oVScroll != null && oVScroll.Visible)
                {
                    result.Width -= ScrollBarLengthInZoomedWorld() + 1;
                }

                return result;
            }
        }
        /// <summary>
        /// Update the dimension of the control
        /// </summary>
        /// <remarks>
        /// This method can be called only if the control is a canvasgrid
        /// </remarks>
        protected override void UpdateControlDimensions()
        {
            // Resizes the hosted grid to fill the frame minus any visible scrollbar. For example,
            // with BorderWidth 4, TitleBottom 24 and a visible vertical bar of 16, the width
            // shrinks by 4 * 2 - 1 + 16 = 23 and the height by 4 + 24 - 1 = 27.
            if (oControl == null)
            {
                return;
            }

            // Setting oControl.Size can raise GridSizeChanged. Both this method and
            // Grid_GridSizeChanged return early while _inResize is set, which stops the resize
            // from re-entering itself.
            if (_inResize)
            {
                return;
            }
            // Sizing the control must happen on its owning thread, so calls from other threads are
            // marshaled there first.
            if (oControl.InvokeRequired == true)
            {
                oControl.Invoke(new System.Windows.Forms.MethodInvoker(UpdateControlDimensions));
                return;
            }
            _inResize = true;

            //We recalculate the size of the grid control according to the current scrollbars
            int scrollbarLen = ScrollBarLengthInZoomedWorld();
            int width = BorderWidth * 2 - 1;
            if (oVScroll.Visible)
            {
                width += scrollbarLen;
            }
            int height = BorderWidth + TitleBottom - 1;
            if (oHScroll.Visible)
            {
                height += scrollbarLen;
            }

            oControl.Size = new System.Drawing.Size(this.Width - width, this.Height - height);

            _inResize = false;
        }
        /// <summary>
        /// Update the location of the control
        /// </summary>
        /// <remarks>
        /// This method can be called only if the control is a canvasgrid
        /// </remarks>
        protected override void UpdateControlLocation()
        {
            if (oControl == null)
            {
                return;
            }

            if (IsRightToLeft())
            {
                int scrollbarLen = ScrollBarLengthInZoomedWorld();
            }
        }

        /// <summary>
        /// Hooks up relevant event handlers to the grid
        /// </summary>
        protected override void RegisterControl()
        {
            // Only a CanvasGrid can be attached. After hooking events, the scroll position is
            // reset to the origin and pushed to the grid.
            if (!(oControl is CanvasGrid))
            {
                throw new ArgumentException("Attached Control must be CanvasGrid only!");
            }
            base.RegisterControl();

            // events from the canvasgrid object 
            this.Grid.GridSizeChanged += new EventHandler(Grid_GridSizeChanged);
            this.Grid.Invalidated += new InvalidateEventHandler(Grid_Invalidated);
            this.Grid.GridRefreshed += new EventHandler(Grid_GridRefreshed);
            ScrollPosition = new System.Drawing.Point(0, 0);

            // synchronize scrolls
            LocalScrollPositionToGridScrollPosition();
        }
        /// <summary>
        /// Unhooks up relevant event handlers from the grid
        /// </summary>
        protected override void UnregisterControl()
        {
            if (!(oControl is CanvasGrid))
            {
                throw new ArgumentException("Attached Control must be CanvasGrid only!");
            }

            this.Grid.GridSizeChanged -= new EventHandler(Grid_GridSizeChanged);
            this.Grid.Invalidated -= new InvalidateEventHandler(Grid_Invalidated);
            this.Grid.GridRefreshed -= new EventHandler(Grid_GridRefreshed);

            base.UnregisterControl();
        }
        protected override void ZoomChanged(object sender, ZoomFactorChangedEventArgs e)
        {
            if (oControl == null)
            {
                return;
            }

            base.ZoomChanged(sender, e);

            // update zoomed scroll bars
            UpdateControlLocation();
            UpdateControlDimensions();
            UpdateScrollBars();

            #region check the current values of the scrollbars to avoid overflowment

            // After zoom the bar ranges can shrink, so each visible position is clamped back into
            // Minimum..Maximum. A change is then reported.
            int min, max, curr;
            bool changed = false;

            if (oHScroll.Visible)
            {
                min = oHScroll.Minimum;
                max = oHScroll.Maximum;
                curr = oHScroll.CurrentPosition;

                if (curr > max)
                {
                    curr = max;
                    changed = true;
                }
                if (curr < min)
                {
                    curr = min;
                    changed = true;
                }

                if (changed)
                {
                    oHScroll.CurrentPosition = curr;
                }
            }

            if (oVScroll.Visible)
            {
                min = oVScroll.Minimum;
                max = oVScroll.Maximum;
                curr = oVScroll.CurrentPosition;

                if (curr > max)
                {
                    curr = max;
                    changed = true;
                }
                if (curr < min)
                {
                    curr = min;
                    changed = true;
                }

                if (changed)
                {
                    oVScroll.CurrentPosition = curr;
                }
            }

            if (changed)
            {
                TriggerScrollPositionChanged(oVScroll.Visible ? ScrollBarType.Vertical : ScrollBarType.Horizontal, false);
            }
            #endregion
        }

        /// <summary>
        /// The auto size depends on X and Y through GetRestrictedSize, so it is recomputed after a
        /// move ends.
        /// </summary>
        protected override bool OnDragEnd(EventArgs e)
        {
            var bRet = base.OnDragEnd(e);

            if (oControl != null && AutoSize != AutoSizeTypes.None && TopLayerElement == null)
            {
                OnAutoSized();
            }

            return bRet;
        }

        /// <summary>
        /// When the user changes an axis, auto-sizing stops on that axis. For example, Both with
        /// the width changed becomes Vertically, and Both with both axes changed becomes None.
        /// </summary>
        public override void OnScaled(System.Drawing.Point location, Size newSize)
        {
            bool isResX, isResY;

            var size = Size;

            isResX = !(size.Width == newSize.Width);
            isResY = !(Size.Height == newSize.Height);

            if (oAutoSize == AutoSizeTypes.Both)
            {
                if (isResX)
                {
                    oAutoSize = AutoSizeTypes.Vertically;
                }

                if (isResY)
                {
                    oAutoSize = isResX ? AutoSizeTypes.None : AutoSizeTypes.Horizontally;
                }
            }

            if (oAutoSize == AutoSizeTypes.Horizontally)
            {
                if (isResX)
                {
                    oAutoSize = AutoSizeTypes.None;
                }
            }

            if (oAutoSize == AutoSizeTypes.Vertically)
            {
                if (isResY)
                {
                    oAutoSize = AutoSizeTypes.None;
                }
            }

            base.OnScaled(location, newSize);
        }

        public override bool IsDrawingBorder
        {
            get
            {
                var theme = Theme;
                return theme == null || !theme.Origin.IsWhiteOrBlended();
            }
        }
        public override ThemeColorDef BodyDef
        {
            get
            {
                if (Theme == null)
                {
                    return null;
                }
                return Theme.TryGetColorDef(ThemeBodyColorDefs.Grid);
            }
        }
        public override ThemeBorderDef BorderDef
        {
            get
            {
                if (Theme == null)
                {
                    return null;
                }
                return Theme[ThemeBorderDefs.Widget, ThemeBorderDefs.Panel];
            }
        }

        protected override void UpdateHeaderHeight()
        {
            base.UpdateHeaderHeight();
            ResizeToFitGrid();
        }

        public override bool ShowTitleBox
        {
            get
            {
                return base.ShowTitleBox;
            }
            set
            {
                base.ShowTitleBox = value;
                ResizeToFitGrid();
            }
        }

        public override bool CanLoadHeaderButton(HeaderButtonBase button)
        {
            if (Control == null)
            {
                return true;
            }
            return Grid.CanLoadHeaderButton(button);
        }

        public void HeaderButton_Menu_Execute(ButtonExeArgs args)
        {
            if (oControl == null)
            {
                return;
            }
            args.Result = Grid.GridContextMenu;
        }

        public void HeaderButton_Tooltip_Execute(ButtonExeArgs args)
        {
            if (oControl == null)
            {
                return;
            }
            Grid.FillGridTooltipArgs(args as TooltipButtonArgs);
        }

        #region Grid Event Handling
        private void Grid_GridRefreshed(object sender, EventArgs e)
        {
            if (ShowTopLayer)
            {
                return;
            }

            // forces repainting by redrawing all the content with only the needed calculations done (scroll wheel)
            Invalidate();
        }
        /// <summary>
        /// Occurs when the grid control has invalidated part of its new content
        /// </summary>
        /// <param name="sender">The canvasgrid</param>
        /// <param name="e">Specifies the invalidation zone.</param>
        /// <remarks>
        /// This method can be called only if the control is a canvasgrid
        /// </remarks>
        private void Grid_Invalidated(object sender, InvalidateEventArgs e)
        {
            if (oControl == null)
            {
                return;
            }

            if (Canvas == null)
            {
                return;
            }

            if (ShowTopLayer)
            {
                return;
            }
            // An invalidation that covers the whole grid repaints the whole element. A partial one
            // is shifted by the border, the title and this element's position, converted to
            // absolute canvas coordinates and painted at once.
            Rectangle r = new Rectangle();

            var br = e.InvalidRect;
            if (br.Width == oControl.Width)
            {
                if (e.InvalidRect.Height == oControl.Height)
                {
                    Invalidate();
                    return;
                }
            }

            r = e.InvalidRect;
            r.X += BorderWidth + Left;
            r.Y += TitleBottom + Top;

            Canvas.Invalidate(Canvas.ConvertCanvasToAbsolute(r));
            Canvas.Update();

        }
        /// <summary>
        /// Executed once the sizes of the grid have been recalculated
        /// </summary>
        /// <param name="sender">The canvasgrid</param>
        /// <param name="e">Not used</param>
        /// <remarks>
        /// This method can be called only if the control is a canvasgrid
        /// </remarks>
        private void Grid_GridSizeChanged(object sender, EventArgs e)
        {
            // Size changes caused by UpdateControlDimensions itself, or reported while the grid is
            // empty or partly empty, do not trigger an auto-fit.
            if (_inResize)
            {
                return;
            }

            if (Canvas == null)
            {
                return;
            }

            if (Grid.IsEmpty() || Grid.IsPartiallyEmpty())
            {
                return;
            }

            ResizeToFitGrid();
        }
        #endregion
        /// <summary>
        /// Losing focus ends the edit. The box is hidden and the current text is reported together
        /// with the stored source parameters.
        /// </summary>
        private void _editBox_FocusLost(object sender, EventArgs e)
        {
            _editBox.Visible = false;

            if (_TextSessionHandler != null)
            {
                _TextSessionHandler(_sourceprms, _editBox.Text);
            }
        }

        private void canvas_ZoomSessionEnded(object sender, EventArgs e)
        {
            if (oControl == null)
            {
                return;
            }

            this.Grid.InvokeZoomSessionEnded();
        }

        private void _scrollSessionTimer_Elapsed(object sender, EventArgs e)
        {
            // The timer is stopped first, so each scroll session ends exactly once.
            _scrollSessionTimer.Stop();
            if (oControl == null)
            {
                return;
            }

            Grid.InvokeScrollSessionEnded();
        }

        protected override void InitGraphicsForDrawingControl(ExtendedGraphics eg, int ctrlX, int ctrlY)
        {
            // The hosted control is drawn at its offset and scaled by the current zoom factor.
            eg.Graphics.TranslateTransform(ctrlX, ctrlY);
            eg.Graphics.ScaleTransform(ZoomFactor, ZoomFactor);
        }
    }
}
