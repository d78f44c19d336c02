/*
 * Paints custom-tree nodes by reusing one RangeItem as the template for every node. Draw sizes the
 * item to the tree's client width and picks a background style from mouse-over and selection. It
 * then lines up the item's transform with the Graphics transform, sets the node caption, renders,
 * and restores the Graphics transform. Clones share the same item and callback, so Draw rewrites
 * the item's state before every node is painted.
 */
namespace LanveRel.InformationSharing.Views.IndicatorDataEditor
{
	using System;
	using System.Drawing.Text;
	using System.Drawing;
	using System.Windows.Forms;
	using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Runtime.Common.Drawing;

    internal class ThresholdTreeNodeImplementation : DefaultImplementationBase
    {
        RangeItem oItemAppearance;
		EventHandler oCallback;
		static Size cExpandCollapseRectangleSize = new Size(8, 8);
        const int cCaptionVPadding = 1;
        const int cExpandCollapseHPadding = 4;
        const int cImageHPadding = 4;
        const int cCaptionDescriptionVPadding = 2;
        const int cDescriptionRightPadding = 2;
        const int cImageSize = 16;

        public ThresholdTreeNodeImplementation(RangeItem itemAppearance, EventHandler callback)
        {
            this.oItemAppearance = itemAppearance;
            this.oCallback = callback;
        }

        /// <summary>
        /// The rectangle is as wide as MinWidth and as tall as the owner's owner control.
        /// </summary>
        protected Rectangle CaptionRectangle
        {
            get
            {
                return new Rectangle(this.CaptionLocation, new Size(MinWidth, this.Owner.Owner.Height));
            }
        }

        /// <summary>
        /// Example: 4 + 8 + 4 = 16. A node image adds 24, making 40, and the description padding
        /// makes 42, at y 3. Without an image the point is (18, 3).
        /// </summary>
        protected Point CaptionLocation
        {
            get
            {
                int captionX = 4 + ThresholdTreeNodeImplementation.cExpandCollapseRectangleSize.Width
                        + 4;
                if (Owner.Node != null && Owner.Node.Image != null)
                {
                    captionX += 16 + 8;
                }

                return new Point(captionX + cDescriptionRightPadding, 3);
            }
        }

        /// <summary>
        /// 4 + 8 + 4 + 4 gives (20, 2) whether or not the node has an image.
        /// </summary>
        protected Point ImageLocation
        {
            get
            {
                return new Point(4 + ThresholdTreeNodeImplementation.cExpandCollapseRectangleSize.Width
                        + cExpandCollapseHPadding + cImageHPadding, 2);
            }
        }

        public override Font Font
        {
            get
            {
                return Prism.Runtime.Common.Drawing.DrawingConstants.DefaultFont;
            }
            set
            {
                // we use fixed font and do not allow to change it
            }
        }

        /// <summary>
        /// The item's float MinSize, truncated to an int.
        /// </summary>
        public override int MinWidth
        {
            get
            {
                return (int)oItemAppearance.MinSize();
            }
        }

        public override void Draw(PaintEventArgs e)
        {
            // A node-less owner paints nothing.
            if (Owner.Node == null)
            {
                return;
            }

            // Resets the background to "Standart" before the branch below picks the style for this
            // pass.
            oItemAppearance.HoverAppearance = false;
            // Fits the shared item to the current client width minus 5 each time, because the tree
            // can be resized between paints.
            oItemAppearance.SetWidth(Owner.Owner.CustomClientSize.Width - 5);
            

            {
                Prodige.Drawing.Vector vec = oItemAppearance.Rect().Location;
                Rectangle rect = new Rectangle((int)vec.X,
                                                       (int)oItemAppearance.Rect().Location.Y,
                                                       (int)oItemAppearance.Rect().Size.Width, 
                                                       (int)oItemAppearance.Rect().Size.Height);

                // Mouse-over wins over selection. Only the other two branches clear the swatch's
                // hover stroke.
                if (MouseOver)
                {
                    oItemAppearance.Background.Style = "Highlight";
                }
                else
                    if (Owner.Node.Selected)
                    {
                        oItemAppearance.HoverColorAppearance = false;
                        oItemAppearance.Background.Style = "Selected";
                    }
                    else 
                    {
                        oItemAppearance.HoverColorAppearance = false;
                        oItemAppearance.Background.Style = "Standart";
                    }

                // The transform is saved so that the tree's own drawing after this node is
                // unaffected.
                System.Drawing.Drawing2D.Matrix oldMatrix = e.Graphics.Transform.Clone();
                // The reset comes first so that the transform applied for the previous node does
                // not build up with this one.
                oItemAppearance.ResetTransformation();
                oItemAppearance.TransformBy(new Prodige.Drawing.FMatrix(e.Graphics.Transform));
                // The caption is reapplied on every paint because the item is shared by all nodes.
                oItemAppearance.Caption = Owner.Node.Caption;
                oItemAppearance.RenderTo(e.Graphics);
                e.Graphics.Transform = oldMatrix;
            }
            
        }

        /// <summary>
        /// The copy shares the same RangeItem and callback, not duplicates. The owner is copied
        /// only when one is set.
        /// </summary>
        public override object Clone()
        {
            ThresholdTreeNodeImplementation res = new ThresholdTreeNodeImplementation(this.oItemAppearance, this.oCallback);
            if (Owner != null)
            {
                res.SetOwner(Owner);
            }
            return res;
        }
    }
}
