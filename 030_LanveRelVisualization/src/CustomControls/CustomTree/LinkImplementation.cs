/*
 * Draws a tree node as a hyperlink-style entry and drives the control's cursor. It turns off every
 * highlight fill, selection fill and the expansion indicator inherited from
 * TreeSmallIconImplementation. Visual feedback therefore comes only from the caption's font and
 * colour and from a hand cursor. Both react to the base class's node-area hover flag, and only
 * while GiveUICue is on. Disabled nodes always get the plain font and a dark grey caption.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.CustomControls.CustomTree
{
    /// <summary>
    /// A nice implementation used for providing hyperlink like behaviors for each node.
    /// In this implementation, The border is never highlighted when the mouse is over it.
    /// </summary>
    public class LinkImplementation : TreeSmallIconImplementation
    {
        /// <summary>
        /// Caption font used while the node area is hovered; GiveUICue swaps it between the
        /// hyperlink font and the plain default font.
        /// </summary>
        private Font _mouseOverFont;
        private bool _giveUIcue = true;

        /// <summary>
        /// Setting both highlight types to None stops the base class from filling hover and
        /// selection rectangles, and Draw below does not paint them either.
        /// </summary>
        public LinkImplementation()
        {
            Font = DrawingConstants.DefaultFont;
            _mouseOverFont = DrawingConstants.DefaultHyperlinkFont;
            HighlightWhenMouseOverEntireRow = false;
            MouseOverHighlightType = NodeHighlightType.None;
            SelectedStateHighlightType = NodeHighlightType.None;
            ForeColor = Color.Black;
            ShowExpansionIndicator = false;
        }

        public bool GiveUICue
        {
            get
            {
                return _giveUIcue;
            }
            // Both branches reset Font to the default font; only the hover font depends on the cue
            // flag, so turning the cue off leaves no visible hover change.
            set
            {
                _giveUIcue = value;
                if (!GiveUICue)
                {
                    Font = DrawingConstants.DefaultFont;
                    _mouseOverFont = DrawingConstants.DefaultFont;
                }
                else
                {
                    Font = DrawingConstants.DefaultFont;
                    _mouseOverFont = DrawingConstants.DefaultHyperlinkFont;
                }
            }
        }

        public override void TriggerMouseLeave(EventArgs e)
        {
            base.TriggerMouseLeave(e);
            // The cursor goes back to default on leave whenever the cue is on, or the node is
            // enabled, so a hand cursor set by TriggerMouseMove does not stay on the control.
            if (_giveUIcue || (Owner != null && Owner.Node != null && Owner.Node.Enabled))
            {
                Owner.Owner.Cursor = Cursors.Default;
            }
        }

        public override void TriggerMouseMove(MouseEventArgs e)
        {
            base.TriggerMouseMove(e);
            if (!_giveUIcue)
            {
                return;
            }

            // A disabled node leaves the cursor untouched, so it never shows the hand.
            if (Owner != null && Owner.Node != null && !Owner.Node.Enabled)
            {
                return;                
            }
            
            if (oMouseOverNodeArea)
            {
                Owner.Owner.Cursor = Cursors.Hand;
            }
            else
            {
                Owner.Owner.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Follows the same steps as the base Draw for the expansion indicator and image, but skips
        /// the hover, selection and focus-rectangle painting.
        /// </summary>
        public override void Draw(PaintEventArgs e)
        {
            if (Owner.Node == null)
            {
                return;
            }
            OnBeforePaint(e);
            if (ShowExpansionIndicator)
            {
                if (!Owner.Node.Nodes.IsEmpty ||
                    (Owner.Node.ShowExpansionIndicator))
                {
                    CommonDrawingFunctions.DrawExpansionIndicator(e.Graphics, ExpandCollapseLocation, !Owner.Node.IsExpanded, oMouseOverExpansionRectangle ? MouseStatus.MouseOver : MouseStatus.Normal);
                }
            }
            if (Owner.Node.Image != null)
            {
                Rectangle rc1 = new Rectangle(ImageLocation, new Size(TreeSmallIconImplementation.cImageSize, TreeSmallIconImplementation.cImageSize));
                Rectangle rc2 = new Rectangle(new Point(0, 0), Owner.Node.Image.Size);
                if (Owner.Node.Enabled)
                {
                    e.Graphics.DrawImage(Owner.Node.Image, rc1, rc2, GraphicsUnit.Pixel);
                }
                else
                {
                    DrawingTools.DrawGrayscaleImage(e.Graphics, Owner.Node.Image, rc1, rc2, GraphicsUnit.Pixel);
                }
            }
            if (Owner.Node.Caption != null)
            {
                Rectangle captionRectangle = new Rectangle(CaptionLocation, Size.Empty);
                captionRectangle.Height = Font.Height;
                captionRectangle.Width = MinWidth;
                Font f = Font;
                // Reads oDefaultForeColor directly rather than the ForeColor property, so the
                // filter-match colour the base property can return is not used here.
                Color c = this.oDefaultForeColor;
                if (oMouseOverNodeArea && _giveUIcue)
                {
                    f = _mouseOverFont;
                    c = CColors.HyperLinkColor;
                }
                // Checked after the hover case so that a disabled node overrides both the hover
                // colour and the hover font.
                if (!Owner.Node.Enabled)
                {
                   c = CColors.ControlDark;
                   f = Font; 
                }
                TextRenderer.DrawText(e.Graphics, Owner.Node.Caption, f, captionRectangle, c, DrawingConstants.ListFormatFlags);
            }
            OnAfterPaint(e);
        }

        /// <summary>
        /// The cue fields are copied directly rather than through GiveUICue, so the setter does not
        /// reset Font or the hover font on the copy; the highlight settings come from the
        /// constructor.
        /// </summary>
        public override object Clone()
        {
            LinkImplementation impl = new LinkImplementation();
            impl._giveUIcue = _giveUIcue;
            impl.Font = Font;
            impl.ForeColor = ForeColor;
            impl._mouseOverFont = _mouseOverFont;

            if (Owner != null)
            {
                impl.SetOwner(Owner);
            }

            return impl;
        }
    }
}
