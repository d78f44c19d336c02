/*
 * Draws a fixed figure of four black filled rectangles and an empty group on a Picture, using
 * hard-coded positions, rotations and scalings.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using Prodige.Drawing;

namespace LanveRel.GridServices.Formatting
{
    /// <summary>
    /// Summary description for BorderEditor.
    /// </summary>
    public class BorderEditor : Prodige.Drawing.Picture
    {
        public BorderEditor()
        {
            InitializeComponent();
        }

        /// <summary>
        /// BeginInit and EndInit bracket the setup so all elements are added before initialization
        /// ends.
        /// </summary>
        private void InitializeComponent()
        {
            this.rectangle1 = new Prodige.Drawing.Rectangle();
            this.rectangle2 = new Prodige.Drawing.Rectangle();
            this.g1 = new Prodige.Drawing.Group();
            this.rectangle3 = new Prodige.Drawing.Rectangle();
            this.rectangle4 = new Prodige.Drawing.Rectangle();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // rectangle1
            // 
            this.rectangle1.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.Black);
            this.rectangle1.Location = new Prodige.Drawing.Vector(155.8974F, 140.8759F);
            this.rectangle1.Size = new Prodige.Drawing.FSize(2.102562F, 36.12415F);
            // 
            // rectangle2
            // 
            this.rectangle2.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.Black);
            this.rectangle2.Location = new Prodige.Drawing.Vector(138.625F, 117.265F);
            this.rectangle2.Rotation = 270F;
            this.rectangle2.Scaling = new Prodige.Drawing.Scaling(0.3087534F, 0.2628202F);
            this.rectangle2.Size = new Prodige.Drawing.FSize(8F, 117F);
            // 
            // rectangle3
            // 
            this.rectangle3.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.Black);
            this.rectangle3.Location = new Prodige.Drawing.Vector(139.2148F, 92.3025F);
            this.rectangle3.Rotation = 270.4097F;
            this.rectangle3.Scaling = new Prodige.Drawing.Scaling(0.9999994F, 0.9883673F);
            this.rectangle3.Shearing = 0.01063210771F;
            this.rectangle3.Size = new Prodige.Drawing.FSize(2.102562F, 36.12415F);
            // 
            // rectangle4
            // 
            this.rectangle4.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.Black);
            this.rectangle4.Location = new Prodige.Drawing.Vector(152.989F, 66.30965F);
            this.rectangle4.Rotation = 180.4913F;
            this.rectangle4.Scaling = new Prodige.Drawing.Scaling(0.2605427F, 0.2628175F);
            this.rectangle4.Shearing = 0.00246864418F;
            this.rectangle4.Size = new Prodige.Drawing.FSize(8F, 117F);
            // 
            // BorderEditor
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.rectangle1,
            this.rectangle2,
            this.g1,
            this.rectangle3,
            this.rectangle4});
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #region private
        private Prodige.Drawing.Rectangle rectangle1;
        private Prodige.Drawing.Rectangle rectangle2;
        private Prodige.Drawing.Group g1;
        private Prodige.Drawing.Rectangle rectangle3;
        private Prodige.Drawing.Rectangle rectangle4;
        #endregion
    }
}
