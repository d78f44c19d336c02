/*
 * Draws a row as just the node's 16 x 16 image and its caption in CaptionColor. Unlike its base,
 * it raises no BeforePaint or AfterPaint, draws no highlight or selection background, and ignores
 * the node's Enabled state.
 */
using Prism.Runtime.Common.Drawing;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.Visualization.CustomControls;

namespace LanveRel.Visualization.CustomControls.CustomTree
{
    public class LoadingNodeImp : ListSmallIconImplementation
    {

        public LoadingNodeImp()
        {

        }

        /// <summary>
        /// Called whenever the content element should be drawn.
        /// </summary>
        /// <param name="e">Painting Parameters</param>
        public override void Draw(PaintEventArgs e)
        {

            if (Owner.Node == null) return;

            if (Owner.Node.Image != null)
            {
                // Reuses the base's ImageLocation and cImageSize, so placement matches a normal
                // small-icon row.
                Rectangle destImageRectangle = new Rectangle(ImageLocation, new Size(cImageSize, cImageSize));
                Rectangle srcImageRectangle = new Rectangle(new Point(0, 0), Owner.Node.Image.Size);

                e.Graphics.DrawImage(Owner.Node.Image, destImageRectangle, srcImageRectangle, GraphicsUnit.Pixel);

            }

            if (Owner.Node.Caption != null)
            {

                // CaptionLocation already shifts the text past the image slot when the node has an
                // image.
                TextRenderer.DrawText(e.Graphics, Owner.Node.Caption, Font, CaptionLocation, CaptionColor, DrawingConstants.ListFormatFlags);

            }

        }

    }
}
