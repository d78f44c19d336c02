/*
 * Shows a fixed "Caption:" label next to a text box on the canvas, and copies the box's text to
 * the parent slicer's Caption each time the box loses focus. The constructor builds both children,
 * sizes the container from the box height, places them, and registers itself with the given
 * SlicerView. Later size changes move only the box, so it stays right-aligned.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.InformationSharing.Views.SlicerView;
using LanveRel.Visualization.Canvas;

namespace LanveRel.InformationSharing.Views.SlicerView
{
    public class CaptionEditor : GraphicElementContainer
    {
        private const int cVMargin = 4;

        private const int cBoxWidth = 254;

        private SITextElement oCaption;
        private SITextBox oCaptionBox;

        private SlicerView _parent;

        /// <summary>
        /// Height has to be set before the two locations are read, because the label is centred
        /// within it. With a box 20 high, Height becomes 20 + 2*4 = 28.
        /// </summary>
        internal CaptionEditor(Canvas canvas,SlicerView parent)
            : base(canvas)
        {
            oCaption = new SITextElement(canvas);
            oCaption.Text = "Caption:";
            oCaption.AutoScale = true;
            oCaption.ForeColor = CColors.LabelCaptionTextColor;
            Add(oCaption);

            oCaptionBox = new SITextBox(canvas);
            oCaptionBox.Text = "Filter selection";
            oCaptionBox.Width = cBoxWidth;
            oCaptionBox.VerticalPadding = cVMargin;
            oCaptionBox.MouseOverPen = oCaptionBox.BorderPen = CPens.XPPanelBorder;
            Add(oCaptionBox);

            // Clears the container's own border and hover pens, so only the text box draws a
            // border.
            oBorderPen = oMouseOverPen = null;

            Height = oCaptionBox.Height + 2 * cVMargin;

            oCaption.Location = CaptionLocation;
            oCaptionBox.Location = BoxLocation;

            oCaptionBox.FocusLost += oCaptionBox_FocusLost;

            _parent = parent;
            parent.Add(this);

        }

        private Point CaptionLocation
        {
            get
            {
                // Centres the label vertically. A label 14 high in a container 28 high sits at Y =
                // 7.
                return new Point(0, (Height - oCaption.Height) / 2);
            }
        }

        private Point BoxLocation
        {
            get
            {
                // Right-aligns the box with an 8-pixel gap on the right and a 4-pixel gap at the
                // top. With Width 400 the box starts at X = 400 - 254 - 8 = 138.
                return new Point(Width - oCaptionBox.Width - cVMargin * 2, cVMargin);
            }
        }

        internal string Caption
        {
            get
            {
                return oCaptionBox.Text;
            }

            set
            {
                oCaptionBox.Text = value;
            }
        }

        public override void Dispose()
        {
            // The handler is detached before the box is disposed. The field is then nulled, so a
            // second Dispose skips this block.
            if (oCaptionBox != null)
            {
                oCaptionBox.FocusLost -= oCaptionBox_FocusLost;
                oCaptionBox.Dispose();
                oCaptionBox = null;
            }

            base.Dispose();
        }

        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);

            oCaptionBox.Location = BoxLocation;
        }

        public SlicerView Parent
        {
            get
            {
                return base.Parent as SlicerView;
            }
        }

        protected override void RecalcGraphicsPath()
        {
            // The hit-test path is just the local rectangle, and its bounds are cached in
            // oPathBounds.
            if (oGraphicsPath != null) oGraphicsPath.Dispose();
            oGraphicsPath = new GraphicsPath();
            oGraphicsPath.AddRectangle(LocalRectangle);

            oPathBounds = oGraphicsPath.GetBounds();
        }

        protected override void DrawObjectBody(LanveRel.Visualization.Canvas.Common.ExtendedGraphics eg)
        {
            // Do nothing;
        }

        /// <summary>
        /// Edits reach the slicer only when the box loses focus, not on each keystroke. The Caption
        /// setter above changes only the box and does not write through.
        /// </summary>
        private void oCaptionBox_FocusLost(object sender, EventArgs e)
        {
            this._parent.Slicer.Caption = oCaptionBox.Text;
        }
    }
}
