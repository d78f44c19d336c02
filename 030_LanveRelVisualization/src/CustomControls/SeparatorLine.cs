/*
 * Draws a horizontal separator line by rendering a SeparatorPicture in the Paint handler. Each
 * size change stretches the picture to the control's width, keeping the picture's own height.
 * BackColor is routed to the picture's line color, so setting it recolors the line rather than a
 * background.
 */
using System;
using System.Windows.Forms;
using Prodige.Drawing;

namespace LanveRel.Visualization.CustomControls
{
    public class SeparatorLine : UserControl
    {
        private System.ComponentModel.Container components = null;
        private SeparatorPicture oSeparatorPicture;

        public SeparatorLine()
        {
            this.InitializeComponent();

            // Must exist before the handler call and the BackColor assignment below, because both
            // dereference it.
            oSeparatorPicture = new SeparatorPicture();

            this.SizeChanged += new EventHandler(this.SeparatorLine_SizeChanged);
            // InitializeComponent sets the size before this subscription exists, so this call
            // matches the picture width once at startup.
            this.SeparatorLine_SizeChanged(this, EventArgs.Empty);
            this.SetStyle(ControlStyles.Opaque, false);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = System.Drawing.Color.LightGray;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.Name = "SeparatorLine";
            this.Size = new System.Drawing.Size(232, 16);
            this.Paint += new PaintEventHandler(this.SeperatorLine_Paint);
        }
        #endregion

        private void SeperatorLine_Paint(object sender, PaintEventArgs e)
        {
            this.oSeparatorPicture.RenderTo(e.Graphics);
        }

        private void SeparatorLine_SizeChanged(object sender, EventArgs e)
        {
            this.oSeparatorPicture.Size = new FSize(this.Width, this.oSeparatorPicture.Height);
        }

        public override System.Drawing.Color BackColor
        {
            get
            {
                return this.oSeparatorPicture.Color;
            }
            set
            {
                this.oSeparatorPicture.Color = value;
                this.oSeparatorPicture.Invalidate();
            }
        }
    }
}
