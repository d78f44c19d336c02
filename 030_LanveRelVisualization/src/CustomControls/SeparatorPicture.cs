/*
 * A Picture holding one two-point polyline drawn as a stroke only; Color reads and writes that
 * stroke's color. The constructor replaces the stroke color set during initialization with light
 * gray.
 */
using System.Collections.Generic;
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanveRel.Visualization.CustomControls
{
    public class SeparatorPicture : Picture
    {
        private Polyline ALine;

        public SeparatorPicture()
        {
            this.InitializeComponent();
            this.ALine.Stroke.Color = System.Drawing.Color.LightGray;
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            Stroke lineStroke = new Stroke(System.Drawing.Color.FromArgb(208, 208, 191));
            this.ALine = new Polyline();
            this.BeginInit();
            this.ALine.DrawAction = ShapeDrawAction.Stroke;
            this.ALine.Points.AddRange(new Vector[]{new Vector(99.82442f, 0f), new Vector(0f, 0f)});
            lineStroke.Width = 0f;
            this.ALine.Stroke = lineStroke;
			this.Elements.AddRange(new Element[]{ALine});
            this.EndInit();
        }
        #endregion

        public System.Drawing.Color Color
        {
            get
            {
                return this.ALine.Stroke.Color;
            }
            set
            {
                this.ALine.Stroke.Color = value;
            }
        }
        
    }
}
