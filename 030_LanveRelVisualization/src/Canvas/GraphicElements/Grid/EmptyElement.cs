/*
 * A placeholder panel that shows a large bold title above a clickable hyperlink-styled text, both
 * centred in the panel. It lays them out again whenever its size changes. It paints a soft white
 * vertical gradient and copies the corner rounding of its parent when that parent is ITitled, so
 * it blends into a titled frame. A click on the link goes to the virtual MouseUpOnLink, which does
 * nothing here and is meant for subclasses.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.GraphicElements.Grid
{
    public class EmptyElement : GraphicElementContainer
    {
        #region Data members

        private int _Margin;
        private SITextElement _link;
        private SITextElement _title;

        #endregion Data members


        #region Constructor

        public EmptyElement(Canvas canvas)
            : base(canvas)
        {
            // No border or hover outline is drawn; only the gradient body is visible.
            BorderPen = MouseOverPen = null;

            _title = new SITextElement(canvas);
            _title.Font = new Font("Verdana", 24.0F, FontStyle.Bold);
            _title.ForeColor = Color.Black;
            _title.AutoScale = true;
            _title.VerticalPadding = 0;

            _link = new SITextElement(canvas);
            _link.VerticalPadding = 0;
            _link.Font = DrawingConstants.DefaultHyperlinkFont;
            _link.ForeColor = CColors.HyperLinkColor;
            _link.Cursor = Cursors.Hand;
            _link.AutoScale = true;
            _link.Text = "Click here to add data...";
            // The link's mouse-up is routed to an overridable handler so derived panels decide
            // what "add data" does.
            _link.MouseUpOnGE += MouseUpOnLink;

            Add(_title);
            Add(_link);
        }

        #endregion Constructor


        #region Properties

        /// <summary>
        /// The title and link are stacked as one block, centred vertically. For Height 200, title
        /// height 40, link height 20 and _Margin 0: block top = (200-60)/2 = 70, so the title is at
        /// y 70 and the link at y 110. The title's top and x are clamped at 0, while the link's x
        /// is not clamped and goes negative when the link is wider than the panel.
        /// </summary>
        protected virtual void UpdateElementsLocation()
        {
            int _tPosY = System.Math.Max(0, (Height - (_link.Height + _title.Height + _Margin)) / 2);
            int _tPosX = System.Math.Max(0, (Width - _title.Width) / 2);
            _title.Location = new Point(_tPosX, _tPosY);

            int _lPosY = _tPosY + _title.Height + _Margin;
            int _lPosX = (Width - _link.Width) / 2;

            // With no title text the link is centred alone, ignoring the title's height.
            if (string.IsNullOrEmpty(_title.Text))
                _lPosY = System.Math.Max(0, (Height - _link.Height) / 2);

            _link.Location = new Point(_lPosX, _lPosY);
        }

        public SITextElement LinkElement
        {
            get { return _link; }
        }
        public SITextElement TitleElement
        {
            get { return _title; }
        }

        #endregion Properties


        #region Events

        /// <summary>
        /// Children are repositioned before the base handler runs, so anything the base does on
        /// resize already sees the new layout.
        /// </summary>
        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            UpdateElementsLocation();
            base.OnSizeChanged(e);
        }

        #endregion Events


        #region Drawing

        /// <summary>
        /// The gradient rectangle extends one pixel above and below the body, so its edges fall
        /// inside the gradient rather than where a GDI+ linear brush starts to repeat. At 90
        /// degrees it runs from transparent at the top to 80-alpha white at the bottom.
        /// </summary>
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            Rectangle _tRect = LocalRectangle;
            _tRect.Y -= 1;
            _tRect.Height += 2;
            using (LinearGradientBrush lgb = new LinearGradientBrush(_tRect, Color.Transparent, Color.FromArgb(80, Color.White), 90))
                eg.Graphics.FillPath(lgb, oGraphicsPath);
        }
        /// <summary>
        /// Without an ITitled parent the path is a plain rectangle (diameter 0, no corners). With
        /// one, it uses the parent's diameter and corner set so the panel fits the parent's rounded
        /// frame.
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            if (oGraphicsPath != null)
                oGraphicsPath.Dispose();

            int _cornerDiameter = 0;
            Corners _cornersToDraw = Corners.None;
            if (Parent != null && Parent is ITitled)
            {
                _cornerDiameter = (Parent as ITitled).CornerDiameter;
                _cornersToDraw = (Parent as ITitled).RoundedCorners;
            }

            oGraphicsPath = CommonDrawingFunctions.GetRoundRectangle(LocalRectangle, _cornerDiameter, _cornersToDraw);
            oPathBounds = oGraphicsPath.GetBounds();
        }

        #endregion Drawing


        #region Event Handlers

        /// <summary>
        /// Intentionally empty; overriding this is the only way to react to the link being clicked.
        /// </summary>
        protected virtual void MouseUpOnLink(object sender, MouseEventArgs e)
        {
        }

        #endregion Event Handlers
    }
}
