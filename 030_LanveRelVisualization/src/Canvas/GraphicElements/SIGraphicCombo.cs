/*
 * Draws a combo box whose value is a graphical element rather than text: the selected
 * IGraphicalComboElement is drawn centred, with a drop-down arrow near the right edge. A left
 * click, or the Down key, asks the canvas to show a popup holding the
 * GraphicComboElementContainer. oIsDroppedDown records whether that popup is open. Closing goes
 * back through the IPopupOwner member PopupClosed into ComboClosed, which clears the flag. A pick
 * from the list arrives through TriggerSelectionChange, which closes the popup, resizes the combo
 * when auto-scaling is on, and raises SelectionChanged only for a different element.
 */
using System;
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Drawing;
namespace LanveRel.Visualization.Canvas.GraphicElements
{
    public class SIGraphicCombo : GraphicElementContainer, IPopupOwner
    {
        /// <summary>
        /// Item list shown inside the popup; created once in the constructor and reused for every
        /// drop-down.
        /// </summary>
        GraphicComboElementContainer oDDE;

        IGraphicalComboElement oSelectedElement;
        /// <summary>
        /// True from a successful DropDown until ComboClosed runs.
        /// </summary>
        bool oIsDroppedDown;
        protected bool	oReadOnly;
        protected bool	oAutoVerticalScale;
        protected bool	oAutoHorizontalScale;

        /// <summary>
        /// Horizontal room reserved at the right for the drop-down arrow.
        /// </summary>
        const int cArrowExtension  = 10;
        const int cInnerSpace = 2;
        const int cVDistance= 2;
        const int cHDistance = 4;



        public SIGraphicCombo(Canvas canvas):base (canvas)
        {
            oMouseOverBackColor=CColors.HoverColor;
            oFocusedBackColor = Color.White;
            oBackColor = Color.White;
            oMouseOverPen = CPens.ElementBorder;
            oBorderPen = CPens.ElementBorder;
            InitDDE();
            Cursor=System.Windows.Forms.Cursors.Hand;
            Size=new Size(16,13);
        }

        private void InitDDE()
        {
            oDDE = new GraphicComboElementContainer(oCanvas,this);
        }


        /// <summary>
        /// Sizes the combo from the selected element only when one is set and the matching
        /// auto-scale flag is on. For a 20-pixel-wide element, width = 20 + 4*2 + 10 = 38, and
        /// height becomes RowHeight + 2*2. The size is written to oSize directly. The path is then
        /// rebuilt and the parent, if any, is invalidated so the resized area repaints.
        /// </summary>
        protected void RecalcLocations()
        {

            if (oSelectedElement!=null)
            {
                int width = Width;
                if (oAutoHorizontalScale)
                    width = oSelectedElement.Size.Width + cHDistance * 2 + cArrowExtension;

                int height = Height;
                if (oAutoVerticalScale)
                    height = oSize.Height = oDDE.RowHeight + cVDistance * 2;

                oSize = new Size(width, height);
            }

            RecalcGraphicsPath();

            if (oParent!=null)
                oParent.Invalidate();
            else
                Invalidate();
        }

        #region Public Members

        public virtual bool AutoVerticalScale
        {
            get		{return oAutoVerticalScale;}
            set		{	oAutoVerticalScale = value ;}
        }

        public virtual bool AutoHorizontalScale
        {
            get		{return oAutoHorizontalScale;}
            set		{	oAutoHorizontalScale = value ;}
        }

        public virtual bool ReadOnly
        {
            get		{return oReadOnly;}
            set		{	oReadOnly = value ;}
        }

        public GraphicComboElementContainer DropDownElement
        {
            get		{return oDDE;}
        }

        public bool IsDroppedDown	{get{return oIsDroppedDown;}}

        public IGraphicalComboElement SelectedElement
        {
            get	
            {
                return oSelectedElement;
            }
            set
            {
                oSelectedElement = value;
                RecalcLocations();
            }
        }

        /// <summary>
        /// x and y are the mouse position, passed to the BeforeDropDown args; keyboard opening
        /// passes (0,0).
        /// </summary>
        protected void DropDown(int x, int y)
        {
            if (oReadOnly)
                return;

            if (IsDroppedDown)
                return;
            if(this.Canvas.FocusLessState)
                return;
            // Default popup position is one pixel below the combo's bottom edge, in canvas
            // coordinates.
            Point topLeftPos = CanvasWorldLocation;
            topLeftPos.Y+= Height+1;


            SIComboBeforeDropDownArgs e = new SIComboBeforeDropDownArgs(topLeftPos, new Point(x,y));
            OnBeforeDropDown(e);
            // A BeforeDropDown handler can cancel opening. The popup is shown at e.Point, which
            // starts out as that default position.
            if (e.Cancel)
                return;

            if (oDDE==null)
                return;

            // The popup is at least the button width wider than the list's minimum or the combo.
            // With MinWidth 50 and Width 38, width = max(66, 54) = 66.
            int width = Math.Max(oDDE.MinWidth+SIComboButton.cWidth,Width + SIComboButton.cWidth);
            // One row per item plus 4 pixels; 5 rows of 18 give 94.
            int height = oDDE.RowHeight*oDDE.Count+4;

            // The combo is passed as popup owner, which ties closing back to PopupClosed.
            oCanvas.ShowPopup(new ElementContainer(oDDE),e.Point, new Size(width,height),this);
            
            oIsDroppedDown = true;
            Invalidate();
            OnDropDownChanged(new EventArgs());
        }

        protected void ComboClosed(System.EventHandler afterUpdateCallback)
        {
            if (!IsDroppedDown)
                return;
            
            // The flag is cleared before the callback runs, so the callback already sees the combo
            // as closed.
            oIsDroppedDown = false;

            if (afterUpdateCallback != null)
                afterUpdateCallback(this, EventArgs.Empty);

            OnDropDownChanged(new EventArgs());
        }

        /// <summary>
        /// Only asks the canvas to close the popup; oIsDroppedDown is cleared later, in
        /// ComboClosed.
        /// </summary>
        public void PullUp()
        {
            if (oIsDroppedDown) 
            {
                oCanvas.ClosePopup(Point.Empty,true);
            }
        }

        /// <summary>
        /// Set this if you dont want a preselected value   
        /// </summary>
        

        public void ClearSelection()
        {
            oSelectedElement=null;
            RecalcLocations();
        }



        #endregion
        #region Events


        public event SIComboBeforeDropDownHandler BeforeDropDown;
        public event System.EventHandler DropDownChanged;
        public event GraphicComboElementHandler SelectionChanged;

        protected void OnBeforeDropDown(SIComboBeforeDropDownArgs e)
        {
            if (BeforeDropDown!=null)
                BeforeDropDown(this, e);
        }

        protected void OnDropDownChanged(EventArgs e)
        {
            if (DropDownChanged!=null)
                DropDownChanged(this, e);
        }

        protected void OnSelectionChanged(GraphicComboElementArgs e)
        {
            if (SelectionChanged!=null)
                SelectionChanged(this,e);
        }

        internal override void TriggerFocusLost(EventArgs e)
        {
            if (oFocused)
            {
                oFocused=false;
            }

            // Losing focus also closes an open list.
            if (IsDroppedDown)
                PullUp();
            
        }
        #endregion
        #region OVERRIDES
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            base.OnKeyDown (e);
            switch(e.KeyCode)
            {
                // Escape and Return close an open list and are marked handled even when it is
                // already closed.
                case System.Windows.Forms.Keys.Escape:
                    if (IsDroppedDown)
                        PullUp();
                    e.Handled = true;
                    break;
                case System.Windows.Forms.Keys.Return:
                    if (IsDroppedDown)
                        PullUp();
                    e.Handled = true;
                    break;
                case System.Windows.Forms.Keys.Down:
                    if (!IsDroppedDown)
                        DropDown(0,0);
                    break;
                case System.Windows.Forms.Keys.Up:
                    if (IsDroppedDown)
                        break;
                    PullUp();
                    break;
            }
        }
        protected override void OnSizeChanged(LanveRel.Visualization.Canvas.Common.SizeChangedEventArgs e)
        {
            base.OnSizeChanged (e);
            RecalcLocations();
        }
        protected override void DrawElements(ExtendedGraphics eg)
        {

            System.Drawing.Drawing2D.Matrix oldM = eg.Graphics.Transform;

            using (SolidBrush b = new SolidBrush(this.BackColor))
            eg.Graphics.FillPath(b,oGraphicsPath);

            // The highlight is drawn both on hover and while the list is open.
            if (MouseOver||IsDroppedDown)
                CommonDrawingFunctions.FillGroupHighlightPathOffice2007(eg.Graphics,oGraphicsPath);

            if (oSelectedElement!=null)
            {
                // The transform is saved so the centring shift applies only to the selected
                // element.
                System.Drawing.Drawing2D.Matrix oldM2 = eg.Graphics.Transform.Clone();

                
                // Centres the element; a 20x14 element in a 38x22 combo gets tx = 9 and ty = 4.
                int tx = (Width-oSelectedElement.Size.Width) / 2;
                int ty = (Height-oSelectedElement.Size.Height) / 2;
                eg.Graphics.TranslateTransform(tx,ty);
                oSelectedElement.Draw(eg);
                eg.Graphics.Transform=oldM2;
            }

            // The arrow is placed 10 pixels from the right and 5 from the bottom. It shows as
            // pushed while open, hovered on mouse-over, and normal otherwise.
            int y = Height - 5;
            int x = Width - cArrowExtension;

            eg.Graphics.TranslateTransform(x,y);
            ExtendedGraphics.DrawDropDownArrow(Canvas, eg, IsDroppedDown ? MouseStatus.Pushed : MouseOver ? MouseStatus.MouseOver : MouseStatus.Normal);
            eg.Graphics.Transform=oldM;
        }

        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
        }
        protected override void	OnMouseDownOnElement(MouseElementEventArgs e, System.Windows.Forms.MouseEventArgs originalEvent)
        {
            // Mouse-downs on a child element go straight to that element.
            e.Element.TriggerMouseDown(e);

        }
        protected override void OnMouseDownOnContainer(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDownOnContainer (e);
            // A left click while closed opens the list; any other button, or any click while open,
            // closes it.
            if (!oIsDroppedDown && e.Button == System.Windows.Forms.MouseButtons.Left)
                DropDown(e.X,e.Y);
            else
                PullUp();
        }


        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
        }


        protected override void RecalcGraphicsPath()
        {

            if(oGraphicsPath!=null)
                oGraphicsPath.Dispose();

            oGraphicsPath = new System.Drawing.Drawing2D.GraphicsPath();

            // Rounded rectangle whose corner arcs are 2 pixels in diameter.
            int radius = 2;
            oGraphicsPath.AddArc(0,0,radius,radius,180,90);
            oGraphicsPath.AddArc(Width-radius,0,radius,radius,270,90);
            oGraphicsPath.AddArc(Width-radius,Height-radius,radius,radius,0,90);
            oGraphicsPath.AddArc(0,Height-radius,radius,radius,90,90);
            oGraphicsPath.CloseFigure();
            oPathBounds = oGraphicsPath.GetBounds();
        }
        #endregion



        #region IPopupOwner Members

        public System.Drawing.Rectangle PopupBounds
        {
            get
            {
                return this.Bounds;
            }
        }

        /// <summary>
        /// Entry point for the popup telling its owner it closed; it delegates to ComboClosed.
        /// </summary>
        public void PopupClosed(System.EventHandler afterUpdateCallback)
        {
            ComboClosed(afterUpdateCallback);
        }

        #endregion

        internal void TriggerSelectionChange(IGraphicalComboElement sElement)
        {
            // The change is detected before the assignment; re-picking the current element closes
            // the list without resizing or raising an event.
            bool hasChanged = SelectedElement!=sElement;

            oSelectedElement=sElement;
            
            if (IsDroppedDown)
                PullUp();
            if (hasChanged)
            {
                RecalcLocations();
                OnSelectionChanged(new GraphicComboElementArgs(sElement));
            }
        }


    }
}
