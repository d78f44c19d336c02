using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.GraphicElements.Titles;
using Prism.Runtime.AES.IntelliTheme;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
    /// <summary>
    /// Base class for movable elements that display an editable title box
    /// and a control box.
    /// </summary>
    public abstract class TitledMovableElement : SelfScalingMovableElement, ITitled
    {
        #region Constructors

        /// <summary>
        /// Initializes the moveable element with the specified host canvas and EID
        /// </summary>
        /// <param name="canvas">Host IVisualizationCanvas</param>
        /// <param name="EID">Host Canvas EID</param>
        public TitledMovableElement(Canvas canvas, string EID) : base(canvas, EID)
        {
            this.MoveToFrontOnClick = true;
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Retrieves the width of the title box based on the width of the element and the width of the
        /// contron box.
        /// </summary>
        protected virtual int TitleBoxWidth
        {
            get
            {
                if (this.oTitleBox == null)
                    return 0;

                int cWidth = 0;
                if (this.oControlBox != null)
                {
                    cWidth = this.oControlBox.Width;
                    // A hidden expand/collapse button still counts in the control box width, so
                    // its width plus 8 pixels of spacing is handed back to the title. With a 20
                    // pixel button, a 60 wide box counts as 32.
                    if (!this.oControlBox.ExpandCollapseButton.Visible)
                        cWidth -= (this.oControlBox.ExpandCollapseButton.Width + 8);

                }
                // The title box spans from its own X to just left of the control box, less a 10
                // pixel gap. With a width of 300, X of 2 and a control box 60 wide, this gives 300
                // - 2 - 60 - 10 = 228. The result can be zero or negative on narrow elements.
                return this.Width - this.oTitleBox.X - cWidth - 10;
            }
        }

        /// <summary>
        /// Retrieves the location of the control box
        /// </summary>
        protected virtual Point ControlBoxLocation
        {
            get
            {
                if (this.oControlBox == null)
                    return Point.Empty;

                // In right-to-left layout the control box sits at the left edge; otherwise it sits
                // 2 pixels in from the right edge. It is centred vertically in the header, so a 24
                // pixel header and a 16 pixel box give Y = 4.
                return new Point((this.IsRightToLeft() ? 0 : this.Width - this.oControlBox.Width - 2),
                                (this.oHeaderHeight - this.oControlBox.Height) / 2);
            }
        }

        /// <summary>
        /// Retrieves the location of this element's title box.
        /// </summary>
        protected virtual Point TitleBoxLocation
        {
            get
            {
                int Margin = 3;

                int x = 2;

                // Right-to-left layout starts the title 6 pixels in rather than 2, so it stays
                // clear of the control box that moves to the left edge.
                if (this.IsRightToLeft())
                    x = 6;

                return new Point(x, Margin);
            }
        }

        /// <summary>
        /// The title that will be displayed on the title box
        /// </summary>
        public override string Title
        {
            get { return base.Title; }
            set
            {
                // The text box is updated before the base title, so both hold the same text by the
                // time any base-class reaction to the title change runs.
                if (this.oTitleBox != null)
                    this.oTitleBox.Text = value;

                base.Title = value;
            }
        }

        /// <summary>
        /// A boolean value indicating whether this element is minimized or not.  A 
        /// minimized element will not show its bodies until it is expanded again
        /// (see ExpandCollapsedButton_Clicked())
        /// </summary>
        public virtual bool Minimized
        {
            get { return oMinimized; }
            set
            {
                // The event is raised on every assignment, even when the value does not change.
                this.oMinimized = value;
                this.OnMinimizedChanged();
            }
        }

        /// <summary>
        /// Retrieves the control box, null if it isn't currently wanted
        /// </summary>
        public ControlBox ControlBox
        {
            get { return oControlBox; }
        }

        /// <summary>
        /// Retrieves the title box, null if it isn't currently wanted
        /// </summary>
        public SITextBox TitleBox
        {
            get { return oTitleBox; }
        }

        /// <summary>
        /// Boolean value indicating whether or not this element already has
        /// a title box.
        /// </summary>
        public virtual bool ShowTitleBox
        {
            get { return this.oTitleBox != null; }
            set
            {
                // Calling this twice with the same value does nothing, so only one title box ever
                // exists.
                if (value)
                {
                    if (this.oTitleBox != null)
                        return;

                    this.oTitleBox = new SITextBox(this.oCanvas);

                    this.oTitleBox.Font = new Font("Microsoft Sans Serif", 9.25F,
                                                    System.Drawing.FontStyle.Bold);

                    this.oTitleBox.AutoSize = false;
                    // The width is taken before the box is added, from whatever control box exists
                    // at that moment. ShowControlBox and OnSizeChanged keep it current afterwards.
                    this.oTitleBox.Width = this.TitleBoxWidth;
                    this.oTitleBox.ForeColor = Color.White;
                    this.oTitleBox.BackColor =
                        this.oTitleBox.MouseOverBackColor =
                        this.oTitleBox.FocusedBackColor = Color.Transparent;
                    this.oTitleBox.BorderPen = this.oTitleBox.MouseOverPen = null;
                    // The title is edited only after a double click, so a single click still
                    // reaches the element for moving and bringing it to front.
                    this.oTitleBox.FocusType = FocusTypes.DoubleClick;
                    this.oTitleBox.FocusLost += new EventHandler(this.oTitleBox_FocusLost);
                    this.oTitleBox.Location = this.TitleBoxLocation;

                    this.Add(this.oTitleBox);
                }
                else
                {
                    if (this.oTitleBox == null)
                        return;

                    this.Remove(this.oTitleBox);
                    // The handler is detached so a removed title box keeps no reference to this
                    // element.
                    this.oTitleBox.FocusLost -= new EventHandler(this.oTitleBox_FocusLost);
                    this.oTitleBox = null;
                }
            }
        }

        /// <summary>
        /// Retrieves a boolean value indicating whether this element currently
        /// has a control box.
        /// </summary>
        public virtual bool ShowControlBox
        {
            get { return this.oControlBox != null; }
            set
            {
                if (value)
                {
                    if (this.oControlBox != null)
                        return;

                    this.oControlBox = new ControlBox(this.oCanvas);
                    // The expand/collapse button starts hidden. TitleBoxWidth then hands its space
                    // back to the title.
                    this.oControlBox.ExpandCollapseButton.Visible = false;
                    this.oControlBox.Location = this.ControlBoxLocation;
                    this.oControlBox.CloseButton.Clicked += new EventHandler(CloseButton_Clicked);
                    this.oControlBox.ExpandCollapseButton.Clicked += new EventHandler(ExpandCollapseButton_Clicked);
                    this.oControlBox.SaveButton.Clicked += new EventHandler(SaveButton_Clicked);

                    // The control box now takes space from the title, so the title width is
                    // computed again.
                    if (this.oTitleBox != null)
                        this.oTitleBox.Width = this.TitleBoxWidth;

                    this.Add(this.oControlBox);
                }
                else
                {
                    if (this.oControlBox == null)
                        return;

                    // The save button handler stays attached here; only the close and
                    // expand/collapse handlers are removed.
                    this.oControlBox.CloseButton.Clicked -= new EventHandler(CloseButton_Clicked);
                    this.oControlBox.ExpandCollapseButton.Clicked -= new EventHandler(ExpandCollapseButton_Clicked);

                    this.Remove(this.oControlBox);
                    this.oControlBox = null;
                    // Without a control box, the title may widen into the space the box used.
                    if (this.oTitleBox != null)
                        this.oTitleBox.Width = this.TitleBoxWidth;
                }
            }
        }

        #endregion Properties

        #region Event Members

        /// <summary>
        /// Raised when the minimized state of this element has changed
        /// </summary>
        public event EventHandler MinimizedChanged;

        /// <summary>
        /// Raised when this elements close button has been clicked
        /// </summary>
        public event EventHandler CloseButtonClicked;

        /// <summary>
        /// Raised when this elements save button has been clicked
        /// </summary>
        public event EventHandler SaveButtonClicked;

        /// <summary>
        /// Raised when this elements Expand/Collapse button has been clicked
        /// </summary>
        public event EventHandler ExpandCollapseButtonClicked;

        #endregion Event Members

        #region Functions Raising Events

        /// <summary>
        /// Raises the MinimizeChanged event when the minimized state has changed
        /// </summary>
        protected virtual void OnMinimizedChanged()
        {
            if (this.MinimizedChanged != null)
                MinimizedChanged(this, new EventArgs());
        }

        /// <summary>
        /// Raises the CloseButtonClicked event.
        /// </summary>
        protected virtual void OnCloseButtonClicked()
        {
            // The cursor is reset before the element leaves the canvas, so it does not stay as a
            // move or resize cursor after removal.
            this.Canvas.Cursor = Cursors.Default;
            if (this.CloseButtonClicked != null)
                this.CloseButtonClicked(this, new EventArgs());

            // Subscribers run first, while the element is still on the canvas, and the element is
            // removed only afterwards.
            this.oCanvas.Remove(this.EID, true);
        }

        /// <summary>
        /// Raises the Save button clicked event
        /// </summary>
        protected virtual void OnSaveButtonClicked()
        {
            if (this.SaveButtonClicked != null)
                this.SaveButtonClicked(this, new EventArgs());
        }

        /// <summary>
        /// Raises the Expand/Collapse button clicked event.
        /// </summary>
        protected virtual void OnExpandCollapseButtonClicked()
        {
            if (this.ExpandCollapseButtonClicked != null)
                this.ExpandCollapseButtonClicked(this, new EventArgs());

            // Subscribers see the state from before the toggle. MinimizedChanged then fires with
            // the new state.
            this.Minimized = !this.oMinimized;
        }

        #endregion Functions Raising Events

        #region Overridder Functions

        /// <summary>
        /// Overriden to update the location of child elements when the size of the parent is changed
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSizeChanged(LanveRel.Visualization.Canvas.Common.SizeChangedEventArgs e)
        {
            // The base size change runs first, so Width already holds the new value when the
            // children's location and width are computed.
            base.OnSizeChanged(e);

            if (this.oControlBox != null)
                this.oControlBox.Location = this.ControlBoxLocation;

            if (this.oTitleBox != null)
            {
                this.oTitleBox.Location = this.TitleBoxLocation;
                this.oTitleBox.Width = this.TitleBoxWidth;
            }
        }

        #endregion Overridder Functions

        #region ITitled Members

        /// <summary>
        /// Retrieves/Sets the title painter that will be used to draw the title bar of this element.
        /// </summary>
        public ITitlePainter TitlePainter
        {
            // These ITitled members report fixed defaults and throw on set, so callers must not
            // try to give this element a custom painter or border.
            get { return null; }
            set { throw new NotImplementedException("TitledMovables currently doesnt support custom title drawing"); }
        }

        /// <summary>
        /// Retrieves/Sets the diameter of the border corners on the top and bottom of the element.
        /// </summary>
        public int CornerDiameter
        {
            get { return 0; }
            set { throw new NotImplementedException("TitledMovables currently doesnt support custom title drawing"); }
        }

        /// <summary>
        /// Retrieves/Sets the corners that are to be rounded on the title area of this element.
        /// </summary>
        public Corners RoundedCorners
        {
            get { return Corners.None; }
            set { throw new NotImplementedException("TitledMovables currently doesnt support custom title drawing"); }
        }

        /// <summary>
        /// Retrieves a boolean value indicating whether or not the title area is visible.
        /// </summary>
        public bool TitleVisible
        {
            // The title counts as visible only while the header height is positive, so zero hides
            // it.
            get { return this.oHeaderHeight > 0; }
        }

        /// <summary>
        /// Retrieves/Sets the width of the border wrapping around the drawing rectangle.
        /// </summary>
        public int BorderWidth
        {
            get { return 0; }
            set { throw new NotImplementedException("TitledMovables currently doesnt support custom title drawing"); }
        }

        /// <summary>
        /// Retrieves a ThemeColorDef object representing the colors, gradients, etc used to draw the title area of 
        /// this element when using the DefaultTitlePainter title painter.
        /// </summary>
        public virtual ThemeColorDef TitleDef
        {
            get { return null; }
        }

        /// <summary>
        /// Retrieves a ThemeBorderDef object representing the colors, gradients, etc used to draw the border of 
        /// this element when using the DefaultTitlePainter title painter.
        /// </summary>
        public virtual ThemeBorderDef BorderDef
        {
            get { return null; }
        }


        /// <summary>
        /// Retrieves a ThemeColorDef object representing the colors, gradients, etc used to draw the body of the
        /// this element when using the DefaultTitlePainter title painter.
        /// </summary>
        public virtual ThemeColorDef BodyDef
        {
            get { return null; }
        }

        /// <summary>
        /// Retrieves/Sets the height of the title section of this region.
        /// </summary>
        public virtual int TitleHeight
        {
            get { return this.oHeaderHeight; }
            set
            {
                // Only the positions of the children follow the new height; the title width does
                // not depend on it.
                this.oHeaderHeight = value;
                if (this.oControlBox != null)
                    this.oControlBox.Location = this.ControlBoxLocation;

                if (this.oTitleBox != null)
                    this.oTitleBox.Location = this.TitleBoxLocation;
            }
        }

        /// <summary>
        /// Retrieves the bottom of the titled area of this element.
        /// </summary>
        public int TitleBottom
        {
            get { return this.TitleHeight; }
        }

        #endregion ITitled Members

        #region Implementations

        /// <summary>
        /// Occurs when the focus has been lost from oTitleBox
        /// </summary>
        protected virtual void oTitleBox_FocusLost(object sender, EventArgs e)
        {
            // An empty or null edit is undone by restoring the current title, so the title is
            // never cleared by editing. A changed title goes through the Title setter, which
            // writes the text back to the box.
            if (this.oTitleBox.Text != null && !this.oTitleBox.Text.Equals(string.Empty))
            {
                if (this.oTitleBox.Text != this.Title)
                    this.Title = this.oTitleBox.Text;
            }
            else
                this.oTitleBox.Text = this.Title;
        }

        #endregion Implementations

        #region SuperClass Referenced Events

        private void SaveButton_Clicked(object sender, EventArgs e)
        {
            this.OnSaveButtonClicked();
        }

        private void CloseButton_Clicked(object sender, EventArgs e)
        {
            this.OnCloseButtonClicked();
        }

        private void ExpandCollapseButton_Clicked(object sender, EventArgs e)
        {
            this.OnExpandCollapseButtonClicked();
        }

        #endregion SuperClass Referenced Events

        #region Members

        /// <summary>
        /// Bool value indicating whether this element is currently minimized
        /// </summary>
        private bool oMinimized;

        /// <summary>
        /// The current maximum height of the header.
        /// </summary>
        private int oHeaderHeight;
        /// <summary>
        /// SiTextBox object representing the title of this element
        /// </summary>
        protected SITextBox oTitleBox;
        /// <summary>
        /// ControlBox object representing the holder for the element's close buttons, etc
        /// </summary>
        protected ControlBox oControlBox;

        #endregion Members
    }
}
