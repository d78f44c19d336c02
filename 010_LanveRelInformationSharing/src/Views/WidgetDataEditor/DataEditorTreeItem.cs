/*
 * A tree item with a small icon and triangular button that can also draw a star. The star is a
 * closed ten-point polyline with a gradient fill, held in a picture. AddStar makes the star
 * visible and renders it onto a Graphics, and StarVisible can hide it again. IsWidget is a plain
 * flag that is stored here but never read in this file.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.CustomControls.CustomTree;
namespace LanveRel.InformationSharing.Views.WidgetDataEditor
{
    internal class DataEditorTreeItem : TreeSmallIconWithTriangularButton
    {
        public DataEditorTreeItem() : base()
        {
            oPic = new Prodige.Drawing.Picture();
            oStar = new Prodige.Drawing.Polyline();
            oStar.Closed = true;
            Prodige.Drawing.Styles.PathGradientFill oGradient = new Prodige.Drawing.Styles.PathGradientFill();
            oGradient.EndColor = System.Drawing.Color.Yellow;
            oGradient.StartColor = System.Drawing.Color.FromArgb(255, 128, 0);
            oStar.Fill = oGradient;
            oStar.Points.AddRange(new Prodige.Drawing.Vector[] {new Prodige.Drawing.Vector(10.65187F, 6.289799F), 
				new Prodige.Drawing.Vector(7.29643F, 6.2898F), new Prodige.Drawing.Vector(6.457569F, 3.353786F), 
				new Prodige.Drawing.Vector(5.450937F, 6.457571F), new Prodige.Drawing.Vector(2.263266F, 6.457571F), 
				new Prodige.Drawing.Vector(4.779848F, 8.63861F), new Prodige.Drawing.Vector(3.269899F, 11.49074F), 
				new Prodige.Drawing.Vector(6.289797F, 9.309698F), new Prodige.Drawing.Vector(9.813012F, 11.49074F), 
				new Prodige.Drawing.Vector(8.13529F, 8.596667F)});
            // The star is the only element of the picture, so rendering the picture draws just the
            // star.
            oPic.Elements.Add(oStar);
        }
        public bool StarVisible
        {
            get { return oStar.Visible; }
            set { oStar.Visible = value; }
        }

        /// <summary>
        /// Exposes the base MouseOver state read-only.
        /// </summary>
        public bool HoverAppearance
        {
            get { return this.MouseOver; }
        }
        public bool IsWidget
        {
            get { return oIsWidget; }
            set { oIsWidget = value; }
        }
        public void AddStar(Graphics g)
        {
            oStar.Visible = true;
            // The transform is saved before rendering and restored afterwards, so any change that
            // RenderTo makes to it does not carry over to later drawing on the same Graphics.
            Matrix oMatrix = g.Transform.Clone();
            oPic.RenderTo(g);
            g.Transform = oMatrix;
        }
        private Prodige.Drawing.Polyline oStar;
        private bool oIsWidget;
        private Prodige.Drawing.Picture oPic;
    }
}
